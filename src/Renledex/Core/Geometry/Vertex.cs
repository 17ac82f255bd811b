using System;

namespace Renledex.Core.Geometry
{
    /// <summary>
    /// A corner point shared by the edges of a mesh (see Edge). It is a plain Point, so it is
    /// compared and hashed by its coordinates.
    /// </summary>
    [Serializable]
    public class Vertex : Point
    {
    }
}
