-- A member's other email addresses (memberGetAdditionalEmails).
CREATE TABLE dbo.MemberEmail (
	email_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	member_id int NOT NULL,
	email varchar(120) NOT NULL,
	cdate datetime NOT NULL DEFAULT GETDATE()
)
