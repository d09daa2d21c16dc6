/*
 * Converts an integer priority into a brush for data binding: 1 gives red, 2 yellow, 3 green, and
 * any other value, including null, gives white.
 */
using System;
using System.Windows.Media;
using System.Windows.Data;

namespace MyAssistant.Helper
{
    public class PriorityToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value falls to the default case, but a value that is not a boxed int makes
            // this cast throw.
            int? p = (int?)value;
            switch (p)
            {
                case 1:
                    return new SolidColorBrush(Colors.Red);
                case 2:
                    return new SolidColorBrush(Colors.Yellow);
                case 3:
                    return new SolidColorBrush(Colors.Green);
                default:
                    return new SolidColorBrush(Colors.White);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion runs one way only, so any attempt to turn a brush back into a priority
            // throws.
            throw new NotImplementedException();
        }
    }
}
