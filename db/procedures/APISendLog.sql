-- Logs what a member did through a consumer (DalTraceLog.SendLogDb); an empty additional info is not sent.
CREATE PROCEDURE dbo.APISendLog
	@ConsumerId int,
	@MemberId int,
	@ProjectId int,
	@Verb varchar(120),
	@ObjectType varchar(50),
	@ObjectId int,
	@AdditionalInfo nvarchar(255) = NULL,
	@XApiStatementGuid varchar(255) = NULL
AS
BEGIN
	INSERT INTO dbo.TraceLog (consumer_id, member_id, project_id, verb, object_type, object_id, additionalinfo, xapistatementguid)
	VALUES (@ConsumerId, @MemberId, @ProjectId, @Verb, @ObjectType, @ObjectId, @AdditionalInfo, @XApiStatementGuid)
END
