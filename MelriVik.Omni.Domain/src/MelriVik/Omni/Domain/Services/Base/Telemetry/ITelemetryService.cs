using MelriVik.Omni.Domain.DataModel.Base.Telemetry;

namespace MelriVik.Omni.Domain.Services.Base.Telemetry
{
    /// <summary>
    /// Sends usage events and exceptions, as far as the settings allow.
    /// </summary>
    public interface ITelemetryService
    {
        void Initialize(TelemetrySettings settings, TelemetryApplication application);
        void Reconfigure(TelemetrySettings settings);
        void TrackEvent(string eventName, Dictionary<string, string> properties);
        void TrackException(Exception exception, Dictionary<string, string> properties);
        void Flush();
    }
}
