/*
 * One-way WPF converter that returns true when the bound taker is a RayfinStillService or a
 * RayfinInternalStillService, and false for anything else, null included. ConvertBack is
 * unsupported.
 */
using DravaFen.Features.Rayfin;
using System;
using System.Windows.Data;

namespace DravaFen.Features.Stills;

public class PictureTakerToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return value is RayfinStillService or RayfinInternalStillService;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
