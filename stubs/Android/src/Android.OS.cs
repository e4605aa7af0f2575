// Stand-in for Android.OS (Mono.Android): Bundle, IBinder, IParcelable and Build.VERSION of the
// stand-in device (Android.App.DeviceStandIn), an Android 13 (API 33) phone.

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public interface IBinder
    {
    }

    /// <summary>Saved instance state: the stand-in never saves any, so OnCreate gets null.</summary>
    public sealed class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        SV2 = 32,
        Tiramisu = 33
    }

    public class Build : Java.Lang.Object
    {
        public static class VERSION
        {
            /// <summary>The stand-in phone runs Android 13.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}
