/*
 * Contract for objects that report their extent as a Rect bounding box.
 */
using Renledex.Core.Geometry;


namespace Renledex.Core.Interfaces
{
    public interface IBoundingBox
    {
        Rect BoundingBox();
    }
}
