using System;
using System.Collections.Generic;
using System.Linq;
using SytaNia.Desktop.Reunion.Utils.Browser.Configuration;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;
using MelriVik.Omni.Domain.DataModel.Base.Log;

namespace SytaNia.Desktop.Reunion.Utils.Browser
{
    /// <summary>
    /// Configurable thresholds for browser monitoring and automatic restart triggers
    /// </summary>
    public class MonitoringThresholds
    {
        /// <summary>
        /// Memory threshold in MB (Working Set) - default 0 (disabled)
        /// </summary>
        public double MemoryThresholdMB { get; set; }
        
        /// <summary>
        /// CPU threshold percentage - default 0 (disabled)
        /// </summary>
        public double CpuThresholdPercent { get; set; }
        
        /// <summary>
        /// DOM nodes count threshold - default 0 (disabled)
        /// </summary>
        public int DomNodesThreshold { get; set; }
        
        /// <summary>
        /// JavaScript heap size threshold in MB - default 0 (disabled)
        /// </summary>
        public double JsHeapThresholdMB { get; set; }
        
        /// <summary>
        /// Thread count threshold - default 0 (disabled)
        /// </summary>
        public int ThreadCountThreshold { get; set; }

        /// <summary>
        /// Interval in minutes for periodic health checks (default 10 min)
        /// </summary>
        public int PeriodicHealthCheckMinutes { get; set; } = 10;

        /// <summary>
        /// Enable detailed logging of monitoring data
        /// </summary>
        public bool EnableDetailedLogging { get; set; }

        /// <summary>
        /// Show browser notification when threshold exceeded
        /// </summary>
        public bool ShowBrowserNotifications { get; set; }

        /// <summary>
        /// Parse monitoring thresholds from command line arguments
        /// </summary>
        public static MonitoringThresholds ParseFromCommandLine(string[] args)
        {
            // All numeric thresholds start at 0, which IsAnyMonitoringEnabled treats as disabled;
            // the health check interval keeps its default of 10 unless overridden.
            var thresholds = new MonitoringThresholds();

            // With no arguments nothing is logged and the defaults are returned as they are.
            if (args == null || args.Length == 0)
                return thresholds;

            // Switch names are matched case-insensitively, so "--MELRIVIK-MON-NOTIFY" sets the same
            // key as "--melrivik-mon-notify".
            var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var arg in args)
            {
                // Only switches with the monitoring prefix are collected; all other arguments are
                // ignored.
                if (arg.StartsWith(BrowserCommandLineFlags.MonitorPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    // Splitting into at most two parts keeps any further '=' in the value, e.g.
                    // "--melrivik-mon-x=a=b" gives key "--melrivik-mon-x" and value "a=b".
                    var kv = arg.Split(new[] { '=' }, 2);
                    // A switch with no '=' is stored as "true", so a bare "--melrivik-mon-detailed"
                    // turns the flag on. A repeated switch overwrites the earlier one, so the last
                    // occurrence wins.
                    if (kv.Length == 2)
                        dict[kv[0]] = kv[1];
                    else if (kv.Length == 1)
                        dict[kv[0]] = "true";
                }
            }

            // Trimming the trailing '=' turns the flag into the same bare key form that the
            // split produces.
            if (dict.TryGetValue(BrowserCommandLineFlags.MonitorBrowserMemory.TrimEnd('='), out var memStr) && double.TryParse(memStr, out var memVal))
            {
                thresholds.MemoryThresholdMB = memVal;
                LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Monitoring: Memory threshold set to {memVal}MB", LogType.App);
            }

            if (dict.TryGetValue(BrowserCommandLineFlags.MonitorBrowserCpu.TrimEnd('='), out var cpuStr) && double.TryParse(cpuStr, out var cpuVal))
            {
                thresholds.CpuThresholdPercent = cpuVal;
                LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Monitoring: CPU threshold set to {cpuVal}%", LogType.App);
            }

            // int.TryParse rejects fractions, so "1500.5" leaves the DOM threshold at 0.
            if (dict.TryGetValue(BrowserCommandLineFlags.MonitorBrowserDom, out var domStr) && int.TryParse(domStr, out var domVal))
            {
                thresholds.DomNodesThreshold = domVal;
                LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Monitoring: DOM nodes threshold set to {domVal}", LogType.App);
            }

            if (dict.TryGetValue(BrowserCommandLineFlags.MonitorBrowserJsHeap, out var jsHeapStr) && double.TryParse(jsHeapStr, out var jsHeapVal))
            {
                thresholds.JsHeapThresholdMB = jsHeapVal;
                LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Monitoring: JS Heap threshold set to {jsHeapVal}MB", LogType.App);
            }

            if (dict.TryGetValue(BrowserCommandLineFlags.MonitorBrowserThreads, out var threadStr) && int.TryParse(threadStr, out var threadVal))
            {
                thresholds.ThreadCountThreshold = threadVal;
                LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Monitoring: Thread count threshold set to {threadVal}", LogType.App);
            }

            // The value is not range-checked; 0 or a negative number is stored as given.
            if (dict.TryGetValue(BrowserCommandLineFlags.MonitorHealthCheck, out var healthStr) && int.TryParse(healthStr, out var healthVal))
            {
                thresholds.PeriodicHealthCheckMinutes = healthVal;
                LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Monitoring: Health check interval set to {healthVal} minutes", LogType.App);
            }

            // Any value other than "true" (case-insensitive), such as "1" or "yes", sets the flag
            // to false, and the result is still logged.
            if (dict.TryGetValue(BrowserCommandLineFlags.MonitorDetailed, out var detailedStr))
            {
                thresholds.EnableDetailedLogging = detailedStr.Equals("true", StringComparison.OrdinalIgnoreCase);
                LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Monitoring: Detailed logging {(thresholds.EnableDetailedLogging ? "enabled" : "disabled")}", LogType.App);
            }

            if (dict.TryGetValue(BrowserCommandLineFlags.MonitorNotify, out var notifyStr))
            {
                thresholds.ShowBrowserNotifications = notifyStr.Equals("true", StringComparison.OrdinalIgnoreCase);
                LogService.GetInstance().Log(LogLevel.Info, $"{BrowserRun.LogPrefix}Monitoring: Browser notifications {(thresholds.ShowBrowserNotifications ? "enabled" : "disabled")}", LogType.App);
            }

            return thresholds;
        }

        /// <summary>
        /// Check if any monitoring is enabled
        /// </summary>
        public bool IsAnyMonitoringEnabled()
        {
            // Only the five numeric thresholds count; the health check interval and the two flags
            // do not enable monitoring by themselves. A negative value counts as disabled.
            return MemoryThresholdMB > 0 || 
                   CpuThresholdPercent > 0 || 
                   DomNodesThreshold > 0 || 
                   JsHeapThresholdMB > 0 || 
                   ThreadCountThreshold > 0;
        }

        /// <summary>
        /// Get a human-readable summary of enabled monitoring
        /// </summary>
        public string GetEnabledMonitoringSummary()
        {
            // The order of the entries follows the order of the checks below, e.g. "Memory>2048MB,
            // Threads>200".
            var enabled = new List<string>();

            if (MemoryThresholdMB > 0) enabled.Add($"Memory>{MemoryThresholdMB}MB");
            if (CpuThresholdPercent > 0) enabled.Add($"CPU>{CpuThresholdPercent}%");
            if (DomNodesThreshold > 0) enabled.Add($"DOM>{DomNodesThreshold}");
            if (JsHeapThresholdMB > 0) enabled.Add($"JSHeap>{JsHeapThresholdMB}MB");
            if (ThreadCountThreshold > 0) enabled.Add($"Threads>{ThreadCountThreshold}");

            // "None" is returned when no threshold is above 0.
            return enabled.Any() ? string.Join(", ", enabled) : "None";
        }

        public override string ToString()
        {
            return $"MonitoringThresholds[Mem:{MemoryThresholdMB}MB, CPU:{CpuThresholdPercent}%, " +
                   $"DOM:{DomNodesThreshold}, JSHeap:{JsHeapThresholdMB}MB, Threads:{ThreadCountThreshold}, " +
                   $"HealthCheck:{PeriodicHealthCheckMinutes}min, Detailed:{EnableDetailedLogging}, Notify:{ShowBrowserNotifications}]";
        }
    }
}
