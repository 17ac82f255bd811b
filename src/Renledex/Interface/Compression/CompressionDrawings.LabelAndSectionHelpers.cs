/*
 * Supports the compression-member section drawings with geometry, label, reinforcement and
 * viewport helpers. Labels are turned into subscripted TextBlocks keyed by their rectangles, then
 * shifted so that neighbouring labels stop overlapping. Mild bars and strands are filtered to
 * those inside the section polygon and returned as points whose Z holds the diameter. Mesh wires
 * are split into sheets of consecutive wires, and each sheet is matched against the member's mesh
 * definitions to get its left and right overhangs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Rect = System.Windows.Rect;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Input;

using DevExpress.Xpf.LayoutControl;
using devDept.Eyeshot;

using Renledex.Core.Members;
using Renledex.Core.Geometry;
using Renledex.Core.Section;
using Renledex.Core.Reinforcement;
using Renledex.Utilities;
using Renledex.UI;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        /// <summary>
        /// Walks the labels in dictionary enumeration order and returns a new dictionary keyed by
        /// each label's final rectangle. Two labels ending at an identical rectangle would make Add
        /// throw.
        /// </summary>
        private static Dictionary<Rect, TextBlock> AdjustOverlap(Dictionary<Rect, TextBlock> labels, double zeroEcc,
                                                                 double minDistance)
        {
            Dictionary<Rect, TextBlock> res = new Dictionary<Rect, TextBlock>();

            if (labels.Count > 0)
            {
                // The first label keeps its original key and is never moved; every later label is
                // placed relative to the one before it.
                res.Add(labels.Keys.First(), labels.Values.First());
                
                List<TextBlock> lbls = labels.Values.ToList();
                Rect previousLocation = GetPlacement(labels, 0, zeroEcc);

                for (int i = 0; i < labels.Count - 1; i++)
                {
                    // Each label is checked against the previous label's final, possibly shifted,
                    // placement.
                    Rect iLocation = previousLocation;
                    Rect jLocation = GetPlacement(labels, i + 1, zeroEcc);

                    // Only jLocation is changed by AdjustPlacement, so the previous label's
                    // placement stays fixed.
                    if (Overlap(iLocation, jLocation))
                        AdjustPlacement(ref iLocation, ref jLocation, minDistance, zeroEcc);

                    res.Add(jLocation, lbls[i + 1]);
                    previousLocation = jLocation;
                }
            }

            return res;
        }

        /// <summary>
        /// Moves jLocation horizontally by the amount of overlap. The direction depends on which
        /// side of zeroEcc the fixed label iLocation lies.
        /// </summary>
        private static void AdjustPlacement(ref Rect iLocation, ref Rect jLocation, double minDistance, double zeroEcc)
        {
            double iRight;
            double jLeftNew;
            double min = jLocation.Left.Min(iLocation.Left);
            double max = jLocation.Right.Max(iLocation.Right);
            // This is the overlap width. For example, i spanning 0–10 and j spanning 6–16 gives
            // min 0 and max 16, so 20 − 16 = 4.
            double width = (jLocation.Width + iLocation.Width) - (max - min);
            // When i is left of zeroEcc, j moves left unless j.Right plus the overlap stays clear
            // of zeroEcc − minDistance. With zeroEcc 20, minDistance 2 and the spans above, 16 + 4
            // = 20 > 18, so j.X becomes 6 − 4 = 2.
            if (iLocation.X < zeroEcc)
            {
                jLeftNew = zeroEcc - minDistance;
                iRight = jLocation.Right + width;
                if (iRight > jLeftNew)
                    jLocation.X = jLocation.X - width;
                else
                    jLocation.X = jLocation.X + width;
            }
            else
            {
                // When i is on the right side, j moves right if shifting it left would bring its
                // left edge under zeroEcc + minDistance; otherwise it moves left.
                iRight = zeroEcc + minDistance;
                if (jLocation.Left - width < iRight)
                    jLocation.X = jLocation.X + width;
                else
                    jLocation.X = jLocation.X - width;
            }
        }

        /// <summary>
        /// Returns {left, right} overhangs for each sheet, keyed by the sheet list reference. A
        /// sheet with no matching mesh definition gets {0, 0}.
        /// </summary>
        private static Dictionary<List<LocatedObject<BaseMildReinforcement>>, double[]>
            CalculateSheetOverhangs(CompressionMember compMember,
                                    List<List<LocatedObject<BaseMildReinforcement>>> meshSheets,
                                    CompressionMember.MemberState state)
        {
            Dictionary<List<LocatedObject<BaseMildReinforcement>>, double[]> res =
                new Dictionary<List<LocatedObject<BaseMildReinforcement>>, double[]>();

            double meshDepth;
            double rightOverhang;

            double tolerance = 0.00000001;
            MeshSheetReinforcement mesh;
            double leftOverhang;
            foreach (List<LocatedObject<BaseMildReinforcement>> currentSheet in meshSheets)
            {
                // This is the depth from the opposite face. For TopInForm Interior in the Inplace
                // state it is flipped back to the raw Y.
                meshDepth = compMember.PanelThickness - currentSheet[0].Y;
                if (compMember.TopInForm == SideLocation.Interior && state == CompressionMember.MemberState.Inplace)
                {
                    meshDepth = compMember.PanelThickness - meshDepth;
                }

                mesh = null;


                foreach (MeshSheetReinforcement reinfMesh in compMember.MeshGridReinforcement)
                {
                    // A mesh matches when its depth and LineWireSize agree with the first wire's,
                    // within 1e-8. The wire area is scaled by 100 before comparing, so an area of
                    // 0.04 matches a LineWireSize of 4. The first match wins.
                    if (((reinfMesh.Depth - meshDepth).Abs() < tolerance) && ((reinfMesh.LineWireSize - (currentSheet[0].Object.Area * 100)).Abs() < tolerance))
                    {
                        mesh = reinfMesh;
                        break;
                    }
                }

                if (mesh != null)
                {
                    leftOverhang = mesh.LocFromLeft;
                    // PanelWidth is multiplied by 12 before LocFromRight is subtracted, so the
                    // right overhang is measured from the left edge, like the left one.
                    rightOverhang = compMember.PanelWidth * 12 - mesh.LocFromRight;
                    res.Add(currentSheet, new double[] { leftOverhang, rightOverhang });
                }
                else
                {
                    res.Add(currentSheet, new double[2]);
                }
            }

            return res;
        }

        /// <summary>
        /// Each string needs at least one character, because First() throws on an empty string. The
        /// first character is drawn normally and the rest as a subscript.
        /// </summary>
        private static Dictionary<Rect, TextBlock> ConvertToLabels(Dictionary<Rect, string> values, Canvas cvs)
        {
            Dictionary<Rect, TextBlock> res = new Dictionary<Rect, TextBlock>();

            foreach (KeyValuePair<Rect, string> entry in values)
            {
                TextBlock block = new TextBlock();
                Run firstPart = new Run(entry.Value.First().ToString());
                Run secondPart = new Run(entry.Value.Substring(1));
                secondPart.BaselineAlignment = BaselineAlignment.Subscript;
                block.Inlines.Add(firstPart);
                block.Inlines.Add(secondPart);
                // Measuring here fills in the block's DesiredSize, which later layout can use
                // before the block is on the canvas.
                block.Measure(cvs.DesiredSize);
                res.Add(entry.Key, block);
            }

            return res;
        }

        /// <summary>
        /// Builds a frame around the concrete: its bounds are padded by the extras on both sides,
        /// and then the concrete is excluded. For example, bounds (0,0,10,20) with extras 1 and 2
        /// give a rectangle (−1,−2,12,24) that has a section-shaped hole.
        /// </summary>
        private static CombinedGeometry CreateConcreteInverse(CombinedGeometry concGeo, double extraWidth, double extraHeight)
        {
            RectangleGeometry backRect = new RectangleGeometry(new Rect(concGeo.Bounds.X - extraWidth,
                                                                        concGeo.Bounds.Y - extraHeight,
                                                                        concGeo.Bounds.Width + 2 * extraWidth,
                                                                        concGeo.Bounds.Height + 2 * extraHeight));

            return new CombinedGeometry(GeometryCombineMode.Exclude, backRect, concGeo);
        }

        /// <summary>
        /// Keeps only the bars whose centre lies inside the section polygon. Z carries the bar
        /// diameter, not a coordinate.
        /// </summary>
        private static List<Point3D> CreateMild(List<LocatedObject<BaseMildReinforcement>> bars, BaseSection section)
        {
            List<Point3D> res = new List<Point3D>();

            MultiPolygon poly = section.GetPolygon();

            foreach (LocatedObject<BaseMildReinforcement> bar in bars)
            {
                if (poly.ContainsPoint(new Point2D(bar.X, bar.Y)))
                {
                    res.Add(new Point3D(bar.X, bar.Y, bar.Object.Diameter));
                }
            }
            return res;
        }

        /// <summary>
        /// The left and top margins are Canvas attached properties, so they only position the path
        /// once it is placed in a Canvas.
        /// </summary>
        private static Path CreatePath(Geometry geo, double strokeThickness, SolidColorBrush stroke, Brush fill,
                                       double leftMargin, double topMargin)
        {
            var path = new Path { Data = geo, StrokeThickness = strokeThickness, Stroke = stroke, Fill = fill };
            Canvas.SetLeft(path, leftMargin);
            Canvas.SetTop(path, topMargin);
            return path;
        }

        /// <summary>
        /// Works like CreateMild, but for strands: Z carries the nominal strand diameter.
        /// </summary>
        private static List<Point3D> CreateStrand(List<LocatedObject<BasePrestressedReinforcement>> strand, BaseSection section)
        {
            List<Point3D> res = new List<Point3D>();

            MultiPolygon poly = section.GetPolygon();

            foreach (LocatedObject<BasePrestressedReinforcement> currentStrand in strand)
            {
                if (poly.ContainsPoint(new Point2D(currentStrand.X, currentStrand.Y)))
                {
                    res.Add(new Point3D(currentStrand.X, currentStrand.Y, currentStrand.Object.NominalStrandDiameter));
                }
            }

            return res;
        }

        private static ViewportLayout CreateViewport()
        {
            ViewportLayout vpl = new ViewportLayout();
            // A viewport has to be added before InitializeViewports so that there is one to set
            // up.
            vpl.Viewports.Add(new Viewport());
            vpl.InitializeViewports();
            // Hidden-line display with dashed hidden edges and an orthographic camera, rendered at
            // a fixed size of 1000 by 1000 pixels.
            vpl.DisplayMode = devDept.Eyeshot.displayType.HiddenLines;
            vpl.Camera.ProjectionMode = devDept.Graphics.projectionType.Orthographic;
            vpl.HiddenLines.DashedHiddenLines = true;
            vpl.Size = new System.Drawing.Size(1000, 1000);
            vpl.Unlock("YOUR-EYESHOT-LICENSE-KEY");

            return vpl;
        }

        /// <summary>
        /// Returns true if newDim's span intersects any dimension already in the layer. The
        /// comparisons are strict, so spans that only touch, like 0–5 and 5–8, do not count as
        /// overlapping.
        /// </summary>
        private static bool DimensionsOverlap(List<BarDimensionObject> currentLayer, BarDimensionObject newDim)
        {
            bool res = false;
            foreach (BarDimensionObject currDim in currentLayer)
            {
                if ((newDim.start < currDim.end) && (newDim.end > currDim.start))
                {
                    res = true;
                }
            }

            return res;
        }

        /// <summary>
        /// Groups consecutive wires into sheets, using the order of the input list. Wires that
        /// belong to the same sheet must therefore be adjacent in the list.
        /// </summary>
        private static List<List<LocatedObject<BaseMildReinforcement>>>
            DivideMeshToSheets(List<LocatedObject<BaseMildReinforcement>> wires)
        {
            List<List<LocatedObject<BaseMildReinforcement>>> res =
                new List<List<LocatedObject<BaseMildReinforcement>>>();

            if (wires.Count == 0)
                return res;

            LocatedObject<BaseMildReinforcement> previousWire = wires[0];
            LocatedObject<BaseMildReinforcement> newWire;

            List<LocatedObject<BaseMildReinforcement>> currentSheet;

            double verticalDiff = double.NaN;
            double horizontalDiff = double.NaN;

            currentSheet = new List<LocatedObject<BaseMildReinforcement>>();
            currentSheet.Add(previousWire);
            // The input list is consumed: every wire is removed, so the caller's list is empty
            // when this returns.
            wires.RemoveAt(0);

            while (wires.Count > 0)
            {
                newWire = wires[0];
                wires.RemoveAt(0);

                // The two differences are passed by ref, which lets the comparison carry spacing
                // state across the wires of one sheet.
                if (SameWireGroup(previousWire, newWire, ref verticalDiff, ref horizontalDiff))
                {
                    currentSheet.Add(newWire);
                }
                else
                {
                    // The spacing state is reset to NaN whenever a new sheet starts, so the next
                    // sheet's spacing is not judged against the previous one.
                    verticalDiff = double.NaN;
                    horizontalDiff = double.NaN;
                    res.Add(currentSheet);
                    currentSheet = new List<LocatedObject<BaseMildReinforcement>>();
                    currentSheet.Add(newWire);
                }

                previousWire = newWire;
            }

            // The last sheet is added only after the loop ends. Every sheet holds at least one
            // wire, which CalculateSheetOverhangs relies on when it reads currentSheet[0].
            res.Add(currentSheet);

            return res;
        }
    }
}
