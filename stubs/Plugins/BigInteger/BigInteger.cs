// Stand-in for ScottGarland.BigInteger (the arbitrary-precision integer class the game keeps coins
// in). An immutable reference type that hands the arithmetic on to System.Numerics.BigInteger.
using System.Globalization;
using N = System.Numerics.BigInteger;

namespace ScottGarland
{
    public class BigInteger
    {
        readonly N _value;

        BigInteger(N value) { _value = value; }
        public BigInteger(long value) { _value = value; }
        public BigInteger(double value) { _value = new N(value); }
        /// <summary>Parses a decimal string with an optional leading sign; throws on anything else.</summary>
        public BigInteger(string digits) { _value = N.Parse(digits, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture); }

        public static implicit operator BigInteger(int value) { return new BigInteger(value); }
        public static implicit operator BigInteger(long value) { return new BigInteger(value); }
        public static implicit operator BigInteger(ulong value) { return new BigInteger((N)value); }

        public static long ToInt64(BigInteger value) { return (long)value._value; }

        public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a._value + b._value); }
        public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(a._value - b._value); }
        public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a._value * b._value); }
        public static BigInteger operator /(BigInteger a, BigInteger b) { return new BigInteger(a._value / b._value); }
        public static BigInteger operator %(BigInteger a, BigInteger b) { return new BigInteger(a._value % b._value); }

        public static bool operator ==(BigInteger a, BigInteger b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return ReferenceEquals(a, b);
            return a._value == b._value;
        }
        public static bool operator !=(BigInteger a, BigInteger b) { return !(a == b); }
        public static bool operator <(BigInteger a, BigInteger b) { return a._value < b._value; }
        public static bool operator >(BigInteger a, BigInteger b) { return a._value > b._value; }
        public static bool operator <=(BigInteger a, BigInteger b) { return a._value <= b._value; }
        public static bool operator >=(BigInteger a, BigInteger b) { return a._value >= b._value; }

        public override bool Equals(object obj) { var b = obj as BigInteger; return !ReferenceEquals(b, null) && b._value == _value; }
        public override int GetHashCode() { return _value.GetHashCode(); }
        public override string ToString() { return _value.ToString(CultureInfo.InvariantCulture); }
    }
}
