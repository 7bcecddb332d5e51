-- What a document is attached to: an object type (documentLinkTo's @ObjectType) and its id.
CREATE TABLE dbo.DocumentLink (
	link_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	document_id int NOT NULL,
	object_type varchar(20) NOT NULL,
	object_id int NOT NULL
)
