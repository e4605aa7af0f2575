using DORVAREN.Interface;
using Firebase.Messaging;

[assembly: Xamarin.Forms.Dependency(typeof(DORVAREN.Droid.TokenService))]
namespace DORVAREN.Droid
{
    /// <summary>
    /// The push token that Firebase issued to this phone.
    /// </summary>
    public class TokenService : ITokenService
    {
        public string GetFirebaseToken()
        {
            return FirebaseMessaging.Instance.GetToken().Result;
        }
    }
}
