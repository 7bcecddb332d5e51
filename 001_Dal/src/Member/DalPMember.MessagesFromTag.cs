/*
 * Same query shape as the category variant, but keyed by a tag id and with a sort-direction flag.
 * The DataSet is filled inside try, and the connection is closed in finally before the result is
 * returned.
 */
using System;
using System.Data;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetAllMessagesFromTag(Int32 pTagId, Int32 pRowCount, string pObjectType, string pYyyyMM, string pLng, bool pAllowNullLng, Boolean pHighlighted, Int32 pMemberId, bool ascOrder)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // ascOrder is concatenated directly, which C# renders as True or False rather than the
            // 1 or 0 used for the other flags; the procedure receives that text as @AscDate.
            string lSQL = "EXEC dbo.pmemberGetAllMessagesFromTag @PMemberId=" + pMemberId +
                                            ", @TagId=" + pTagId +
                                            ", @ObjectType=" + Utils.txt2sql(pObjectType) +
                        (string.IsNullOrEmpty(pYyyyMM) ? "" : ", @EventPeriod=" + Utils.txt2sql(pYyyyMM)) +
                                            ", @Lng=" + Utils.txt2sql(pLng, true) +
                                            ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                                            ", @HighlightedOnly=" + (pHighlighted ? "1" : "0") +
                                            ", @RowCount=" + pRowCount +
                                            ", @AscDate=" + ascOrder;

            DataSet lDS;
            try
            {
                lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);
            }
            finally
            {
                lSQLConn.CloseConnection();
            }
            // This return is reached only after FillDataSet succeeds; a failure propagates once
            // the finally has closed the connection.
            return lDS;
        }
    }
}
