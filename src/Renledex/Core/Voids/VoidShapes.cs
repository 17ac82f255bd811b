using Renledex.Core.Geometry;
using System.ComponentModel;
using Renledex.Core.Reinforcement;
using Renledex.Core.Interfaces;
using Renledex.Core.Section;

namespace Renledex.Core.Voids
{
    /// <summary>
    ///  The shape of a void
    /// </summary>
    public enum VoidShapes { [Description("Ellipse")]Ellipse, [Description("Rectangle")]Rectangle, [Description("Triangle")]Triangle }

}
