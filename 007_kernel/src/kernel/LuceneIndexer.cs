/*
 * Keeps a Lucene.NET 4.8 index of project ideas in the folder given by FilePath, which must be set
 * before any method is called. IndexProject rebuilds the whole index from a project's ideas.
 * AddIdea, DeleteIdea and UpdateIdea change single documents. Every method opens its own
 * IndexWriter and disposes it before returning, and Idea2Doc builds each document from an id field
 * and a content field.
 */
using System;
using Dal.Idea;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.Util;
using galrovex;
using Field = Lucene.Net.Documents.Field;

namespace kernel
{
    public class LuceneIndexer
    {
        private string _sFilePath;

        #region Properties

        public string FilePath
        {
            get { return _sFilePath; }
            set { _sFilePath = value; }
        }

        #endregion

        public LuceneIndexer()
        {
        }

        public void IndexProject(int pProjectId)
        {
            // OpenMode.CREATE replaces any existing index in the folder, so the index ends up
            // holding only this project's ideas.
            var oWriter = new IndexWriter(FSDirectory.Open(_sFilePath), new IndexWriterConfig(LuceneVersion.LUCENE_48, new StandardAnalyzer(LuceneVersion.LUCENE_48)) { OpenMode = OpenMode.CREATE });
            var aProject = new Project(pProjectId);
            var dtIdeas = DalIdea.GetIdeaIdFromAIdea(pProjectId).Tables["result"];
            var dLength = dtIdeas.Rows.Count;
            for (var i = 0; i < dLength; i++)
            {
                var iIdeaId = int.Parse(dtIdeas.Rows[i]["idea_id"].ToString());
                var oDoc = Idea2Doc(iIdeaId);
                oWriter.AddDocument(oDoc);
            }

            // Merges all segments into one after the bulk add. Disposing the writer commits the
            // changes and releases the index lock.
            oWriter.ForceMerge(1);
            oWriter.Dispose();
        }

        public void AddIdea(int pIdeaId)
        {
            //crear document de idea
            var oWriter = new IndexWriter(FSDirectory.Open(_sFilePath), new IndexWriterConfig(LuceneVersion.LUCENE_48, new StandardAnalyzer(LuceneVersion.LUCENE_48)) { OpenMode = OpenMode.APPEND });
            var oDoc = Idea2Doc(pIdeaId);
            oWriter.AddDocument(oDoc);
            oWriter.Dispose();
        }

        public void DeleteIdea(int pIdeaId)
        {
            var oWriter = new IndexWriter(FSDirectory.Open(_sFilePath), new IndexWriterConfig(LuceneVersion.LUCENE_48, new StandardAnalyzer(LuceneVersion.LUCENE_48)) { OpenMode = OpenMode.APPEND });
            // Deletion matches the exact string of the id field, which works because Idea2Doc
            // stores that field NOT_ANALYZED.
            oWriter.DeleteDocuments(new Term("id", pIdeaId.ToString()));
            oWriter.Dispose();
        }

        public void UpdateIdea(int pIdeaId)
        {
            // The delete and the add run only when CfgVar.LuceneResourceEnabled is true. Each
            // opens and commits its own writer, so a failure in AddIdea leaves the idea deleted
            // from the index.
            if (CfgVar.LuceneResourceEnabled)
            {
                DeleteIdea(pIdeaId);
                AddIdea(pIdeaId);
            }
        }

        private Lucene.Net.Documents.Document Idea2Doc(int pIdeaId)
        {
            var o = new Idea(pIdeaId);
            var oDoc = new Lucene.Net.Documents.Document();
            var value = o.GetLuceneFlatValue();
            // The id is stored so that search hits can return it, and it is not analyzed so that
            // it stays a single exact term.
            oDoc.Add(new Field("id", pIdeaId.ToString(), Field.Store.YES, Field.Index.NOT_ANALYZED));
            // The flattened idea text is analyzed for searching but not stored, so it can match
            // queries but cannot be read back from a hit.
            oDoc.Add(new Field("content", value, Field.Store.NO, Field.Index.ANALYZED));
            return oDoc;
        }
    }
}
