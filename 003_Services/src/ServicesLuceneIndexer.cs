/*
 * Builds and maintains Lucene full-text index entries for ideas. Each idea's flattened text
 * becomes a LuceneDocument keyed by the idea id as a string, and DeleteIdea removes by that same
 * key, so the two must stay in step. IndexProject builds the documents in parallel and then writes
 * them one at a time to the project's own index path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Collections.Concurrent;


using Entities;
using kernel;

using Dal.Idea;
using galrovex;

using System.Threading.Tasks;

using Seedwork.Infrastructure.IO.Lucene;

namespace Services
{
    public class ServicesLuceneIndexer
    {
        private string _sFilePath;
        public String FilePath
        {
            get { return _sFilePath; }
            set { _sFilePath = value; }
        }

        public ServicesLuceneIndexer()
        {
            
        }

        public static int IndexProject(int projectId, string filePath)
        {
            var _project = ServicesProject.Get(projectId);

            //Liste des idées du projet
            DataSet _ds = DalIdea.GetIdeaIdFromAIdea(projectId);
            // Reads the idea_id column of the first table; a missing table or column throws before
            // any work starts.
            List<int> _lstIdeas = _ds.Tables[0].AsEnumerable().Select(x => x.Field<int>("idea_id")).ToList();

            List<Task> nodeJobs = new List<Task>();
            ConcurrentBag<LuceneDocument> documents = new ConcurrentBag<LuceneDocument>();

            foreach (int resourceId in _lstIdeas)
            {
                // Each task adds to a ConcurrentBag because List<T> is not safe for concurrent
                // Add. A failed lookup adds a null document.
                nodeJobs.Add(Task.Run(() => documents.Add(GetDocument(resourceId, filePath))));
            }

            Task.WaitAll(nodeJobs.ToArray());

            foreach (var document in documents)
            {
                // Indexation des messages dans l'index du projet
                try
                {
                    // A writer is opened and disposed for each document, and any exception is
                    // swallowed so one bad document does not stop the rest. The return value
                    // counts ideas found, not documents indexed.
                    using (LuceneIndexer luceneWriter = new LuceneIndexer(_project.LuceneIndexPath))
                    {
                        luceneWriter.IndexContent(document);
                    }
                }
                catch (Exception)
                {
                }
            }

            return _lstIdeas.Count;
        }

        public static LuceneDocument GetDocument(int resourceId, string path)
        {
            try
            {
                string _ideaFlatString = ServicesIdea.GetLuceneFlatValue(resourceId);

                // remove "-" char in the content
                _ideaFlatString = _ideaFlatString.Replace("-", " ");
                
                LuceneDocument _document = new LuceneDocument(resourceId.ToString(), _ideaFlatString);
                return _document;
            }
            catch (Exception)
            {
            }

            return null;
        }

        public static void DeleteIdea(int resourceId, string path)
        {
            using (LuceneIndexer luceneWriter = new LuceneIndexer(path))
            {
                luceneWriter.DeleteDocument(resourceId.ToString());
            }
        }

        public static void UpdateIdea(int resourceId, string filePath)
        {
            // Does nothing unless resource indexing is enabled in configuration. It writes to the
            // given path, not to the project's index path.
            if (CfgVar.LuceneResourceEnabled)
            {
                LuceneDocument document = GetDocument(resourceId, filePath);
                using (LuceneIndexer luceneWriter = new LuceneIndexer(filePath))
                {
                    luceneWriter.IndexContent(document);
                }
            }
        }
    }
}
