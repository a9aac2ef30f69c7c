using System;
using System.IO;
using System.Threading.Tasks;

/// <summary>
/// The tasks run before the licence check at start-up. None of them reaches a network: there is
/// no update server, so no version newer than the running one is ever known.
/// </summary>
internal static class StartupTasks
{
    private const string SkippedVersionKey = "Update.SkippedVersion";

    /// <summary>
    /// The newest version known; "" until the update check has run, never null.
    /// </summary>
    public static string LatestVersion { get; private set; } = "";

    /// <summary>
    /// A version the user chose not to be told about; "" when none.
    /// </summary>
    public static string SkippedVersion { get; private set; } = "";

    /// <summary>
    /// Prepares the program's settings folder, so the settings file can be written later.
    /// </summary>
    public static Task PrepareSettingsFolderAsync()
    {
        try
        {
            Directory.CreateDirectory(OptionsFile.SettingsFolder);
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
        {
            // Settings then stay in memory; saving reports its own failure.
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Reads the version the user chose to skip from the settings file.
    /// </summary>
    public static Task LoadSkippedVersionAsync()
    {
        SkippedVersion = OptionsFile.ReadStoredValue(SkippedVersionKey);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The update check. No update server exists, so the newest known version is the one
    /// running.
    /// </summary>
    public static Task CheckForUpdateAsync()
    {
        LatestVersion = AppCore.CurrentVersion ?? "";
        return Task.CompletedTask;
    }
}
