// Stand-in for a person's hands on the phone: the device console's commands, carried out on the
// main thread as taps, typing, pull to refresh, back, alert answers, GPS fixes, camera pictures and
// permission settings.
using System;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DeviceConsole
{
    public static class Commands
    {
        public const string Help = "commands: tap N | type N TEXT | refresh | back | answer BUTTON | gps LAT LON | camera FILE | camera cancel | deny PERMISSION | allow PERMISSION | quit";

        static string PermissionName(string name) => name.Contains('.') ? name : "android.permission." + name.ToUpperInvariant();

        /// <summary>Carries out one command; returns an error to show, or null.</summary>
        public static async Task<string> Run(Screen screen, string command)
        {
            var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return null;
            await screen.Read();
            Line Numbered() => int.TryParse(words.ElementAtOrDefault(1), out var n) && n >= 1 && n <= screen.Lines.Count ? screen.Lines[n - 1] : null;
            switch (words[0])
            {
                case "tap":
                    var tapped = Numbered();
                    if (tapped?.Tap == null)
                        return "nothing to tap there";
                    await Looper.MainLooper.RunAsync(tapped.Tap);
                    return null;
                case "type":
                    var typed = Numbered();
                    if (typed?.Type == null)
                        return "nothing to type into there";
                    await Looper.MainLooper.RunAsync(() => typed.Type(words.ElementAtOrDefault(2) ?? ""));
                    return null;
                case "refresh":
                    return await Looper.MainLooper.RunAsync(() => Task.FromResult(Refresh(PhoneScreen.VisiblePage))) ? null : "nothing to refresh";
                case "back":
                    await Looper.MainLooper.RunAsync(() =>
                    {
                        var root = PhoneScreen.App.MainPage;
                        if (root.Navigation.ModalStack.Count > 0)
                            root.Navigation.PopModalAsync();
                        else
                            root.SendBackButtonPressed();
                    });
                    return null;
                case "answer":
                    var button = command.Trim().Substring("answer".Length).Trim();
                    return await Looper.MainLooper.RunAsync(() => Task.FromResult(PhoneScreen.Answer(button))) ? null : "no alert has that button";
                case "gps" when words.Length == 3 && double.TryParse(words[1], out var lat) && double.TryParse(words[2], out var lon):
                    Handset.SetGps(lat, lon);
                    return null;
                case "camera" when words.Length >= 2:
                    var file = command.Trim().Substring("camera".Length).Trim();
                    return Handset.TakePicture(file == "cancel" ? null : System.IO.Path.GetFullPath(file)) ? null : "the camera is not open";
                case "deny" when words.Length == 2:
                    Handset.Denied.Add(PermissionName(words[1]));
                    Handset.Granted.Remove(PermissionName(words[1]));
                    return null;
                case "allow" when words.Length == 2:
                    Handset.Denied.Remove(PermissionName(words[1]));
                    return null;
                default:
                    return Help;
            }
        }

        /// <summary>Pulls to refresh the first list or refresh view of the page.</summary>
        static bool Refresh(Element element)
        {
            switch (element)
            {
                case ListView list when list.IsPullToRefreshEnabled && list.IsVisible:
                    list.BeginRefresh();
                    return true;
                case RefreshView view:
                    view.IsRefreshing = true;
                    return true;
            }
            return element != null && ((IElementController)element).LogicalChildren.Any(Refresh);
        }
    }
}
