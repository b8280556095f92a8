// Stand-in for the Android framework: Java.Math big integers.
namespace Java.Math
{
    public class BigInteger : Java.Lang.Number
    {
        private BigInteger(System.Numerics.BigInteger value)
        {
            Value = value;
        }

        internal System.Numerics.BigInteger Value { get; }

        public static BigInteger One => new BigInteger(System.Numerics.BigInteger.One);

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
