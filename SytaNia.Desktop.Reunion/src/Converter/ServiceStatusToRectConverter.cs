using MelriVik.Omni.Domain.DataModel.Base.Setup;
using Microsoft.UI.Xaml.Data;
using System;
using Windows.Foundation;

namespace SytaNia.Desktop.Converter;

/// <summary>
/// Sets the status dot's clip: Online shows the full 12x12 dot, Partial only the left half (6 wide).
/// </summary>
public class ServiceStatusToRectConverter : IValueConverter {
    public object Convert(object value, Type targetType, object parameter, string language) {
        var serviceStatus = (SettingsConfigServiceStatus)value;
        if (serviceStatus == SettingsConfigServiceStatus.Online) {
            return new Rect(0, 0, 12, 12);
        }

        if (serviceStatus == SettingsConfigServiceStatus.Partial) {
            return new Rect(0, 0, 6, 12);
        }

        // Offline and any other state get an empty clip, so nothing shows.
        return new Rect(0, 0, 0, 0);
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language) {
        return null;
    }
}
