-- The lists a message is sent to (messageAddDestination, messageGetDestination), as IdeaDestination is for ideas.
CREATE TABLE dbo.MessageDestination (
	md_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	message_id int NOT NULL,
	list_id int NOT NULL
)
