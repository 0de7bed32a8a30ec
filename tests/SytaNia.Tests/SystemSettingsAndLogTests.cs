/*
 * Runs SystemSettingsService and LogRepository against a fresh SQLite database file. The tests
 * cover reading and writing DateTime settings with a fallback value, logging errors when the
 * settings table is gone, and filtering and deleting log rows by level and type, with All acting
 * as a wildcard.
 */
using Domain.DataModel.AppShell.SystemSettings;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.Services.Base.AppShell.SystemSettings;
using MelriVik.Omni.Infrastructure.Data.SQLite.AppShell.SystemSettings;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Infrastructure.Data.SQLite.Logs;
using Xunit;

namespace SytaNia.Tests;

public class SystemSettingsAndLogTests
{
    [Fact]
    public void SavesReadsAndDeletesDateTimeSettingsAndLogsErrors()
    {
        // Each test gets its own new database, so log counts start from zero.
        TestDatabase.Create();
        var repository = new SystemSettingsRepository();
        var logs = new LogRepository();
        var service = new SystemSettingsService(repository, logs);
        var fallback = new DateTime(2001, 2, 3);
        var saved = new DateTime(2026, 12, 13, 10, 20, 30);

        service.SaveDateTime(ISystemSettingsService.SettingsFileLastUpdatedKey, saved);
        Assert.Equal(saved, service.GetDateTime(ISystemSettingsService.SettingsFileLastUpdatedKey, fallback));
        Assert.Equal(fallback, service.GetDateTime("missing", fallback));

        // The key is stored with type String even though its value is numeric, and GetDateTime
        // still returns the fallback, so the stored type decides how the value is read.
        repository.SaveSystemSetting(new SystemSetting { Key = "text", Type = SystemSettingType.String, Value = "630822816000000000" });
        Assert.Equal(fallback, service.GetDateTime("text", fallback));

        service.DeleteSystemSetting(ISystemSettingsService.SettingsFileLastUpdatedKey);
        Assert.Equal(fallback, service.GetDateTime(ISystemSettingsService.SettingsFileLastUpdatedKey, fallback));
        // Misses, type mismatches and deletes write no log entries.
        Assert.Empty(logs.GetAll());

        // The settings table is dropped under the service, so the next read and save both fail
        // inside it.
        using (var connection = new Connection())
        using (var drop = connection.CreateCommand(SystemSettingsRepository.DeleteTable))
        {
            drop.ExecuteNonQuery();
        }
        // A failed read still returns the fallback instead of throwing.
        Assert.Equal(fallback, service.GetDateTime("text", fallback));
        service.SaveDateTime("text", saved);
        var errors = logs.Get(LogLevel.Error, LogType.App);
        // The failed read and the failed save each write one App error. The first entry returned
        // names ErrorSavingSystemSetting.
        Assert.Equal(2, errors.Count);
        Assert.Contains(nameof(MelriVik.Omni.Domain.DataModel.Base.StatusCode.ErrorSavingSystemSetting), errors[0].Message);
    }

    [Fact]
    public void SavesFiltersAndDeletesLogs()
    {
        TestDatabase.Create();
        var logs = new LogRepository();
        logs.Save(new Log { LogLevel = LogLevel.Error, LogType = LogType.App, Message = "disk", Stacktrace = "at x" });
        logs.Save(new Log { LogLevel = LogLevel.Info, LogType = LogType.App, Message = "started" });
        logs.Save(new Log { LogLevel = LogLevel.Error, LogType = LogType.Console, Message = "script" });

        var fileErrors = logs.Get(LogLevel.Error, LogType.App);
        Assert.Equal("disk", Assert.Single(fileErrors).Message);
        Assert.Equal("at x", fileErrors[0].Stacktrace);
        Assert.True(fileErrors[0].TimeStamp > DateTime.Now.AddMinutes(-5));
        // App has one Error and one Info entry, and Error has one App and one Console entry.
        Assert.Equal(2, logs.Get(LogLevel.All, LogType.App).Count);
        Assert.Equal(2, logs.Get(LogLevel.Error, LogType.All).Count);
        Assert.Equal(3, logs.GetAll().Count);

        // Raw SQL inserts a row dated 40 days back, which the repository's Save cannot do.
        using (var connection = new Connection())
        using (var old = connection.CreateCommand(
            "insert into LOGTABLE (LOGLEVEL, LOGTYPE, MESSAGE, CREATEDATE) values (0, 1, 'old', datetime('now', 'localtime', '-40 days'))"))
        {
            old.ExecuteNonQuery();
        }
        // Only the aged row goes, and the three fresh ones stay.
        logs.DeleteOldLogs();
        Assert.Equal(3, logs.GetAll().Count);
        Assert.DoesNotContain(logs.GetAll(), l => l.Message == "old");

        // Deleting by type leaves every other type, of any level.
        logs.DeleteAll(LogLevel.All, LogType.Console);
        Assert.Equal(2, logs.GetAll().Count);
        Assert.DoesNotContain(logs.GetAll(), l => l.LogType == LogType.Console);
        logs.DeleteAll(LogLevel.All, LogType.All);
        Assert.Empty(logs.GetAll());
    }
}
