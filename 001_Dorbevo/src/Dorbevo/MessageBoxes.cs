using System.Threading.Tasks;
using Avalonia.Controls;

namespace Dorbevo
{
    /// <summary>
    /// Modal messages; Avalonia has no message box of its own.
    /// </summary>
    internal static class MessageBoxes
    {
        /// <summary>
        /// Shows the message with an OK button over the owner, titled with the product name,
        /// and completes when it is closed.
        /// </summary>
        public static Task ShowMessage(Window owner, string message)
        {
            return new winHelp(AppCore.CurrentProductName, message).ShowDialog(owner);
        }
    }
}
