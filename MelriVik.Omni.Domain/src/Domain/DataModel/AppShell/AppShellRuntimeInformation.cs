namespace Domain.DataModel.AppShell;

/// <summary>
/// What the app tells the hosted web client about itself (window.AppshellInformation).
/// </summary>
public class AppShellRuntimeInformation
{
    public AppShellOS OperatingSystem { get; set; }
    public string? AppVersion { get; set; }
    public string? Browser { get; set; }
    public string? BrowserVersion { get; set; }
    public string? OperatingSystemVersion { get; set; }
    public string? PosDescription { get; set; }
    public string? Url { get; set; }
}

/// <summary>
/// The operating system the app runs on; sent as its number (0 for the Windows desktop app).
/// </summary>
public enum AppShellOS
{
    Windows = 0
}
