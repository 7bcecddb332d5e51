/*
 * Holds the module editor model, which starts as a new, empty instance.
 */
using Models.Areas.Studio.EditorFor;
using Entities;
using Services;
namespace Models.Areas.Studio
{
    public class VMModule
    {
        public EditorForModule ModuleEdit = new EditorForModule();
    }
}
