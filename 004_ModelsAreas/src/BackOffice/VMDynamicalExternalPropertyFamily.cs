/*
 * Groups a property-family list, its title, an edit form and an import form for one back-office
 * screen.
 */
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Newtonsoft.Json;
using Services;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace Models.Areas.BackOffice
{
    public class VMDynamicalExternalPropertyFamily
    {
        public VMEntityList DynamicalExternalPropertyFamily { get; set; }
        public VMTitle Title { get; set; }
        public EditorForDynamicalExternalPropertyFamily DynamicalExternalPropertyFamilyEdit { get; set; }
        /// <summary>
        /// Only the import editor is created here; the other three stay null until set.
        /// </summary>
        public EditorForDataImport DynamicalExternalPropertyFamilyImport { get; set; } = new EditorForDataImport();

    }
}
