namespace DORVAREN.Models.Modules
{
    /// <summary>
    /// A coin pack offered in the store.
    /// </summary>
    public class SP_MyStore
    {
        public int Id { get; set; }
        public string Product { get; set; }
        public string ProdCode { get; set; }
        public int Price { get; set; }
    }
}
