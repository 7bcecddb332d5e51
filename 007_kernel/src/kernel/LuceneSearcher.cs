/*
 * Runs a keyword query against the Lucene index in the FilePath folder and returns the matching
 * idea ids as a single-column DataTable.
 */
using System;
using System.Data;
using galrovex;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;

namespace kernel
{
    public class LuceneSearcher
    {
        private string _sFilePath;

        #region Properties

        public string FilePath
        {
            get { return _sFilePath; }
            set { _sFilePath = value; }
        }

        #endregion

        public LuceneSearcher()
        {
        }

        public DataTable Search(string pKeywords)
        {
            try
            {
				var parser = new QueryParser(LuceneVersion.LUCENE_48, "content", new StandardAnalyzer(LuceneVersion.LUCENE_48));
				// With AND as the default operator, "solar panel" matches only documents that
				// contain both terms.
				parser.DefaultOperator = Operator.AND;
				// Diacritics are removed from the keywords before parsing.
				var oQuery = parser.Parse(Utils.removeDiacritics(pKeywords));

				var oSearcher = new IndexSearcher(DirectoryReader.Open(FSDirectory.Open(_sFilePath)));
				// Asking for int.MaxValue hits returns every match, in the score order Lucene
				// gives.
				var oHits = oSearcher.Search(oQuery, int.MaxValue).ScoreDocs;
				var iQueryLength = oHits.Length;
				var dtAnswer = new DataTable();
				dtAnswer.Columns.Add(new DataColumn("idea_id", Type.GetType("System.Int32")));
				for (var i = 0; i < iQueryLength; i++)
				{
					var oDoc = oSearcher.Doc(oHits[i].Doc);
					var oRow = dtAnswer.NewRow();
					// Reads the stored id field that LuceneIndexer writes for each document.
					oRow["idea_id"] = int.Parse(oDoc.Get("id").ToString());
					dtAnswer.Rows.Add(oRow);
				}
				oSearcher.IndexReader.Dispose();
				return dtAnswer;
            }
            catch (Exception)
            {
                // Any failure, such as a query that does not parse or a missing index, returns an
                // empty table with no idea_id column, so callers should check Columns or Rows
                // before reading.
                return new DataTable();
            }
        }
    }
}
