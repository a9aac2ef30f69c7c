using System;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;

namespace Dorbevo
{
    /// <summary>
    /// Keeps each window's position and size in the settings file, under the window's class name.
    /// </summary>
    internal static class Settings
    {
        private const string KeyPrefix = "Window.";

        /// <summary>
        /// Puts the window where it was last closed. Nothing changes when no placement was saved
        /// or the saved rectangle is on no current screen; the size is restored only for a
        /// resizable window. Never throws.
        /// </summary>
        public static void SetCoordinatesWithAvalonia(Window w)
        {
            string saved = OptionsFile.GetValue(KeyPrefix + w.GetType().Name);
            if (!TryParse(saved, out int x, out int y, out double width, out double height))
                return;

            PixelRect rectangle = new PixelRect(x, y, Math.Max(1, (int)width), Math.Max(1, (int)height));
            bool onScreen = false;
            try
            {
                foreach (var screen in w.Screens.All)
                {
                    if (screen.WorkingArea.Intersects(rectangle))
                    {
                        onScreen = true;
                        break;
                    }
                }
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is NullReferenceException)
            {
                return;
            }
            if (!onScreen)
                return;

            w.Position = new PixelPoint(x, y);
            if (w.CanResize)
            {
                w.Width = Math.Max(width, w.MinWidth);
                w.Height = Math.Max(height, w.MinHeight);
            }
        }

        /// <summary>
        /// Saves the window's position and size; a minimised or maximised window saves nothing.
        /// </summary>
        public static void SaveCoordinatesWithAvalonia(Window w)
        {
            if (w.WindowState != WindowState.Normal)
                return;
            double width = double.IsNaN(w.Width) ? w.Bounds.Width : w.Width;
            double height = double.IsNaN(w.Height) ? w.Bounds.Height : w.Height;
            if (width <= 0 || height <= 0)
                return;
            string value = string.Join(",", w.Position.X.ToString(CultureInfo.InvariantCulture), w.Position.Y.ToString(CultureInfo.InvariantCulture), width.ToString(CultureInfo.InvariantCulture), height.ToString(CultureInfo.InvariantCulture));
            OptionsFile.SetValue(KeyPrefix + w.GetType().Name, value);
            OptionsFile.SaveSettings();
        }

        private static bool TryParse(string value, out int x, out int y, out double width, out double height)
        {
            x = y = 0;
            width = height = 0;
            string[] parts = value.Split(',');
            return parts.Length == 4
                && int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out x)
                && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out y)
                && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out width)
                && double.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out height)
                && width > 0 && height > 0;
        }
    }
}
