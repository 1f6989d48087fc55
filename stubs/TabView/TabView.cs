// Stand-in for Xam.Plugin.TabView: one button per tab header above the selected tab's content.
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Xam.Plugin.TabView
{
    public class TabItem
    {
        public string HeaderText { get; set; }
        public View Content { get; set; }
    }

    public class TabViewControl : ContentView
    {
        int _selected;

        public TabViewControl()
        {
            ItemSource.CollectionChanged += (s, e) => Show();
        }

        public ObservableCollection<TabItem> ItemSource { get; } = new ObservableCollection<TabItem>();

        public int SelectedTabIndex
        {
            get => _selected;
            set { _selected = value; Show(); }
        }

        void Show()
        {
            var headers = new StackLayout { Orientation = StackOrientation.Horizontal };
            foreach (var tab in ItemSource.ToList())
            {
                var index = ItemSource.IndexOf(tab);
                var header = new Button { Text = tab.HeaderText };
                header.Clicked += (s, e) => SelectedTabIndex = index;
                headers.Children.Add(header);
            }
            var layout = new StackLayout { Children = { headers } };
            if (_selected < ItemSource.Count)
                layout.Children.Add(ItemSource[_selected].Content);
            Content = layout;
        }
    }
}
