namespace Entities
{
    /// <summary>
    /// One category in a flattened tree, with its depth in lvl.
    /// </summary>
    public class EntityNestedTag
    {
        public int Index { get; set; }
        public int lvl { get; set; }
        public string label { get; set; }
        public string log { get; set; }
    }
}
