/*
 * Backs the web page with bindable state: the title, the colour, which buttons show, the loading
 * and popup flags, and the settings sign-in fields, with each setter raising a change notice. It
 * also loads a settings config by backup id and applies it to the window through UpdateConfig. It
 * probes the configured services through ServiceUptime and compares the entered credentials with
 * the stored app settings.
 */
using SytaNia.Desktop.Reunion.Utils;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using System;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.Extensions.DependencyInjection;
using System.Threading;
using Windows.ApplicationModel;

namespace SytaNia.Desktop.Reunion.Pages
{
    public class WebViewModel : BaseViewModel
    {
        private Domain.Services.AppShell.SettingsConfigs.ISettingsConfigService settingsService;

        string configColor;
        string title;
        bool showBackButton;
        bool showCloseButton;
        bool cancelVisible = true;
        string cancelButtonText;
        string splashText;
        bool isPopupVisible;
        bool isLoading = true;
        string authenticationUsername;
        string authenticationPassword;

        public string Title { get => title; set { title = value; NotifyPropertyChanged(); } }
        public string CancelButtonText { get => cancelButtonText; set { cancelButtonText = value; NotifyPropertyChanged(); } }
        public string SplashText { get => splashText; set { splashText = value; NotifyPropertyChanged(); } }
        public bool IsPopupVisible { get => isPopupVisible; set { isPopupVisible = value; NotifyPropertyChanged(); } }

        public bool IsLoading { get => isLoading; set { isLoading = value; NotifyPropertyChanged(); } }

        public string ConfigColor { get => configColor; set { configColor = value; NotifyPropertyChanged(); } }

        public bool CancelVisible { get => cancelVisible; set { cancelVisible = value; NotifyPropertyChanged(); } }

        public bool ShowBackButton { get => showBackButton; set { showBackButton = value; NotifyPropertyChanged(); } }

        public string AuthenticationUsername { get => authenticationUsername; set { authenticationUsername = value; NotifyPropertyChanged(); } }

        public string AuthenticationPassword { get => authenticationPassword; set { authenticationPassword = value; NotifyPropertyChanged(); } }

        public WebViewModel()
        {
            // This is resolved once here from the app's service provider, and both
            // CheckServiceStatus and GetConfig rely on it being set.
            settingsService = App.ServiceProvider.GetService<Domain.Services.AppShell.SettingsConfigs.ISettingsConfigService>();
        }

        /// <summary>
        /// Services are probed one after another, each awaited before the next, and any that are
        /// already connected return at once. The list is filled only when it is empty, so a changed
        /// config is not picked up here until ServiceUptime.Clear runs.
        /// </summary>
        public async Task<bool> CheckServiceStatus(SettingsConfig settingsConfig, CancellationToken token)
        {
            ServiceUptime.SetConnections(settingsConfig);

            foreach (var serviceConnection in ServiceUptime.ServiceConnections)
            {
                await serviceConnection.Check(settingsService, token);
            }

            return ServiceUptime.Check();
        }
        public bool ShowCloseButton { get => showCloseButton; set { showCloseButton = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// Method to update config props
        /// </summary>
        /// <param name="config"></param>
        public void UpdateConfig(SettingsConfig config)
        {
            ConfigColor = config.HexColor;
            Title = config.Description;
            // The page's back button is hidden when the config opens in a new window, even if the
            // config asks for it.
            ShowBackButton = config.ShowBackButton && !config.OpenInNewWindow;
            ShowCloseButton = !config.PreventClosing;
            // The window-level back button is turned on whenever the config asks for it, whether
            // or not the config opens in a new window.
            if (config.ShowBackButton)
            {
                ((App)Application.Current).MainWindow.SetBackButton(true);
            }

            if (!config.OpenInNewWindow)
            {
                // The title is built from the App_TitleConfig resource, filled in order with the
                // package's major version, its minor version and the config description.
                var version = Package.Current;
                ((App)Application.Current).MainWindow.SetTitle(string.Format(resourceLoader.GetString("App_TitleConfig"), version.Id.Version.Major, version.Id.Version.Minor, config.Description));
            }
        }

        /// <summary>
        /// Gets config with the provided id
        /// </summary>
        /// <param name="settingsConfigBackupId">Backup id of the settings to be loaded</param>
        /// <returns></returns>
        public Task<SettingsConfig> GetConfig(string settingsConfigBackupId) => settingsService.GetAsync(settingsConfigBackupId);

        /// <summary>
        /// Resets authentication fields
        /// </summary>
        public void ResetAuthentication()
        {
            // Clears the entered credentials so that a later IsAuthenticated check does not reuse
            // them.
            AuthenticationUsername = string.Empty;
            AuthenticationPassword = string.Empty;
        }

        /// <summary>
        /// Method to check whether the authentication request is correct
        /// </summary>
        /// <returns></returns>
        public bool IsAuthenticated()
        {
            var settings = ImportExportUtil.GetInstance().LoadAppSettings();
            // Both entered values must match the loaded app settings exactly, using ordinal string
            // equality.
            return settings.SettingsUsername == authenticationUsername && settings.SettingsPassword == authenticationPassword;
        }
    }
}
