// Stand-in for Xamarin.Forms' Android renderer: the activity that loads the app, and the screen it
// draws on. Whenever the main thread runs empty it does what a renderer does: every page in the
// app's tree is platform-enabled, the page on top receives SendAppearing (the one it covers
// SendDisappearing), and alerts are held until the device answers them.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        public void LoadApplication(Application application)
        {
            Application.SetCurrentApplication(application);
            PhoneScreen.Show(application);
            application.SendStart();
        }
    }

    public static class PhoneScreen
    {
        static readonly object Subscriber = new object();
        static Page _shown;

        public static Application App { get; private set; }

        /// <summary>Alerts waiting for an answer, oldest first.</summary>
        public static List<AlertArguments> Alerts { get; } = new List<AlertArguments>();

        internal static void Show(Application application)
        {
            if (App == null)
            {
                MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, alert) => Alerts.Add(alert));
                Looper.MainLooper.Idle += Render;
            }
            _shown?.SendDisappearing();
            App = application;
            _shown = null;
            Alerts.Clear();
            Render();
        }

        /// <summary>The page a person sees: the top modal, else the navigation or shell page's current page.</summary>
        public static Page VisiblePage
        {
            get
            {
                var root = App?.MainPage;
                if (root == null)
                    return null;
                var modals = root.Navigation.ModalStack;
                return Leaf(modals.Count > 0 ? modals[modals.Count - 1] : root);
            }
        }

        static Page Leaf(Page page)
        {
            switch (page)
            {
                case NavigationPage navigation:
                    return navigation.CurrentPage == null ? page : Leaf(navigation.CurrentPage);
                case Shell shell:
                    var content = shell.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController;
                    content?.GetOrCreateContent();
                    return shell.CurrentPage ?? page;
                default:
                    return page;
            }
        }

        static IEnumerable<Page> Pages(Page page)
        {
            if (page == null)
                yield break;
            yield return page;
            var children = page is NavigationPage navigation ? navigation.Navigation.NavigationStack
                : page is Shell shell ? new[] { shell.CurrentPage }
                : (IEnumerable<Page>)new Page[0];
            foreach (var child in children.SelectMany(Pages))
                yield return child;
        }

        static void Render()
        {
            var root = App?.MainPage;
            if (root == null)
                return;
            foreach (var page in Pages(root).Concat(root.Navigation.ModalStack.SelectMany(Pages)))
                if (page != null && !page.IsPlatformEnabled)
                    page.IsPlatformEnabled = true;
            var visible = VisiblePage;
            if (visible == _shown)
                return;
            var hidden = _shown;
            _shown = visible;
            hidden?.SendDisappearing();
            visible?.SendAppearing();
        }

        /// <summary>Answers the oldest alert with one of its buttons; false when none has that button.</summary>
        public static bool Answer(string button)
        {
            var alert = Alerts.FirstOrDefault(a => a.Accept == button || a.Cancel == button);
            if (alert == null)
                return false;
            Alerts.Remove(alert);
            alert.SetResult(alert.Accept == button);
            return true;
        }
    }
}
