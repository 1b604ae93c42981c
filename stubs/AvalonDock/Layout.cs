// Stand-in for AvalonDock: the layout types that MainWindow.xaml uses, shown as plain WPF.
// Panes stand side by side and show their contents as tabs; nothing docks, floats or is saved.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "AvalonDock")]

namespace AvalonDock
{
    /// <summary>
    /// Shows its layout root.
    /// </summary>
    public class DockingManager : ContentControl
    {
    }

    /// <summary>
    /// Shows its panel.
    /// </summary>
    public class LayoutRoot : ContentControl
    {
    }

    /// <summary>
    /// Puts its panes side by side in its orientation: an anchorable pane takes its DockWidth,
    /// the others share the rest.
    /// </summary>
    public class LayoutPanel : Grid
    {
        public Orientation Orientation { get; set; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            for (int i = 0; i < this.Children.Count; i++)
            {
                LayoutAnchorablePane anchorablePane = this.Children[i] as LayoutAnchorablePane;
                GridLength size = (anchorablePane != null) ? anchorablePane.DockWidth : new GridLength(1, GridUnitType.Star);
                if (this.Orientation == Orientation.Horizontal)
                {
                    this.ColumnDefinitions.Add(new ColumnDefinition() { Width = size });
                    Grid.SetColumn(this.Children[i], i);
                }
                else
                {
                    this.RowDefinitions.Add(new RowDefinition() { Height = size });
                    Grid.SetRow(this.Children[i], i);
                }
            }
        }
    }

    /// <summary>
    /// Shows its anchorables as tabs.
    /// </summary>
    public class LayoutAnchorablePane : TabControl
    {
        public GridLength DockWidth { get; set; }
    }

    /// <summary>
    /// Shows its documents as tabs.
    /// </summary>
    public class LayoutDocumentPane : TabControl
    {
    }

    /// <summary>
    /// A tab headed by its Title, showing its content.
    /// </summary>
    public class LayoutAnchorable : TabItem
    {
        public string Title
        {
            get { return this.Header as string; }
            set { this.Header = value; }
        }
    }

    /// <summary>
    /// A tab headed by its Title, showing its content.
    /// </summary>
    public class LayoutDocument : TabItem
    {
        public string Title
        {
            get { return this.Header as string; }
            set { this.Header = value; }
        }
    }
}
