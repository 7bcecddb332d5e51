-- The default project of this installation (the DefaultProjectId setting) and its owner, a member of it.
INSERT INTO dbo.Member (email, fname, lname, culture, Confirmed) VALUES ('owner@localhost', N'Owner', N'Project', 'fr-FR', 1)
INSERT INTO dbo.Project (owner_id, title) VALUES (1, N'Learning platform')
INSERT INTO dbo.ProjectMember (project_id, member_id) VALUES (1, 1)
