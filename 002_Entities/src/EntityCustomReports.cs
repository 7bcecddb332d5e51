/*
 * A custom report record in which every property carries a DataNames name; Title and Description
 * each sit beside a translated text, and ExtId is a string while Id is an int.
 */
namespace Entities
{
    public class EntityCustomReports
    {
        [DataNames("id")]
        public int Id { get; set; }
        [DataNames("Ext_Id")]
        public string ExtId { get; set; }
        [DataNames("title")]
        public string Title { get; set; }
        [DataNames("translatedtitle")]
        public string TranslatedTitle { get; set; }
        [DataNames("Description")]
        public string Description { get; set; }
        [DataNames("translatedDescr")]
        public string TranslatedDescr { get; set; }
        [DataNames("FileName")]
        public string FileName { get; set; }
        [DataNames("ProjectId")]
        public int ProjectId { get; set; }
    }
}
