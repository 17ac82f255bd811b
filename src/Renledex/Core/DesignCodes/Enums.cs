/*
 * Holds a Specification enum whose only member is ACI_318_14.
 */
using Renledex.Utilities;

namespace Renledex.Core.DesignCodes
{
    internal class Enums
    {
        public enum Specification
        {
            ACI_318_14
        }

        public Enums() { }
    }
}
