/*
 * Holds one item to be indexed: an identifier plus either raw file bytes with a lowercased
 * extension and an empty tag list, or plain text content. Path can be set after construction, and
 * both constructors reject a null identifier.
 */
using System;
using System.Collections.Generic;

namespace Seedwork.Infrastructure.IO.Lucene
{
    public class LuceneDocument
    {
        public string Id
        {
            get; private set;
        }

        public byte[] RawDocument
        {
            get; private set;
        }

        public string DocumentExtension
        {
            get; private set;
        }

        public string Content
        {
            get; private set;
        }

        public List<string> MetaData
        {
            get; private set;
        }

        public string Path
        {
            get;
            set;
        }

        public LuceneDocument(string id, byte[] rawDocument, string documentExtension = null)
        {
            this.Id = id;
            this.RawDocument = rawDocument;
            this.DocumentExtension = documentExtension?.ToLower();
            this.MetaData = new List<string>();
            Validate();
        }

        /// <summary>
        /// Leaves RawDocument, DocumentExtension and MetaData null, so only Id and Content carry
        /// data; IndexContent reads just those two.
        /// </summary>
        public LuceneDocument(string id, string content)
        {
            this.Id = id;
            this.Content = content;
            Validate();
        }

        private void Validate()
        {
            if (Id == null)
            {
                throw new ArgumentNullException("Id");
            }
        }
    }
}
