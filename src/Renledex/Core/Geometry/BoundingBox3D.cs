/*
 * Declares a bounding box class in the geometry namespace that has no members.
 */
using Renledex.Utilities;


namespace Renledex.Core.Geometry
{
    public class BoundingBox3D
    {
    }
}
