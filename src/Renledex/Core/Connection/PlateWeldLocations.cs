/*
 * Lists two plate weld locations, each with a Description label for display text.
 */
using Renledex.Core.Geometry;
using Renledex.Core.Reinforcement;
using Renledex.Core;
using Renledex.Core.Material;
using System.ComponentModel;

namespace Renledex.Core.Connection
{
    public enum PlateWeldLocations { 
    [Description("Rear Edge")]RearEdge,
    [Description("Side Edges")]SideEdges
    }
}
