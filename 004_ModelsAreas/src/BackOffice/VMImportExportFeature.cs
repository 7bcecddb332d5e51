/*
 * Holds a title and an import editor for features.
 */
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice
{
    public class VMImportExportFeature
    {
        public VMTitle Title { get; set; }
        /// <summary>
        /// Created eagerly, so it is never null on a new instance.
        /// </summary>
        public EditorForDataImport FeatureImport { get; set; } = new EditorForDataImport();
    }
}
