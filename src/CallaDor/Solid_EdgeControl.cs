/*
 * Subclasses the Eyeshot Solid so that edge and silhouette drawing can each be switched off per
 * instance. Each override calls the base drawing only while its public flag is true, and both
 * flags start true.
 */
using System.Windows;
using System.Windows.Controls;

using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Eyeshot;
using System.CodeDom.Compiler;

namespace CallaDor
{
    public class Solid_EdgeControl : Solid
    {
        public bool drawEdges = true;
        public bool drawSilhouettes = true;

        public Solid_EdgeControl() : base() { }

        /// <summary>
        /// The copy goes through the base constructor only, so the drawing flags keep their initial
        /// true values.
        /// </summary>
        public Solid_EdgeControl(Solid another) : base(another) { }

        protected override void DrawEdges(DrawParams data)
        {
            if (drawEdges)
            {
                base.DrawEdges(data);
            }
        }

        protected override void DrawSilhouettes(DrawSilhouettesParams data)
        {
            if (drawSilhouettes)
            {
                base.DrawSilhouettes(data);
            }
        }
    }

}
