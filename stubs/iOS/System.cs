// Stand-in for Xamarin.iOS's System.nfloat: the platform float that UIKit and CoreGraphics measure in.
using System.Globalization;

namespace System
{
	public readonly struct nfloat : IComparable<nfloat>, IEquatable<nfloat>
	{
		/// <summary>
		/// Always a double, as nfloat is on 64-bit devices; on 32-bit ones the real type holds a
		/// float.
		/// </summary>
		readonly double v;

		public nfloat(double value)
		{
			v = value;
		}

		public static readonly nfloat MaxValue = double.MaxValue;
		public static readonly nfloat MinValue = double.MinValue;
		public static readonly nfloat Epsilon = double.Epsilon;
		public static readonly nfloat NaN = double.NaN;

		public static implicit operator nfloat(double value) => new nfloat(value);
		public static implicit operator double(nfloat value) => value.v;
		public static explicit operator float(nfloat value) => (float)value.v;
		public static explicit operator int(nfloat value) => (int)value.v;
		public static explicit operator long(nfloat value) => (long)value.v;

		public static nfloat operator +(nfloat a, nfloat b) => a.v + b.v;
		public static nfloat operator -(nfloat a, nfloat b) => a.v - b.v;
		public static nfloat operator *(nfloat a, nfloat b) => a.v * b.v;
		public static nfloat operator /(nfloat a, nfloat b) => a.v / b.v;
		public static nfloat operator %(nfloat a, nfloat b) => a.v % b.v;
		public static nfloat operator -(nfloat a) => -a.v;
		public static bool operator ==(nfloat a, nfloat b) => a.v == b.v;
		public static bool operator !=(nfloat a, nfloat b) => a.v != b.v;
		public static bool operator <(nfloat a, nfloat b) => a.v < b.v;
		public static bool operator >(nfloat a, nfloat b) => a.v > b.v;
		public static bool operator <=(nfloat a, nfloat b) => a.v <= b.v;
		public static bool operator >=(nfloat a, nfloat b) => a.v >= b.v;

		public static bool IsNaN(nfloat value) => double.IsNaN(value.v);

		public int CompareTo(nfloat other) => v.CompareTo(other.v);
		public bool Equals(nfloat other) => v.Equals(other.v);
		public override bool Equals(object obj) => obj is nfloat other && Equals(other);
		public override int GetHashCode() => v.GetHashCode();
		public override string ToString() => v.ToString(CultureInfo.InvariantCulture);
		public string ToString(string format) => v.ToString(format, CultureInfo.InvariantCulture);
	}
}
