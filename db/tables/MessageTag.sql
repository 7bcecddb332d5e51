-- The tags of a message: keywords, categories and system tags (is_category, is_system of the Tag); DalTraceLog.GetTagId
-- reads it for events and articles.
CREATE TABLE dbo.MessageTag (
	mt_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	message_id int NOT NULL,
	tag_id int NOT NULL
)
