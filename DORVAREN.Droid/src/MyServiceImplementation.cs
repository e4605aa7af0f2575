/*
 * Implements IMyService for the shared Xamarin.Forms code. StartMyService starts the foreground
 * service from the main activity's context, unless a running service already has the expected
 * class name. OnBind returns null, so binding yields no interface.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using DORVAREN.Interface;

[assembly: Xamarin.Forms.Dependency(typeof(DORVAREN.Droid.MyServiceImplementation))]

namespace DORVAREN.Droid
{
    public class MyServiceImplementation : Service, IMyService
    {
        /// <summary>
        /// Read once, when the dependency service creates this object, so MainActivity.Instance has
        /// to be set before the first resolve.
        /// </summary>
        Context context = MainActivity.Instance;

        public void StartMyService()
        {
            if (!IsMyServiceRunning(context))
            {
                // Uses plain StartService on every Android version, unlike the boot receiver's
                // version check.
                context.StartService(new Intent(context, typeof(YourForegroundService)));
            }
        }
        private bool IsMyServiceRunning(Context context)
        {
            ActivityManager manager = (ActivityManager)context.GetSystemService(Context.ActivityService);

            foreach (ActivityManager.RunningServiceInfo service in manager.GetRunningServices(Int32.MaxValue))
            {
                if (service.Service.ClassName.Equals("com.dorvaren.YourForegroundService"))
                {
                    return true;
                }
            }
            return false;
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }
    }
}
