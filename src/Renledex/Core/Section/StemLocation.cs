using System.Windows.Documents;
using Renledex.Core.Reinforcement;
using Renledex.Core.Geometry;
using Renledex.Core.Material;
using Renledex.Core.Interfaces;
using Renledex.Utilities;
using Renledex.Core.Voids;
using Renledex.Core.Section;
using Renledex.Core.LinAlg;
using Renledex.Core.Math;
using System.Windows;
using System.Xml.Serialization;

namespace Renledex.Core.Section
{
    /// <summary>
    /// Defines the location of the stem of a T, Tri, or U-shaped beam.
    /// </summary>
    public enum StemLocation { Left, Right }
}
