/*
 * Wraps a single resource editor for the resource page.
 */
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Models.Areas.BackOffice;
using System.ComponentModel.DataAnnotations;
using System.Web.Script.Serialization;

namespace Models.Areas.BackOffice
{
    public class VMResource
    {
        /// <summary>
        /// A public field created with the object; the constructor adds nothing else.
        /// </summary>
        public EditorForResource ResourceEdit = new EditorForResource();

        public VMResource()
        {
        }
    }
}
