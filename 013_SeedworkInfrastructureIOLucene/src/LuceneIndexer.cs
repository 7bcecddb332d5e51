/*
 * Maintains a Lucene index in a folder on disk, keyed by a unique id field. Each call opens the
 * folder itself. Writes create an IndexWriter and delete any document with the given id, and the
 * indexing methods then add a new document. Reads open a DirectoryReader and IndexSearcher.
 * IndexDocument turns raw file bytes into content, tag, path and per-line fields, while
 * IndexContent stores just the id and plain text. Searches parse free text against the content
 * field and return stored ids.
 */
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;
using SeedworkInfrastructure.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using Lucene.Net.QueryParsers.Classic;

namespace Seedwork.Infrastructure.IO.Lucene
{
    public class LuceneIndexer : IDisposable
    {
        private const global::Lucene.Net.Util.LuceneVersion LuceneVersion = global::Lucene.Net.Util.LuceneVersion.LUCENE_48;
        private const string TagField = "tag";
        /// <summary>
        /// The id field is indexed unanalyzed, so a TermQuery on it matches only the exact
        /// identifier string; deletion and lookup rely on that.
        /// </summary>
        private const string IdField = "id";
        private const string PathField = "path";
        private const string ContentField = "content";
        private const string LineNumberField = "linenumber";
        private const string LineTextField = "linetext";

        /// <summary>
        /// One analyzer serves both the writers and the query parsers, so indexed text and parsed
        /// search terms are tokenized the same way.
        /// </summary>
        private readonly StandardAnalyzer _analyzer = null;

        public string IndexFolder
        {
            get; private set;
        }

        /// <summary>
        /// The folder is only stored here; nothing touches disk until a method opens it.
        /// </summary>
        public LuceneIndexer(string indexFolder)
        {
            this.IndexFolder = indexFolder;
            this._analyzer = new StandardAnalyzer(LuceneVersion);
        }

        public void Dispose()
        {
            // Only the analyzer is released; directories, writers and readers are opened and
            // disposed inside each call.
            this._analyzer.Dispose();
        }

        public void DeleteDocument(string id)
        {
            if (id == null)
            {
                throw new ArgumentNullException(IdField);
            }

            using (var directory = FSDirectory.Open(this.IndexFolder))
            {
                // The deletion is written when the writer is disposed at the end of the using
                // block; an id with no match deletes nothing.
                using (IndexWriter indexWriter = new IndexWriter(directory, new IndexWriterConfig(LuceneVersion, this._analyzer)))
                {
                    var deleteQuery = new TermQuery(new Term(IdField, id));
                    indexWriter.DeleteDocuments(deleteQuery);
                }
            }
        }

        public void IndexDocument(LuceneDocument luceneDocument)
        {
            using (var directory = FSDirectory.Open(this.IndexFolder))
            {
                using (IndexWriter indexWriter = new IndexWriter(directory, new IndexWriterConfig(LuceneVersion, this._analyzer)))
                {
                    // Removing any document with the same id before adding makes indexing act as a
                    // replace: indexing id "a" twice leaves one document.
                    var deleteQuery = new TermQuery(new Term(IdField, luceneDocument.Id));
                    indexWriter.DeleteDocuments(deleteQuery);

                    var lucenenDocument = new Document();

                    // Each tag becomes its own stored, unanalyzed tag field, so a document with
                    // three tags holds three tag values that match only exactly.
                    foreach (var item in luceneDocument.MetaData)
                    {
                        lucenenDocument.Add(new Field(TagField, item, Field.Store.YES, Field.Index.NOT_ANALYZED));
                    }

                    if (luceneDocument.Path != null)
                    {
                        lucenenDocument.Add(new Field(PathField, luceneDocument.Path, Field.Store.YES, Field.Index.NOT_ANALYZED));
                    }

                    lucenenDocument.Add(new Field(IdField, luceneDocument.Id, Field.Store.YES, Field.Index.NOT_ANALYZED));

                    // FileFactory builds a file from the bytes and lowercased extension. Its full
                    // text goes into content, which is searchable but not stored, so it cannot be
                    // read back from the index.
                    var indexFile = FileFactory.CreateFile(luceneDocument.RawDocument, luceneDocument.DocumentExtension);
                    lucenenDocument.Add(new Field(ContentField, indexFile.GetContentText(true), Field.Store.NO, Field.Index.ANALYZED));

                    foreach (var item in indexFile.GetDocumentFile(true).Pages)
                    {
                        foreach (var line in item.Lines)
                        {
                            lucenenDocument.Add(new Field(LineNumberField, string.Format("{0}-{1}", item.PageNumber, line.LineNumber), Field.Store.YES, Field.Index.NOT_ANALYZED));
                            lucenenDocument.Add(new Field(LineTextField, line.LineContent, Field.Store.YES, Field.Index.ANALYZED));
                        }
                    }

                    indexWriter.AddDocument(lucenenDocument);
                }
            }
        }

        public void IndexContent(LuceneDocument luceneDocument)
        {
            using (var directory = FSDirectory.Open(this.IndexFolder))
            {
                using (IndexWriter indexWriter = new IndexWriter(directory, new IndexWriterConfig(LuceneVersion, this._analyzer)))
                {
                    // Same replace-by-id step as IndexDocument, but only the id and the analyzed,
                    // unstored content are added.
                    var deleteQuery = new TermQuery(new Term(IdField, luceneDocument.Id));
                    indexWriter.DeleteDocuments(deleteQuery);

                    var lucenenDocument = new Document();
                    lucenenDocument.Add(new Field(IdField, luceneDocument.Id, Field.Store.YES, Field.Index.NOT_ANALYZED));
                    lucenenDocument.Add(new Field(ContentField, luceneDocument.Content, Field.Store.NO, Field.Index.ANALYZED));
                    indexWriter.AddDocument(lucenenDocument);
                }
            }
        }

        /// <summary>
        /// Returns stored line text rather than content, because content is indexed without being
        /// stored.
        /// </summary>
        public string GetContentDocument(string id)
        {
            if (id == null)
            {
                throw new ArgumentNullException(IdField);
            }

            using (var directory = FSDirectory.Open(this.IndexFolder))
            {
                using (IndexReader reader = DirectoryReader.Open(directory))
                {
                    IndexSearcher searcher = new IndexSearcher(reader);
                    {
                        var luceneQuery = new TermQuery(new Term(IdField, id));

                        // The id is expected to match one document, so one hit is enough; with no
                        // match the code falls through to return null.
                        TopDocs topDocs = searcher.Search(luceneQuery, 1);
                        var hit = topDocs.ScoreDocs.FirstOrDefault();

                        if (hit != null)
                        {
                            Document doc = searcher.Doc(hit.Doc);
                            // Get returns the first line added during indexing, or null when none was stored.
                            return doc.Get(LineTextField);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Hits keep score order, and each document appears once since every hit is a distinct
        /// document.
        /// </summary>
        public List<string> SearchDocument(string searchTerm, Operator _operator = Operator.AND)
        {
            var data = new List<string>();

            using (var directory = FSDirectory.Open(this.IndexFolder))
            {
                using (IndexReader reader = DirectoryReader.Open(directory))
                {
                    IndexSearcher searcher = new IndexSearcher(reader);
                    {

                        // Terms without an explicit field search content; with AND, "red car"
                        // needs both words, and with OR either one.
                        var queryParser = new QueryParser(LuceneVersion, ContentField, this._analyzer);
                        queryParser.DefaultOperator = _operator;

                        // Malformed query syntax makes Parse throw a ParseException.
                        var luceneQuery = queryParser.Parse(searchTerm);
                        // At most 2000 hits come back, highest score first.
                        TopDocs topDocs = searcher.Search(luceneQuery, 2000);
                        ScoreDoc[] hits = topDocs.ScoreDocs;

                        foreach (var item in hits)
                        {
                            Document doc = searcher.Doc(item.Doc);
                            string[] values = doc.GetValues(IdField);
                            // values[0] is the stored id, which both indexing methods add.
                            data.Add(values[0]);
                        }

                        return data;
                    }
                }
            }
        }

        /// <summary>
        /// Identifiers are collected by two searches of the same query, each capped at 2000, into
        /// one list that holds each identifier once.
        /// </summary>
        public List<string> SearchContent(string searchTerm, Operator _operator = Operator.AND)
        {
            var data = new List<string>();

            using (var directory = FSDirectory.Open(this.IndexFolder))
            {
                using (IndexReader reader = DirectoryReader.Open(directory))
                {
                    IndexSearcher searcher = new IndexSearcher(reader);
                    {

                        var queryParser = new QueryParser(LuceneVersion, ContentField, this._analyzer);
                        queryParser.DefaultOperator = _operator;

                        var luceneQuery = queryParser.Parse(searchTerm);
                        TopDocs topDocs = searcher.Search(luceneQuery, 2000);
                        ScoreDoc[] hits = topDocs.ScoreDocs;

                        foreach (var item in hits)
                        {
                            Document doc = searcher.Doc(item.Doc);
                            string[] values = doc.GetValues(IdField);
                            data.Add(values[0]);
                        }

                        // The collector is created with docs scored in order, and its results that
                        // the first set lacks are appended after it.
                        var collector = TopScoreDocCollector.Create(2000, true);
                        searcher.Search(luceneQuery, collector);
                        ScoreDoc[] hits2 = collector.GetTopDocs().ScoreDocs;

                        for (int i = 0; i < hits2.Length; i++)
                        {
                            Document doc = searcher.Doc(hits2[i].Doc);
                            string[] values = doc.GetValues(IdField);
                            // Contains scans the whole list, so this check costs up to 2000
                            // comparisons per hit.
                            if (!data.Contains(values[0]))
                                data.Add(values[0]);
                        }

                        return data;
                    }
                }
            }
        }
    }
}
