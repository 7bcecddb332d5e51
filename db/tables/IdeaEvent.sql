-- The ideas an event (a message) is linked to, with the session and bean it is for (EF's EventResource; eventGetLinkedIdea).
CREATE TABLE dbo.IdeaEvent (
	ie_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	idea_id int NOT NULL,
	message_id int NOT NULL,
	session_id int NULL,
	bean_id int NULL
)
