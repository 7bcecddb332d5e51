/*
 * Reads and writes corrections of homework summary responses through
 * DalSummaryHomeworkResponseCorrection, mapping single rows with MapRow and lists with MapList.
 * Create follows an insert-then-reload pattern: a positive id from the DAL is read back through
 * Get, and any other value returns null.
 */
using Dal;
using Entities;
using System.Collections.Generic;

namespace Services
{
    public static class ServicesSummaryHomeworkResponseCorrection
    {
      
        public static SummaryHomeworkResponseCorrection Get(int Id)
        {
            var data = DalSummaryHomeworkResponseCorrection.Get(Id);
            Mapper<SummaryHomeworkResponseCorrection> mapper = new Mapper<SummaryHomeworkResponseCorrection>();
            return mapper.MapRow(data);
        }

        /// <summary>
        /// Returns the corrections for one corrector id.
        /// </summary>
        public static List<SummaryHomeworkResponseCorrection> GetByCorrectorId(int CorrectorId)
        {
            var data = DalSummaryHomeworkResponseCorrection.GetByCorrectorId(CorrectorId);
            Mapper<SummaryHomeworkResponseCorrection> mapper = new Mapper<SummaryHomeworkResponseCorrection>();
            return mapper.MapList(data);
        }

        /// <summary>
        /// Returns the corrections for one response id.
        /// </summary>
        public static List<SummaryHomeworkResponseCorrection> GetByResponseId(int ResponseId)
        {
            var data = DalSummaryHomeworkResponseCorrection.GetByResponseId(ResponseId);
            Mapper<SummaryHomeworkResponseCorrection> mapper = new Mapper<SummaryHomeworkResponseCorrection>();
            return mapper.MapList(data);
        }

        public static SummaryHomeworkResponseCorrection Create(SummaryHomeworkResponseCorrection SummayHomeworkResponseCorrection)
        {
            SummaryHomeworkResponseCorrection response = null;
            var responseId = DalSummaryHomeworkResponseCorrection.Create(SummayHomeworkResponseCorrection);
            // Example: the DAL returns 42, so Get(42) supplies the result; a return of 0 leaves
            // response null.
            if (responseId > 0)
            {
                response = Get(responseId);
            }
            return response;
        }

        /// <summary>
        /// Returns the bool the DAL reports.
        /// </summary>
        public static bool Update(SummaryHomeworkResponseCorrection SummayHomeworkResponseCorrection)
        {
            return DalSummaryHomeworkResponseCorrection.Update(SummayHomeworkResponseCorrection);
        }

    }
}
