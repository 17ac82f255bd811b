/*
 * Sets the contract for a closed region: bounding-box corners, section properties, containment,
 * perimeter and rotation about a point. Union returns void, while Intersection and Subtraction
 * return a MultiPolygon, and all three take a concrete Polygon.
 */
using System.Collections.Generic;

namespace Renledex.Core.Geometry
{
    /// <summary>
    /// A polygon is a closed region
    /// </summary>
    public interface IPolygon
    {
        Point2D BoxMax();
        Point2D BoxMin();
        void Union(Polygon P);
        MultiPolygon Intersection(Polygon P);
        MultiPolygon Subtraction(Polygon P);

        List<Point2D> GetAllVerticies();
        List<LineSegment2D> GetLines();
        
        double Area();
        Point2D Centroid();
        double InertiaXX();
        double InertiaYY();
        double Height();
        double Width();
        bool ContainsPoint(Point2D point);
        double Perimeter();
        void Rotate(Point2D pt, double ang);
    }

    
}
