/*
 * Compares objects by identity only, ignoring overridden Equals, so distinct but equal-valued
 * objects stay separate keys.
 */
namespace System
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class ReferenceEqualityComparer : EqualityComparer<object>
    {
        public override bool Equals(object x, object y)
        {
            if (ReferenceEquals(x, y))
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
            // Bypasses any overridden GetHashCode, matching the identity test in Equals.
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
