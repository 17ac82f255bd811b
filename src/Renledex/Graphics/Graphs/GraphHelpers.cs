/*
 * Graph layout options for axis placement, label and legend positions and tick marks; both
 * LabelPositions and TickTypes include a None member.
 */
using Renledex.Core.Math;
using Renledex.Core.Interfaces;

namespace Renledex.Graphics.Graphs
{
    public enum AxisLocations { Minimum, Maximum, UserDefined };
    public enum LabelPositions { High, Low, NextToAxis, None };
    public enum LegendPositions { Top, Bottom, Left, Right, TopRight };
    public enum TickTypes { None, Inside, Outside, Cross };
}
