-- A project's mail template by its ext_id, its subject and content in the language asked where it has them
-- (EmailTranslation), else its own (DalEmail.Get(projectId, extId, culture): api/Efficy's ACTIVATE_ACCOUNT_BY_DIGIT).
CREATE PROCEDURE dbo.EmailGetByExtId
	@ExtId varchar(50),
	@ProjectId int,
	@lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP 1 e.email_id, e.project_id, e.title, ISNULL(t.subject, e.subject) AS subject, ISNULL(t.content, e.content) AS content,
		e.ext_id, e.informations, e.context, e.visible, e.cdate
	FROM dbo.Email e
	LEFT JOIN dbo.EmailTranslation t ON t.email_id = e.email_id AND t.lng = @lng
	WHERE e.ext_id = @ExtId AND e.project_id = @ProjectId
	ORDER BY e.email_id
END
