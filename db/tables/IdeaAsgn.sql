-- The assignment of an idea (resource) to a project member, with its status, score and event (session) (EF's
-- ResourceTraining; the legacy EntityIdeaAsgn, DalIdeaAsgn).
CREATE TABLE dbo.IdeaAsgn (
	ideaAsgn_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	idea_id int NOT NULL,
	pm_id int NOT NULL,
	assigner_id int NOT NULL,
	status nvarchar(50) NULL,
	status_date datetime NULL,
	cdate datetime NULL DEFAULT GETDATE(),
	score int NULL,
	score_date datetime NULL,
	elapsedtime int NULL,
	target_date datetime NULL,
	is_excluded bit NULL,
	event_id int NULL,
	mandatory bit NULL,
	AssignerKind int NULL,
	ExternalId nvarchar(255) NULL
)
