using Microsoft.UI.Xaml;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.UI.Popups;

namespace SytaNia.Desktop.Reunion.Utils
{
    /// <summary>
    /// Shows the system open-file dialog for one file, and on a COM failure logs it and shows a
    /// localized message instead of throwing to the caller.
    /// </summary>
    public static class FilePickerHelper
    {
        /// <summary>
        /// Sets up a file picker with startup settings
        /// And then runs the file picker and returns the result
        /// </summary>
        /// <param name="viewMode"></param>
        /// <param name="startLocation"></param>
        /// <param name="fileTypeExtensions"></param>
        /// <returns></returns>
        public static async Task<StorageFile?> PickSingleFileAsync(PickerViewMode viewMode, PickerLocationId startLocation, params string[] fileTypeExtensions)
        {
            // Only COMException is caught here; any other exception still reaches the caller.
            try
            {
                // Set up the Filepicker
                var openPicker = new FileOpenPicker();
                (Microsoft.UI.Xaml.Application.Current as App)!.MainWindow.InitializeWithWindow(openPicker);
                openPicker.ViewMode = viewMode;

                // Set the file types to filter
                openPicker.SuggestedStartLocation = startLocation;
                // A null params array can only come from an explicit null argument.
                if (fileTypeExtensions != null)
                {
                    foreach (var ft in fileTypeExtensions)
                        openPicker.FileTypeFilter.Add(ft);
                }

                // Display the filepicker
                return await openPicker.PickSingleFileAsync();
            }
            catch (COMException e)
            {
                // Log without causing crash
                try { LogService.GetInstance().Log(MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Trace, $"File picker COMException: {e.HResult:X} - {e.Message}"); } catch { }
            }
            // Reached only after a COMException, because the success path returns from inside the
            // first try.
            try
            {
                MessageDialog dialog = new MessageDialog(new Microsoft.Windows.ApplicationModel.Resources.ResourceLoader().GetString("App_OpenPickerElevatedErrorMessage"));
                (Microsoft.UI.Xaml.Application.Current as App)!.MainWindow.InitializeWithWindow(dialog);
                // Any failure showing the message is swallowed, so the caller still gets null.
                await dialog.ShowAsync();
            }
            catch {}
            // Null also signals failure, not only a cancelled pick.
            return null;
        }
    }
}
