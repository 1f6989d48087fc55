/*
 * Builds the option list's item template: each item becomes a ViewCell with a shadowed Frame
 * around a StackLayout that shows a bound title above a bound description.
 */
using Xamarin.Forms;

namespace ValdeVo
{
    public partial class MainPage
    {
        /// <summary>
        /// Item template for the option list: a shadowed card with the option's title and description
        /// </summary>
        private static DataTemplate CreateOptionTemplate()
        {
            // The factory lambda runs for each cell the list creates, so every cell gets its own
            // label instances.
            return new DataTemplate(() =>
            {
                var title = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Binds by name against the cell's BindingContext; an item lacking Title shows no
                // text.
                title.SetBinding(Label.TextProperty, "Title");

                var description = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    VerticalTextAlignment = TextAlignment.Center
                };
                description.SetBinding(Label.TextProperty, "Description");

                // The default vertical orientation stacks children in the order they are added.
                var content = new StackLayout();
                content.Children.Add(title);
                content.Children.Add(description);

                return new ViewCell
                {
                    View = new Frame
                    {
                        HasShadow = true,
                        Content = content
                    }
                };
            });
        }
    }
}
