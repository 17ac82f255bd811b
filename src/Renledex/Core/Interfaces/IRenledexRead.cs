/*
 * Reads a T from a BinaryReader. The references dictionary maps integer keys to objects, and
 * checkReferences defaults to true.
 */
using System.Collections.Generic;
using System.IO;
using Renledex.Core.Interfaces;

namespace Renledex.Core.Interfaces
{
    public interface IRenledexRead<T>
    {
        T ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true);
    }
}
