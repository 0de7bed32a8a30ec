/*
 * Holds mutable per-threshold tracking: whether it is exceeded, the last exceeded and restored
 * times, and an exceeded counter.
 */
using System;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using Microsoft.Web.WebView2.Core;

namespace SytaNia.Desktop.Reunion.Utils.Browser
{
    /// <summary>
    /// Threshold state tracking
    /// </summary>
    internal class ThresholdState
    {
        public bool IsExceeded { get; set; }
        public DateTime LastExceededTime { get; set; }
        public DateTime LastRestoredTime { get; set; }
        public int ExceededCount { get; set; }
    }
}
