/*
 * Holds one snapshot of browser process and page measurements as a mutable value type. ToString
 * turns a subset of them into a compact line for logs.
 */
using MelriVik.Omni.Domain.DataModel.Base.Log;
using Microsoft.Web.WebView2.Core;
using System;
using System.Text.Json;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;

namespace SytaNia.Desktop.Reunion.Utils.Browser
{
    /// <summary>
    /// Performance metrics snapshot
    /// </summary>
    public struct BrowserPerformanceMetrics
    {
        public double WorkingSetMemoryMB { get; set; }
        public double PrivateMemoryMB { get; set; }
        public double VirtualMemoryMB { get; set; }
        public double CpuUsagePercent { get; set; }
        public int ThreadCount { get; set; }
        public int HandleCount { get; set; }
        public double JavaScriptHeapMB { get; set; }
        public int DomNodeCount { get; set; }
        public DateTime Timestamp { get; set; }
        
        public override string ToString()
        {
            // Private and virtual memory, handle count and Timestamp are left out. Working set
            // prints with no decimals, so 412.7 shows as 413, while CPU and JS heap keep one
            // decimal.
            return $"Perf[Memory:{WorkingSetMemoryMB:F0}MB, CPU:{CpuUsagePercent:F1}%, " +
                   $"Threads:{ThreadCount}, JSHeap:{JavaScriptHeapMB:F1}MB, DOM:{DomNodeCount}]";
        }
    }
}
