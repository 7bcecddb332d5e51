-- The default project of this installation (the DefaultProjectId setting) and its owner, a member of it. Its kind is 1,
-- a community (kernel.Enums.ProjectKind): a NULL kind reads as 0, the back office (ProjectBackOffice.sql). Its domain is
-- the web host's (EntityProject.Url adds the scheme).
INSERT INTO dbo.Member (email, fname, lname, culture, Confirmed) VALUES ('owner@localhost', N'Owner', N'Project', 'fr-FR', 1)
INSERT INTO dbo.Project (owner_id, title, Kind, Domain) VALUES (1, N'Learning platform', 1, N'127.0.0.1:8080')
INSERT INTO dbo.ProjectMember (project_id, member_id) VALUES (1, 1)
