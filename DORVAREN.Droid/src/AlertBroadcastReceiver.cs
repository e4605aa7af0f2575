/*
 * Starts the foreground service after the device boots, unless a running service already has the
 * expected class name. OnReceive calls IsMyServiceRunning first and builds the start intent only
 * when that check returns false. Every exception in both methods is caught and dropped. A failed
 * check therefore counts as not running, and a failed start leaves no trace.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Android.App;
using Android.Content;

namespace DORVAREN.Droid
{
    /// <summary>
    /// Exported with a filter for the boot-completed action, so the system delivers this broadcast
    /// after each restart; no other field of the intent is read.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = true)]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    public class AlertBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                if (!IsMyServiceRunning(context))
                {
                    try
                    {
                        // Start the service
                        Intent serviceIntent = new Intent(context, typeof(YourForegroundService));
                        // From Android 8 the app is in the background here, so the service is started
                        // as a foreground service. Any failure is swallowed, so a boot broadcast
                        // never crashes the receiver.
                        if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
                            context.StartForegroundService(serviceIntent);
                        else
                            context.StartService(serviceIntent);
                    }
                    catch (Exception e)
                    {
                    }
                }

            }
            catch (Exception e)
            {
            }
        }

        // Walks the running-service list and compares each entry's class name with one fixed,
        // fully qualified name. Returns true on the first match, and false when nothing matches or
        // any call throws.
        private bool IsMyServiceRunning(Context context)
        {
            try
            {
                ActivityManager manager  = (ActivityManager)context.GetSystemService(Context.ActivityService);
                // Int32.MaxValue asks for as many entries as the system will return, so the list
                // is not cut off before a match.
                IList<ActivityManager.RunningServiceInfo> services = manager.GetRunningServices(Int32.MaxValue);

                foreach (ActivityManager.RunningServiceInfo service in services)
                {
                    if (service.Service.ClassName.Equals("com.dorvaren.YourForegroundService"))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {

            }
            return false;
        }
    }
}
