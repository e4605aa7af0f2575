// Stand-in for Android's part: it launches the app as the OS does (MainActivity.OnCreate through
// the Android stand-in's launcher) and prints the page shown. The settings (DORVAREN_API,
// DORVAREN_MEDIA, DORVAREN_HUB, DORVAREN_PHOTO) and the phone's data folder (XDG_DATA_HOME) come
// from the environment.
using System;
using Android.App;
using Xamarin.Forms;

// A setting left unset points at the replacement server's usual address on this machine, so the
// run never reaches for the addresses written in the app.
foreach (var (name, value) in new[] { ("DORVAREN_API", "http://127.0.0.1:5080/"), ("DORVAREN_MEDIA", "http://127.0.0.1:5080/"), ("DORVAREN_HUB", "http://127.0.0.1:5080/signalr") })
{
    Environment.SetEnvironmentVariable(name, Environment.GetEnvironmentVariable(name) ?? value);
}
DeviceStandIn.Launch<DORVAREN.Droid.MainActivity>();
Page shown = Xamarin.Forms.Application.Current.MainPage;
if (shown is NavigationPage navigation)
{
    shown = navigation.CurrentPage;
}
Console.WriteLine("Page shown: " + shown.GetType().Name);
Environment.Exit(0);
