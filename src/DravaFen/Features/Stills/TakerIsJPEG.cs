/*
 * One-way WPF converter that is true for a RayfinStillService, or for a FrameGrabService whose
 * IsJpeg is set, and false for anything else, null included.
 */
using DravaFen.Features.Rayfin;
using System;
using System.Windows.Data;
using DravaFen.Services;

namespace DravaFen.Features.Stills;

public class TakerIsJPEG : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return value is RayfinStillService || (value is FrameGrabService frame && frame.IsJpeg);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
