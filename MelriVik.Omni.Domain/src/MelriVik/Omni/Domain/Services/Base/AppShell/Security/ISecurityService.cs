/*
 * Declares paired encrypt and decrypt transforms for one settings config or a list, each returning
 * the config or list to use afterwards.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace MelriVik.Omni.Domain.Services.Base.AppShell.Security
{
    public interface ISecurityService
    {
        SettingsConfig EncryptConfig(SettingsConfig settingsConfig);
        SettingsConfig DecryptConfig(SettingsConfig settingsConfig);
        List<SettingsConfig> EncryptConfigs(List<SettingsConfig> settingsConfigs);
        List<SettingsConfig> DecryptConfigs(List<SettingsConfig> settingsConfigs);
    }
}
