/*
 * Drives the badge routes end to end with a fresh token per test. A created badge's id feeds the
 * update, the lookup by external id, the label and description translations, and the delete. Other
 * tests check an untranslated language and an update of an unknown id.
 */
using Xunit;

namespace Tests.WebApi
{
    [Collection("Database")]
    public class BadgeTests
    {
        [Fact]
        public void ABadgeIsCreatedUpdatedTranslatedAndDeleted()
        {
            var token = Api.Token();
            var badge = Api.Post($"api/badge/Create?token={token}&verb=completed&label=Finisher&objectType=course")["Data"];
            var id = (int)badge["BadgeId"];
            Assert.Equal("Finisher", (string)badge["Label"]);

            // The update sets extId to ext-{id}, so the GetByExtId lookup below finds only this
            // badge. It also turns isExternal on so that field can be checked.
            Assert.True((bool)Api.Post($"api/badge/Update?token={token}&badgeId={id}&label=Achiever&verb=passed&objectType=quiz&tagId=0&consumerId=1&description=Passed&isExternal=true&extId=ext-{id}")["Data"]);
            var byExtId = Api.Post($"api/badge/GetByExtId?token={token}&extId=ext-{id}")["Data"];
            Assert.Equal(id, (int)byExtId["BadgeId"]);
            Assert.Equal("Achiever", (string)byExtId["Label"]);
            Assert.True((bool)byExtId["IsExternal"]);

            Api.Post($"api/badge/AddTranslation?token={token}&lng=fr-FR&translation=Battant&badgeId={id}");
            Api.Post($"api/badge/AddDescrTranslation?token={token}&lng=fr-FR&translation=Réussi&badgeId={id}");
            Assert.Equal("Battant", (string)Api.Post($"api/badge/GetTranslatedLabel?token={token}&lng=fr-FR&badgeId={id}")["Data"]);
            Assert.Equal("Réussi", (string)Api.Post($"api/badge/GetTranslatedDescr?token={token}&lng=fr-FR&badgeId={id}")["Data"]);

            Assert.True((bool)Api.Post($"api/badge/Delete?token={token}&badgeId={id}")["Data"]);
            // After deletion, Get answers a 404 status in its body instead of a badge.
            Assert.Equal(404, (int)Api.Post($"api/badge/Get?token={token}&badgeId={id}")["Status"]);
        }

        [Fact]
        public void ALanguageWithoutATranslationGivesAnEmptyLabel()
        {
            var token = Api.Token();
            var id = (int)Api.Post($"api/badge/Create?token={token}&verb=v&label=Only&objectType=o")["Data"]["BadgeId"];
            Api.Post($"api/badge/AddTranslation?token={token}&lng=fr-FR&translation=Seul&badgeId={id}");
            // Only fr-FR has a translation, so de-DE gets an empty string rather than the base
            // label Only.
            Assert.Equal("", (string)Api.Post($"api/badge/GetTranslatedLabel?token={token}&lng=de-DE&badgeId={id}")["Data"]);
        }

        [Fact]
        public void UpdatingABadgeThatDoesNotExistChangesNothing()
        {
            // 999999 is used as an id no badge has, and Update answers false rather than a failure
            // status.
            Assert.False((bool)Api.Post($"api/badge/Update?token={Api.Token()}&badgeId=999999&label=x&verb=x&objectType=x&tagId=0&consumerId=0&description=x&isExternal=false&extId=x")["Data"]);
        }
    }
}
