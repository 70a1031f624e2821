// Stand-in for the classic BigInteger class (global namespace): hands on to System.Numerics.BigInteger.
public class BigInteger
{
    readonly System.Numerics.BigInteger mValue;

    BigInteger(System.Numerics.BigInteger value) { mValue = value; }

    public BigInteger(string value, int radix)
    {
        System.Numerics.BigInteger v = System.Numerics.BigInteger.Zero;
        string s = value.Trim();
        bool negative = s.StartsWith("-");
        foreach (char c in negative ? s.Substring(1) : s)
        {
            int d = char.IsDigit(c) ? c - '0' : char.ToUpperInvariant(c) - 'A' + 10;
            if (d < 0 || d >= radix) throw new System.ArithmeticException("Invalid string in constructor.");
            v = v * radix + d;
        }
        mValue = negative ? -v : v;
    }

    public static implicit operator BigInteger(int value) { return new BigInteger(value); }

    /// <summary>
    /// The sum has no size limit here, unlike the classic class, whose fixed-length storage throws
    /// ArithmeticException on overflow.
    /// </summary>
    public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.mValue + b.mValue); }

    public override string ToString() { return mValue.ToString(); }
}
