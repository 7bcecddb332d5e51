using System;
using System.Data;
using galrovex;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers;
using Lucene.Net.Search;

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
				var parser = new QueryParser("content", new StandardAnalyzer());
				parser.SetDefaultOperator(QueryParser.Operator.AND);
				var oQuery = parser.Parse(Utils.removeDiacritics(pKeywords));

				var oSearcher = new IndexSearcher(_sFilePath);
				var oHits = oSearcher.Search(oQuery);
				var iQueryLength = oHits.Length();
				var dtAnswer = new DataTable();
				dtAnswer.Columns.Add(new DataColumn("idea_id", Type.GetType("System.Int32")));
				for (var i = 0; i < iQueryLength; i++)
				{
					var oDoc = oHits.Doc(i);
					var oRow = dtAnswer.NewRow();
					oRow["idea_id"] = int.Parse(oDoc.Get("id").ToString());
					dtAnswer.Rows.Add(oRow);
				}
				oSearcher.Close();
				return dtAnswer;
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }
    }
}
