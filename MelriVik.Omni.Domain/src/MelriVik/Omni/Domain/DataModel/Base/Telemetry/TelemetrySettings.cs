namespace MelriVik.Omni.Domain.DataModel.Base.Telemetry
{
    /// <summary>
    /// What the telemetry service may send and where: ConnectionString is the user's own
    /// resource, InternalConnectionString the one the build carries.
    /// </summary>
    public class TelemetrySettings
    {
        public string InternalConnectionString { get; set; }
        public bool Enabled { get; set; }
        public string ConnectionString { get; set; }
        public bool SendUsage { get; set; }
        public bool SendExceptions { get; set; }
    }

    /// <summary>
    /// The application that sends telemetry.
    /// </summary>
    public enum TelemetryApplication
    {
        LsCentralAppShell
    }
}
