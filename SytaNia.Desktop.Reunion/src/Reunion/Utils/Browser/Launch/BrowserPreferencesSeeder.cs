/*
 * Writes a fixed preferences JSON into the Default profile folder under the given user data
 * directory, turning off credential saving, auto sign-in, the password manager and autofill for
 * that profile. A blank directory or any I/O failure is only logged as a warning, and nothing is
 * thrown to the caller.
 */
using System;
using System.IO;
using System.Text;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch
{
    public static class BrowserPreferencesSeeder
    {
        private const string PreferencesJson =
            "{\"credentials_enable_service\":false,\"credentials_enable_autosignin\":false," +
            "\"profile\":{\"password_manager_enabled\":false}," +
            "\"autofill\":{\"credit_card_enabled\":false,\"profile_enabled\":false}}";

        public static void SeedPasswordManagerDisabled(string userDataDir)
        {
            if (string.IsNullOrWhiteSpace(userDataDir))
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    BrowserRun.LogPrefix + "SeedPasswordManagerDisabled: userDataDir is empty; skipping seed");
                return;
            }

            try
            {
                string defaultProfileDir = Path.Combine(userDataDir, "Default");
                // Creates the folder and any missing parents. If the folder already exists this
                // does nothing, so a reused profile can be seeded too.
                Directory.CreateDirectory(defaultProfileDir);

                string prefsPath = Path.Combine(defaultProfileDir, "Preferences");
                // Replaces any existing Preferences file as a whole, so settings already in it are
                // lost. The file is written without a byte-order mark, so it starts directly with
                // the JSON text.
                File.WriteAllText(prefsPath, PreferencesJson, new UTF8Encoding(false));

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    BrowserRun.LogPrefix + $"Seeded Default/Preferences (password manager disabled) at {prefsPath}");
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    BrowserRun.LogPrefix + $"Failed to seed Default/Preferences: {ex.Message}; password save bubble may appear");
            }
        }
    }
}
