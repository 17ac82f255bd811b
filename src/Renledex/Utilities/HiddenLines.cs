/*
 * Subclasses the Eyeshot paper hidden-line job so its computed lines are handed back as the
 * program's own ScreenLine objects. Both constructors keep the settings object, because GetLines
 * asks it for the results, so GetLines must run after the job completes. The six result lists,
 * three visible and three hidden, are flattened into one visible list and one hidden list.
 */
using System.Collections.Generic;
using Renledex.Core.Geometry;
using ScreenLine = Renledex.Graphics.ScreenLine;

namespace Renledex.Utilities
{
    public class HiddenLines : devDept.Eyeshot.HiddenLinesViewOnPaper
    {
        public devDept.Eyeshot.HiddenLinesViewSettings settings;
        private devDept.Eyeshot.ViewportLayout _layout;
        private List<devDept.Eyeshot.ScreenLine> _visibleLines1;
        private List<devDept.Eyeshot.ScreenLine> _visibleLines2;
        private List<devDept.Eyeshot.ScreenLine> _visibleLines3;
        private List<devDept.Eyeshot.ScreenLine> _hiddenLines1;
        private List<devDept.Eyeshot.ScreenLine> _hiddenLines2;
        private List<devDept.Eyeshot.ScreenLine> _hiddenLines3;

        /// <summary>
        /// Stores the settings that GetLines reads.
        /// </summary>
        public HiddenLines(devDept.Eyeshot.HiddenLinesViewSettings view) : base(view)
        {
            settings = view;
        }

        public HiddenLines(devDept.Eyeshot.HiddenLinesViewSettings view, double scale, System.Drawing.RectangleF rect) : base(view, scale, rect)
        {
            settings = view;
        }

        public void GetLines(devDept.Eyeshot.ViewportLayout layout, out List<ScreenLine> visible, out List<ScreenLine> hidden)
        {
            // Fills all six fields in one call. They are reassigned on every GetLines call, so the
            // instance holds only the latest results.
            settings.GetComputedLines(out _visibleLines1, out _visibleLines2, out _visibleLines3, out _hiddenLines1, out _hiddenLines2, out _hiddenLines3);

            visible = new List<ScreenLine>();
            AddLines(visible, _visibleLines1);
            AddLines(visible, _visibleLines2);
            AddLines(visible, _visibleLines3);

            hidden = new List<ScreenLine>();
            AddLines(hidden, _hiddenLines1);
            AddLines(hidden, _hiddenLines2);
            AddLines(hidden, _hiddenLines3);
        }

        /// <summary>
        /// Runs the base completion step only for a layout whose Name equals the literal checked
        /// here. For any other layout, completion does nothing.
        /// </summary>
        protected override void WorkCompleted(devDept.Eyeshot.ViewportLayout viewportLayout)
        {
            if (viewportLayout.Name == "adga")
            {
                base.WorkCompleted(viewportLayout);
            }
        }

        private static void AddLines(List<ScreenLine> target, List<devDept.Eyeshot.ScreenLine> source)
        {
            foreach (var line in source)
            {
                target.Add(ToScreenLine(line));
            }
        }

        /// <summary>
        /// Copies the endpoints and takes the colour and line weight from the parent entity. The
        /// ARGB channels carry over one to one, so A=255, R=0, G=128, B=0 stays the same colour in
        /// WPF.
        /// </summary>
        private static ScreenLine ToScreenLine(devDept.Eyeshot.ScreenLine line)
        {
            var screenLine = new ScreenLine(new Point2D(line.X1, line.Y1), new Point2D(line.X2, line.Y2));
            System.Drawing.Color color = line.ParentEntity.Color;
            screenLine.Brush = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
            screenLine.Thickness = line.ParentEntity.LineWeight;
            return screenLine;
        }
    }
}
