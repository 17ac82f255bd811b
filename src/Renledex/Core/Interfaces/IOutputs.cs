/*
 * Base contract for outputs: a file name that can be read and written.
 */
using System.Xml.Serialization;

namespace Renledex.Core.Interfaces
{
    public interface IOutputs
    {
        string FileName { get; set; }
    }
}
