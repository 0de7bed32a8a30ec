using Infrastructure.Data.SQLite.AppShell.SettingsConfigs;
using MelriVik.Omni.Infrastructure.Data.SQLite.AppShell.SystemSettings;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;

// The database location is process-wide (SqliteHelper), so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SytaNia.Tests;

/// <summary>
/// A fresh database file in a temp folder, set up as App.DatabaseSetup does.
/// </summary>
public static class TestDatabase
{
    public const string LogTable = @"CREATE TABLE IF NOT EXISTS LOGTABLE(
        ID integer PRIMARY KEY AUTOINCREMENT NOT NULL, LOGLEVEL smallint NOT NULL, LOGTYPE smallint NOT NULL,
        MESSAGE nvarchar(2000) NULL COLLATE NOCASE, STACKTRACE nvarchar(2000) NULL COLLATE NOCASE,
        CREATEDATE datetime NOT NULL DEFAULT (datetime('now', 'localtime')));";

    public static string Create()
    {
        var folder = Path.Combine(Path.GetTempPath(), "sytania-tests-" + Guid.NewGuid().ToString("N"));
        SqliteHelper.InitDatabase(folder);
        DB.CreateTables(new List<(string, string)>
        {
            ("LOGTABLE", LogTable),
            ("SETTINGSCONFIG", SettingsConfigRepository.CreateTable),
            ("SYSTEMSETTINGS", SystemSettingsRepository.CreateTable)
        });
        return folder;
    }
}
