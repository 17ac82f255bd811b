using Renledex.Core.Members;
using Renledex.Core.Project;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// What the stripping diagrams read, so that StrippingResults draws the handling results with the
    /// same code.
    /// </summary>
    public interface IResultsDiagrams
    {
        CompressionProject Project { get; }
        AnalysisResult Result { get; }
        string ForceString { get; }
        string LengthString { get; }
        string MomentString { get; }
    }
}
