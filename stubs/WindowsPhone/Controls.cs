// Stands in for the phone's runtime: Silverlight's controls, panels and shapes, with just what
// NumberDrum and its XAML use. Nothing is drawn; the host reads the tree.
using System.Collections.Generic;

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

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>
        /// What a finger on the screen does: raises Click when the button is enabled.
        /// </summary>
        public void Tap()
        {
            if (IsEnabled)
                Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public enum Orientation
    {
        Vertical,
        Horizontal
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class Grid : Panel
    {
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();

        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();

        public static void SetRow(UIElement element, int value)
        {
            element.row = value;
        }

        public static int GetRow(UIElement element)
        {
            return element.row;
        }

        public static void SetColumn(UIElement element, int value)
        {
            element.column = value;
        }

        public static int GetColumn(UIElement element)
        {
            return element.column;
        }
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; }
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
    }
}
