namespace Seedwork.DomainModel.Specifications
{
    /// <summary>
    /// PageIndex counts from 0; without a PageSize every item is returned.
    /// </summary>
    public interface IPagingOption
    {
        int? PageIndex { get; set; }
        int? PageSize { get; set; }
    }
}
