using SytaNia.Desktop.Reunion.Utils.Browser.Configuration;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.Display;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.Windows.ApplicationModel.Resources;
using System;
using System.Threading;
using Windows.UI.Popups;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Launch
{
    /// <summary>
    /// This class is responsible for running the browser, managing its lifecycle, and handling errors. It also provides methods for identifying displays and displaying error messages to the user.
    /// </summary>
    public static class BrowserRun
    {
        /// <summary>
        /// Prefix put on most browser log lines. Other launch classes read this field.
        /// </summary>
        public static string LogPrefix = "BROWSER-LOGGER:";

        /// <summary>
        /// Guards currentRun. Every read and every reset of it happens under this lock.
        /// </summary>
        private static readonly object runLock = new object();
        /// <summary>
        /// Non-null from the moment Run creates a session until one of the four callbacks clears
        /// it. While it is set, further Run calls are ignored.
        /// </summary>
        private static BrowserLaunchSession currentRun = null;
        /// <summary>
        /// 0 or 1, switched with Interlocked. A value of 1 means an error dialog is queued or on
        /// screen.
        /// </summary>
        private static int dialogShowing = 0;

        /// <summary>
        /// Gets the current browser session from the launch session.
        /// </summary>
        public static BrowserSession GetCurrentSession()
        {
            lock (runLock)
            {
                return currentRun?.GetCurrentSession();
            }
        }

        /// <summary>
        /// Checks if browser is currently running.
        /// </summary>
        public static bool IsRunning()
        {
            lock (runLock)
            {
                return currentRun != null;
            }
        }

        /// <summary>
        /// Checks if browser startup should run and detects the browser type.
        /// Returns false if conditions are not met.
        /// </summary>
        public static bool CheckBrowserStartup(MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig conf)
        {
            // Returns false for configs that open in the internal web view. If a run is already active it
            // still returns true and only logs a warning, so callers still get true.
            if (SytaNia.Desktop.Reunion.Utils.Browser.Configuration.BrowserStartupConfig.DetectBrowser(conf.WebView2Arguments, conf.BrowserType) == MelriVik.Omni.Domain.DataModel.Base.Setup.BrowserType.Internal)
            {
                return false;
            }

            if (IsRunning())
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        LogPrefix + "Browser already starting or running - ignoring request");

                return true;
            }

            return true;
        }

        /// <summary>
        /// Starts a new browser launch session unless one is already in progress.
        /// </summary>
        public static void Run(MelriVik.Omni.Domain.DataModel.Base.Setup.SettingsConfig settingsConfig, MelriVik.Omni.Domain.DataModel.Base.Setup.AppSettings appSettings)
        {
            // The session is created and registered under the lock but started outside it.
            // Callbacks that fire during Run take runLock themselves, and with the lock released
            // they can do so without blocking.
            BrowserLaunchSession launchManager = null;

            lock (runLock)
            {
                if (currentRun != null)
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        LogPrefix + "Browser launch already in progress - ignoring duplicate request");

                    return;
                }

                launchManager = new BrowserLaunchSession(
                    settingsConfig,
                    appSettings,
                    OnStartupFail,
                    OnRuntimeException,
                    OnSessionClosed,
                    OnUserCancel
                );

                // Set before Run starts, so a second Run call that overlaps this one sees it and
                // returns.
                currentRun = launchManager;

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    LogPrefix + "Browser launch started");
            }

            // Uses CancellationToken.None, so this run cannot be cancelled from here. It ends only
            // through the session's own callbacks.
            launchManager.Run(CancellationToken.None);
        }


        /// <summary>
        /// Each end-of-run callback must clear currentRun. Otherwise IsRunning stays true and every
        /// later Run call is dropped.
        /// </summary>
        private static void OnUserCancel()
        {
            LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    "User cancelled browser startup via Cancel button");

            // Clear state so browser can be launched again
            lock (runLock)
            {
                currentRun = null;

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    LogPrefix + "Browser session ended (user cancel) - ready for new launch");
            }
        }

        /// <summary>
        /// Handles runtime exceptions from the browser session and logs/displays the error to the user.
        /// </summary>
        private static void OnRuntimeException(Exception ex)
        {
            // The dialog is shown before the state is reset, so a new launch can begin while the
            // dialog is still open.
            LogAndShowErrorMessage(ex);

            // Reset so the browser can be launched again
            lock (runLock)
            {
                currentRun = null;

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    LogPrefix + "Browser session ended (runtime error) - ready for new launch");
            }
        }

        /// <summary>
        /// Handles non-exception failures from launch phases — i.e., a phase returned
        /// a failed or cancelled PhaseResult. Cancellations are silent; all other
        /// failures surface the error message to the user.
        /// </summary>
        private static void OnStartupFail(SytaNia.Desktop.Reunion.Utils.Browser.Core.PhaseResult result)
        {
            // User cancelled the browser startup - no error dialog
            if (result.IsCancelled)
            {
                // Cancelled results skip the error dialog but still clear currentRun.
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    "Browser startup canceled by user - no error dialog shown");

                // Reset so the browser can be launched again
                lock (runLock)
                {
                    currentRun = null;
                }
                return;
            }

            LogAndShowErrorMessage(result.ErrorMessage);

            // Reset so the browser can be launched again
            lock (runLock)
            {
                currentRun = null;

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    LogPrefix + "Browser session ended (startup fail) - ready for new launch");
            }
        }

        /// <summary>
        /// Logs an error and shows a message to the user.
        /// </summary>
        private static void LogAndShowErrorMessage(Exception ex = null)
        {
            // A null exception becomes an empty message. The dialog still shows, but nothing is
            // logged at error level.
            LogAndShowErrorMessage(ex?.Message ?? "");
        }

        /// <summary>
        /// Logs an error and shows a message to the user.
        /// </summary>
        private static void LogAndShowErrorMessage(string message = "")
        {
            if (!string.IsNullOrEmpty(message))
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Error,
                    "Browser runtime error: " + message);
            }

            // Guard against showing duplicate error dialogs when multiple threads
            // call this method simultaneously (e.g., during browser startup failures)
            if (Interlocked.CompareExchange(ref dialogShowing, 1, 0) != 0)
            {
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                    LogPrefix + "Error dialog already showing - suppressing duplicate for: " + message);
                return;
            }

            try
            {
                // The dialog text comes from fixed resource strings. The message passed in is only
                // logged and never shown to the user.
                var resourceLoader = new ResourceLoader();
                var app = Microsoft.UI.Xaml.Application.Current as App;
                if (app?.MainWindow != null)
                {
                    // MessageDialog must be built and shown on the UI thread. This method can be
                    // called from background callbacks, so the work is queued to the dispatcher.
                    var enqueued = app.MainWindow.DispatcherQueue.TryEnqueue(async () =>
                    {
                        try
                        {
                            var dialog = new MessageDialog(
                                resourceLoader.GetString("App_UnexpectedErrorMessage"),
                                resourceLoader.GetString("App_UnexpectedErrorTitle"));
                            dialog.Commands.Add(new UICommand(resourceLoader.GetString("App_Ok")));
                            // A desktop app has to tie the MessageDialog to a window handle before
                            // ShowAsync can run.
                            app.MainWindow.InitializeWithWindow(dialog);
                            await dialog.ShowAsync();
                        }
                        catch (Exception showEx)
                        {
                            // Swallow: never let a dialog failure crash the app.
                            LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Error,
                                $"{LogPrefix}Failed to show error dialog (suppressed, not rethrown): {showEx}");
                        }
                        finally
                        {
                            // Clears the flag only after the user closes the dialog, so errors
                            // raised in the meantime are dropped.
                            Interlocked.Exchange(ref dialogShowing, 0);
                        }
                    });

                    // If the queue rejects the work, the lambda never runs, so the flag has to be
                    // cleared here instead.
                    if (!enqueued)
                    {
                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                            LogPrefix + "Failed to enqueue error dialog (dispatcher queue rejected it)");
                        Interlocked.Exchange(ref dialogShowing, 0);
                    }
                }
                else
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning,
                        LogPrefix + "No MainWindow available - error dialog not shown");
                    Interlocked.Exchange(ref dialogShowing, 0);
                }
            }
            catch (Exception ex)
            {
                // Never rethrow from here: this method is called from OnRuntimeException
                // and OnStartupFail (callbacks). Rethrowing would crash the app.
                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Error,
                    $"{LogPrefix}Failed to prepare error dialog (suppressed, not rethrown): {ex}");
                Interlocked.Exchange(ref dialogShowing, 0);
            }
        }

        /// <summary>
        /// Called when the browser session closes. Clears state.
        /// </summary>
        private static void OnSessionClosed(Core.BrowserSession session, string userDataDir)
        {
            LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
               LogPrefix + "OnSessionClosed - Browser session closed");

            // Clear state so browser can be launched again
            lock (runLock)
            {
                currentRun = null;

                LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                    LogPrefix + "Browser session ended (normal close) - ready for new launch");
            }
        }

        /// <summary>
        /// Describes the detected displays with the monitor indices used for window placement.
        /// </summary>
        public static string IdentifyScreens()
        {
            string ret;
            try
            {
                var monitors = NativeMethods.GetAllMonitors();

                if (monitors == null || monitors.Count == 0)
                {
                    ret = "No displays detected.";
                }
                else
                {
                    LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                        $"Display Identification: Found {monitors.Count} display(s)");

                    var sb = new System.Text.StringBuilder();
                    sb.AppendLine($"Detected {monitors.Count} Display(s):");
                    sb.AppendLine("(Enumerated by Windows in this order)\n");

                    // The index shown is the position in the list returned by GetAllMonitors. This
                    // is the number the monitor index settings expect.
                    for (int i = 0; i < monitors.Count; i++)
                    {
                        var mon = monitors[i];
                        int width = mon.rcMonitor.Right - mon.rcMonitor.Left;
                        int height = mon.rcMonitor.Bottom - mon.rcMonitor.Top;
                        // Bit 1 of dwFlags marks the primary monitor, the same value as Win32
                        // MONITORINFOF_PRIMARY.
                        bool isPrimary = (mon.dwFlags & 1) != 0;

                        sb.AppendLine($"Monitor Index {i}:");
                        sb.AppendLine($"  Resolution: {width} × {height}");
                        sb.AppendLine($"  Position: ({mon.rcMonitor.Left}, {mon.rcMonitor.Top})");
                        sb.AppendLine($"  {(isPrimary ? "PRIMARY DISPLAY" : "Secondary Display")}");
                        sb.AppendLine();

                        LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Info,
                            $"Monitor Index {i}: {width}×{height} at ({mon.rcMonitor.Left},{mon.rcMonitor.Top}) - {(isPrimary ? "Primary" : "Secondary")}");
                    }

                    sb.AppendLine("IMPORTANT:");
                    sb.AppendLine("Use the EXACT monitor index numbers shown above.");
                    sb.AppendLine("Windows may enumerate monitors in unexpected order.");
                    sb.AppendLine();
                    sb.AppendLine("Configure these numbers in Browser:");
                    sb.AppendLine("  Main Window Monitor Index");
                    sb.AppendLine("  Dual Window Monitor Index");

                    ret = sb.ToString();
                }
            }
            catch (System.Exception ex)
            {
                // On failure the exception text is returned as the result instead of being thrown
                // to the caller.
                ret = ex.ToString();
            }
            return ret;

        }
    }
}
