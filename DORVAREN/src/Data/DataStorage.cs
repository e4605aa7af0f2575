using System;

namespace DORVAREN.Data
{
    /// <summary>
    /// The last chat payload received for the open conversation; setting it raises DataChanged.
    /// </summary>
    public static class DataStorage
    {
        static string _CurrentData;
        public static event EventHandler DataChanged;

        public static string CurrentData
        {
            get { return _CurrentData; }
            set
            {
                _CurrentData = value;
                DataChanged?.Invoke(null, EventArgs.Empty);
            }
        }
    }
}
