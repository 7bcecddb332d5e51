-- The id under which an API consumer knows a member (api/authenticate/SSO; DalWebApi.UpdateApiConsumerMemberExternalId).
CREATE TABLE dbo.APIConsumerMember (
	consumer_id int NOT NULL,
	member_id int NOT NULL,
	ext_id varchar(50) NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	mdate datetime NULL,
	PRIMARY KEY (consumer_id, member_id)
)
