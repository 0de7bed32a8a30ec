/*
 * Waits for the hardware station and then the service tier to accept connections, showing a
 * waiting message on the session's startup bridge while either one is unreachable.
 * CheckServicesAsync builds one ServiceConnection per service from the session's config and polls
 * them about once a second until all are connected or the token is cancelled. A service with no
 * host or a non-positive port counts as connected from the start. Each ServiceConnection keeps its
 * own start time and waiting time, and that waiting time goes into the shown message. Bridge
 * updates are posted to the SynchronizationContext captured at construction, or run inline when
 * there was none.
 */
using SytaNia.Desktop.Reunion.Pages;
using SytaNia.Desktop.Reunion.Utils.Browser.Configuration;
using SytaNia.Desktop.Reunion.Utils.Browser.Core;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using Domain.Services.AppShell.SettingsConfigs;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml; 
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SytaNia.Desktop.Reunion.Utils.Browser.Utilities
{
    /// <summary>
    /// Service connection checker for the browser session.
    /// 
    /// Services check hardware station and service tier availability:
    /// - HardwareStation: checked first (high priority)
    /// - ServiceTier: checked once the hardware station is connected or not configured
    /// 
    /// Waiting messages are shown through the session's startup browser bridge.
    /// </summary>
    public class BrowserServiceChecker
    {
        #region Fields
        private readonly BrowserSession _session;
        private readonly SettingsConfig _config;
        private readonly ISettingsConfigService _settingsService;
        /// <summary>
        /// Null when the checker was built on a thread with no context; bridge updates then run on
        /// whatever thread is polling.
        /// </summary>
        private readonly SynchronizationContext _synchronizationContext;
        /// <summary>
        /// Both connections are rebuilt on each CheckServicesAsync call, so connected flags and
        /// waiting times restart with every run.
        /// </summary>
        private ServiceConnection _hardwareStation;
        private ServiceConnection _serviceTier;
        #endregion

        #region Constructors
        /// <summary>
        /// Initialize service checker with browser session
        /// </summary>
        public BrowserServiceChecker(BrowserSession session)
        {
            _session = session ?? throw new ArgumentNullException(nameof(session));
            _config = session.AppConfig ?? throw new ArgumentNullException(nameof(session.AppConfig));
            // GetService returns null when no ISettingsConfigService is registered. A later probe
            // on a null service throws, and CheckServicesAsync catches that and returns false.
            _settingsService = App.ServiceProvider.GetService<ISettingsConfigService>();
            // Captured here rather than in CheckServicesAsync, so bridge updates go to the context
            // of the thread that built the checker.
            _synchronizationContext = SynchronizationContext.Current;
        }
        #endregion

        /// <summary>
        /// Check hardware stations and service tier with progress reporting
        /// </summary>
        public async Task<bool> CheckServicesAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Create service connections
                _hardwareStation = new ServiceConnection(ServiceToCheck.HardwareStation, _config.HardwareStationComputer, int.TryParse(_config.HardwareStationPort, out var hardwareStationPort) ? hardwareStationPort : 0);
                _serviceTier = new ServiceConnection(ServiceToCheck.ServiceTier, _config.ServiceTierComputer, int.TryParse(_config.ServiceTierPort, out var serviceTierPort) ? serviceTierPort : 0);

                LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Service Checker: Starting service checks (HW Station: {_hardwareStation.IsValid}, Service Tier: {_serviceTier.IsValid})");

                // Check if both services are disabled (no services to check)
                if (!_hardwareStation.IsValid && !_serviceTier.IsValid)
                {
                    LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Service Checker: No services configured, skipping check");
                    // Both connections already count as connected here, so returning early only
                    // skips the loop's logging and bridge work.
                    return true;
                }

                // Start service checking loop
                while (!cancellationToken.IsCancellationRequested)
                {
                    // Cleared whenever a valid service is still unreachable. This both holds back
                    // the service tier check and keeps the loop going for another pass.
                    bool checkNextService = true;
                    
                    // Check hardware station first (higher priority)
                    if (_hardwareStation.IsValid && !_hardwareStation.IsConnected)
                    {
                        // Nothing here calls Delay, so DelaySec stays 0 and every pass probes the
                        // station.
                        await _hardwareStation.Check(_settingsService, cancellationToken);
                        if (_hardwareStation.IsConnected)
                        {
                            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Service Checker: Hardware Station connected");
                        }
                        else
                        {
                            // The message carries the station's waiting time, formatted with
                            // DetectionTimeouts.WaitingFormat. Passing false means only the main
                            // status line changes.
                            await NotifyServiceStatusAsync(
                                BrowserLocalization.GetHardwareStationWaitingMessage("WebPage_WaitingForHwst", _hardwareStation.WaitingTime.ToString(DetectionTimeouts.WaitingFormat)),
                                false);
                            checkNextService = false; // Don't check service tier until hardware station is okay
                        }
                    }

                    // Check service tier (if hardware station okay or disabled)
                    if (checkNextService && _serviceTier.IsValid && !_serviceTier.IsConnected)
                    {
                        // Reached only when the station is connected or not configured, so the
                        // tier is never probed while the station is down.
                        await _serviceTier.Check(_settingsService, cancellationToken);
                        if (_serviceTier.IsConnected)
                        {
                            LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Service Checker: Service Tier connected");
                        }
                        else
                        {
                            await NotifyServiceStatusAsync(
                                BrowserLocalization.GetServiceWaitingMessage("WebPage_WaitingForServices", _serviceTier.WaitingTime.ToString(DetectionTimeouts.WaitingFormat)),
                                false);
                            checkNextService = false;
                        }
                    }

                    // All required services are connected (or disabled)
                    if (checkNextService)
                    {
                        // checkNextService stays true only when every valid service is connected.
                        // That includes services connected in earlier passes, which skip their
                        // blocks.
                        LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Service Checker: All required services are connected");
                        return true;
                    }

                    // Small delay between checks to avoid tight loop
                    await Task.Delay(1000, cancellationToken); // Check every second for better progress updates
                }

                // Reached when cancellation is seen at the loop test. A cancel during Task.Delay
                // throws OperationCanceledException instead, which is handled below with the same
                // false result.
                return false; // Cancelled
            }
            catch (OperationCanceledException)
            {
                LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Service Checker: Cancelled");
                return false;
            }
            catch (Exception ex)
            {
                // Any other failure ends the whole check with false instead of retrying.
                LogService.GetInstance().Log(LogLevel.Error, $"{BrowserRun.LogPrefix}Service Checker: Exception: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Does nothing when there is no startup bridge. Failures, including those raised inside
        /// the posted callback, are logged as warnings and not rethrown, so a failing bridge never
        /// stops the polling loop.
        /// </summary>
        private async Task NotifyServiceStatusAsync(string message, bool isSuccess)
        {
            try
            {
                if (_session.StartupBrowserBridge != null)
                {
                    // Switch to UI thread for WebView2 operations if needed
                    if (_synchronizationContext != null)
                    {
                        // The posted lambda is async void. The TaskCompletionSource lets this
                        // method wait for it to finish and carries its exceptions back to the
                        // catch below.
                        var tcs = new TaskCompletionSource<bool>();
                        _synchronizationContext.Post(async _ =>
                        {
                            try
                            {
                                await UpdateBridgeAsync(message, isSuccess);
                                tcs.SetResult(true);
                            }
                            catch (Exception ex)
                            {
                                tcs.SetException(ex);
                            }
                        }, null);
                        
                        // Holds the poll until the status update has finished on the captured
                        // context.
                        await tcs.Task;
                    }
                    else
                    {
                        await UpdateBridgeAsync(message, isSuccess);
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.GetInstance().Log(LogLevel.Warning, $"{BrowserRun.LogPrefix}Service Checker: Failed to update status: {ex.Message}");
            }
        }

        /// <summary>
        /// Always updates the main status. The success popup shows only when isSuccess is true and
        /// the text contains "All services ready"; each call in this file passes false.
        /// </summary>
        private async Task UpdateBridgeAsync(string message, bool isSuccess)
        {
            // The null-forgiving operator relies on NotifyServiceStatusAsync having checked
            // StartupBrowserBridge before calling here.
            await _session.StartupBrowserBridge!.UpdateMainStatusAsync(message);
            
            if (isSuccess && message.Contains("All services ready"))
            {
                await _session.StartupBrowserBridge.ShowSuccessAsync(message, 3000);
            }
        }
    }

    /// <summary>
    /// Service connection status tracking
    /// Handles waiting time tracking and connection validation
    /// </summary>
    public class ServiceConnection
    {
        #region Properties

        public ServiceToCheck Id { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// Seconds after StartTime before the first probe is made; 0 means probe at once. It is set
        /// only through Delay.
        /// </summary>
        public int DelaySec;
        public bool IsConnected { get; set; }
        public bool IsValid { get; set; }
        public DateTime? StartTime { get; set; }
        /// <summary>
        /// Stays Zero until the first Check, then is recomputed on each Check while the service is
        /// not connected.
        /// </summary>
        public TimeSpan WaitingTime = TimeSpan.Zero; 

        #endregion
         
        #region Constructors
        /// <summary>
        /// Initialize service connection
        /// </summary>
        public ServiceConnection(ServiceToCheck id, string host, int port)
        {
            // Both a host and a positive port are needed, so host "srv" with port 0 is invalid.
            IsValid = port > 0 && !string.IsNullOrEmpty(host);
            Id = id;
            Host = host;
            Port = port;
            // An invalid connection starts out connected, so Check returns true at once and
            // callers never wait on a service that is not configured.
            IsConnected = !IsValid; // If not valid, consider it OK
            // Start of the waiting period, in local time; WaitingTime and the delay are both
            // measured from here.
            StartTime = DateTime.Now;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Check service connection
        /// </summary>
        public async Task<bool> Check(ISettingsConfigService settingsService, CancellationToken token)
        {
            // Once connected, no further probes are made, and the result holds for the object's
            // lifetime.
            if (IsConnected)  
                return IsConnected;

            // With DelaySec 30, a check 12 seconds after StartTime only updates WaitingTime, while
            // a check 31 seconds after it probes the service.
            WaitingTime = (DateTime.Now - StartTime).Value;
      
            // Check once the configured delay has passed
            if (DelaySec == 0 || WaitingTime.TotalSeconds > DelaySec)
            {
                // Validate connection
                IsConnected = await settingsService.CheckServiceConnectionAsync(Host, Port, token);
            }

            // Returns false both when the probe fails and when the delay has not yet passed.
            return IsConnected;
        }
    
        public void Delay(int sec)
        {
            // StartTime is not reset here, so the delay counts from construction rather than from
            // this call.
            DelaySec = sec;
        }
        #endregion

    }
}
