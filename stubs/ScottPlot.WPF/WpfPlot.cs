// Stand-in for ScottPlot.WPF's WpfPlot (ScottPlot.WPF is not served by NuGet here): ScottPlot
// itself draws the Plot as a PNG at the element's size, and the element shows that image.
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ScottPlot.WPF
{
    public class WpfPlot : Border
    {
        private readonly System.Windows.Controls.Image image = new System.Windows.Controls.Image();

        public Plot Plot { get; } = new Plot();

        public WpfPlot()
        {
            Child = image;
            SizeChanged += (sender, e) => Refresh();
        }

        public void Refresh()
        {
            if (ActualWidth < 1 || ActualHeight < 1)
            {
                return;
            }
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(Plot.GetImageBytes((int)ActualWidth, (int)ActualHeight, ImageFormat.Png));
            bitmap.EndInit();
            image.Source = bitmap;
        }
    }
}
