/*
 * Point of a curve: an X position and a value, built from doubles or from parsed strings. Equality
 * compares both doubles exactly, and the hash XORs their hashes, so equal pairs hash alike;
 * swapped pairs such as (1,2) and (2,1) also share a hash.
 */
namespace ParatieAnalysis.Result;
using ParatieAnalysis.Utils;

public class XValuePair
{

    public XValuePair(double x, double value)
    {
        X = x;
        Value = value;
    }


    public XValuePair(string x, string value)
    {
        X = Conversion.StringToDouble(x);
        Value = Conversion.StringToDouble(value);
    }


    public double X { get; set; }

    public double Value { get; set; }




    public override bool Equals(object other)
    {
        if (other is XValuePair pair)
        {
            if (pair == null)
                return false;

            if (ReferenceEquals(this, pair))
                return true;

            if (this.X.Equals(pair.X))
                return this.Value.Equals(pair.Value);

            return false;
        }

        return false;

    }

    public override int GetHashCode()
    {
        int hashX = this.X.GetHashCode();
        int hashValue = this.Value.GetHashCode();
        return hashX ^ hashValue;
    }
}
