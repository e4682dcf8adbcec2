/*
 * Defines a Button whose content is built in code from two dependency properties, an image file
 * name and a caption. When either property changes, its callback reads the other property's
 * current value and passes both to one helper. The helper replaces the button's content with a new
 * grid that holds the image beside the text, and it resets the button's alignment. Because the
 * content is replaced whole, any Content set directly is lost as soon as ImageName or Text
 * changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PelraLia.Eam.ConfigTool.Services;

namespace PelraLia.Eam.ConfigTool.Views.Controls
{
    public class ImageButton : Button
    {
        public static DependencyProperty ImageNameProperty; 
        public static DependencyProperty TextProperty;

        static ImageButton()
        {
            // Both properties default to null, so their callbacks fire only once a different value
            // is set.
            ImageButton.ImageNameProperty = DependencyProperty.Register("ImageName", typeof(String), typeof(ImageButton), new PropertyMetadata(new PropertyChangedCallback(OnImageNameChanged)));
            ImageButton.TextProperty = DependencyProperty.Register("Text", typeof(String), typeof(ImageButton), new PropertyMetadata(new PropertyChangedCallback(OnTextChanged)));
            // Makes WPF look for a default style keyed to ImageButton instead of reusing the plain
            // Button style.
            ImageButton.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        public string ImageName { 
            get {
                return (string)this.GetValue(ImageNameProperty);
            }
            set {
                this.SetValue(ImageNameProperty, value);
            }
        }

        public string Text {
            get
            {
                return (string)this.GetValue(TextProperty);
            }
            set
            {
                this.SetValue(TextProperty, value);
            }
        }

        public static void OnImageNameChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var button = o as ImageButton;
            var imageName = e.NewValue  as string;
            // The new image name comes from the event args, while the text is whatever Text
            // currently holds, so setting both properties builds the content twice.
            SetButtonContent(button, imageName, button.Text);
        }
        /// <summary>
        /// Changes the original Text (Content) of the button to a Text + Image combination
        /// </summary>
        /// <param name="o">The button</param>
        public static void OnTextChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var button = o as ImageButton;
            var text = e.NewValue as string;
            SetButtonContent(button, button.ImageName, text);
        }

        private static void SetButtonContent(ImageButton button, string imageName, string text)
        {
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // Column 0 sizes itself to the image and column 1 takes the remaining width for the
            // text.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // A pack-style relative URI into this assembly's resources, so an ImageName of
            // "save.png" resolves to
            // "/PelraLia.Eam.ConfigTool;component/Resources/Images/save.png".
            // With no image name yet (Text set first, or alone) the grid holds the text only.
            if (!String.IsNullOrEmpty(imageName))
            {
                Uri uri = new Uri(String.Format("/PelraLia.Eam.ConfigTool;component/Resources/Images/{0}", imageName), UriKind.Relative);

                var image = new BitmapImage(uri);

                Image i = new Image{ Source = image };
                Grid.SetRow(i, 0);
                Grid.SetColumn(i, 0);
                grid.Children.Add(i);
            }

            TextBlock t = new TextBlock { Text = text };
            Grid.SetRow(t, 0);
            Grid.SetColumn(t, 1);
            grid.Children.Add(t);

            // These run on every rebuild, so they override any alignment given in markup once
            // either property changes.
            button.HorizontalAlignment = HorizontalAlignment.Stretch;
            button.VerticalAlignment = VerticalAlignment.Stretch;
            button.HorizontalContentAlignment = HorizontalAlignment.Left;
            button.VerticalContentAlignment = VerticalAlignment.Center;
            button.Content = grid;
        }

    }
}
