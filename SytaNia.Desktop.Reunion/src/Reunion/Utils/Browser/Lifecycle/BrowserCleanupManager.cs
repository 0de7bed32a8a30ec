/*
 * Tracks the browser processes this application starts, records them on disk, and kills them at
 * shutdown or, on a later start, when they were left running. TrackProcess keeps PIDs in memory
 * and rewrites a lock file in the user data directory, with the session GUID on its first line and
 * one PID per line after it. KillOrphanedBrowsersAsync reads that file on startup, but acts only
 * when a browser lock file in the same directory is held open. CloseAllBrowsersAsync and
 * EmergencyKillAll end the current session by killing tracked PIDs and deleting the lock and
 * session files. Every kill path except the first loop of EmergencyKillAll requires the process
 * name to contain "chrome" or "msedge". File and process errors are caught and logged or ignored
 * rather than thrown, and LogPrefix comes from the statically imported BrowserRun.
 */
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static SytaNia.Desktop.Reunion.Utils.Browser.Launch.BrowserRun;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Lifecycle
{
    /// <summary>
    /// Manages cleanup of all browser processes started by this application.
    /// Tracks browser process IDs and ensures cleanup on startup/shutdown.
    /// </summary>
    public class BrowserCleanupManager
    {
        /// <summary>
        /// Root for the lock and session files, and also the directory whose browser lock files
        /// IsUserDataDirectoryLocked probes.
        /// </summary>
        private readonly string userDataDirectory;
        /// <summary>
        /// Holds this instance's session GUID and tracked PIDs; each WriteLockFile call rewrites it
        /// whole, and the cleanup methods delete it.
        /// </summary>
        private readonly string lockFilePath;
        private readonly string sessionIdFilePath; // Unique session marker
        private readonly string sessionId; // Unique ID for current session
        /// <summary>
        /// PIDs registered in this run, kept unique and positive by TrackProcess; it feeds the lock
        /// file's PID lines and is cleared only after CloseAllBrowsersAsync or EmergencyKillAll has
        /// tried to kill them.
        /// </summary>
        private readonly List<int> trackedProcessIds = new List<int>();

        /// <summary>
        /// Creates a new BrowserCleanupManager.
        /// </summary>
        /// <param name="userDataDirectory">The unique user data directory for this app instance</param>
        public BrowserCleanupManager(string userDataDirectory)
        {
            // Empty and whitespace-only paths are rejected with ArgumentNullException, not only
            // null, because every file path below is built from this value.
            if (string.IsNullOrWhiteSpace(userDataDirectory))
            {
                throw new ArgumentNullException(nameof(userDataDirectory));
            }

            this.userDataDirectory = userDataDirectory;
            // Both files sit directly inside the user data directory, so Path.GetDirectoryName on
            // either path gives that directory back, which the create-if-missing steps in the
            // writers rely on.
            this.lockFilePath = Path.Combine(userDataDirectory, ".appshell_browsers.lock");
            // A new GUID in "N" format (32 hex digits, no hyphens) is made below for each
            // instance, so two managers on the same directory get different IDs; the session file
            // is written before the constructor returns, and a failed write is logged, not thrown.
            this.sessionIdFilePath = Path.Combine(userDataDirectory, ".appshell_session.id");

            // Generate unique session ID
            this.sessionId = Guid.NewGuid().ToString("N");

            // Write session ID immediately when manager is created
            WriteSessionId();
        }

        /// <summary>
        /// Writes the unique session ID to disk.
        /// This allows other instances to verify they're not killing our processes.
        /// </summary>
        private void WriteSessionId()
        {
            // The write is best effort: any IO or permission failure is logged as a warning, so
            // disk errors never make construction fail.
            try
            {
                // Creating the directory first lets the manager run before the browser has made
                // its profile folder; without it, WriteAllText would throw on a missing directory.
                var directory = Path.GetDirectoryName(sessionIdFilePath);
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // WriteAllText replaces any previous contents, so the file holds only the newest
                // session's ID.
                File.WriteAllText(sessionIdFilePath, sessionId);
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Debug,
                    LogPrefix + "Written session ID: " + sessionId);
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    LogPrefix + "Failed to write session ID: " + ex.Message);
            }
        }

        /// <summary>
        /// Registers a browser process to be tracked and cleaned up on exit.
        /// </summary>
        public void TrackProcess(int processId)
        {
            // PIDs of zero or below and PIDs already in the list are ignored, so repeated calls
            // for the same process add no duplicate line and do not rewrite the lock file.
            if (processId > 0 && !trackedProcessIds.Contains(processId))
            {
                trackedProcessIds.Add(processId);
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    $"{LogPrefix}Tracking browser process: PID {processId}");
                // The lock file is rewritten after every new PID, so if the application dies, the
                // file already lists every process tracked so far for KillOrphanedBrowsersAsync on
                // the next start.
                WriteLockFile();
            }
        }

        /// <summary>
        /// Registers a browser process to be tracked and cleaned up on exit.
        /// </summary>
        public void TrackProcess(BrowserProcess process)
        {
            // A null process or one without a positive ProcessId is ignored silently, without the
            // log entry the int overload writes.
            if (process != null && process.ProcessId > 0)
            {
                TrackProcess(process.ProcessId);
            }
        }

        /// <summary>
        /// Writes the current process IDs to a lock file for external cleanup.
        /// Format: First line is session ID, following lines are process IDs.
        /// </summary>
        private void WriteLockFile()
        {
            try
            {
                // This is the same create-if-missing step as in WriteSessionId, so the lock file
                // can still be written if the directory is absent at this point.
                var directory = Path.GetDirectoryName(lockFilePath);
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // Write session ID first (on its own line)
                var lines = new List<string> { sessionId };
                
                // Then write process IDs
                lines.AddRange(trackedProcessIds.Select(p => p.ToString()));
                // Example: with PIDs 4120 and 5236 tracked, the file gets three lines: the
                // 32-digit session ID, "4120" and "5236". WriteAllLines overwrites the file, so it
                // always mirrors the current list.
                File.WriteAllLines(lockFilePath, lines);

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Debug,
                    $"{LogPrefix}Updated lock file with session {sessionId} and {trackedProcessIds.Count} process(es)");
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    LogPrefix + "Failed to write lock file: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the lock file and returns browser PIDs from ORPHANED browsers.
        /// 
        /// - Reads session ID from lock file
        /// - If session ID is a valid GUID: This is an orphan from a previous instance
        /// 
        /// This allows us to clean up browsers from previous runs, even after updates.
        /// </summary>
        private List<int> ReadLockFileForOrphanedBrowsers()
        {
            // An empty list is the answer for every failure below (no file, empty file, bad first
            // line or a read error), so the caller cannot tell these cases apart.
            var processIds = new List<int>();

            try
            {
                if (!File.Exists(lockFilePath))
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                        LogPrefix + "No lock file found");
                    return processIds;
                }

                var lines = File.ReadAllLines(lockFilePath);
                // A file with no lines cannot carry a session ID, so nothing in it is taken as a
                // PID list.
                if (lines.Length == 0)
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        LogPrefix + "Lock file is empty");
                    return processIds;
                }

                // Read session ID from first line
                var lockFileSessionId = lines[0].Trim();
                
                // If session ID EXISTS and is valid, this is an orphan from previous run
                if (!string.IsNullOrEmpty(lockFileSessionId) && Guid.TryParse(lockFileSessionId, out _))
                {
                    // Any well-formed GUID passes, whichever session wrote it; unlike
                    // ReadLockFileIfSameSession, this never compares it with the current
                    // sessionId. Guid.TryParse accepts the hyphen-less "N" form that WriteLockFile
                    // writes.
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                        LogPrefix + "Lock file contains valid session ID from previous run: " + lockFileSessionId);
                }
                else
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        LogPrefix + "Lock file has invalid session ID format: " + lockFileSessionId);
                    // A first line that is not a GUID, such as a bare PID, makes the whole file
                    // unusable, even if later lines hold valid numbers.
                    return processIds;
                }

                // Read process IDs from remaining lines
                for (int i = 1; i < lines.Length; i++)
                {
                    // Blank, non-numeric, zero and negative lines are skipped, so the lines
                    // "4120", "x", "-1" and " 5236 " yield 4120 and 5236, with Trim removing the
                    // spaces; duplicate lines would be kept.
                    if (int.TryParse(lines[i].Trim(), out var pid) && pid > 0)
                    {
                        processIds.Add(pid);
                    }
                }

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    $"{LogPrefix}Read {processIds.Count} orphaned browser PID(s) from lock file");
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    LogPrefix + "Failed to read lock file for orphaned browsers: " + ex.Message);
            }

            return processIds;
        }

        /// <summary>
        /// Reads the lock file and returns process IDs ONLY IF the session ID in the file matches our session.
        /// This ensures we never kill browsers from other running instances.
        /// </summary>
        private List<int> ReadLockFileIfSameSession()
        {
            // Parses the file the same way as ReadLockFileForOrphanedBrowsers, but only after an
            // exact match with this instance's sessionId.
            var processIds = new List<int>();

            try
            {
                if (!File.Exists(lockFilePath))
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                        LogPrefix + "No lock file found");
                    return processIds;
                }

                var lines = File.ReadAllLines(lockFilePath);
                if (lines.Length == 0)
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        LogPrefix + "Lock file is empty");
                    return processIds;
                }

                // FIRST LINE is always the session ID
                var lockFileSessionId = lines[0].Trim();

                // Verify this lock file belongs to US
                if (lockFileSessionId != sessionId)
                {
                    // The comparison is ordinal and case-sensitive after trimming; a file from
                    // another instance or an earlier run, or one whose first line is not a GUID,
                    // fails here and yields no PIDs.
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        $"{LogPrefix}Lock file session ID ({lockFileSessionId}) does NOT match our session ID ({sessionId}) - ignoring");
                    return processIds; // Return empty - these PIDs belong to another instance!
                }

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    LogPrefix + "Lock file session ID matches our session ID - safe to use PIDs");

                // Session ID matches - safe to read process IDs from remaining lines
                for (int i = 1; i < lines.Length; i++)
                {
                    // As in the orphan reader, only positive integer lines count.
                    if (int.TryParse(lines[i].Trim(), out var pid) && pid > 0)
                    {
                        processIds.Add(pid);
                    }
                }

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    $"{LogPrefix}Read {processIds.Count} process ID(s) from verified lock file");
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    LogPrefix + "Failed to read lock file: " + ex.Message);
            }

            return processIds;
        }

        /// <summary>
        /// Checks if the user data directory is locked by another process.
        /// Only lock files that are held open while Chrome is running are checked.
        /// </summary>
        private bool IsUserDataDirectoryLocked()
        {
            // Any unexpected error in the probe answers false, which KillOrphanedBrowsersAsync
            // treats as having no orphans, so it then deletes the lock and session files.
            try
            {
                // Try to detect if ANY browser process is using this directory
                // by attempting to create a lock on a key file
                
                if (!Directory.Exists(userDataDirectory))
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                        LogPrefix + "User data directory doesn't exist yet - not locked");
                    // With no directory, no browser can hold files in it, so the probe reports
                    // unlocked without looking further.
                    return false;
                }

                // Check for indicators that browser is running (these ARE locked when Chrome is running)
                var criticalIndicators = new[]
                {
                    Path.Combine(userDataDirectory, "SingletonLock"),        // Actual lock (Chrome 80+)
                    Path.Combine(userDataDirectory, "lockfile"),             // Older Chrome lockfile
                    Path.Combine(userDataDirectory, "Default", "lockfile")   // Profile lockfile
                };

                // The candidates are checked in order, and the first one found held open decides
                // the answer; missing files are skipped, so a directory with none of them counts
                // as unlocked.
                foreach (var lockFile in criticalIndicators)
                {
                    if (File.Exists(lockFile))
                    {
                        // Try to open it exclusively to see whether it is locked
                        try
                        {
                            // Opening with FileShare.None fails while another handle has the file
                            // open with incompatible sharing, so success means no running browser
                            // holds it; the using block closes the stream at once.
                            using (var fs = new FileStream(lockFile, FileMode.Open, FileAccess.Read, FileShare.None))
                            {
                                // If we can open it exclusively, then it's not actually locked
                            }
                        }
                        catch (IOException)
                        {
                            // It IS locked - another process has it open
                            LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                                LogPrefix + "User data directory is LOCKED (detected via: " + Path.GetFileName(lockFile) + ")");
                            // An IOException here is read as another process holding the file
                            // open, and the remaining candidates are not checked.
                            return true;
                        }
                        catch (UnauthorizedAccessException)
                        {
                            // Also counts as locked
                            LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                                LogPrefix + "User data directory is LOCKED (access denied to: " + Path.GetFileName(lockFile) + ")");
                            // Access denied is also taken as locked, so a file the current user
                            // cannot open marks the directory as in use.
                            return true;
                        }
                    }
                }

                // If no lock files are locked, directory is not locked
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    LogPrefix + "User data directory is NOT locked (all lock files accessible)");
                return false;
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    LogPrefix + "Error checking if user data directory is locked: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads lock file to find orphaned browsers ONLY if user data directory is locked.
        /// This detects Chrome processes from previous runs that might have been updated.
        /// </summary>
        public async Task KillOrphanedBrowsersAsync()
        {
            // The outer catch means any exception raised in the body is logged at Error level
            // instead of faulting the returned Task, so startup continues.
            try
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    LogPrefix + "=== Checking for orphaned browsers from previous runs ===");

                // FIRST: Check if user data directory is actually locked
                if (!IsUserDataDirectoryLocked())
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                        LogPrefix + "User data directory is NOT locked - no orphaned browsers");
                    
                    // Clean up stale lock and session files
                    try
                    {
                        // With no browser holding the directory, any lock or session file left
                        // behind is treated as stale and removed. This also removes the session
                        // file the constructor wrote for the current instance.
                        if (File.Exists(lockFilePath))
                        {
                            File.Delete(lockFilePath);
                            LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                                LogPrefix + "Deleted stale lock file (no active browsers)");
                        }
                        
                        if (File.Exists(sessionIdFilePath))
                        {
                            File.Delete(sessionIdFilePath);
                            LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                                LogPrefix + "Deleted stale session ID file (no active browsers)");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                            LogPrefix + "Failed to delete stale files: " + ex.Message);
                    }
                    
                    return; // No orphans if directory isn't locked
                }

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    LogPrefix + "User data directory IS LOCKED - orphaned browser detected!");

                // Read lock file to find orphaned browsers
                var orphanedPids = ReadLockFileForOrphanedBrowsers();

                // A locked directory with no usable PIDs is left alone: nothing is killed and the
                // lock file is kept, since without a PID list there is no way to tell which
                // process holds the directory.
                if (orphanedPids.Count == 0)
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        LogPrefix + "User data dir is locked but no valid PIDs found in lock file");
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        LogPrefix + "This could mean:");
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        LogPrefix + "  1. Lock file is corrupted or missing");
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        LogPrefix + "  2. Lock file has invalid format");
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        LogPrefix + "Cannot safely identify which browser to kill - user may need to close manually");
                    return;
                }

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    $"{LogPrefix}Found {orphanedPids.Count} PID(s) in lock file from our user data directory");

                // Counts Kill calls that returned normally, whether or not the process finished
                // within the wait below.
                int killedCount = 0;

                foreach (var pid in orphanedPids)
                {
                    try
                    {
                        // GetProcessById throws ArgumentException when no process with that ID is
                        // running, which is handled below as already exited; a PID now used by
                        // another program is caught by the name check that follows.
                        using var process = System.Diagnostics.Process.GetProcessById(pid);

                        // Double-check it's actually a browser process
                        var processName = process.ProcessName.ToLowerInvariant();
                        // The lower-cased name must contain "chrome" or "msedge": for example
                        // "chrome" and "msedge" pass, while "notepad" is skipped and left running.
                        // This check is all that ties a recorded PID to a browser.
                        if (!processName.Contains("chrome") && !processName.Contains("msedge"))
                        {
                            LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                                $"{LogPrefix}Skipping PID {pid} - not a browser ({process.ProcessName})");
                            continue;
                        }

                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            $"{LogPrefix}Killing orphaned browser: PID {pid} ({process.ProcessName})");

                        process.Kill();
                        // WaitForExit(5000) blocks the thread for up to five seconds per process,
                        // and its result is not checked, so a process still exiting after that is
                        // counted all the same.
                        process.WaitForExit(5000);
                        killedCount++;

                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            $"{LogPrefix}? Killed orphaned browser: PID {pid}");
                    }
                    catch (ArgumentException)
                    {
                        // Process already gone
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            $"{LogPrefix}Process {pid} already exited");
                    }
                    catch (Exception ex)
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                            $"{LogPrefix}Failed to kill orphaned browser PID {pid}: {ex.Message}");
                    }
                }

                // Delete lock file
                try
                {
                    // The files are deleted after the loop even if some kills failed, so a PID
                    // that could not be killed is not tried again on the next start.
                    if (File.Exists(lockFilePath))
                    {
                        File.Delete(lockFilePath);
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            LogPrefix + "Deleted lock file");
                    }
                    
                    if (File.Exists(sessionIdFilePath))
                    {
                        File.Delete(sessionIdFilePath);
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            LogPrefix + "Deleted session ID file");
                    }
                }
                catch (Exception ex)
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        LogPrefix + "Failed to delete cleanup files: " + ex.Message);
                }

                // Wait for processes to fully terminate
                await Task.Delay(500);

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    $"{LogPrefix}=== Orphaned browser cleanup complete ({killedCount} killed) ===");
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Error,
                    LogPrefix + "KillOrphanedBrowsersAsync exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Closes all tracked browser processes.
        /// Safe to call multiple times.
        /// </summary>
        public async Task CloseAllBrowsersAsync(BrowserSession session = null)
        {
            try
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    $"{LogPrefix}=== Closing all tracked browsers (count: {trackedProcessIds.Count}) ===");

                // An empty list returns before any file deletion, which also makes a second call
                // after a finished cleanup do nothing.
                if (trackedProcessIds.Count == 0)
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                        LogPrefix + "No tracked browsers to close");
                    return;
                }

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    LogPrefix + "Tracked process IDs: " + string.Join(", ", trackedProcessIds));

                // STEP 1: Try to gracefully close via DevTools connections
                if (session != null)
                {
                    // The graceful step runs first so browsers can close their connections and
                    // exit on their own; whatever is still running afterwards is killed below.
                    await CloseSessionBrowsersGracefullyAsync(session);
                }

                // STEP 2: Force kill ONLY the processes we tracked (no taskkill)
                var pidsToKill = trackedProcessIds.ToList();
                // Counts only processes that were still running and whose Kill returned, not those
                // that had already exited after the graceful step.
                int closedCount = 0;
                
                foreach (var pid in pidsToKill)
                {
                    try
                    {
                        // A PID with no running process throws ArgumentException and is logged as
                        // gone; any other failure is logged as a warning, and the loop moves on.
                        using var process = System.Diagnostics.Process.GetProcessById(pid);
                        var processName = process.ProcessName.ToLowerInvariant();
                        
                        // Safety: Only kill if it's a browser process
                        if (!processName.Contains("chrome") && !processName.Contains("msedge"))
                        {
                            LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                                $"{LogPrefix}Skipping PID {pid} - not a browser process ({process.ProcessName})");
                            continue;
                        }
                        
                        // HasExited guards Kill, so browsers that the graceful step already closed
                        // are logged rather than killed again.
                        if (!process.HasExited)
                        {
                            LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                                $"{LogPrefix}Force killing tracked browser: PID {pid} ({process.ProcessName})");
                            process.Kill();
                            // Waits up to five seconds for each killed process before moving to
                            // the next; the result is not checked.
                            process.WaitForExit(5000);
                            closedCount++;
                            
                            LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                                $"{LogPrefix}Killed tracked browser: PID {pid}");
                        }
                        else
                        {
                            LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                                $"{LogPrefix}Browser already exited: PID {pid}");
                        }
                    }
                    catch (ArgumentException)
                    {
                        // Process doesn't exist - already exited
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            $"{LogPrefix}Browser process already gone: PID {pid}");
                    }
                    catch (Exception ex)
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                            $"{LogPrefix}Failed to kill browser PID {pid}: {ex.Message}");
                    }
                }

                // Clear tracked processes
                trackedProcessIds.Clear();

                // Delete cleanup files
                try
                {
                    // The list is cleared above and both files are removed whether or not every
                    // kill succeeded, so later calls and the next start no longer see these PIDs.
                    if (File.Exists(lockFilePath))
                    {
                        File.Delete(lockFilePath);
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            LogPrefix + "Deleted lock file");
                    }
                    
                    if (File.Exists(sessionIdFilePath))
                    {
                        File.Delete(sessionIdFilePath);
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            LogPrefix + "Deleted session ID file");
                    }
                }
                catch (Exception ex)
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        LogPrefix + "Failed to delete cleanup files: " + ex.Message);
                }

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    $"{LogPrefix}=== Browser cleanup complete ({closedCount} processes closed) ===");
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Error,
                    LogPrefix + "CloseAllBrowsersAsync exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Attempts to gracefully close browser processes via DevTools Protocol.
        /// </summary>
        private async Task CloseSessionBrowsersGracefullyAsync(BrowserSession session)
        {
            // Each window's DevTools connection is closed in its own try block, in the order main,
            // dual, authentication, so one failure does not stop the others; session must not be
            // null, which the caller checks.
            try
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    LogPrefix + "Attempting graceful browser shutdown via DevTools...");

                // Try to close via DevTools connections
                if (session.MainWindow?.DevToolsConnection != null)
                {
                    try
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            LogPrefix + "Closing main window DevTools connection...");
                        await session.MainWindow.DevToolsConnection.CloseAsync();
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            LogPrefix + "Main window DevTools closed");
                    }
                    catch (Exception ex)
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                            LogPrefix + "Failed to close main window DevTools: " + ex.Message);
                    }
                }

                if (session.DualWindow?.DevToolsConnection != null)
                {
                    try
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            LogPrefix + "Closing dual window DevTools connection...");
                        await session.DualWindow.DevToolsConnection.CloseAsync();
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            LogPrefix + "Dual window DevTools closed");
                    }
                    catch (Exception ex)
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                            LogPrefix + "Failed to close dual window DevTools: " + ex.Message);
                    }
                }

                if (session.AuthenticationBrowserWindow?.DevToolsConnection != null)
                {
                    try
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            LogPrefix + "Closing authentication window DevTools connection...");
                        await session.AuthenticationBrowserWindow.DevToolsConnection.CloseAsync();
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            LogPrefix + "Authentication window DevTools closed");
                    }
                    catch (Exception ex)
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                            LogPrefix + "Failed to close authentication window DevTools: " + ex.Message);
                    }
                }

                // Try to close main process gracefully
                if (session.MainProcess != null)
                {
                    try
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            $"{LogPrefix}Closing main browser process (PID: {session.MainProcess.ProcessId})...");
                        // Only the main process gets a graceful close; its CloseAsync is awaited
                        // with 10000 as its argument before the fixed one-second delay below.
                        await session.MainProcess.CloseAsync(10000);
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            LogPrefix + "Main browser process closed");
                    }
                    catch (Exception ex)
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                            LogPrefix + "Failed to close main browser process: " + ex.Message);
                    }
                }

                // Give processes time to exit
                await Task.Delay(1000);
            }
            catch (Exception ex)
            {
                // Errors are logged as warnings and swallowed, so CloseAllBrowsersAsync always
                // goes on to the force-kill step.
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    LogPrefix + "CloseSessionBrowsersGracefullyAsync exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Emergency cleanup - kills only browsers that we started in this session.
        /// </summary>
        public void EmergencyKillAll()
        {
            // Runs synchronously and never waits for killed processes to exit; like the other
            // cleanups, it ends by clearing the list and deleting both files.
            try
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    LogPrefix + "=== EMERGENCY CLEANUP - Killing all app browsers ===");

                // Only kill tracked processes - never use taskkill
                foreach (var pid in trackedProcessIds.ToList())
                {
                    try
                    {
                        // Tracked PIDs are killed with no process-name check, working over a
                        // ToList copy of the list; a missing process or a failed Kill is logged,
                        // and the loop continues.
                        using var process = System.Diagnostics.Process.GetProcessById(pid);
                        process.Kill();
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            $"{LogPrefix}Emergency killed tracked: PID {pid}");
                    }
                    catch (Exception ex)
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                            $"{LogPrefix}Failed to emergency kill PID {pid}: {ex.Message}");
                    }
                }

                // ONLY kill browsers from lock file if session ID matches (same instance only)
                var lockFilePids = ReadLockFileIfSameSession();
                // The lock file is read only if its first line equals this instance's sessionId;
                // since WriteLockFile fills the file from trackedProcessIds, this loop acts only
                // on PIDs that are in the file but not in the list.
                foreach (var pid in lockFilePids)
                {
                    if (!trackedProcessIds.Contains(pid))
                    {
                        try
                        {
                            // Unlike the first loop, these PIDs are killed only if the process
                            // name contains "chrome" or "msedge"; every error, including a process
                            // that no longer exists, is swallowed without a log entry.
                            using var process = System.Diagnostics.Process.GetProcessById(pid);
                            var processName = process.ProcessName.ToLowerInvariant();
                            
                            // Verify it's actually a browser process before killing
                            if (processName.Contains("chrome") || processName.Contains("msedge"))
                            {
                                process.Kill();
                                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                                    $"{LogPrefix}Emergency killed from lock file: PID {pid}");
                            }
                        }
                        catch
                        {
                            // Process doesn't exist
                        }
                    }
                }

                // Clear tracked processes
                trackedProcessIds.Clear();

                // Delete cleanup files
                try
                {
                    // Deletion errors are ignored entirely here, unlike the logged deletes in the
                    // other cleanup methods.
                    if (File.Exists(lockFilePath))
                    {
                        File.Delete(lockFilePath);
                    }
                    if (File.Exists(sessionIdFilePath))
                    {
                        File.Delete(sessionIdFilePath);
                    }
                }
                catch
                {
                }

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    LogPrefix + "=== Emergency cleanup complete ===");
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Error,
                    LogPrefix + "EmergencyKillAll exception: " + ex.Message);
            }
        }
    }
}
