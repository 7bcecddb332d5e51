/*
 * Reads and writes homework summary responses through DalSummayHomeworkResponse and loads their
 * attached documents. Create inserts, then reloads the stored row by its new id; a non-positive id
 * yields null.
 */
using Dal;
using Entities;
using System.Collections.Generic;

namespace Services
{
    public static class ServicesSummaryHomeworkResponse
    {
        /// <summary>
        /// The DAL takes the row count first and ResponseId second; a pRowCount of 0 is passed
        /// through unchanged. The data source is disposed after mapping, and ServicesDocument
        /// delegates are attached.
        /// </summary>
        public static List<EntityDocument> GetAttachements(int ResponseId, int pRowCount = 0)
        {
            using (var data = DalSummayHomeworkResponse.GetAttachements(pRowCount, ResponseId))
            {
                Mapper<EntityDocument> mapper = new Mapper<EntityDocument>();
                return ServicesDocument.MapDelegates(mapper.MapList(data));
            }
        }

        /// <summary>
        /// Maps one row by response Id.
        /// </summary>
        public static SummaryHomeworkResponse Get(int Id)
        {
            var data = DalSummayHomeworkResponse.Get(Id);
            Mapper<SummaryHomeworkResponse> mapper = new Mapper<SummaryHomeworkResponse>();
            return mapper.MapRow(data);
        }
        /// <summary>
        /// Looks up the response of one member for one resource.
        /// </summary>
        public static SummaryHomeworkResponse Get(int ProjectMemberId, int ResourceId)
        {
            var data = DalSummayHomeworkResponse.Get(ProjectMemberId, ResourceId);
            Mapper<SummaryHomeworkResponse> mapper = new Mapper<SummaryHomeworkResponse>();
            return mapper.MapRow(data);
        }

        public static SummaryHomeworkResponse Create(SummaryHomeworkResponse SummayHomeworkResponse)
        {
            SummaryHomeworkResponse response = null;
            var responseId = DalSummayHomeworkResponse.Create(SummayHomeworkResponse);
            if (responseId > 0)
            {
                response = Get(responseId);
            }
            return response;
        }

        public static bool Update(SummaryHomeworkResponse SummayHomeworkResponse)
        {
            return DalSummayHomeworkResponse.Update(SummayHomeworkResponse);
        }
    }
}
