namespace SERP.BaseService.Apis.Models
{
    /// <summary>
    /// Criteria of the partner list. Only FullTextSearch is read from the filter JSON; the
    /// controller sets the others from the query parameters.
    /// </summary>
    public class ResPartnerQueryModel
    {
        public string Sort { get; set; }
        public int PageSize { get; set; }
        public int CurrentPage { get; set; }
        public string Type { get; set; }
        public bool? IsSmallStreet { get; set; }
        public string FullTextSearch { get; set; }
    }
}
