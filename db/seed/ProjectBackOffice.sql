-- The back-office project (Kind 0, kernel.Enums.ProjectKind.BackOffice), owned by member 1, where api/Efficy makes the
-- accounts of the CRM's contacts; its domain, the web host's address, starts the activation link. Its mail
-- ACTIVATE_ACCOUNT_BY_DIGIT asks a new account's owner to activate it (SendActivationEmail in Fondation_WebApi.cs):
-- %1 the member's name, %2 the six-digit code, %3 the activation link, %4 the email address; in French, and in English
-- for the culture en-US.
INSERT INTO dbo.Project (owner_id, title, Domain, Kind) VALUES (1, N'Back office', N'http://127.0.0.1:8080', 0)
INSERT INTO dbo.Email (project_id, title, subject, content, ext_id)
VALUES (SCOPE_IDENTITY(), N'Activation du compte par code', N'Activez votre compte',
	N'<p>Bonjour %1,</p><p>Un compte a été créé pour vous avec l''adresse %4. Pour l''activer, saisissez ce code : <b>%2</b></p><p>ou suivez ce lien : <a href="%3">%3</a></p>',
	'ACTIVATE_ACCOUNT_BY_DIGIT')
INSERT INTO dbo.EmailTranslation (email_id, lng, subject, content)
VALUES (SCOPE_IDENTITY(), 'en-US', N'Activate your account',
	N'<p>Hello %1,</p><p>An account has been made for you with the address %4. To activate it, enter this code: <b>%2</b></p><p>or follow this link: <a href="%3">%3</a></p>')
