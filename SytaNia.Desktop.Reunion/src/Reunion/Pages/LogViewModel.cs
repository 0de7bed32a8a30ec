using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SytaNia.Desktop.Reunion.Utils;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using Newtonsoft.Json;
using Windows.ApplicationModel;
using Windows.Storage.Pickers;
using Microsoft.UI.Xaml;

namespace SytaNia.Desktop.Reunion.Pages;

public class LogViewModel : BaseViewModel
{

    #region Variables
    private List<Log> appLogs;
    private List<Log> consoleLogs;
    private List<Log> displayLogs;
    public List<Log> DisplayLogs
    {
        get => displayLogs;
        set
        {
            displayLogs = value;
            NotifyPropertyChanged("DisplayLogs");
        }
    }
    #endregion


    #region Constructor, Destructor
    public LogViewModel()
    { }

    public async Task LoadLogs()
    {
        // Both lists are fetched before DisplayLogs is set, so tab switches read cached lists.
        // The page does not await it, so a tab tapped before it finishes shows a list that is
        // still null.
        appLogs = await LogService.GetInstance().GetAsync(LogLevel.All, LogType.App);
        consoleLogs = await LogService.GetInstance().GetAsync(LogLevel.All, LogType.Console);
        DisplayLogs = appLogs;
    }

    public void LoadLogs(LogType type)
    {
        // Any type other than Application shows the console list.
        if (type == LogType.App)
            DisplayLogs = appLogs;
        else
            DisplayLogs = consoleLogs;
    }


    public async Task SaveLogs(LogType type)
    {
        List<Log> logs = await LogService.GetInstance().GetAsync(LogLevel.All, type);

        var deviceInfo = DeviceInfoCollector.Collect();
        var sb = new StringBuilder();
        sb.AppendLine("---------------------");
        sb.AppendLine("Device Info");
        sb.AppendLine("---------------------");
        sb.Append(deviceInfo);

        var settings = ImportExportUtil.GetInstance().LoadAppSettings();
        // Redaction works on a copy so the loaded settings object keeps its real credentials.
        var safeSettings = settings.ShallowCopy();
        safeSettings.SettingsUsername = "<redacted>";
        safeSettings.SettingsPassword = "<redacted>";
        // An empty connection string is kept empty, so the saved file still shows whether one was
        // configured.
        safeSettings.AppInsightsConnectionString = string.IsNullOrEmpty(settings.AppInsightsConnectionString) ? string.Empty : "<redacted>";
        sb.AppendLine("---------------------");
        sb.AppendLine("Settings");
        sb.AppendLine("---------------------");
        var settingsJson = System.Text.Json.JsonSerializer.Serialize(safeSettings, new System.Text.Json.JsonSerializerOptions { WriteIndented = true });
        sb.AppendLine(settingsJson);

        sb.AppendLine("---------------------");
        sb.AppendLine($"{type.ToString()} Log");
        sb.AppendLine("---------------------");
        foreach (var log in logs)
        {
            // Each entry is written as its timestamp with milliseconds, a tab, and the message,
            // then the stack trace if there is one, then a blank line.
            sb.Append($"{log.TimeStamp.ToString("yyyy-MM-dd HH:mm:ss.fff")}\t{log.Message}{Environment.NewLine}");
            if (!string.IsNullOrEmpty(log.Stacktrace))
                sb.Append($"{log.Stacktrace}{Environment.NewLine}");
            sb.Append($"{Environment.NewLine}");
        }
        string logString = sb.ToString();

        var picker = new FileSavePicker();
        picker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
        picker.FileTypeChoices.Add("Plain Text", new List<string>() { ".txt" });
        picker.SuggestedFileName = "Logs";
        ((App)Application.Current).MainWindow.InitializeWithWindow(picker);

        // A null result means the user cancelled the picker, so nothing is written.
        var file = await picker.PickSaveFileAsync();
        if (file != null)
        {
            // Prevent updates to the remote version of the file until
            // we finish making changes and call CompleteUpdatesAsync.
            Windows.Storage.CachedFileManager.DeferUpdates(file);
            // write to file
            await Windows.Storage.FileIO.WriteTextAsync(file, logString);
            // Let Windows know that we're finished changing the file so
            // the other app can update the remote version of the file.
            // Completing updates may require Windows to ask for user input.
            await Windows.Storage.CachedFileManager.CompleteUpdatesAsync(file);
        }
    }

    /// <summary>
    /// Deletes the logs.
    /// </summary>
    /// <param name="type">the type of logs to delete</param>
    public async void DeleteLogs(LogType type)
    {
        LogService.GetInstance().DeleteAll(LogLevel.All, type);
        // Reloads both lists, then shows the list of the tab the logs were deleted from.
        await LoadLogs();
        LoadLogs(type);
    }
    #endregion

}
