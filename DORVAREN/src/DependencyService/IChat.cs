namespace DORVAREN.DependencyService
{
    /// <summary>
    /// Sends a chat message, as JSON, through the chat service.
    /// </summary>
    public interface IChat
    {
        void ServiceMessage(string parameter);
    }
}
