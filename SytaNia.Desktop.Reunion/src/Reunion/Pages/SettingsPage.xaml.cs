/*
 * A settings page that lets the user pick, edit, launch and manage saved configurations, passing
 * most UI events to the SettingsViewModel held in DataContext. Launching goes through an optional
 * credential prompt and a WebView2 availability check. It then opens a new window, runs an
 * external browser, or navigates this frame to WebPage. Many toggles write straight into
 * CrossSettings under fixed keys, and some then ask the view model to react. The suppressLiveApply
 * flag stays set until LoadData finishes, and the Back and Logs buttons save the current
 * configuration before leaving.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using SytaNia.Desktop.Reunion.Dialog;
using SytaNia.Desktop.Reunion.Pages.Settings;
using SytaNia.Desktop.Reunion.Utils;
using SytaNia.Desktop.Reunion.Utils.Browser.Launch;
using SytaNia.Desktop.Reunion.Utils.Messages;
using static SytaNia.Desktop.Reunion.Utils.Utils;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.Windows.ApplicationModel.Resources;
using Windows.ApplicationModel;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.System;
using Windows.UI.Popups;

namespace SytaNia.Desktop.Reunion.Pages;

public sealed partial class SettingsPage
{
    /// <summary>
    /// Supplies the localized strings used for the window title, dialog text and dialog button
    /// labels.
    /// </summary>
    private ResourceLoader resourceLoader;
    /// <summary>
    /// Starts true and is cleared only once LoadData has loaded the configs and selected one; while
    /// it is set, ApplyDualDisplayFullScreen returns early, so toggle events raised before loading
    /// completes neither store the setting nor broadcast a message.
    /// </summary>
    private bool suppressLiveApply = true;

    public SettingsPage()
    {
        InitializeComponent();
        resourceLoader = new ResourceLoader();
        Package package = Package.Current;
        if (Application.Current is App app)
        {
            // The localized title format receives the package major and minor version as its
            // arguments 0 and 1, so version 3.7 supplies 3 and 7.
            app.MainWindow.SetTitle(string.Format(resourceLoader.GetString("App_Title"), package.Id.Version.Major, package.Id.Version.Minor));
        }
        // Every handler casts DataContext to SettingsViewModel, so it must already hold one once
        // InitializeComponent returns.
        WebViewBrowserFlags.Blocks.Add(((SettingsViewModel)DataContext).WebView2Description);
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        // Only a SettingsConfig navigation parameter is forwarded; any other parameter, or none,
        // reaches LoadConfig as null.
        LoadData(e.Parameter as SettingsConfig);
    }

    public async Task SaveCurrentConfigAsync()
    {
        await ((SettingsViewModel)DataContext).SaveCurrentConfig();
    }

    private async void RunWebApplication_OnClick(object sender, RoutedEventArgs e)
    {
        // Launching from a shallow copy keeps credentials typed into the auth dialog in the
        // launched config rather than writing them onto the stored selection.
        SettingsConfig selectedConfig = ((SettingsViewModel)DataContext).SelectedConfig.ShallowCopy();
        if (selectedConfig.ManualAuthentication)
        {
            AuthDialog dialog = new(this);
            if (await dialog.ShowAsync() == ContentDialogResult.Primary)
            {
                selectedConfig.UserName = dialog.Username;
                selectedConfig.Password = dialog.Password;
            }
            else
            {
                // Cancelling the credential dialog abandons the launch.
                return;
            }
        }

        if (WebView2Utils.WebView2Available())
        {
            // The new-window branch hands the copy to the app without saving first, unlike the
            // in-page branch below.
            if (((SettingsViewModel)DataContext).SelectedConfig.OpenInNewWindow)
            {
                if (Application.Current is App app)
                {
                    app.OpenConfigInNewWindow(selectedConfig);
                }
            }
            else
            {
                // Saving before leaving keeps this page's edits whether the config then opens in
                // an external browser or replaces this page through navigation.
                await SaveCurrentConfigAsync();
                // When CheckBrowserStartup is false, the config is shown in WebPage inside this
                // same frame instead of an external browser.
                if (BrowserRun.CheckBrowserStartup(selectedConfig))
                {
                    BrowserRun.Run(selectedConfig, ImportExportUtil.GetInstance().LoadAppSettings());
                }
                else
                {   
                    Frame.Navigate(typeof(WebPage), selectedConfig);
                }
            }
        }
        else
        {
            // Without WebView2 the config is not launched; the dialog only offers a download or
            // OK.
            MessageDialog dialog = new(resourceLoader.GetString("DorroRen_WebView2Missing"));
            if (Application.Current is App app)
            {
                // A MessageDialog in a desktop WinUI app has to be tied to the owning window
                // handle before ShowAsync, which is why every dialog on this page goes through
                // InitializeWithWindow.
                app.MainWindow.InitializeWithWindow(dialog);
            }
            dialog.Commands.Add(new UICommand(resourceLoader.GetString("App_Download"), async command =>
            {
                await Launcher.LaunchUriAsync(new Uri("https://go.microsoft.com/fwlink/p/?LinkId=2124703"));
            }));
            dialog.Commands.Add(new UICommand(resourceLoader.GetString("App_Ok"), command =>
            {
                // OK has no action; choosing it just closes the dialog.
                return;
            }));
            await dialog.ShowAsync();
        }
    }

    /// <summary>
    /// As async void it is not awaited, so OnNavigatedTo returns before loading ends, and the
    /// selection and flag below change only after LoadConfig completes.
    /// </summary>
    private async void LoadData(SettingsConfig? selectedConfig = null)
    {
        await ((SettingsViewModel)DataContext).LoadConfig(selectedConfig);
        // Pushing the view model's choice into the list raises Configs_OnSelectionChanged, which
        // sets up the detail panels for it.
        Configs.SelectedItem = ((SettingsViewModel)DataContext).SelectedConfig;
        // Cleared only after the selection is applied, so the toggle events it triggers are still
        // suppressed.
        suppressLiveApply = false;
    }

    private async void AddButton_OnClick(object sender, RoutedEventArgs e)
    {
        ((SettingsViewModel)DataContext).CreateNewConfigClicked();

        // CreateNewConfigClicked runs before the dialog regardless, but the config is created only
        // when the type dialog is confirmed with its primary button.
        if (await ConfigTypeContentDialog.ShowAsync() == ContentDialogResult.Primary)
        {
            await ((SettingsViewModel)DataContext).CreateNewConfig(true);
        }
    }

    private async void DeleteButton_OnClick(object sender, RoutedEventArgs e)
    {
        string resourceString = resourceLoader.GetString("App_Delete");
        // The confirmation text names the selected config's Description, so this handler reads
        // SelectedConfig directly.
        string content = string.Format(resourceLoader.GetString("SettingsPage_DeleteSelected"), ((SettingsViewModel)DataContext).SelectedConfig.Description);
        // Deletion happens only in the Yes command's callback; the No command carries no action.
        UICommand yesCommand = new(resourceLoader.GetString("App_Yes"), async cmd => await ((SettingsViewModel)DataContext).DeleteSelectedConfig());
        UICommand noCommand = new(resourceLoader.GetString("App_No"));
        MessageDialog dialog = new(content, resourceString) { Options = MessageDialogOptions.None };
        dialog.Commands.Add(yesCommand);
        // Yes at index 0 is the default command and No at index 1 is the cancel command.
        dialog.DefaultCommandIndex = 0;
        dialog.Commands.Add(noCommand);
        dialog.CancelCommandIndex = 1;
        if (Application.Current is App app)
        {
            app.MainWindow.InitializeWithWindow(dialog);
        }
        await dialog.ShowAsync();
    }

    private async void RunOnStartUp_OnChecked(object sender, RoutedEventArgs e)
    {
        await ((SettingsViewModel)DataContext).RunOnStartUpChecked();
    }

    private async void ButtonBase_EnableRunAtStartup(object sender, RoutedEventArgs e)
    {
        bool hasError = false;
        try
        {
            // The id must match a startup task declared in the app package manifest.
            StartupTask startupTask = await StartupTask.GetAsync("FendaTixStartupTask");
            // Only from Disabled does the handler request enabling; DisabledByUser,
            // DisabledByPolicy and Enabled each just show an explanatory message.
            if (startupTask.State == StartupTaskState.Disabled)
            {
                await startupTask.RequestEnableAsync();
            }
            else if (startupTask.State == StartupTaskState.DisabledByUser)
            {
                MessageDialog dialog = new(resourceLoader.GetString("SettingsPage_StartupDisabledByUser"));
                if (Application.Current is App app)
                {
                    app.MainWindow.InitializeWithWindow(dialog);
                }
                await dialog.ShowAsync();
            }
            else if (startupTask.State == StartupTaskState.DisabledByPolicy)
            {
                MessageDialog dialog = new(resourceLoader.GetString("SettingsPage_StartupNotSupported"));
                if (Application.Current is App app)
                {
                    app.MainWindow.InitializeWithWindow(dialog);
                }
                await dialog.ShowAsync();
            }
            else if (startupTask.State == StartupTaskState.Enabled)
            {
                MessageDialog dialog = new(resourceLoader.GetString("SettingsPage_StartupAlreadyEnabled"));
                if (Application.Current is App app)
                {
                    app.MainWindow.InitializeWithWindow(dialog);
                }
                await dialog.ShowAsync();
            }
        }
        catch (Exception exception)
        {
            // Any exception is turned into a flag so that one not-supported message is shown after
            // the try, whichever step failed.
            hasError = true;
        }

        if (hasError)
        {
            MessageDialog dialog = new(resourceLoader.GetString("SettingsPage_StartupNotSupported"));
            if (Application.Current is App app)
            {
                app.MainWindow.InitializeWithWindow(dialog);
            }
            await dialog.ShowAsync();
        }
    }

    private async void ButtonBase_DisableRunAtStartup(object sender, RoutedEventArgs e)
    {
        bool hasError = false;
        try
        {
            StartupTask startupTask = await StartupTask.GetAsync("FendaTixStartupTask");
            // Only an Enabled task is disabled; any other state, including DisabledByUser and
            // DisabledByPolicy, is reported as already disabled.
            if (startupTask.State == StartupTaskState.Enabled)
            {
                startupTask.Disable();
            }
            else
            {
                MessageDialog dialog = new(resourceLoader.GetString("SettingsPage_StartupAlreadyDisabled"));
                if (Application.Current is App app)
                {
                    app.MainWindow.InitializeWithWindow(dialog);
                }
                await dialog.ShowAsync();
            }
        }
        catch (Exception exception)
        {
            hasError = true;
        }

        if (hasError)
        {
            MessageDialog dialog = new(resourceLoader.GetString("SettingsPage_StartupNotSupported"));
            if (Application.Current is App app)
            {
                app.MainWindow.InitializeWithWindow(dialog);
            }
            await dialog.ShowAsync();
        }
    }

    private async void BackButton_OnClick(object sender, RoutedEventArgs e)
    {
        // The configuration is saved before leaving the page, as in LogsButton_OnClick.
        await SaveCurrentConfigAsync();
        Frame.GoBack();
    }

    private async void LogsButton_OnClick(object sender, RoutedEventArgs e)
    {
        await SaveCurrentConfigAsync();
        Frame.Navigate(typeof(LogPage));
    }

    private void LoadConfigsButton_OnClick(object sender, RoutedEventArgs e)
    {
        ((SettingsViewModel)DataContext).LoadConfigsFromXml();
    }

    private void SaveConfigsButton_OnClick(object sender, RoutedEventArgs e)
    {
        ((SettingsViewModel)DataContext).SaveConfigsToXml();
    }

    private void Configs_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Any selection change hides the app-wide settings panel that AddSettings_OnClick shows.
        AppSettings.Visibility = Visibility.Collapsed;
        SettingsConfig? selectedConfig = ((SettingsViewModel)DataContext).SelectedConfig;
        // The property pattern matches only a non-null remote-configuration entry; a null
        // selection falls to the else branch. Either way the handler ends by saving configs and
        // validating the URL.
        if (selectedConfig is {SettingsConfigType: SettingsConfigType.RemoteConfiguration})
        {
            ConfigSettings.Visibility = Visibility.Collapsed;
            RemoteConfiguration.Visibility = Visibility.Visible;
            RemoteConfiguration.Config = ((SettingsViewModel)DataContext).SelectedConfig;
        }
        else
        {
            RemoteConfiguration.Visibility = Visibility.Collapsed;
            ConfigSettings.Visibility = Visibility.Visible;
        }
        ((SettingsViewModel)DataContext).SaveConfigs();
        ((SettingsViewModel)DataContext).ValidateSettingsUrl();
    }

    private void RunApplication_OnClick(object sender, RoutedEventArgs e)
    {
        var selectedConfig = ((SettingsViewModel)DataContext).SelectedConfig;
        ((SettingsViewModel)DataContext).RunExternalApplication(selectedConfig);
    }

    private void SelectApplication_OnClick(object sender, RoutedEventArgs e)
    {
        ((SettingsViewModel)DataContext).LoadExternalApplicationPath();
    }

    private void Copy_OnClick(object sender, RoutedEventArgs e)
    {
        DataPackage dataPackage = new() { RequestedOperation = DataPackageOperation.Copy };
        // Copies the view model's URL for the selected config to the clipboard as plain text.
        dataPackage.SetText(((SettingsViewModel)DataContext).SelectedConfigUrl);
        Clipboard.SetContent(dataPackage);
    }

    private void TestService_OnClick(object sender, RoutedEventArgs e)
    {
        ((SettingsViewModel)DataContext).CheckServices();
    }

    private void AutoUpdatePath_OnClick(object sender, RoutedEventArgs e)
    {
        ((SettingsViewModel)DataContext).LoadAutoUpdatePath();
    }

    private void TextBox_OnTextChanging(TextBox sender, TextBoxTextChangingEventArgs args)
    {
        // Keeps only digit characters, so typing "1a5" leaves "15".
        sender.Text = new string(sender.Text.Where(char.IsDigit).ToArray());
    }

    private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
    {
        if (Application.Current is App app)
        {
            // Checking the toggle asks the main window to enter full screen, and unchecking it
            // asks it to exit.
            app.MainWindow.TryEnterFullScreen(false);
        }
    }

    private void ToggleButton_OnUnchecked(object sender, RoutedEventArgs e)
    {
        if (Application.Current is App app)
        {
            app.MainWindow.TryExitFullScreen();
        }
    }

    private void PowerShellPath_OnClick(object sender, RoutedEventArgs e)
    {
        ((SettingsViewModel)DataContext).LoadPowerShellPath();
    }

    private async void RunPowerShell_OnClick(object sender, RoutedEventArgs e)
    {
        // Only exceptions thrown while RunPowerShell is being called are caught; they are shown as
        // a generic error dialog instead of escaping this async void handler.
        try
        {
            ((SettingsViewModel)DataContext).RunPowerShell();
        }
        catch (Exception exception)
        {
            MessageDialog dialog = new(resourceLoader.GetString("App_UnexpectedErrorMessage"));
            if (Application.Current is App app)
            {
                app.MainWindow.InitializeWithWindow(dialog);
            }
            await dialog.ShowAsync();
        }
    }

    private void HardwareOverlay_OnChanged(object sender, RoutedEventArgs e)
    {
        ((SettingsViewModel)DataContext).UpdateHardwareOverlay();
    }

    private void AddSettings_OnClick(object sender, RoutedEventArgs e)
    {
        ((SettingsViewModel)DataContext).SelectedConfig = null;
        ((SettingsViewModel)DataContext).DetailTitle = SettingsPage_AppSettingsBarButton.Label;
        // With the selection cleared, the app-wide panel replaces the config panel, and the detail
        // title reuses this bar button's label.
        AppSettings.Visibility = Visibility.Visible;
        ConfigSettings.Visibility = Visibility.Collapsed;
    }

    private void ButtonBase_AutoAssignRowColumn(object sender, RoutedEventArgs e)
    {
        ((SettingsViewModel)DataContext).AutoAssignRowColumn();
    }

    private void DualDisplayFullScreen_OnChecked(object sender, RoutedEventArgs e)
    {
        ApplyDualDisplayFullScreen(true);
    }

    private void DualDisplayFullScreen_OnUnchecked(object sender, RoutedEventArgs e)
    {
        ApplyDualDisplayFullScreen(false);
    }

    private void ApplyDualDisplayFullScreen(bool fullScreen)
    {
        // Returns while the initial load is still running, so bound initial values are not treated
        // as user changes.
        if (suppressLiveApply)
        {
            return;
        }

        // The value is stored under its key first and then sent through the strong-reference
        // messenger to any registered recipients of DualDisplayFullScreenMessage.
        Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("DualDisplayWindowFullScreenKey", fullScreen);
        StrongReferenceMessenger.Default.Send(new DualDisplayFullScreenMessage(fullScreen));
    }

    private void AllowToToggleFullScreen_OnChecked(object sender, RoutedEventArgs e)
    {
        // Unlike the dual-display toggle, this pair and the other setting writers below are not
        // gated by suppressLiveApply.
        Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("AllowToggleFullScreen", true);
    }

    private void AllowToToggleFullScreen_UnChecked(object sender, RoutedEventArgs e)
    {
        Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("AllowToggleFullScreen", false);
    }

    private void PutHardwareOverlayToDebugLog_OnChecked(object sender, RoutedEventArgs e)
    {
        // The setting is written before the view model is told to update; keep that order if the
        // view model reads the key.
        Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("HardwareOverlayToLogKey", true);
        ((SettingsViewModel)DataContext).UpdateHardwareOverlayToDebugLog();
    }

    private void PutHardwareOverlayToDebugLog_OnUnchecked(object sender, RoutedEventArgs e)
    {
        Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("HardwareOverlayToLogKey", false);
        ((SettingsViewModel)DataContext).UpdateHardwareOverlayToDebugLog();
    }

    private void TextBox_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        // Text that does not parse as an int falls back to 15: an empty box stores 15, "30" stores
        // 30, and "99999999999" overflows int, fails to parse and also stores 15.
        int minutes = int.TryParse(((TextBox)sender).Text, out int result) ? result : 15;
        Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("HardwareMinutesKey", minutes);
        ((SettingsViewModel)DataContext).ChangeTimerInterval();
    }

    private void PutConsoleLogToLog_OnChecked(object sender, RoutedEventArgs e)
    {
        // Stores whether console log output goes to the log file; its Unchecked pair stores false.
        Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("ConsoleLogToLogKey", true);
    }

    private void PutConsoleLogToLog_OnUnchecked(object sender, RoutedEventArgs e)
    {
        Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("ConsoleLogToLogKey", false);
    }

    private async void ShowPopUp(object sender, RoutedEventArgs e)
    {
        // UrlProperties is rebuilt from the current URL and SaaS flag only when a config is
        // selected; with none, the dialog shows whatever UrlProperties already holds.
        if (((SettingsViewModel)DataContext).SelectedConfig != null)
        {
            ((SettingsViewModel)DataContext).UrlProperties = new SimplifiedUrlModel(((SettingsViewModel)DataContext).SelectedConfigUrl, ((SettingsViewModel)DataContext).SelectedConfig.IsSaas);
        }
        await SimplifiedUrlDialog.ShowAsync();
    }

    private async void SimplifiedUrlDialog_OnPrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // Without a selection the dialog's edits are dropped; otherwise the SaaS flag and URL are
        // copied back from UrlProperties and the configs are saved.
        if (((SettingsViewModel)DataContext).SelectedConfig == null)
        {
            return;
        }
        ((SettingsViewModel)DataContext).SelectedConfig.IsSaas = ((SettingsViewModel)DataContext).UrlProperties.IsSaas;
        ((SettingsViewModel)DataContext).SelectedConfigUrl = ((SettingsViewModel)DataContext).UrlProperties.Url;
        ((SettingsViewModel)DataContext).SaveConfigs();
    }

    private void SimplifiedUrlDialog_OnCloseButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
    }

    /// <summary>
    /// Every change to the runtime location text is passed on to the view model straight away.
    /// </summary>
    private void WebViewRuntimeLocation_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        ((SettingsViewModel)DataContext).UpdateWebviewRuntime();
    }
}
