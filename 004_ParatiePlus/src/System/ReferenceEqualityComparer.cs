namespace System
{
    using System.Collections.Generic;

    public class ReferenceEqualityComparer : EqualityComparer<object>
    {
        public override bool Equals(object x, object y)
        {
            if (x == y || (x.GetHashCode() != 0 && x.GetHashCode() == y.GetHashCode()))
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode(object obj)
        {
            if (obj == null)
            {
                return 0;
            }
            return obj.GetHashCode();
        }
    }
}
