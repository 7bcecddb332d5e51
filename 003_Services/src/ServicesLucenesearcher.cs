/*
 * Runs a keyword search against the Lucene index at a given path. Diacritics are stripped from the
 * keywords first, and terms are combined with OR so that any one term can match.
 */
using System.Collections.Generic;

using Seedwork.Infrastructure.IO.Lucene;

using galrovex;
using Entities;
using kernel;
using Lucene.Net.QueryParsers.Classic;

namespace Services
{
    public static class ServicesLucenesearcher
    {
        public static List<string> Search(string pKeywords, string filePath)
        {
            using (var luceneWriter = new LuceneIndexer(filePath))
            {
                return luceneWriter.SearchDocument(Utils.removeDiacritics(pKeywords), Operator.OR);
            }
        }
    }
}
