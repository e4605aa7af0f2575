namespace DORVAREN.Interface
{
    /// <summary>
    /// Starts the chat service in the background.
    /// </summary>
    public interface IMyService
    {
        void StartMyService();
    }
}
