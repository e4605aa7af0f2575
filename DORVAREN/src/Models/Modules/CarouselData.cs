namespace DORVAREN.Models.Modules
{
    /// <summary>
    /// A choice in the post form's category picker.
    /// </summary>
    public class CarouselData
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
