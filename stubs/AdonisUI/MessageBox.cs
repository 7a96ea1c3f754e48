// Stand-in for AdonisUI's message box (AdonisUI is not served by NuGet here): it hands the
// model's caption, text and icon on to System.Windows.MessageBox with an OK button.
using System.Collections.Generic;

namespace AdonisUI.Controls
{
    public enum MessageBoxImage
    {
        Information,
        Error
    }

    public interface IMessageBoxButtonModel
    {
    }

    public static class MessageBoxButtons
    {
        public static IMessageBoxButtonModel Ok() => new OkButton();

        private sealed class OkButton : IMessageBoxButtonModel
        {
        }
    }

    public class MessageBoxModel
    {
        public string Caption { get; set; }

        public string Text { get; set; }

        public MessageBoxImage Icon { get; set; }

        public IEnumerable<IMessageBoxButtonModel> Buttons { get; set; }
    }

    public static class MessageBox
    {
        public static void Show(MessageBoxModel model)
        {
            var icon = model.Icon == MessageBoxImage.Error ? System.Windows.MessageBoxImage.Error : System.Windows.MessageBoxImage.Information;
            System.Windows.MessageBox.Show(model.Text, model.Caption, System.Windows.MessageBoxButton.OK, icon);
        }
    }
}
