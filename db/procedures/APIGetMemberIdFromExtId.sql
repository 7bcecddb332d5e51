-- The member that the consumer knows by this external id (api/authenticate/SSO): a sign-in, so the member's last
-- connection is set. An unknown id gives 0, which its callers take for none.
CREATE PROCEDURE dbo.APIGetMemberIdFromExtId
	@ConsumerId int,
	@ExtId varchar(50),
	@MemberId int OUTPUT
AS
BEGIN
	SET @MemberId = 0
	SELECT @MemberId = cm.member_id FROM dbo.APIConsumerMember cm WHERE cm.consumer_id = @ConsumerId AND cm.ext_id = @ExtId
	UPDATE dbo.Member SET lastconn = GETDATE() WHERE member_id = @MemberId
END
