namespace DORVAREN
{
    /// <summary>
    /// Takes data that the Android side receives.
    /// </summary>
    public interface IDataService
    {
        void ReceivedData(string data);
    }
}
