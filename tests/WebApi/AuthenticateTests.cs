/*
 * Exercises both token routes through the in-process Api client. Each answers a GUID session key
 * for a timestamp and an MD5 verifier of timestamp plus consumer secret, and
 * api/authenticate/GetToken answers 401 for bad input.
 */
using System;
using galrovex;
using Xunit;

namespace Tests.WebApi
{
    [Collection("Database")]
    public class AuthenticateTests
    {
        [Fact]
        public void GetTokenGivesASessionKeyForTheConsumersVerifier()
        {
            Assert.True(Guid.TryParse(Api.Token(), out _));
        }

        [Fact]
        public void FondationGetTokenGivesASessionKeyForTheConsumersVerifier()
        {
            var timeStamp = Utils.GenerateTimeStamp();
            // This route hashes without the "utf-8" argument that Api.Token passes. It answers in
            // a Success/Response envelope, not Status/Data.
            var answer = Api.Get($"api/GetToken?TimeStamp={timeStamp}&Verifier={Utils.GetMD5(timeStamp + Api.ConsumerSecret)}");
            Assert.True((bool)answer["Success"]);
            Assert.True(Guid.TryParse((string)answer["Response"], out _));
        }

        [Fact]
        public void GetTokenRefusesAStaleTimeStampAndAWrongVerifier()
        {
            // Ten minutes old, which the route must refuse. The second query has a fresh timestamp
            // but a verifier built from a different secret.
            var stale = DateTime.UtcNow.AddMinutes(-10).ToString("yyyy-MM-ddTHH:mm:ssZ");
            var wrongSecret = Utils.GenerateTimeStamp();
            foreach (var query in new[] { $"TimeStamp={stale}&Verifier={Utils.GetMD5(stale + Api.ConsumerSecret, "utf-8")}", $"TimeStamp={wrongSecret}&Verifier={Utils.GetMD5(wrongSecret + "other", "utf-8")}" })
            {
                var answer = Api.Post("api/authenticate/GetToken?" + query);
                Assert.Equal(401, (int)answer["Status"]);
                Assert.Null((string)answer["Data"]);
            }
        }
    }
}
