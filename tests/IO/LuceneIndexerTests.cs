/*
 * Checks that LuceneIndexer, working in a fresh temp folder, keeps one entry per document id,
 * searches documents and free content apart, and hands back a document's stored text.
 */
using System;
using System.IO;
using System.Text;
using Seedwork.Infrastructure.IO.Lucene;
using Xunit;

namespace Tests.IO
{
    public class LuceneIndexerTests
    {
        [Fact]
        public void FindsAReindexedDocumentOnceByAllItsWords()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            using (var indexer = new LuceneIndexer(folder))
            {
                indexer.IndexDocument(new LuceneDocument("7", Encoding.UTF8.GetBytes("Sécurité des données\nchiffrement"), "TXT"));
                // Same id "7" again, with other text and a lower-case extension; the asserts below
                // expect this to replace the first entry, so "chiffrement" finds nothing.
                indexer.IndexDocument(new LuceneDocument("7", Encoding.UTF8.GetBytes("Securite des donnees\nsauvegarde"), "txt"));
                indexer.IndexContent(new LuceneDocument("8", "sauvegarde des postes"));

                // Document "8" also holds "sauvegarde", but it went in through IndexContent, and
                // the document search leaves it out.
                Assert.Equal(new[] { "7" }, indexer.SearchDocument("securite sauvegarde"));
                Assert.Empty(indexer.SearchDocument("chiffrement"));
                Assert.Equal(new[] { "8" }, indexer.SearchContent("postes"));
                // Only the first line of the second text is expected back, not its whole body.
                Assert.Equal("Securite des donnees", indexer.GetContentDocument("7"));
            }
        }
    }
}
