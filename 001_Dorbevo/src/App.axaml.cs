using Avalonia;
using Avalonia.Markup.Xaml;

namespace Dorbevo
{
    /// <summary>
    /// The application the dialogs run in: the Fluent and DataGrid themes, the Dorbevo brushes
    /// and styles. The settings file is read once at start, so the dialogs show the saved values.
    /// </summary>
    public partial class App : Application
    {
        public override void Initialize()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public override void OnFrameworkInitializationCompleted()
        {
            if (!Avalonia.Controls.Design.IsDesignMode)
                OptionsFile.LoadSettings();
            base.OnFrameworkInitializationCompleted();
        }
    }
}
