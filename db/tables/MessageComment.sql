-- Comments on a message (the legacy EntityMComment); author_id is a project member, parentcom_id the comment answered
-- (0 for none); DalMessageComment writes descr and pinned.
CREATE TABLE dbo.MessageComment (
	comment_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	message_id int NOT NULL,
	author_id int NOT NULL,
	parentcom_id int NOT NULL DEFAULT 0,
	descr nvarchar(max) NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	pinned bit NOT NULL DEFAULT 0
)
