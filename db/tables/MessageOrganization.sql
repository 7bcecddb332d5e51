-- The organisations a message is linked to (MessageOrganizationSave, MessageOrganizationGet).
CREATE TABLE dbo.MessageOrganization (
	MessageId int NOT NULL,
	OrganizationId int NOT NULL,
	PRIMARY KEY (MessageId, OrganizationId)
)
