/*
 * Describes an elliptical void by a width and a height set through SetField, and turns them into a
 * polygon placed at the inherited origin.
 */
using System;

using Renledex.Core.Geometry;

namespace Renledex.Core.Voids
{
    [Serializable()]
    public class EllipticalVoid :
        BaseVoid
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
        /// Reads the backing fields rather than the properties and builds the ellipse. It then
        /// calls Reverse on its vertex list and shifts the polygon by the origin's X and Y. Width
        /// and height are not checked first.
        /// </summary>
        public override Polygon GetPolygon()
        {
            Polygon polygon = Polygon.CreateElipse(this._width, this._height, 20);
            polygon.Verticies.Reverse();
            polygon.Translate(this._orgin.X, this._orgin.Y);
            return polygon;
        }
        public EllipticalVoid()
            : base()
        {
        }

    }
}
