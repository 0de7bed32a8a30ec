using MelriVik.Omni.Domain.DataModel.Base.Setup;
using Microsoft.UI.Xaml.Data;
using System;
using Windows.UI;

namespace SytaNia.Desktop.Converter;  

/// <summary>
/// Turns a "#RRGGBB" string into an opaque Color for pickers and swatches.
/// </summary>
internal class ColorTypeToHexConverter : IValueConverter {
    public ColorTypeToHexConverter() {
    }

    public object Convert(object value, Type targetType, object parameter, string language) {
        Color color;
        try {
            color = GetColorFromHex(value.ToString());
        }
        catch (Exception) {
            color = Microsoft.UI.Colors.Black;
        }

        return color;
    }

    /// <summary>
    /// Expects a leading '#' and reads the last six hex digits, so "#RRGGBB" and the "#AARRGGBB"
    /// that Color.ToString() writes both work; any alpha is ignored and the result is always
    /// opaque. "#FF8000" and "#FFFF8000" give R=255, G=128, B=0.
    /// </summary>
    public static Color GetColorFromHex(string hexaColor) {
        var rgb = hexaColor.Length - 6;
        return Color.FromArgb(
            255,
            System.Convert.ToByte(hexaColor.Substring(rgb, 2), 16),
            System.Convert.ToByte(hexaColor.Substring(rgb + 2, 2), 16),
            System.Convert.ToByte(hexaColor.Substring(rgb + 4, 2), 16)
        );
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language) {
        return value.ToString();
    }
}
