namespace DORVAREN.Models.Modules
{
    /// <summary>
    /// A filter slot of the filter page: the flagged slot takes the category that is picked.
    /// </summary>
    public class AdsSubCategories
    {
        public bool IsCategorySelected { get; set; }
        public AdsCategories SelectedCategory { get; set; }
    }
}
