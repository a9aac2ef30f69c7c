using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Platform.Storage;

namespace Dorbevo
{
    internal static class FolderDialogs
    {
        /// <summary>
        /// Lets the user pick one folder, starting in initialFolder when it exists (it may be ""),
        /// and returns its local path, or "" when the picker is cancelled or gives no local folder.
        /// </summary>
        public static async Task<string> SelectFolderAsync(string title, string initialFolder, Window owner)
        {
            IStorageProvider storage = owner.StorageProvider;
            if (!storage.CanPickFolder)
                return "";

            FolderPickerOpenOptions options = new FolderPickerOpenOptions { Title = title, AllowMultiple = false };
            if (!string.IsNullOrEmpty(initialFolder) && System.IO.Directory.Exists(initialFolder))
            {
                try
                {
                    options.SuggestedStartLocation = await storage.TryGetFolderFromPathAsync(initialFolder);
                }
                catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is UnauthorizedAccessException)
                {
                    // The picker then starts where the platform chooses.
                }
            }

            var folders = await storage.OpenFolderPickerAsync(options);
            if (folders == null || folders.Count == 0)
                return "";
            return folders[0].TryGetLocalPath() ?? "";
        }
    }
}
