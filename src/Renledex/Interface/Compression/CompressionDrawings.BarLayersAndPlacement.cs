/*
 * Lays out parts of a compression section drawing. It places text labels beside anchor points, and
 * fits section lines into a rectangle with uniform scale, centring and a flipped y axis. It also
 * tests rectangles for overlap. Bar dimension entries are grouped into layers, and wires into
 * evenly spaced rows. SplitToLayers empties the list it is given. SameWireGroup keeps its spacing
 * state in the caller's ref variables between calls, and the caller starts spacingX at NaN.
 */
using Renledex.Core.Geometry;
using Renledex.Core.Reinforcement;
using Renledex.Core.Members;
using Renledex.Graphics;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Rect = System.Windows.Rect;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        #region DrawingFunctions

        /// <summary>
        /// Walks the dictionary in enumeration order to its i-th entry and returns an empty Rect if
        /// i is past the end. The label's DesiredSize is used, so it must already have been
        /// measured. An anchor left of zeroEcc puts the label's right edge on the anchor; otherwise
        /// its left edge sits there. Example: anchor X 50, width 30, zeroEcc 100 gives X 20.
        /// </summary>
        private static Rect GetPlacement(Dictionary<Rect, TextBlock> labels, int i, double zeroEcc)
        {
            double width;
            Rect anchor, placement = new Rect();
            int index = 0;
            foreach (KeyValuePair<Rect, TextBlock> entry in labels)
                if (index++ == i)
                {
                    var size = entry.Value.DesiredSize;
                    width = size.Width;
                    anchor = entry.Key;
                    placement.X = anchor.X - width;
                    if (!(anchor.X < zeroEcc))
                        placement.X = anchor.X;
                    placement.Width = width;
                    size = entry.Value.DesiredSize;
                    placement.Height = size.Height;
                    anchor = entry.Key;
                    placement.Y = anchor.Y;
                    return placement;
                }
            return new Rect();
        }
        /// <summary>
        /// Linear interpolation, e.g. f1 0, f2 10, x 5, F1 100, F2 200 gives 150; a zero-width
        /// source range returns F1 instead of dividing by zero.
        /// </summary>
        private static double MapCoordinate(double f1, double f2, double x, double F1, double F2) // maps [f1, f2] to [F1, F2] at x
        {
            if (f2 == f1)
                return F1;
            return F1 + (F2 - F1) * (x - f1) / (f2 - f1);
        }
        /// <summary>
        /// Moves every line in place. Min and Max throw if both lists are empty.
        /// </summary>
        private static double MapToRect(List<ScreenLine> edges, List<ScreenLine> hidden, Rect placement) // scales the section view to the available placement, returns scale factor
        {
            List<ScreenLine> allLines = new List<ScreenLine>();
            allLines.AddRange(edges);
            allLines.AddRange(hidden);
            double xMin = allLines.Min(line => DoubleExtensionMethods.Min(line.X1, line.X2)), xMax = allLines.Max(line => DoubleExtensionMethods.Max(line.X1, line.X2)), yMin = allLines.Min(line => DoubleExtensionMethods.Min(line.Y1, line.Y2)), yMax = allLines.Max(line => DoubleExtensionMethods.Max(line.Y1, line.Y2));
            double sx = placement.Width / (xMax - xMin), sy = placement.Height / (yMax - yMin);
            // Taking the smaller factor keeps the aspect ratio. Example: extent 10 by 5 into 200
            // by 200 gives sx 20, sy 40, scale 20, so the drawing is 200 by 100 with 50 of margin
            // above and below.
            double scale = DoubleExtensionMethods.Min(sx, sy);
            double left = placement.Left + (placement.Width - (xMax - xMin) * scale) / 2, right = placement.Right - (placement.Width - (xMax - xMin) * scale) / 2, top = placement.Top + (placement.Height - (yMax - yMin) * scale) / 2, bottom = placement.Bottom - (placement.Height - (yMax - yMin) * scale) / 2;
            foreach (ScreenLine line in allLines)
            {
                line.X1 = MapCoordinate(xMin, xMax, line.X1, left, right);
                line.X2 = MapCoordinate(xMin, xMax, line.X2, left, right);
                // Reflecting about the centre flips y, so the largest section y lands at the top
                // of the placement.
                line.Y1 = bottom + top - MapCoordinate(yMin, yMax, line.Y1, top, bottom);
                line.Y2 = bottom + top - MapCoordinate(yMin, yMax, line.Y2, top, bottom);
            }
            return scale;
        }
        private static bool Overlap(Rect i, Rect j)
        {
            // Strict comparisons, so rectangles that only share an edge do not overlap.
            if (i.Right > j.Left && i.Left < j.Right && i.Bottom > j.Top && i.Top < j.Bottom)
                return true;
            return false;
        }

        #endregion

        public class BarDimensionObject
        {
            public double area, end, depth, start;
            public MildSizes size;
            public string label;
        }

        /// <summary>
        /// An empty layer accepts any bar. Otherwise the bar is compared only with the last one
        /// added, needing equal size and areas within 1e-10.
        /// </summary>
        private static bool SameBar(List<BarDimensionObject> currentLayer, BarDimensionObject barDimensionObject)
        {
            if (currentLayer.Count == 0)
                return true;
            BarDimensionObject lastBar = currentLayer.Last();
            if (lastBar.size == barDimensionObject.size && DoubleExtensionMethods.Abs(lastBar.area - barDimensionObject.area) < 1e-10)
                return true;
            return false;
        }

        /// <summary>
        /// Each pass of the outer loop builds one layer from the bars still left. A bar joins when
        /// DimensionsOverlap returns false and SameBar returns true. It is then removed from the
        /// caller's list. An empty input still yields one empty layer.
        /// </summary>
        private static List<List<BarDimensionObject>> SplitToLayers(List<BarDimensionObject> barDimensions)
        {
            List<List<BarDimensionObject>> layers = new List<List<BarDimensionObject>>();
            while (true)
            {
                List<BarDimensionObject> layer = new List<BarDimensionObject>();
                for (int i = 0; i < barDimensions.Count; ++i)
                    if (!DimensionsOverlap(layer, barDimensions[i]) && SameBar(layer, barDimensions[i]))
                    {
                        layer.Add(barDimensions[i]);
                        barDimensions.RemoveAt(i);
                        // Stepping back after RemoveAt keeps the next bar, now shifted into slot
                        // i, from being skipped.
                        --i;
                    }
                layers.Add(layer);
                if (barDimensions.Count <= 0)
                    return layers;
            }
        }

        /// <summary>
        /// A diameter mismatch returns false without touching the spacings. Otherwise both spacings
        /// become the offset from the last wire. A NaN previous spacingX accepts the first pair.
        /// After that, a wire joins only if it lies on the same row and repeats the x step; for
        /// wires at x 0, 100, 200 the second check compares 100 with 100.
        /// </summary>
        private static bool SameWireGroup(LocatedObject<BaseMildReinforcement> lastWire, LocatedObject<BaseMildReinforcement> curWire, ref double spacingX, ref double spacingY)
        {
            double tol = 1e-8;
            if (!(DoubleExtensionMethods.Abs(curWire.Object.Diameter - lastWire.Object.Diameter) < tol))
                return false;
            double lastSpacingX = spacingX;
            spacingX = curWire.X - lastWire.X;
            spacingY = curWire.Y - lastWire.Y;
            if (double.IsNaN(lastSpacingX))
                return true;
            if (DoubleExtensionMethods.Abs(spacingY) < tol && DoubleExtensionMethods.Abs(spacingX - lastSpacingX) < tol)
                return true;
            return false;
        }
    }
}
