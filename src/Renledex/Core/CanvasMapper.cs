/*
 * Maps model coordinates onto canvas coordinates using one uniform scale that fits the model into
 * the canvas. Each constructor fixes the scale and the drawing origin. MapX and MapY then scale a
 * point's offset from the physical origin and add the drawing origin.
 */
using Renledex.Core.Geometry;
using Renledex.Utilities;
using System.Linq;
using System.Windows.Controls;

namespace Renledex.Core
{
    public class CanvasMapper
    {
        /// <summary>
        /// The constructors set these two equal.
        /// </summary>
        public double ScaleX, ScaleY;
        /// <summary>
        /// Only PhysicalOrgin has an initializer, and the first constructor leaves it at that
        /// default.
        /// </summary>
        Point2D DrawingOrgin, PhysicalOrgin = new Point2D();
        Canvas canvas;

        public CanvasMapper(Point2D orgin, double width, double height, Canvas C,double useableWidth = 0, double useableHeight = 0)
        {
            DrawingOrgin = orgin;
            
            double areaWidth = C.ActualWidth;
            if(useableWidth >0)
            {
                areaWidth = useableWidth;
            }
            double areaHeight = C.ActualHeight;
            if(useableHeight >0)
            {
                areaHeight = useableHeight;
            }
            // The smaller ratio keeps the whole model inside the area: a 40 by 20 model on an 800
            // by 600 area gives min(20, 30) = 20.
            ScaleX = (areaWidth / width).Min(areaHeight / height);
            ScaleY = ScaleX;
            canvas = C;
        }

        public CanvasMapper(Rect model, System.Windows.Thickness dimensionMargins, Canvas C) 
        {
            PhysicalOrgin = model.TopLeft;
            // An unset Width or Height is NaN, so the laid-out size is used instead.
            double width = C.Width, height = C.Height;
           
            if(double.IsNaN(width))
            {
                width = C.ActualWidth;
               
            }

            if (double.IsNaN(height))
            {
                height = C.ActualHeight;

            }

            double dimMarginX = (dimensionMargins.Left + dimensionMargins.Right);
            double dimMarginY = (dimensionMargins.Top + dimensionMargins.Bottom);

            double widthR = width - dimMarginX;
            double heightR =height - dimMarginY;

            // The scale fits the model into the canvas minus the margins.
            ScaleY = (widthR / model.Width).Min(heightR / model.Height);
            ScaleX = ScaleY;

            double DrawingWidth = ScaleX * model.Width;
            double DrawingHeight = ScaleY * model.Height;

            // Centres the drawing in the space left by the margins. A 500 by 400 canvas with
            // margins of 50 left and right and 25 top and bottom, holding a 100 by 50 model, gives
            // scale min(4, 7) = 4 and origin (50, 100).
            double xVal = (width-dimMarginX - DrawingWidth) / 2 + dimensionMargins.Left;
            // The vertical offset is counted from the Bottom margin, not Top.
            double yVal = (height- dimMarginY - DrawingHeight) / 2 + dimensionMargins.Bottom;

            DrawingOrgin = new Point2D(xVal, yVal);
            canvas = C;
        }

        /// <summary>
        /// Fits a width by height model with its corner at 0,0. marginX and marginY are the whole
        /// margins across and down (half on each side), as with the Thickness constructor.
        /// </summary>
        public CanvasMapper(double width, double height, double marginX, double marginY, Canvas C,
            System.Windows.HorizontalAlignment horizontal = System.Windows.HorizontalAlignment.Center,
            System.Windows.VerticalAlignment vertical = System.Windows.VerticalAlignment.Center)
            : this(new Rect { Width = width, Height = height }, new System.Windows.Thickness(marginX / 2, marginY / 2, marginX / 2, marginY / 2), C)
        {
            // The Thickness constructor centres the drawing; a side alignment puts it against that
            // side's margin instead. The vertical offset is measured from the bottom, as there.
            double spareX = DrawingOrgin.X - marginX / 2, spareY = DrawingOrgin.Y - marginY / 2;
            if (horizontal == System.Windows.HorizontalAlignment.Left) DrawingOrgin.X -= spareX;
            if (horizontal == System.Windows.HorizontalAlignment.Right) DrawingOrgin.X += spareX;
            if (vertical == System.Windows.VerticalAlignment.Bottom) DrawingOrgin.Y -= spareY;
            if (vertical == System.Windows.VerticalAlignment.Top) DrawingOrgin.Y += spareY;
        }


        /// <summary>
        /// The mean of the two scales, which equals each while they stay equal.
        /// </summary>
        public double Scale { get { return 0.5 * (ScaleX + ScaleY); } }

        /// <summary>
        /// With the example above and the model at x 0, MapX(10) = 50 + 10 * 4 = 90.
        /// </summary>
        public double MapX(double x) { return DrawingOrgin.X + (x - PhysicalOrgin.X) * ScaleX; }
        public double MapY(double y) { return DrawingOrgin.Y + (y - PhysicalOrgin.Y) * ScaleY; }

    }
}
