using System.Globalization;

namespace IXTADOR.IxneLio.Shared
{
	public static class StringX
	{
		/// <summary>Numbers of a thousand and more as "1.2K" or "3.4M" with the decimals; smaller ones as they are.</summary>
		public static string FormatOnlyLargeNumber (double number, int decimals)
		{
			var format = "F" + decimals;
			if (number >= 1000000)
				return (number / 1000000).ToString (format, CultureInfo.InvariantCulture) + "M";
			if (number >= 1000)
				return (number / 1000).ToString (format, CultureInfo.InvariantCulture) + "K";
			return number.ToString (CultureInfo.InvariantCulture);
		}
	}
}
