// Stand-in for devDept Eyeshot's work units and hidden-line output (a renderer that is not rebuilt): only the members CallaDor calls.
using System.Collections.Generic;
using System.ComponentModel;
using devDept.Eyeshot.Entities;

namespace devDept.Eyeshot
{
    /// <summary>
    /// A job for ViewportLayout.DoWork, which calls DoWork and then WorkCompleted. Both are
    /// protected internal so that ViewportLayout can call them; subclasses in another assembly
    /// override them as protected. The base versions do nothing.
    /// </summary>
    public abstract class WorkUnit
    {
        protected internal virtual void DoWork(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs)
        {
        }

        protected internal virtual void WorkCompleted(ViewportLayout viewportLayout)
        {
        }
    }

    /// <summary>
    /// The hidden-line pass for a printed view. The stand-in draws nothing, so it computes no
    /// lines and its WorkCompleted (inherited) does nothing.
    /// </summary>
    public class HiddenLinesViewOnPaper : WorkUnit
    {
        public HiddenLinesViewOnPaper(HiddenLinesViewSettings settings)
        {
        }

        /// <summary>Scale and area of the page are taken and not used.</summary>
        public HiddenLinesViewOnPaper(HiddenLinesViewSettings settings, double scale, System.Drawing.RectangleF rect)
        {
        }
    }

    /// <summary>Settings of a hidden-line pass over a ViewportLayout, and its output.</summary>
    public class HiddenLinesViewSettings
    {
        public HiddenLinesViewSettings(ViewportLayout viewportLayout)
        {
        }

        public bool KeepHiddenSegments { get; set; }

        /// <summary>
        /// The computed lines, three lists of visible and three of hidden ones. The stand-in
        /// computes none: each list is new and empty (never null).
        /// </summary>
        public void GetComputedLines(out List<ScreenLine> visible1, out List<ScreenLine> visible2, out List<ScreenLine> visible3,
            out List<ScreenLine> hidden1, out List<ScreenLine> hidden2, out List<ScreenLine> hidden3)
        {
            visible1 = new List<ScreenLine>();
            visible2 = new List<ScreenLine>();
            visible3 = new List<ScreenLine>();
            hidden1 = new List<ScreenLine>();
            hidden2 = new List<ScreenLine>();
            hidden3 = new List<ScreenLine>();
        }
    }

    /// <summary>
    /// A computed line on the page, from (X1, Y1) to (X2, Y2), and the entity it outlines. The
    /// stand-in computes no lines, so none is ever made.
    /// </summary>
    public class ScreenLine
    {
        private ScreenLine()
        {
        }

        public double X1 { get; }
        public double Y1 { get; }
        public double X2 { get; }
        public double Y2 { get; }
        public Entity ParentEntity { get; }
    }
}
