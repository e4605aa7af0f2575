namespace DORVAREN.Interface
{
    /// <summary>
    /// The phone's push token.
    /// </summary>
    public interface ITokenService
    {
        string GetFirebaseToken();
    }
}
