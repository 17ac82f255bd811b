/*
 * Treats two objects as equal only when they are the same instance. A null object hashes to 0.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace System
{
    public class ReferenceEqualityComparer : EqualityComparer<object>
    {
        public override bool Equals(object x, object y)
        {
            return ReferenceEquals(x, y);
        }

        public override int GetHashCode(object obj)
        {
            if (obj == null) return 0;
            return obj.GetHashCode();
        }
    }
}
