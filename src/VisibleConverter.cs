/*
 * WPF binding converters for visibility: one shows an element when either of two bound values
 * reads as Visible, the other inverts a boolean.
 */
using System;
using System.Windows;
using System.Globalization;
using System.Windows.Data;

namespace HelpSystem
{
	public class VisibleConverter : IMultiValueConverter
	{
		public Object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Compares string forms, so both Visibility.Visible and the text "Visible" match; only
			// the first two values are read, and anything else, Collapsed included, gives Hidden,
			// which keeps layout space.
			if (values[0].ToString() == "Visible" || values[1].ToString() == "Visible")
				return Visibility.Visible;
			else
				return Visibility.Hidden;
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class ReverseVisibility : IValueConverter
	{
		public Object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// True maps to Hidden rather than Collapsed, false to Visible.
			return (bool)value ? Visibility.Hidden : Visibility.Visible;
		}

		public Object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
