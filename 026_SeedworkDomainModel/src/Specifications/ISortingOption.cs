namespace Seedwork.DomainModel.Specifications
{
    /// <summary>
    /// SortingPropertyName is a property or its database column name; a null Ascending sorts
    /// ascending.
    /// </summary>
    public interface ISortingOption
    {
        string SortingPropertyName { get; set; }
        bool? Ascending { get; set; }
    }
}
