/*
 * Holds one shared, static list of service connections, fills it once from a settings config, and
 * reports whether every listed service is up.
 */
using System.Collections.Generic;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace SytaNia.Desktop.Reunion.Pages
{
    public static class ServiceUptime
    {
        public const int CheckInterval = 1000;

        public static List<ServiceConnection> ServiceConnections { get; set; } = new List<ServiceConnection>();

        public static void SetConnections(SettingsConfig settingsConfig)
        {
            // Later calls keep the existing entries, so new settings take effect only after Clear
            // empties the list.
            if (ServiceConnections.Count > 0) return;
            // A port string that does not parse becomes 0, which makes the entry invalid and so
            // counts it as connected.
            ServiceConnections.Add(new ServiceConnection(ServiceToCheck.HardwareStation, settingsConfig.HardwareStationComputer, int.TryParse(settingsConfig.HardwareStationPort, out var hardwareStationPort) ? hardwareStationPort : 0));
            ServiceConnections.Add(new ServiceConnection(ServiceToCheck.ServiceTier, settingsConfig.ServiceTierComputer, int.TryParse(settingsConfig.ServiceTierPort, out var serviceTierPort) ? serviceTierPort : 0));
        }

        public static void Clear()
        {
            ServiceConnections = new List<ServiceConnection>();
        }

        public static ServiceConnection GetService(ServiceToCheck serviceToCheck)
        {
            return ServiceConnections.Where(x => x.Id == serviceToCheck).SingleOrDefault();
        }

        public static bool Check()
        {
            var serviceTier = GetService(ServiceToCheck.ServiceTier);
            var hardwareStation = GetService(ServiceToCheck.HardwareStation);

            // A service missing from the list counts as up, and both services must be connected
            // for the result to be true.
            return (serviceTier == null || serviceTier.IsConnected)
                && (hardwareStation == null || hardwareStation.IsConnected);
        }
    }
}
