/*
 * Tests the event routes against rows inserted directly in SQL. Helpers create an event of project
 * 1 authored by pm 1, and optionally an idea that holds it as session 3. Each test gets a token, a
 * new member's auth key from Data.AuthKey and its pm id from Data.PMemberId. The tests cover
 * reading and listing events, refusing registration outside the event's target list, and
 * registration and unregistration updating both dbo.EventRegistration and the linked idea
 * assignment.
 */
using System;
using Xunit;

namespace Tests.WebApi
{
    [Collection("Database")]
    public class EventTests
    {
        /// <summary>A new event of project 1 by its owner (pm 1), next week, sent to everyone ('E') or to a list ('L'); gives its id.</summary>
        private static int Event(string title, string destinationType = "E", int? listId = null)
        {
            // Start and end are computed by SQL Server from GETDATE, so the event is a week ahead
            // whenever the test runs. A null listId is passed as DBNull.Value, leaving
            // destination_id NULL for events sent to everyone.
            return Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Message (project_id, author_id, title, content, isEvent, destination_type, destination_id, "
                + "startdate, enddate, location, event_capacity) VALUES (1, 1, @p0, N'<p>Agenda</p>', 1, @p1, @p2, DATEADD(day, 7, GETDATE()), DATEADD(day, 8, GETDATE()), "
                + "N'Hall', 10) SELECT SCOPE_IDENTITY()", title, destinationType, (object)listId ?? DBNull.Value));
        }

        /// <summary>A new idea of project 1 with the event as one of its sessions; gives the idea's id.</summary>
        private static int IdeaOf(int eventId)
        {
            // SCOPE_IDENTITY is kept in @i right after the Idea insert, so both the link row and
            // the final SELECT use the idea's id. Session id 3 is what the Get assertion later
            // expects.
            return Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Idea (project_id, author_id, title, descr, status) VALUES (1, 1, N'Welcome day', N'Sessions', 'PUB') "
                + "DECLARE @i int SET @i = SCOPE_IDENTITY() INSERT INTO dbo.IdeaEvent (idea_id, message_id, session_id) VALUES (@i, @p0, 3) SELECT @i", eventId));
        }

        [Fact]
        public void AnEventIsReadAndListedForTheMemberWithTheIdeaItIsASessionOf()
        {
            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            var pmId = Data.PMemberId(authKey);
            var eventId = Event("Welcome session");
            var ideaId = IdeaOf(eventId);
            // A system tag on the event lets GetEvents be filtered by sysTagId. The batch returns
            // the tag's id, not the MessageTag row's.
            var tagId = Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Tag (project_id, label, is_system) VALUES (1, N'Onsite', 1) DECLARE @t int SET @t = SCOPE_IDENTITY() "
                + "INSERT INTO dbo.MessageTag (message_id, tag_id) VALUES (@p0, @t) SELECT @t", eventId));
            var query = $"?token={token}&authKey={authKey}";

            var read = Api.Post($"api/event/Get?token={token}&eventId={eventId}&pMemberId={pmId}")["Data"];
            // SessionId 3 comes from the IdeaEvent row. Owner is expected as the first name of the
            // author, pm 1, in the test database.
            Assert.Equal("Welcome session|Hall|3|Owner", $"{read["Title"]}|{read["Location"]}|{read["SessionId"]}|{read["AuthorFName"]}");
            Assert.Equal(10, (int)Api.Post($"api/pmember/GetEvent{query}&eventId={eventId}")["Data"]["Capacity"]);
            // Filtering by the freshly created tag must give exactly this event. Unfiltered, other
            // events of project 1 may also come back, hence Contains below.
            Assert.Equal(eventId, (int)Assert.Single(Api.Post($"api/pmember/GetEvents{query}&sysTagId={tagId}")["Data"])["MessageId"]);
            Assert.Contains(Api.Post($"api/pmember/GetEvents{query}")["Data"], e => (int)e["MessageId"] == eventId);

            var session = Api.Post($"api/pmember/GetIdeaEvent{query}&eventId={eventId}")["Data"];
            // RemainingPlaces equals the capacity of 10 because nobody has registered yet.
            Assert.Equal("Welcome day|Welcome session|10", $"{session["IdeaTitle"]}|{session["EventTitle"]}|{session["RemainingPlaces"]}");
            Assert.Equal(eventId, (int)Assert.Single(Api.Post($"api/pmember/GetIdeaEvents{query}&ideaId={ideaId}")["Data"])["EventId"]);
            Assert.Equal("Welcome session", (string)Assert.Single(Api.Post($"api/idea/GetEvents{query}&ideaId={ideaId}")["Data"])["Title"]);
        }

        [Fact]
        public void ARegistrationIsRefusedToAMemberOutsideTheListTheEventIsSentTo()
        {
            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            var listId = Convert.ToInt32(Database.Scalar("INSERT INTO dbo.List (project_id, title) VALUES (1, N'Managers') SELECT SCOPE_IDENTITY()"));
            var eventId = Event("Managers' day", "L", listId);
            var query = $"?token={token}&authKey={authKey}&eventId={eventId}";

            // The member's pm is not yet in the Managers list, so registration answers 403 and
            // must write no registration row.
            Assert.Equal(403, (int)Api.Post("api/pmember/RegisterEvent" + query)["Status"]);
            Assert.Equal(0, Convert.ToInt32(Database.Scalar("SELECT COUNT(*) FROM dbo.EventRegistration WHERE message_id = @p0", eventId)));
            // Adding the pm to the target list is enough for the same request to succeed.
            Database.Scalar("INSERT INTO dbo.PMList (pm_id, list_id) VALUES (@p0, @p1)", Data.PMemberId(authKey), listId);
            Assert.True((bool)Api.Post("api/pmember/RegisterEvent" + query)["Data"]);
        }

        [Fact]
        public void ARegistrationThenAnUnregistrationSetTheStatusOfTheMembersAssignmentOfTheLinkedIdea()
        {
            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            var pmId = Data.PMemberId(authKey);
            var eventId = Event("Safety training");
            var ideaId = IdeaOf(eventId);
            var query = $"?token={token}&authKey={authKey}&eventId={eventId}";
            // Joins the registration status and the idea assignment status into one string,
            // matched on pm, event and idea. If the assignment row is missing, the inner join
            // yields no row and the result is null.
            Func<string> statuses = () => (string)Database.Scalar("SELECT r.status + '|' + a.status FROM dbo.EventRegistration r "
                + "INNER JOIN dbo.IdeaAsgn a ON a.pm_id = r.pm_id AND a.event_id = r.message_id AND a.idea_id = @p2 WHERE r.message_id = @p0 AND r.pm_id = @p1", eventId, pmId, ideaId);

            Assert.True((bool)Api.Post("api/pmember/RegisterEvent" + query)["Data"]);
            // Registering sets both rows to ACCEPTED.
            Assert.Equal("ACCEPTED|ACCEPTED", statuses());
            Assert.True((bool)Api.Post("api/pmember/UnregisterEvent" + query)["Data"]);
            Assert.Equal("CANCELED|CANCELED", statuses());
            // One trace row per call, registered then unregistered, both pointing at this event's
            // id.
            Assert.Equal(2, Convert.ToInt32(Database.Scalar("SELECT COUNT(*) FROM dbo.TraceLog WHERE verb IN ('registered', 'unregistered') AND object_type = 'event' "
                + "AND object_id = @p0", eventId)));
        }

        [Fact]
        public void AnUnregistrationFromAnEventLinkedToNoIdeaSucceeds()
        {
            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            var pmId = Data.PMemberId(authKey);
            var eventId = Event("Open day");
            var query = $"?token={token}&authKey={authKey}&eventId={eventId}";

            Assert.True((bool)Api.Post("api/pmember/RegisterEvent" + query)["Data"]);
            Assert.True((bool)Api.Post("api/pmember/UnregisterEvent" + query)["Data"]);
            // With no idea linked there is no assignment to update, yet the registration row is
            // still set to CANCELED.
            Assert.Equal("CANCELED", (string)Database.Scalar("SELECT status FROM dbo.EventRegistration WHERE message_id = @p0 AND pm_id = @p1", eventId, pmId));
        }
    }
}
