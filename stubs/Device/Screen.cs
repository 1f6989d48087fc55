// Stand-in for the phone's screen: shows the page on top as numbered text lines (title, labels,
// entries, buttons and tappable views, images, list rows, toolbar items, web views, maps, a
// shell's flyout), what is shown over it (alerts, busy dialog, camera) and what the app asked the
// phone to do, and carries out a person's commands on the main thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;

namespace DeviceConsole
{
    public class Line
    {
        public string Text;
        public Action Tap;
        public Action<string> Type;
    }

    public class Screen
    {
        int _opened, _started;

        public List<Line> Lines { get; private set; } = new List<Line>();

        /// <summary>Reads the screen on the main thread and returns it as numbered lines.</summary>
        public async Task<string> Read()
        {
            var lines = await Looper.MainLooper.RunAsync(() => Task.FromResult(Build()));
            Lines = lines;
            var text = string.Join("\n", lines.Select((l, i) => $" [{i + 1}] {l.Text}"));
            foreach (var alert in PhoneScreen.Alerts)
                text += $"\n!! alert \"{alert.Title}\": {alert.Message}  " + string.Join(" ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => $"[{b}]"));
            foreach (var dialog in Handset.Dialogs.ToList())
                text += $"\n.. busy: {dialog.Message}";
            if (Handset.CameraTitle != null)
                text += $"\n.. camera open: {Handset.CameraTitle} (camera FILE / camera cancel)";
            foreach (var crash in Handset.Crashes.ToList())
                text += $"\n!! crash: {crash.GetType().Name}: {crash.Message}";
            return text;
        }

        /// <summary>What the app asked the phone to do since the last call: addresses opened, intents started.</summary>
        public string PhoneRequests()
        {
            var said = Handset.Opened.Skip(_opened).Select(u => $"-> opened {u}").ToList();
            foreach (var intent in Handset.Started.Skip(_started))
            {
                var target = intent.Extras.TryGetValue(Intent.ExtraIntent, out var inner) ? (Intent)inner : intent;
                said.Add($"-> share sheet \"{intent.GetStringExtra(Intent.ExtraTitle)}\": text \"{target.GetStringExtra(Intent.ExtraText)}\", title \"{target.GetStringExtra(Intent.ExtraSubject)}\", file {(target.Extras.TryGetValue(Intent.ExtraStream, out var file) ? file : "none")}");
            }
            _opened = Handset.Opened.Count;
            _started = Handset.Started.Count;
            return string.Join("\n", said);
        }

        /// <summary>Waits until the app settles: nothing queued and the screen unchanged for a short while.</summary>
        public async Task<string> Settle(int quietMs = 400, int maxMs = 15000)
        {
            var text = await Read();
            var stableSince = DateTime.UtcNow;
            var until = DateTime.UtcNow.AddMilliseconds(maxMs);
            while (DateTime.UtcNow < until)
            {
                await Task.Delay(50);
                var now = await Read();
                if (now != text || !Looper.MainLooper.IsIdle)
                {
                    text = now;
                    stableSince = DateTime.UtcNow;
                }
                else if ((DateTime.UtcNow - stableSince).TotalMilliseconds >= quietMs)
                    break;
            }
            return text;
        }

        static List<Line> Build()
        {
            var lines = new List<Line>();
            var page = PhoneScreen.VisiblePage;
            if (page == null)
                return lines;
            lines.Add(new Line { Text = $"== {page.Title ?? page.GetType().Name} ==" });
            foreach (var item in page.ToolbarItems)
            {
                var menu = item;
                lines.Add(new Line { Text = $"toolbar \"{menu.Text}\"", Tap = () => ((IMenuItemController)menu).Activate() });
            }
            if (PhoneScreen.App.MainPage is Shell shell && page.Navigation.NavigationStack.Count <= 1 && page.Navigation.ModalStack.Count == 0)
            {
                var controller = (IShellController)shell;
                foreach (var element in controller.GenerateFlyoutGrouping().SelectMany(g => g))
                {
                    var target = element;
                    var title = (element as BaseShellItem)?.Title ?? (element as MenuItem)?.Text;
                    lines.Add(new Line { Text = $"{(element is IMenuItemController ? "menu" : "flyout")} \"{title}\"", Tap = () => controller.OnFlyoutItemSelected(target) });
                }
            }
            Walk(page, lines);
            return lines;
        }

        static string Texts(Element element) =>
            string.Join(" / ", Descendants(element).OfType<Label>().Where(l => l.IsVisible && !string.IsNullOrEmpty(l.Text)).Select(l => l.Text));

        static IEnumerable<Element> Descendants(Element element)
        {
            if (element is VisualElement v && !v.IsVisible)
                yield break;
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren.SelectMany(Descendants))
                yield return child;
        }

        static View RowView(object template, object item)
        {
            var content = template is DataTemplate dataTemplate ? dataTemplate.CreateContent() : null;
            var view = content is ViewCell cell ? cell.View : content as View;
            if (view != null)
                view.BindingContext = item;
            return view;
        }

        static void Walk(Element element, List<Line> lines)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            switch (element)
            {
                case View view when tap != null:
                    lines.Add(new Line { Text = $"button \"{Texts(view)}\"", Tap = () => tap.SendTapped(view) });
                    return;
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                        lines.Add(new Line { Text = label.Text });
                    return;
                case Entry entry:
                    lines.Add(new Line
                    {
                        Text = $"entry \"{entry.Placeholder}\"{(entry.IsPassword ? " (password)" : "")}{(entry.IsReadOnly ? " (read-only)" : "")}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}",
                        Type = text => { if (!entry.IsReadOnly) entry.Text = text; }
                    });
                    return;
                case Editor editor:
                    lines.Add(new Line { Text = $"editor \"{editor.Placeholder}\": {editor.Text}", Type = text => editor.Text = text });
                    return;
                case Button button:
                    var name = !string.IsNullOrEmpty(button.Text) ? button.Text
                        : button is ButtonCircle.FormsPlugin.Abstractions.CircleButton circle ? circle.Icon : (button.ImageSource as FileImageSource)?.File;
                    lines.Add(new Line
                    {
                        Text = $"button \"{name}\"{(button.IsEnabled ? "" : " (disabled)")}",
                        Tap = () => { if (button.IsEnabled) ((IButtonController)button).SendClicked(); }
                    });
                    return;
                case Image _:
                    lines.Add(new Line { Text = "[image]" });
                    return;
                case WebView web:
                    lines.Add(new Line { Text = $"web view: {(web.Source as UrlWebViewSource)?.Url}" });
                    return;
                case Map map:
                    var region = map.VisibleRegion;
                    lines.Add(new Line { Text = region == null ? "map: no region" : $"map: {region.Center.Latitude}, {region.Center.Longitude} ({region.Radius.Meters} m)" });
                    return;
                case ListView list:
                    AddRows(lines, list.ItemsSource, list.ItemTemplate, item => list.SelectedItem = item, null);
                    return;
                case CollectionView collection:
                    AddRows(lines, collection.ItemsSource, collection.ItemTemplate, item => collection.SelectedItem = item, collection.EmptyView);
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, lines);
        }

        static void AddRows(List<Line> lines, IEnumerable items, object template, Action<object> select, object empty)
        {
            var rows = items?.Cast<object>().ToList() ?? new List<object>();
            foreach (var item in rows)
            {
                var row = item;
                var view = RowView(template, item);
                lines.Add(new Line { Text = $"row: {(view == null ? item.ToString() : Texts(view))}", Tap = () => select(row) });
            }
            if (rows.Count == 0)
            {
                if (empty is View emptyView)
                    Walk(emptyView, lines);
                else
                    lines.Add(new Line { Text = $"(empty list{(empty == null ? "" : ": " + empty)})" });
            }
        }
    }
}
