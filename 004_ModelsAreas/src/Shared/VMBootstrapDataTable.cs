/*
 * Builds the view model for a table: headers, rows, filters, display settings and timing. Rows
 * come from the IDatasColumns sequence when it holds any item, otherwise from the DatasColumns
 * list. NumberResult and SerializeDatas both follow that choice. Constructors start the back-end
 * and total stopwatches; SerializeDatas times only its own JSON work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Models.Areas.Shared
{
    public class VMBootstrapDataTable
    {
        public bool TranslateHeaderColumns { get; set; } = true;
        public List<string> HeaderColumns { get; set; }
        public List<string> HeaderColumnsHidden { get; set; } = new List<string>();
        public List<List<string>> DatasColumns { get; set; } = new List<List<string>>();

        public string DefaulSearchFilter { get; set; }
        public int TableHeight { get; set; } = 700;
        public Dictionary<int, string> ColumnFilter { get; set; } = new Dictionary<int, string>();

        public string Name { get; set; }
        public string Title { get; set; }
        public bool ExportEnabled { get; set; }

        public System.Diagnostics.Stopwatch BackEndTreatmentTime { get; set; } = new System.Diagnostics.Stopwatch();
        public System.Diagnostics.Stopwatch SerializingTime { get; set; } = new System.Diagnostics.Stopwatch();
        public System.Diagnostics.Stopwatch TotalTime { get; set; } = new System.Diagnostics.Stopwatch();

        /// <summary>
        /// Example: with IDatasColumns empty and DatasColumns holding 3 rows, this returns 3; with
        /// 5 rows in IDatasColumns it returns 5 whatever DatasColumns holds.
        /// </summary>
        public int NumberResult
        {
            get
            {

                if (IDatasColumns != null && IDatasColumns.Any()) return IDatasColumns.Count();
                return DatasColumns.Count();
            }
        }
        public string CacheKey { get; set; }
        public string Method { get; set; }
        public IEnumerable<List<string>> IDatasColumns { get; set; } = Enumerable.Empty<List<string>>();
        public int? FixedColumnLeft { get; set; }
        public int? FixedColumnRight { get; set; }

        /// <summary>
        /// Nothing in this class stops these two stopwatches; the caller must stop them.
        /// </summary>
        public VMBootstrapDataTable()
        {
            BackEndTreatmentTime.Start();
            TotalTime.Start();
        }
        /// <summary>
        /// The lists are kept by reference, not copied.
        /// </summary>
        public VMBootstrapDataTable(List<string> _headerColumns, List<List<string>> _datasColumns)
        {
            BackEndTreatmentTime.Start();
            TotalTime.Start();
            HeaderColumns = _headerColumns;
            DatasColumns = _datasColumns;
        }

        /// <summary>
        /// Stopwatch.Start resumes rather than resets, so calling this twice adds both runs to
        /// SerializingTime.
        /// </summary>
        public string SerializeDatas()
        {
            SerializingTime.Start();
            // MaxJsonLength is raised above the serializer's default so large tables can be
            // returned.
            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer { MaxJsonLength = 86753090 };
            var serialized = (IDatasColumns != null && IDatasColumns.Any()) ? serializer.Serialize(IDatasColumns) : serializer.Serialize(DatasColumns);
            SerializingTime.Stop();
            return serialized;
        }

    }
}
