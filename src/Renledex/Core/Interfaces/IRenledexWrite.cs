using System.Collections.Generic;

namespace Renledex.Core.Interfaces
{
    public interface IRenledexWrite
    {
        /// <summary>
        /// Mirrors IRenledexRead: the writer maps each object to an integer key, so objects written
        /// more than once can be matched again on reading.
        /// </summary>
        void WriteFile(ref Utilities.RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true);
    }
}
