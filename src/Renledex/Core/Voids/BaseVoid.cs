/*
 * Abstract base for void shapes: holds a 2D origin whose setter goes through
 * StaticEntity.SetField, and each subclass builds its outline polygon placed at that origin.
 */
using Renledex.Core.Entity;
using Renledex.Core.Geometry;
using System;
namespace Renledex.Core.Voids
{
    [Serializable]
    public abstract class BaseVoid : StaticEntity
    {
        protected Point2D _orgin = new Point2D();
        public Point2D Orgin
        {
            get
            {
                return this._orgin;
            }
            set
            {
                base.SetField(ref this._orgin, value);
            }
        }
        public abstract Polygon GetPolygon();

    }
}
