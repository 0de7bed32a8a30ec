using MelriVik.Omni.Domain.DataModel.Base.Log;
using Microsoft.Web.WebView2.Core;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;

namespace SytaNia.Desktop.Reunion.Utils.Browser
{
    /// <summary>
    /// Captures window state information when window is open
    /// </summary>
    public struct BrowserWindowState : IEquatable<BrowserWindowState>
    {
        /// <summary>
        /// Whether the window/page is currently open and tracked by the monitor
        /// </summary>
        public bool IsOpen { get; set; }
        
        /// <summary>
        /// Whether the window is currently visible
        /// </summary>
        public bool IsVisible { get; set; }
        
        /// <summary>
        /// Whether the window is in the foreground
        /// </summary>
        public bool IsForeground { get; set; }
        
        /// <summary>
        /// Whether the window is maximized
        /// </summary>
        public bool IsMaximized { get; set; }
        
        /// <summary>
        /// Whether the window is minimized
        /// </summary>
        public bool IsMinimized { get; set; }
        
        /// <summary>
        /// Whether in fullscreen mode
        /// </summary>
        public bool IsFullscreen { get; set; }
        
        /// <summary>
        /// Window X position
        /// </summary>
        public int X { get; set; }
        
        /// <summary>
        /// Window Y position
        /// </summary>
        public int Y { get; set; }
        
        /// <summary>
        /// Window width
        /// </summary>
        public int Width { get; set; }
        
        /// <summary>
        /// Window height
        /// </summary>
        public int Height { get; set; }
        
        /// <summary>
        /// Monitor index (0-based)
        /// </summary>
        public int MonitorIndex { get; set; }
        
        /// <summary>
        /// Monitor width in pixels
        /// </summary>
        public int MonitorWidth { get; set; }
        
        /// <summary>
        /// Monitor height in pixels
        /// </summary>
        public int MonitorHeight { get; set; }
        
        /// <summary>
        /// Whether this window is on the primary monitor
        /// </summary>
        public bool IsPrimaryMonitor { get; set; }
        
        /// <summary>
        /// Timestamp when this state was captured
        /// </summary>
        public DateTime Timestamp { get; set; }
        
        /// <summary>
        /// Size, position, visibility and monitor index are compared, but MonitorWidth,
        /// MonitorHeight, IsPrimaryMonitor and Timestamp are not, so two captures taken at
        /// different times can still compare equal.
        /// </summary>
        public bool Equals(BrowserWindowState other)
        {
            return IsOpen == other.IsOpen &&
                   IsVisible == other.IsVisible &&
                   IsForeground == other.IsForeground &&
                   IsMaximized == other.IsMaximized &&
                   IsMinimized == other.IsMinimized &&
                   IsFullscreen == other.IsFullscreen &&
                   X == other.X &&
                   Y == other.Y &&
                   Width == other.Width &&
                   Height == other.Height &&
                   MonitorIndex == other.MonitorIndex;
        }
        
        /// <summary>
        /// A boxed value of another type, or null, is never equal.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj is BrowserWindowState other)
                return Equals(other);
            return false;
        }
        
        /// <summary>
        /// The hash uses a subset of the fields that Equals compares. States that are equal still
        /// get equal hashes, because every field hashed here is also compared in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(IsOpen, IsVisible, IsForeground, IsMaximized, 
                                   MonitorIndex, X, Y);
        }
        
        public override string ToString()
        {
            // IsOpen, IsVisible, IsMinimized and the monitor details are left out of this text.
            return $"Window[Monitor:{MonitorIndex}, Pos:({X},{Y}), Size:{Width}x{Height}, " +
                   $"Foreground:{IsForeground}, Maximized:{IsMaximized}, Fullscreen:{IsFullscreen}]";
        }
    }

}
