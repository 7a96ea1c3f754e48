// Stand-in for AdonisUI's AdonisWindow (AdonisUI is not served by NuGet here): a plain Window
// that shows its TitleBarContent in a bar above the window's own content.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace AdonisUI.Controls
{
    public class AdonisWindow : Window
    {
        public static readonly DependencyProperty TitleBarContentProperty =
            DependencyProperty.Register(nameof(TitleBarContent), typeof(object), typeof(AdonisWindow));

        public object TitleBarContent
        {
            get => GetValue(TitleBarContentProperty);
            set => SetValue(TitleBarContentProperty, value);
        }

        public AdonisWindow()
        {
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetBinding(Border.BackgroundProperty, new Binding(nameof(Background)) { RelativeSource = RelativeSource.TemplatedParent });
            var dock = new FrameworkElementFactory(typeof(DockPanel));
            var titleBar = new FrameworkElementFactory(typeof(ContentPresenter));
            titleBar.SetValue(DockPanel.DockProperty, Dock.Top);
            titleBar.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(TitleBarContent)) { RelativeSource = RelativeSource.TemplatedParent });
            var adorner = new FrameworkElementFactory(typeof(AdornerDecorator));
            adorner.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            dock.AppendChild(titleBar);
            dock.AppendChild(adorner);
            border.AppendChild(dock);
            // No window chrome, title, icon or caption buttons here, so the system frame stays;
            // AdonisUI's AdonisWindow draws its own title bar.
            Template = new ControlTemplate(typeof(AdonisWindow)) { VisualTree = border };
        }
    }
}
