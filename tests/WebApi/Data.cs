using System;

namespace Tests.WebApi
{
    /// <summary>
    /// The data that a test makes on the stand-in before it calls the Web API.
    /// </summary>
    public static class Data
    {
        /// <summary>A new member of project 1 whom the consumer knows by an external id; gives the id.</summary>
        public static string MemberWithExtId()
        {
            var extId = Guid.NewGuid().ToString("N");
            Database.Scalar("INSERT INTO dbo.Member (email, fname, lname, culture) VALUES (@p0, N'Ada', N'Lovelace', 'fr-FR') "
                + "DECLARE @m int SET @m = SCOPE_IDENTITY() "
                + "INSERT INTO dbo.ProjectMember (project_id, member_id) VALUES (1, @m) "
                + "INSERT INTO dbo.APIConsumerMember (consumer_id, member_id, ext_id) VALUES (1, @m, @p1)", extId + "@test", extId);
            return extId;
        }

        /// <summary>The auth key of a new member of project 1, as api/authenticate/SSO gives it.</summary>
        public static string AuthKey(string token)
        {
            return (string)Api.Post($"api/authenticate/SSO?token={token}&memberExtId={MemberWithExtId()}&projectId=1")["Data"];
        }

        /// <summary>The project member id of an auth key.</summary>
        public static int PMemberId(string authKey)
        {
            return (int)Database.Scalar("SELECT pm_id FROM dbo.OAuth WHERE authkey = @p0", new Guid(authKey));
        }
    }
}
