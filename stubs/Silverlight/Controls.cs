// Stand-in for the Silverlight runtime's element types that the project uses.
using System.Collections.Generic;

namespace System.Windows
{
    public class UIElement
    {
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public object Tag { get; set; }

        public double Width { get; set; } = double.NaN;

        public double Height { get; set; } = double.NaN;

        public double MinWidth { get; set; }

        public Thickness Margin { get; set; }

        public object FindName(string name)
        {
            // Finds only the names that LoadComponent registered on this element, whereas
            // Silverlight's FindName searches the element's whole namescope.
            object element;
            this.names.TryGetValue(name, out element);
            return element;
        }
    }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        public double Left, Top, Right, Bottom;
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : Control
    {
        public UIElement Content { get; set; }
    }

    public class ItemsControl : Control
    {
        public List<object> Items { get; } = new List<object>();
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }
}

namespace System.Windows.Documents
{
    public class Run
    {
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard
    {
    }
}
