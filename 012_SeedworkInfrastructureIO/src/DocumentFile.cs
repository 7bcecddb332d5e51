/*
 * Holds extracted text as pages of numbered lines. Only readers in this assembly can build or fill
 * it, through its internal constructors and setters. Callers only read the lists.
 */
using System.Collections.Generic;
using SeedworkInfrastructure.IO.Helpers;

namespace SeedworkInfrastructure.IO
{
    public class DocumentFile
    {
        public List<Page> Pages { get; private set; }

        internal DocumentFile()
        {
            Pages = new List<Page>();
        }

        public class Page
        {
            /// <summary>
            /// Stays -1 until a reader assigns a 1-based number.
            /// </summary>
            public int PageNumber { get; internal set; } = -1;

            public List<Line> Lines { get; private set; }

            internal Page()
            {
                Lines = new List<Line>();
            }

            public class Line
            {
                public int LineNumber { get; internal set; } = -1;

                public string LineContent { get; internal set; }

                internal  Line(){}
            }
        }
    }
}
