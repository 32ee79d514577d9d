using System;
using System.Globalization;

namespace DravaFen.Features.Grid
{
    /// <summary>
    /// The columns of the most square grid that holds the given number of tiles: 2 tiles take 2
    /// columns, 4 take 2, 5 take 3. At least one.
    /// </summary>
    public class GridColumnConverter
    {
        public static int Columns(int tiles) => Math.Max(1, (int)Math.Ceiling(Math.Sqrt(tiles)));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Columns((int)value);
    }
}
