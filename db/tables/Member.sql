-- Members: one account a person, whatever the projects they are in (EF's Member; the legacy EntityMember and EntityPMember).
CREATE TABLE dbo.Member (
	member_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	member_extid varchar(50) NULL,
	email varchar(120) NOT NULL,
	lname nvarchar(255) NULL,
	fname nvarchar(120) NULL,
	Password nvarchar(255) NULL,
	country varchar(2) NULL,
	culture varchar(10) NULL,
	Confirmed bit NULL,
	bio nvarchar(max) NULL,
	twitter nvarchar(255) NULL,
	website nvarchar(255) NULL,
	cdate datetime NULL DEFAULT GETDATE(),
	lastconn datetime NULL,
	ckey uniqueidentifier NOT NULL DEFAULT NEWID(),
	notification bit NULL,
	usecustomavatar bit NULL,
	avatarfilename nvarchar(255) NULL
)
