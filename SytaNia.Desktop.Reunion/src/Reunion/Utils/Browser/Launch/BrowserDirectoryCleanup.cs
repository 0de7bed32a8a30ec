/*
 * Deletes the isolated browser's user data folder under the system temp path, both before a launch
 * and when the launch session shuts down. PrepareDataDirectory first awaits the orphaned-browser
 * cleanup, then hands the path to CleanupUserDataDirectoryAsync. That method runs one cleanup at a
 * time through a static semaphore and retries with growing force. It starts with a plain recursive
 * delete, then clears read-only flags and removes files one by one before a final recursive
 * delete. Errors inside the retry loop are logged, and a boolean reports whether the folder is
 * gone.
 */
using SytaNia.Desktop.Reunion.Utils.Browser.Lifecycle;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch;

/// <summary>
/// Holds no state apart from the shared CleanupLock, so every caller in the process competes for
/// the same single cleanup slot.
/// </summary>
public static class BrowserDirectoryCleanup
{
    /// <summary>
    /// Prepares the user data directory for browser launch.
    /// </summary>
    /// <returns>Path to the user data directory.</returns>
    public static async Task<string> PrepareDataDirectory()
    {
        // A fixed folder name under the temp path, so each call resolves to the same folder.
        string userDataDir = GetUserDataDirectory();

        LogService.GetInstance().Log(LogLevel.Info, "Browser: Killing orphaned browsers from previous runs", LogType.App, "");
        // The orphan cleanup is awaited before the deletion below starts, so the two never overlap
        // within this call.
        var cleaner = new BrowserCleanupManager(userDataDir);
        await cleaner.KillOrphanedBrowsersAsync();
        LogService.GetInstance().Log(LogLevel.Info, "Browser: Orphaned browser cleanup complete", LogType.App, "");

        LogService.GetInstance().Log(LogLevel.Info,
            "Browser: Cleaning up main user data directory at START: " + userDataDir, LogType.App, "");
        // A false result only produces a warning; the caller still receives the path and carries
        // on with the launch.
        bool cleaned = await CleanupUserDataDirectoryAsync(userDataDir);
        if (cleaned)
        {
            LogService.GetInstance().Log(LogLevel.Info,
                "Browser: Main user data directory cleaned successfully", LogType.App, "");
        }
        else
        {
            LogService.GetInstance().Log(LogLevel.Warning,
                "Browser: Failed to fully clean up main user data directory, continuing anyway", LogType.App, "");
        }

        return userDataDir;
    }

    /// <summary>
    /// Returns the user data directory path for the isolated browser.
    /// </summary>
    public static string GetUserDataDirectory()
    {
        // Same path on every call for a given temp path; for example, a temp path of C:\Temp\
        // yields C:\Temp\BrowserIsolatedSytaNia.
        return Path.Combine(Path.GetTempPath(), "BrowserIsolatedSytaNia");
    }

    /// <summary>
    /// Deletes the user data directory, retrying on failure.
    /// </summary>
    public static async Task<bool> CleanupUserDataDirectoryAsync(string userDataDirectory, int retryCount = 3, int retryDelayMs = 500)
    {
        // Null or empty input counts as failure (false), whereas a missing directory below counts
        // as success (true).
        if (string.IsNullOrEmpty(userDataDirectory))
        {
            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}UserDataDirectory is null or empty, skipping cleanup", LogType.App, "");
            return false;
        }

        if (!Directory.Exists(userDataDirectory))
        {
            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}UserDataDirectory does not exist, no cleanup needed: {userDataDirectory}", LogType.App, "");
            return true;
        }

        // Waits up to 30 seconds for the single slot; if another cleanup still holds it, this call
        // returns false without touching the folder.
        if (!await CleanupLock.WaitAsync(TimeSpan.FromSeconds(30)))
        {
            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Cleanup already in progress, skipping duplicate cleanup attempt", LogType.App, "");
            return false;
        }

        try
        {
            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Cleaning up browser user data directory: {userDataDirectory}", LogType.App, "");

            // Checked again once the lock is held, because a cleanup that held the lock while this
            // call waited may already have removed the folder.
            if (!Directory.Exists(userDataDirectory))
            {
                LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Directory was already deleted by another process", LogType.App, "");
                return true;
            }

            // With the defaults of 3 attempts and 500 ms, attempt 1 is a plain delete and attempts
            // 2 and 3 use the forced path. A pause follows only a failed attempt 1 or 2. A
            // retryCount of zero or less skips the loop and returns false.
            for (int attempt = 1; attempt <= retryCount; attempt++)
            {
                try
                {
                    if (attempt == 1)
                    {
                        Directory.Delete(userDataDirectory, true);
                    }
                    else
                    {
                        await ForceDeleteDirectoryAsync(userDataDirectory);
                    }

                    LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Successfully deleted user data directory on attempt {attempt}", LogType.App, "");
                    return true;
                }
                catch (UnauthorizedAccessException uae)
                {
                    LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Attempt {attempt}/{retryCount}: Access denied deleting directory: {uae.Message}", LogType.App, "");
                    if (attempt < retryCount)
                    {
                        try
                        {
                            // If clearing the attributes throws, the delay is skipped as well and
                            // the next attempt starts at once.
                            RemoveReadOnlyAttributes(userDataDirectory);
                            await Task.Delay(retryDelayMs);
                        }
                        catch (Exception attrEx)
                        {
                            LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Failed to remove read-only attributes: {attrEx.Message}", LogType.App, "");
                        }
                    }
                }
                catch (DirectoryNotFoundException)
                {
                    // A folder that vanished part-way through deletion is treated as a successful
                    // cleanup.
                    LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Directory was deleted during cleanup attempt", LogType.App, "");
                    return true;
                }
                catch (IOException ioEx)
                {
                    LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Attempt {attempt}/{retryCount}: IO error deleting directory: {ioEx.Message}", LogType.App, "");
                    if (attempt < retryCount)
                    {
                        await Task.Delay(retryDelayMs);
                    }
                }
                catch (Exception ex)
                {
                    LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}Attempt {attempt}/{retryCount}: Unexpected error deleting directory: {ex.Message}", LogType.App, "");
                    if (attempt < retryCount)
                    {
                        await Task.Delay(retryDelayMs);
                    }
                }
            }

            // Reached only when every attempt threw; the finally below releases the lock on this
            // return and on every earlier return made after the lock was acquired.
            LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}Failed to delete user data directory after {retryCount} attempts", LogType.App, "");
            return false;
        }
        finally
        {
            CleanupLock.Release();
        }
    }

    private static async Task ForceDeleteDirectoryAsync(string directory)
    {
        // Clears read-only flags, removes files one by one, then deletes the tree recursively.
        // Exceptions from enumeration or from the final delete propagate to the retry loop in
        // CleanupUserDataDirectoryAsync.
        if (!Directory.Exists(directory))
            return;

        var dirInfo = new DirectoryInfo(directory);
        RemoveReadOnlyAttributes(directory);

        await DeleteFilesInDirectoryAsync(dirInfo);

        Directory.Delete(directory, true);
    }

    private static async Task DeleteFilesInDirectoryAsync(DirectoryInfo dirInfo)
    {
        // Walks the tree depth first and deletes only files; the emptied directories are removed
        // later by the recursive Directory.Delete in ForceDeleteDirectoryAsync.
        foreach (var subDir in dirInfo.GetDirectories())
        {
            try
            {
                await DeleteFilesInDirectoryAsync(subDir);
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Failed to delete subdirectory {subDir.Name}: {ex.Message}", LogType.App, "");
            }
        }

        foreach (var file in dirInfo.GetFiles())
        {
            try
            {
                // Both branches delete the file. An IOException on a file with a likely-locked
                // name is swallowed silently, while any other failure is logged by the outer
                // catch.
                if (IsLikelyLockedFile(file.Name))
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (IOException)
                    {
                        // Best-effort cleanup
                    }
                }
                else
                {
                    file.Delete();
                }
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Failed to delete file {file.Name}: {ex.Message}", LogType.App, "");
            }
        }

        // A short pause after each directory's files, so a tree of 10 directories adds at least
        // 500 ms.
        await Task.Delay(50);
    }

    private static bool IsLikelyLockedFile(string fileName)
    {
        // Case-insensitive match on the exact names LOG, LOCK and CURRENT or the suffixes .LOG,
        // -JOURNAL, -SHM and -WAL; for example, "history-journal" and "Current" match, but
        // "current.txt" does not.
        var upper = fileName.ToUpperInvariant();
        return upper == "LOG" || upper == "LOCK" || upper == "CURRENT" || upper.EndsWith(".LOG") || upper.EndsWith("-JOURNAL") || upper.EndsWith("-SHM") || upper.EndsWith("-WAL");
    }

    private static void RemoveReadOnlyAttributes(string directory)
    {
        if (!Directory.Exists(directory))
            return;

        var dirInfo = new DirectoryInfo(directory);

        // Masks off only the ReadOnly bit and leaves other attributes, such as Hidden, unchanged.
        if ((dirInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
        {
            dirInfo.Attributes &= ~FileAttributes.ReadOnly;
        }

        // A failure on one item is logged and skipped, but an exception while enumerating the tree
        // itself leaves this method.
        foreach (var file in dirInfo.GetFiles("*", SearchOption.AllDirectories))
        {
            try
            {
                if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    file.Attributes &= ~FileAttributes.ReadOnly;
                }
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Failed to remove read-only from file {file.FullName}: {ex.Message}", LogType.App, "");
            }
        }

        foreach (var subDir in dirInfo.GetDirectories("*", SearchOption.AllDirectories))
        {
            try
            {
                if ((subDir.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    subDir.Attributes &= ~FileAttributes.ReadOnly;
                }
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Failed to remove read-only from directory {subDir.FullName}: {ex.Message}", LogType.App, "");
            }
        }
    }

    /// <summary>
    /// Has a count of one and is shared by every caller of CleanupUserDataDirectoryAsync, so only
    /// one deletion runs at a time in the process.
    /// </summary>
    private static readonly SemaphoreSlim CleanupLock = new(1, 1);
}
