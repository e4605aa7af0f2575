using System.ComponentModel;

namespace DORVAREN.Models.Modules
{
    /// <summary>
    /// An ad category as the server lists it; IsSelect is the filter page's tick, which the tile's
    /// check box follows.
    /// </summary>
    public class AdsCategories : INotifyPropertyChanged
    {
        bool _IsSelect;

        public event PropertyChangedEventHandler PropertyChanged;
        public int Id { get; set; }
        public string CategoryName { get; set; }
        public string CategoryMediaUrl { get; set; }
        public bool IsSelect { get { return _IsSelect; } set { _IsSelect = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSelect")); } }
    }
}
