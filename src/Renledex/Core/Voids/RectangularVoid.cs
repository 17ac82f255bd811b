/*
 * Describes a rectangular void by a width and a height set through SetField, and turns them into a
 * polygon placed at the inherited origin.
 */
using Renledex.Core.Geometry;
using System;
namespace Renledex.Core.Voids
{
    [Serializable()]
    public class RectangularVoid : BaseVoid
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
        /// Reads the backing fields, builds the rectangle, calls Reverse on its vertex list, then
        /// shifts the polygon by the origin's X and Y. Width and height are not checked first.
        /// </summary>
        public override Polygon GetPolygon()
        {
            Polygon polygon = Polygon.CreateRectangle(this._width, this._height);
            polygon.Verticies.Reverse();
            polygon.Translate(this._orgin.X, this._orgin.Y);
            return polygon;
        }
        public RectangularVoid()
            : base()
        {
        }

    }
}
