using System;
using System.Globalization;

namespace DravaFen.Features.Grid
{
    /// <summary>
    /// The rows the given number of tiles fill in the columns of GridColumnConverter: 2 tiles take
    /// 1 row, 4 take 2, 5 take 2. At least one.
    /// </summary>
    public class GridRowConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int tiles = (int)value;
            return Math.Max(1, (int)Math.Ceiling(tiles / (double)GridColumnConverter.Columns(tiles)));
        }
    }
}
