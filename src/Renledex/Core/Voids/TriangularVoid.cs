/*
 * Describes a triangular void by a width and a height set through SetField, and turns them into a
 * polygon placed at the inherited origin.
 */
using System;
using Renledex.Core.Geometry;
namespace Renledex.Core.Voids
{
    [Serializable()]
    public class TriangularVoid : BaseVoid
    {
        public double Width
        {
            get
            {
                return this._width;
            }
            set
            {
                base.SetField(ref this._width, value);
            }
        }
        public double Height
        {
            get
            {
                return this._height;
            }
            set
            {
                base.SetField(ref this._height, value);
            }
        }

        private double _width;
        private double _height;

        /// <summary>
        /// Reads the backing fields, builds the triangle, calls Reverse on its vertex list, then
        /// shifts the polygon by the origin's X and Y. Width and height are not checked first.
        /// </summary>
        public override Polygon GetPolygon()
        {
            Polygon polygon = Polygon.CreateTriangle(this._width, this._height);
            polygon.Verticies.Reverse();
            polygon.Translate(this._orgin.X, this._orgin.Y);
            return polygon;
        }
        public TriangularVoid()
            : base()
        {
        }

    }
}
