/*
 * Returns the messages of one category for a member, with optional event period, language,
 * highlight and row-count arguments written into EXEC text. The try/finally closes the connection
 * on both success and failure.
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
        public static DataSet GetAllMessagesFromCat(Int32 pCategoryId, Int32 pRowCount, string pObjectType, string pYyyyMM, String pLng, bool pAllowNullLng, Boolean pHighlighted, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();
            try
            {

            // The event period is added only when pYyyyMM is non-empty, and the booleans become 1
            // or 0. The row count goes both to the procedure as @RowCount and to FillDataSet.
            string lSQL = "EXEC dbo.pmemberGetAllMessagesFromCat @PMemberId=" + pMemberId +
                                            ", @CategoryId=" + pCategoryId +
                                            ", @ObjectType=" + Utils.txt2sql(pObjectType) +
                                            (string.IsNullOrEmpty(pYyyyMM) ? "" : ", @EventPeriod=" + Utils.txt2sql(pYyyyMM)) +
                                            ", @Lng=" + Utils.txt2sql(pLng, true) +
                                            ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                                            ", @HighlightedOnly=" + (pHighlighted ? "1" : "0") +
                                            ", @RowCount=" + pRowCount;

            DataSet lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);

            return lDS;
            }
            finally
            {
                lSQLConn.CloseConnection();
            }
        }
    }
}
