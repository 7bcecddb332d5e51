-- Extended properties of a message (EF's ArticleExtProp and EventExtProp).
CREATE TABLE dbo.MessageExtProp (
	ep_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	message_id int NOT NULL,
	ep_key varchar(20) NOT NULL,
	ep_value nvarchar(255) NULL,
	ep_longvalue nvarchar(max) NULL
)
