using System;
using System.Globalization;
using System.Windows.Data;
using Utilities.Windows.Globalisation;

namespace Views.WPF.Converters
{
    /// <summary>
    /// Shows the localised text of a resource key that a view model hands over as data (such as a
    /// presence item's label), where the Local markup extension, which takes a fixed key, cannot.
    /// </summary>
    public class LocalisedTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = value as string;
            return string.IsNullOrEmpty(key) ? key : Localiser.GetLocalisedText(key);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
