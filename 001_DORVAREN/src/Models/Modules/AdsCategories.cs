namespace DORVAREN.Models.Modules
{
    /// <summary>
    /// An ad category as the server lists it; IsSelect is the filter page's tick.
    /// </summary>
    public class AdsCategories
    {
        public int Id { get; set; }
        public string CategoryName { get; set; }
        public string CategoryMediaUrl { get; set; }
        public bool IsSelect { get; set; }
    }
}
