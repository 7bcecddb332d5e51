/*
 * Creates a competency through the API and reads its label straight from dbo.Competencies,
 * confirming the returned id is the new row's key.
 */
using Xunit;

namespace Tests.WebApi
{
    [Collection("Database")]
    public class CompetenciesTests
    {
        [Fact]
        public void CreateGivesTheIdOfTheNewCompetency()
        {
            var id = (int)Api.Post($"api/competencies/Create?token={Api.Token()}&projectId=1&label=Listening&descriptif=Hears%20others%20out")["Data"];
            Assert.True(id > 0);
            Assert.Equal("Listening", (string)Database.Scalar("SELECT label FROM dbo.Competencies WHERE Competencies_id = @p0", id));
        }
    }
}
