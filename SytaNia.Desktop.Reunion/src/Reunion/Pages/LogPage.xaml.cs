/*
 * Shows the application or console log through the LogViewModel held in DataContext. The
 * constructor sets the main window title from the package version, and each navigation to the page
 * starts loading both log lists. Tapping a tab records its LogType in logType and shows the cached
 * list for that type. The Save and Delete buttons pass that same LogType to the view model.
 */
using System;
using System.Text;
using Windows.ApplicationModel;
using SytaNia.Desktop.Reunion.Utils;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.Windows.ApplicationModel.Resources;
using Windows.Storage;
using Windows.Storage.Pickers;
using Microsoft.UI.Xaml.Input;
using System.Text.Json;

namespace SytaNia.Desktop.Reunion.Pages;

public sealed partial class LogPage : Page
{
    #region Variables
    /// <summary>
    /// Remembers which tab is shown so Save and Delete act on that log type. It starts on the
    /// application tab, which the page opens on.
    /// </summary>
    private LogType logType = LogType.App;
    #endregion

    #region Constructor, Destructor
    public LogPage()
    {
        InitializeComponent();
        Package package = Package.Current;
        PackageId packageId = package.Id;
        PackageVersion version = packageId.Version;
        var resourceLoader = new ResourceLoader();
        var title = string.Format(resourceLoader.GetString("App_Title"), version.Major, version.Minor);
        ((App)Application.Current).MainWindow.SetTitle(title);
    }
    #endregion

    #region Methods

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);

        // The cast throws InvalidCastException if DataContext holds anything other than a
        // LogViewModel.
        LogViewModel viewModel = (LogViewModel)DataContext;
        viewModel.LoadLogs();
    }
    #endregion

    #region Events handling
    private void BackButton_OnClick(object sender, RoutedEventArgs e)
    {
        Frame.GoBack();
    }

    private async void LogsSaveButton_OnClick(object sender, RoutedEventArgs e)
    {
        LogViewModel viewModel = (LogViewModel)DataContext;
        // SaveLogs fetches this type's logs afresh from the service instead of using the cached
        // list.
        await viewModel.SaveLogs(logType);
    }

    private void LogsDeleteButton_OnClick(object sender, RoutedEventArgs e)
    {
        LogViewModel viewModel = (LogViewModel)DataContext;
        viewModel.DeleteLogs(logType);
    }

    private void ConsoleLogs_OnTapped(object sender, TappedRoutedEventArgs e)
    {
        LogViewModel viewModel = (LogViewModel)DataContext;
        // The type is set before loading so that later Save and Delete clicks act on the console
        // log.
        logType = LogType.Console;
        viewModel.LoadLogs(logType);
    }

    private void AppLogs_OnTapped(object sender, TappedRoutedEventArgs e)
    {
        LogViewModel viewModel = (LogViewModel)DataContext;
        logType = LogType.App;
        viewModel.LoadLogs(logType);
    }

    #endregion

}
