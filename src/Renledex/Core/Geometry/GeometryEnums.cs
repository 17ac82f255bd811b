/*
 * Holds small geometry enums: four alignments, three bases X/Y/Z and two orientations. Each enum's
 * default value is its first member.
 */
using Renledex.Core.Material;
using System.Xml.Serialization;
using System.Xml.Schema;
using Renledex.Core.Geometry;
using Renledex.Utilities;
using Renledex.Core.Interfaces;
using Renledex.Core.Math;

namespace Renledex.Core.Geometry
{
    public enum Alignment { 
        Left, Right, Top, Bottom 
    }

    public enum Bases { X, Y, Z };

    public enum Orientations { Vertical, Horizontal };
}
