/*
 * Declares key-based lookup, save and delete of system settings, with the save reporting its
 * outcome as a bool.
 */
using Domain.DataModel.AppShell.SystemSettings;

namespace MelriVik.Omni.Domain.Services.Base.AppShell.SystemSettings
{
    public interface ISystemSettingsRepository
    {
        SystemSetting GetSystemSetting(string key);
        bool SaveSystemSetting(SystemSetting setting);
        void DeleteSystemSetting(string key);
    }
}
