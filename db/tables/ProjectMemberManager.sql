-- The managers of a project member, both project members (EF's ProjectMember.Managers/Managed; DalPMemberManager).
CREATE TABLE dbo.ProjectMemberManager (
	ManagerId int NOT NULL,
	ProjectMemberId int NOT NULL,
	PRIMARY KEY (ManagerId, ProjectMemberId)
)
