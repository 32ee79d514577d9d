/*
 * Maps a null binding value to Visible and any other value to Collapsed, so an element shows only
 * while its bound value is absent; converting back throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

public sealed class NullToVisibilityConverter : IValueConverter
{
    public object Convert(
        object value,
        Type targetType,
        object parameter,
        System.Globalization.CultureInfo culture)
    {
        if (value == null)
        {
            return Visibility.Visible;
        }

        return Visibility.Collapsed;
    }
    public object ConvertBack(
        object value,
        Type targetType,
        object parameter,
        System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
