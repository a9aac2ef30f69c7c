using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Dorbevo
{
    /// <summary>
    /// A modal window that shows a help or message text, scrolled and wrapped, with one button
    /// that closes it.
    /// </summary>
    internal partial class winHelp : Window
    {
        public winHelp()
        {
            InitializeComponent();
        }

        public winHelp(string title, string text) : this()
        {
            Title = title;
            txtHelp.Text = text;
        }

        public void cmdClose_Click(object? sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
