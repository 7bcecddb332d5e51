/*
 * Describes one feature: id, label, description, category and whether it is enabled.
 */
using System.Web;

namespace Models.Areas.BackOffice{
    public class VMFeatures
    {
        public int FeatureId { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public string Category { get; set; }
    
    }
}
