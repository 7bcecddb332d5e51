-- Documents stored for a project (storagelocation + storagefilename on disk), sent by a project member (the legacy EntityDocument).
CREATE TABLE dbo.Document (
	document_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	project_id int NOT NULL,
	sender_id int NULL,
	originalfilename nvarchar(255) NULL,
	filesize int NULL,
	storagelocation nvarchar(1000) NULL,
	storagefilename nvarchar(255) NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	isprivate bit NOT NULL DEFAULT 0,
	isvideo bit NOT NULL DEFAULT 0,
	videoservice nvarchar(50) NULL,
	video_id nvarchar(255) NULL,
	code varchar(50) NULL,
	kind int NULL
)
