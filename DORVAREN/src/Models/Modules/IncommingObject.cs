namespace DORVAREN.Models.Modules
{
    /// <summary>
    /// The JSON envelope sent through the hub and in push messages: Module "chat" carries Chat.
    /// </summary>
    public class IncommingObject
    {
        public string Module { get; set; }
        public ChatTrans Chat { get; set; }
    }
}
