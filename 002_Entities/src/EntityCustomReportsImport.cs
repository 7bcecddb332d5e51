/*
 * Plain holder for one report's file name, culture, title and description, with no DataNames tags.
 */
namespace Entities
{
    public class EntityCustomReportsImport
    {
        public string FileName { get; set; }
        public string Culture { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
