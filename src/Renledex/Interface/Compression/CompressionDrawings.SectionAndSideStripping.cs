/*
 * Builds WPF canvas drawings for compression members: a scaled cross section with its
 * reinforcement, and a side view of the panel showing dunnage blocking, lift loops, an optional
 * edge lifter and a dimension string. Both drawing methods add shapes straight to the caller's
 * canvas in paint order, so later children are drawn over earlier ones. DrawSection relies on
 * CreatePath, SectionArtist and the mesh helpers to build the geometry. The side-view method
 * computes a pixel scale from the canvas width and member height, places every shape from that
 * scale, then hands the dimension stations to the Dimension helpers for layout and drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using Renledex.Core;
using Renledex.Core.Geometry;
using Renledex.Core.Math;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Core.Reinforcement;
using Renledex.Core.Section;
using Renledex.Graphics;
using Renledex.Graphics.Section;
using Renledex.Graphics.Dimension;
using Line = System.Windows.Shapes.Line;
using Point = System.Windows.Point;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        /// <summary>
        /// Draws the section in the provided Canvas together with its prestressed strand, mild bars and wire mesh.
        /// The labels provided are drawn at the top and bottom of the cross section.
        /// If <see langword="true"/> <paramref name="positiveMoment"/> marks the top face as the compression face.
        /// </summary>
        /// <param name="cvsSectionView">Canvas to draw.</param>
        /// <param name="compMember">Member the section belongs to.</param>
        /// <param name="section">Section to draw.</param>
        /// <param name="strand">Prestressed strand to draw.</param>
        /// <param name="bars">Mild bars to draw.</param>
        /// <param name="wires">Wires to draw.</param>
        /// <param name="positiveMoment">If <see langword="true"/> the top face is the compression face; 
        /// otherwise the bottom face is the compression face.</param>
        /// <param name="topLabel">Label for the top face.</param>
        /// <param name="botLabel">Label for the bottom face.</param>
        /// <param name="state">Member state used for the mesh overhangs.</param>
        internal static void DrawSection(ref Canvas cvsSectionView, CompressionMember compMember,
                                            BaseSection section, List<LocatedObject<BasePrestressedReinforcement>> strand,
                                            List<LocatedObject<BaseMildReinforcement>> bars, List<LocatedObject<BaseMildReinforcement>> wires,
                                            bool positiveMoment, string topLabel, string botLabel, CompressionMember.MemberState state)
        {
            // clear the canvas
            cvsSectionView.Children.Clear();

            #region Draw Labels
            // Both labels span the full canvas width and are centred; the top label is pinned to
            // the canvas top and the bottom label to the canvas bottom.
            TextBlock txtLabel = new TextBlock();
            txtLabel.Width = cvsSectionView.Width;
            txtLabel.Text = topLabel;
            txtLabel.TextAlignment = TextAlignment.Center;
            Canvas.SetTop(txtLabel, 0);

            TextBlock txtLabel2 = new TextBlock();
            txtLabel2.Width = cvsSectionView.Width;
            txtLabel2.Text = botLabel;
            txtLabel2.TextAlignment = TextAlignment.Center;
            Canvas.SetBottom(txtLabel2, 0);
            // Only one face gets the compression suffix: the top when positiveMoment is true,
            // otherwise the bottom.
            if (positiveMoment)
                txtLabel.Text += " (Compression Face)";
            else
                txtLabel2.Text += " (Compression Face)";

            cvsSectionView.Children.Add(txtLabel);
            cvsSectionView.Children.Add(txtLabel2);
            #endregion

            #region Draw Section

            // get the scale, canvas size, and section sizes
            Thickness margin = new Thickness(20, 20, 20, 20);
            // This is the drawable area inside the 20 px margin on every side; every later offset
            // is measured from the margin corner.
            double width = cvsSectionView.Width - margin.Left - margin.Right;
            double height = cvsSectionView.Height - margin.Top - margin.Bottom;
            // Each ratio fits one section dimension into the matching canvas dimension, and the
            // smaller one is kept so the whole section fits without distortion. For example, a 400
            // x 300 area with a 40 x 10 section gives 10 and 30, so the scale is 10.
            double heightScale = width / section.Width;
            double widthScale = height / section.Height;
            double scale = Math.Min(heightScale, widthScale);

            // offset the section to the center
            Vector2D centroid = section.GetPolygon().Centroid();
            double midX = centroid.X;
            double midY = centroid.Y;
            // These offsets centre the scaled section in the free space. The bounding-box origin
            // terms then shift it, so a section whose box does not start at zero still lands
            // centred.
            double left = (width - section.Width * scale) / 2;
            double top = (height - section.Height * scale) / 2;
            double right = section.BoundingBox.Left * scale;
            double bot = (section.BoundingBox.Top - section.BoundingBox.Height) * scale;
            top += bot;
            left -= right;

            // draw the geometry
            System.Windows.Media.CombinedGeometry secGeom = SectionArtist.CreateGeometry(section, scale, -scale, 0, section.BoundingBox.Height);

            // 1) draw concrete 
            Path path = CreatePath(secGeom, 1, System.Windows.Media.Brushes.Black, System.Windows.Media.Brushes.White,
                margin.Left + left, margin.Top + top);
            // The concrete goes in first because canvas children render in insertion order;
            // insulation, strand, bars and mesh added afterwards appear on top of the white
            // concrete fill.
            cvsSectionView.Children.Add(path);

            // add insulation 
            path = CreatePath(SectionArtist.CreateInsulation(section as MultiSection, scale, -scale, 0, section.BoundingBox.Height), 1,
                System.Windows.Media.Brushes.Black, HatchBrush(), margin.Left + left, margin.Top + top);
            // Insulation geometry is drawn with the same scale and offset as the concrete and
            // filled with the hatch brush so it stands out from the concrete.
            cvsSectionView.Children.Add(path);
            // draw strand
            path = CreatePath(SectionArtist.DrawReinforcement(CreateStrand(strand, section), 5, scale, -scale, 0, section.BoundingBox.Height), 1,
                System.Windows.Media.Brushes.Black, System.Windows.Media.Brushes.White, margin.Left + left, margin.Top + top);
            // Strand is filled white and mild bars (next) are filled black with the same size
            // argument, which lets the two be told apart.
            cvsSectionView.Children.Add(path);

            // draw bars
            path = CreatePath(SectionArtist.DrawReinforcement(CreateMild(bars, section), 5, scale, -scale, 0, section.BoundingBox.Height), 1,
                System.Windows.Media.Brushes.Black, System.Windows.Media.Brushes.Black, margin.Left + left, margin.Top + top);
            cvsSectionView.Children.Add(path);

            // create meshes
            // 2) meshes
            List<List<LocatedObject<BaseMildReinforcement>>> sheets = DivideMeshToSheets(wires);
            // The overhang arrays are looked up by the sheet list instance, so the same list
            // objects from DivideMeshToSheets must be used as keys in the loop below.
            Dictionary<List<LocatedObject<BaseMildReinforcement>>, double[]> sheetOverhangs = CalculateSheetOverhangs(compMember, sheets, state);

            // find the geometry that overlaps concrete geometry
            CombinedGeometry reinforcementInverse = CreateConcreteInverse(secGeom, 100000, 100000);
            // Each sheet's wires have the large inverse of the concrete subtracted, which clips
            // any wire or overhang running past the concrete outline.
            foreach (var sheet in sheets)
            {
                GeometryGroup wireGeom = SectionArtist.DrawMesh(sheet, sheetOverhangs[sheet], 5, scale, -scale, 0, section.BoundingBox.Height);
                // Mesh is stroked at 0.5, half the thickness of the other outlines.
                path = CreatePath(new CombinedGeometry(GeometryCombineMode.Exclude, wireGeom, reinforcementInverse), 0.5,
                    System.Windows.Media.Brushes.Black, System.Windows.Media.Brushes.Black, margin.Left + left, margin.Top + top);
                cvsSectionView.Children.Add(path);
            }

            #endregion
        }

        /// <summary>
        /// Draws the panel side view on the canvas: the panel as a rectangle, hatched blocks under
        /// each dunnage point, a loop symbol at each lift point, an optional edge lifter at the far
        /// end, and dimensions from the start to each lift point and to the end. A null project
        /// draws nothing.
        /// </summary>
        internal static void DrawSideStrippingBlockingDetail(ref Canvas memberCanvas, CompressionProject c)
        {

            // Nothing is cleared here, so shapes are added on top of whatever the canvas already
            // holds.
            if (c == null) { return; }

            double xsideLeft = 10;
            double xFarLeft = 10;

            // Pixels per unit of Member.Height, leaving 10 px on each side. For example, a 300 px
            // canvas and a height of 40 gives 280 / 40 = 7.
            double scale = (memberCanvas.Width - xFarLeft - xsideLeft) / c.Member.Height;

            double xbotLeft2 = 10;

            // This is the height of the dunnage blocks and also the gap that lifts the panel off
            // the canvas bottom. With a 200 px canvas, PanelWidth 10, PanelThickness 8 and scale
            // 7: 100 - 35 - 10 + 4.67 ≈ 59.67.
            double ybotLeft2 = memberCanvas.Height / 2 - (c.Member.PanelWidth / 2) * scale - xbotLeft2 + c.Member.PanelThickness / 12 * scale;

            // A negative height is clamped to zero; the blocks then have zero size and the panel
            // sits 10 px above the canvas bottom.
            if (ybotLeft2 < 0) { ybotLeft2 = 0; }

            // rectangle object on the left first

            Rectangle rectToLeft2 = new Rectangle();

            rectToLeft2.Stroke = System.Windows.Media.Brushes.Black;
            // The panel length is Member.Height and its drawn depth is PanelThickness / 12; every
            // vertical position below is built from this same thickness term.
            rectToLeft2.Width = c.Member.Height * scale;
            rectToLeft2.Height = c.Member.PanelThickness / 12 * scale;
            rectToLeft2.StrokeThickness = 1;

            Canvas.SetLeft(rectToLeft2, xFarLeft);

            // The panel bottom sits xbotLeft2 (10 px) above the top of the dunnage blocks, which
            // stand on the canvas bottom.
            Canvas.SetBottom(rectToLeft2, ybotLeft2 + xbotLeft2);

            memberCanvas.Children.Add(rectToLeft2);

            #region draw the blocking

            //start dunnage loop here:

            for (int j = 0; j < c.Member.NoOfDunnagePoints; j++)
            {
                // DunnagePoints must hold at least NoOfDunnagePoints entries. Each location is
                // divided by 12 before scaling, the same way lift locations are.
                double dunnageLoc = c.Member.DunnagePoints[j].Value;

                // create first rectangle

                Rectangle rect2Dunnage = new Rectangle();
                rect2Dunnage.Fill = System.Windows.Media.Brushes.White;
                rect2Dunnage.Stroke = System.Windows.Media.Brushes.Black;
                rect2Dunnage.Width = 20;
                rect2Dunnage.Height = 20;

                Canvas dunnageBlocking = new Canvas();

                Path zig = new Path();
                zig.Stroke = System.Windows.Media.Brushes.Black;
                zig.Data = System.Windows.Media.Geometry.Parse("M 0 0 l 20 20");

                dunnageBlocking.Children.Add(rect2Dunnage);

                dunnageBlocking.Children.Add(zig);

                // The brush renders a small canvas (a white square with one diagonal line) as a
                // repeating tile to hatch the block.
                VisualBrush brush = new VisualBrush();

                brush.Visual = dunnageBlocking;

                brush.ViewboxUnits = BrushMappingMode.Absolute;

                brush.ViewportUnits = BrushMappingMode.Absolute;

                brush.TileMode = TileMode.Tile;

                // Viewbox and Viewport both cover only the 4 x 4 corner of the 20 x 20 visual, in
                // absolute units, so each tile shows a short diagonal piece and the tiles join
                // into a hatch pattern.
                brush.Viewbox = new System.Windows.Rect(0, 0, 4, 4);

                brush.Viewport = new System.Windows.Rect(0, 0, 4, 4);

                rectToLeft2 = new Rectangle();
                rectToLeft2.Stroke = System.Windows.Media.Brushes.Black;
                rectToLeft2.Fill = brush;

                // The block is a square of side ybotLeft2 centred horizontally on the dunnage
                // location and standing on the canvas bottom.
                Canvas.SetLeft(rectToLeft2, xFarLeft + dunnageLoc / 12 * scale - ybotLeft2 / 2);

                rectToLeft2.StrokeThickness = 1;
                rectToLeft2.Width = ybotLeft2;
                rectToLeft2.Height = ybotLeft2;

                Canvas.SetBottom(rectToLeft2, 0);

                memberCanvas.Children.Add(rectToLeft2);

            }// end of dunnage loop

            #endregion

            // using known shapes here for the lift points
            double diaLift = 10; // diameter of lift circle
            double diaLiftPin = 6; // diameter of lift pin

            // LiftPoints must hold at least NoOfLiftLoops entries. Canvas Y values here are the
            // canvas height minus a distance from the bottom, turning bottom-based distances into
            // top-based coordinates.
            for (int i = 0; i < c.Member.NoOfLiftLoops; i++)
            {

                double liftLoc = c.Member.LiftPoints[i].Value;

                Line pinConnector2 = new Line();

                pinConnector2.Stroke = System.Windows.Media.Brushes.Black;
                pinConnector2.StrokeThickness = 1;
                // This leg runs from mid-thickness (PanelThickness / 24 is half of / 12) up to the
                // panel top, at the right end of the loop arc.
                pinConnector2.X1 = xFarLeft + liftLoc / 12 * scale + diaLift / 2;
                pinConnector2.Y1 = memberCanvas.Height - (ybotLeft2 + xbotLeft2 + c.Member.PanelThickness / 24 * scale);
                pinConnector2.X2 = xFarLeft + liftLoc / 12 * scale + diaLift / 2; ;
                pinConnector2.Y2 = memberCanvas.Height - (ybotLeft2 + xbotLeft2 + c.Member.PanelThickness / 12 * scale);

                memberCanvas.Children.Add(pinConnector2);

                Path path2 = new Path();

                path2.Stroke = System.Windows.Media.Brushes.Black;

                path2.StrokeThickness = 1;

                Canvas.SetLeft(path2, 0);

                Canvas.SetBottom(path2, 0);

                PathGeometry pathGeometry2 = new PathGeometry();

                PathFigure pathFigure2 = new PathFigure();

                ArcSegment arcSegment2 = new ArcSegment();

                arcSegment2.IsLargeArc = false;

                // The arc's Y values are negated distances from the canvas bottom, so the arc sits
                // at the panel's top face, matching the bottom-anchored path.
                pathFigure2.StartPoint = new Point(xFarLeft + liftLoc / 12 * scale - diaLift / 2, -(ybotLeft2 + xbotLeft2 + c.Member.PanelThickness / 12 * scale));

                arcSegment2.Point = new Point(xFarLeft + liftLoc / 12 * scale + diaLift / 2, -(ybotLeft2 + xbotLeft2 + c.Member.PanelThickness / 12 * scale));

                // The end points are diaLift apart and the radius is diaLift / 2, so the arc is
                // exactly a half circle centred on the lift location.
                arcSegment2.Size = new System.Windows.Size(diaLift / 2, diaLift / 2);
                arcSegment2.SweepDirection = SweepDirection.Clockwise;

                pathFigure2.Segments.Add(arcSegment2);

                pathGeometry2.Figures.Add(pathFigure2);
                path2.Data = pathGeometry2;

                memberCanvas.Children.Add(path2);

                Line pinConnector3 = new Line();

                pinConnector3.Stroke = System.Windows.Media.Brushes.Black;
                pinConnector3.StrokeThickness = 1;
                // The second leg is placed diaLiftPin / 2 left of the lift location and spans the
                // same height as the first.
                pinConnector3.X1 = xFarLeft + liftLoc / 12 * scale - diaLiftPin / 2;
                pinConnector3.Y1 = memberCanvas.Height - (ybotLeft2 + xbotLeft2 + c.Member.PanelThickness / 24 * scale);
                pinConnector3.X2 = xFarLeft + liftLoc / 12 * scale - diaLiftPin / 2; ;
                pinConnector3.Y2 = memberCanvas.Height - (ybotLeft2 + xbotLeft2 + c.Member.PanelThickness / 12 * scale);

                memberCanvas.Children.Add(pinConnector3);

            }

            // ADD EDGE LIFTER Drawing
            if (c.Member.ErectionEdgeLifter)
            {

                // The edge lifter is drawn at the far end of the panel (x = xFarLeft + Height *
                // scale), in quarter-of-thickness steps.
                Path path2 = new Path();

                path2.Stroke = System.Windows.Media.Brushes.Black;

                path2.StrokeThickness = 1;

                Canvas.SetLeft(path2, 0);

                Canvas.SetBottom(path2, 0);

                PathGeometry pathGeometry2 = new PathGeometry();

                PathFigure pathFigure2 = new PathFigure();

                ArcSegment arcSegment2 = new ArcSegment();

                arcSegment2.IsLargeArc = false;

                // The arc spans from 1/4 to 3/4 of the panel thickness (t/48 to 3t/48 against a
                // drawn depth of t/12), and its radius of t/48 makes it a half circle.
                pathFigure2.StartPoint = new Point(xFarLeft + c.Member.Height * scale, -(ybotLeft2 + xbotLeft2 + c.Member.PanelThickness / 48 * scale));

                arcSegment2.Point = new Point(xFarLeft + c.Member.Height * scale, -(ybotLeft2 + xbotLeft2 + 3 * (c.Member.PanelThickness / 48 * scale)));

                arcSegment2.Size = new System.Windows.Size(c.Member.PanelThickness / 48 * scale, c.Member.PanelThickness / 48 * scale);
                arcSegment2.SweepDirection = SweepDirection.Clockwise;

                pathFigure2.Segments.Add(arcSegment2);

                pathGeometry2.Figures.Add(pathFigure2);
                path2.Data = pathGeometry2;

                memberCanvas.Children.Add(path2);

                Line pinConnector2 = new Line();

                pinConnector2.Stroke = System.Windows.Media.Brushes.Black;
                pinConnector2.StrokeThickness = 1;
                pinConnector2.X1 = xFarLeft + c.Member.Height * scale; ;
                pinConnector2.Y1 = memberCanvas.Height - (ybotLeft2 + xbotLeft2 + c.Member.PanelThickness / 24 * scale);
                // Both lines start at mid-thickness on the panel end and run 2 × thickness to the
                // left, fanning out to the 1/4 and 3/4 thickness levels.
                pinConnector2.X2 = xFarLeft + c.Member.Height * scale - 2 * (c.Member.PanelThickness / 12 * scale);
                pinConnector2.Y2 = memberCanvas.Height - (ybotLeft2 + xbotLeft2 + c.Member.PanelThickness / 48 * scale);

                memberCanvas.Children.Add(pinConnector2);

                Line pinConnector3 = new Line();

                pinConnector3.Stroke = System.Windows.Media.Brushes.Black;
                pinConnector3.StrokeThickness = 1;
                pinConnector3.X1 = xFarLeft + c.Member.Height * scale; ;
                pinConnector3.Y1 = memberCanvas.Height - (ybotLeft2 + xbotLeft2 + c.Member.PanelThickness / 24 * scale);
                pinConnector3.X2 = xFarLeft + c.Member.Height * scale - 2 * (c.Member.PanelThickness / 12 * scale);
                pinConnector3.Y2 = memberCanvas.Height - (ybotLeft2 + xbotLeft2 + 3 * c.Member.PanelThickness / 48 * scale);

                memberCanvas.Children.Add(pinConnector3);
            }

            // Dimensioning of the Lifts / Dunnage/ and End of panel

            FontFamily fontFamily = new System.Windows.Media.FontFamily("Segoe UI");
            System.Windows.FontStyle fontStyle = System.Windows.FontStyles.Normal;
            System.Windows.FontWeight fontWeight = System.Windows.FontWeights.Normal;
            System.Windows.FontStretch fontStretch = System.Windows.FontStretches.Normal;

            double size = 11;

            List<Point2D> verts = new List<Point2D>();

            LineSegment2D baseLine2 = new LineSegment2D(new Point2D(xFarLeft, memberCanvas.Height - (ybotLeft2 + xbotLeft2 + c.Member.PanelThickness / 12 * scale + 15)),
   new Point2D(xFarLeft + c.Member.Height * scale, memberCanvas.Height - (ybotLeft2 + xbotLeft2 + c.Member.PanelThickness / 12 * scale + 15)));

            List<string> studStrings = new List<string>();


            List<double> studlength = new List<double>();

            int vertsCount;
            // Stations are the panel start (0), each lift location and the panel end
            // (Member.Height).
            vertsCount = c.Member.NoOfLiftLoops + 2;

            double[] studRoots = new double[vertsCount];
            studRoots[0] = 0;
            studRoots[c.Member.NoOfLiftLoops + 1] = c.Member.Height;

            for (int i = 0; i < c.Member.NoOfLiftLoops; i++)
            {
                // Lift locations are divided by 12 so they share the units of Member.Height.
                double liftLoc = c.Member.LiftPoints[i].Value / 12;

                studRoots[1 + i] = liftLoc;

            }

            // Sorting puts the stations in order along the panel before any duplicates are merged.
            Array.Sort(studRoots);

            // Exactly equal neighbours are removed by shifting the tail left and shrinking
            // vertsCount. Entries past vertsCount go stale and are ignored from here on. Index i
            // is stepped back so the same position is checked again.
            for (int i = 0; i < vertsCount - 1; i++)
                if (studRoots[i] == studRoots[i + 1])
                {
                    for (int j = i + 1; j < vertsCount - 1; j++)
                    {
                        studRoots[j] = studRoots[j + 1];
                    }
                    vertsCount--;
                    i--;
                }
            // A station at 0 is dropped because the start vertex is added separately below; a
            // negative lift location would sort first and keep the leading station.
            if (studRoots[0] == 0)
            {
                for (int i = 0; i < vertsCount - 1; i++)
                    studRoots[i] = studRoots[i + 1];
                vertsCount--;
            }

            // The first measure runs from 0 to the first station and each later one is a gap
            // between stations. For example, Height 40 with lifts at 96 and 384 gives stations 8,
            // 32, 40 and measures 8, 24, 8.
            double[] studMeassures = new double[vertsCount];
            studMeassures[0] = studRoots[0];
            for (int i = 1; i < vertsCount; i++)
                studMeassures[i] = studRoots[i] - studRoots[i - 1];


            // The panel-start vertex plus one vertex per station gives one more vertex than
            // measures, one vertex at each end of every dimension, all 3 px above the panel top.
            verts.Add(new Point2D(xFarLeft, memberCanvas.Height - (ybotLeft2 + xbotLeft2 + c.Member.PanelThickness / 12 * scale + 3)));
            for (int i = 0; i < vertsCount; i++)
            {
                verts.Add(new Point2D(xFarLeft + studRoots[i] * scale, memberCanvas.Height - (ybotLeft2 + xbotLeft2 + c.Member.PanelThickness / 12 * scale + 3)));
            }
            studStrings = new List<string>();
            for (int i = 0; i < vertsCount; i++)
            {
                // Each measure is formatted as a US customary feet string; its pixel width is then
                // measured in the same font used for drawing so the dimension layout can reserve
                // room for the text.
                studStrings.Add(Renledex.Utilities.EyeshotUltilies.FeetToString(studMeassures[i], Units.USCustomary, true));
            }
            studlength = new List<double>();
            for (int i = 0; i < studStrings.Count(); i++)
            {
                studlength.Add(Dimension.MeasureString(studStrings[i], size, fontFamily, fontStyle, fontWeight, fontStretch).Width);


            }
            List<LineSegment2D> dimensions = null;
            List<LeaderedDim> availableSpace = null;
            // FilterDimensions may thin the vertices, widths and strings together, keeping the
            // three lists aligned before layout.
            FilterDimensions(ref verts, ref studlength, ref studStrings, 1E-08);
            Dimension.CreateDimensions(out dimensions, out availableSpace, verts, baseLine2, studlength, -1, 5, 10, 15, 4);
            Dimension.DrawDimensionOnCanvas(ref memberCanvas, dimensions, availableSpace, studlength, System.Windows.Media.Brushes.Black, 0.5, size, fontFamily, fontStyle, fontWeight, fontStretch, 0, studStrings);

        }

        /// <summary>
        /// Linearly interpolates a magnitude between start and end. For start 0, end 10 and
        /// magnitudes 2 to 6, loc 5 gives 0.5 × 4 + 2 = 4. Locations outside the range (the ends
        /// are inclusive) return 0.
        /// </summary>
        internal static double GetMagnitudePressure(double startLoc, double endLoc, double startMag, double endMag, double loc)
        {
            if (loc < startLoc) return 0;
            if (loc > endLoc) return 0;
            double magnitudePressure = (loc - startLoc) / (endLoc - startLoc) * (endMag - startMag) + startMag;
            // Equal start and end locations divide 0 by 0 and give NaN, which is reported as 0.
            if (Double.IsNaN(magnitudePressure)) { magnitudePressure = 0; }
            return magnitudePressure;
        }

        /// <summary>
        /// Adds the entry only if no bar of the same size already matches it. A match means the
        /// summed absolute differences of start, end, area and depth fall below 1E-8. An empty list
        /// always accepts the entry.
        /// </summary>
        private static void AddUniqueBarDimensionObject(ref List<BarDimensionObject> list, BarDimensionObject entry)
        {
            bool unique = true;
            foreach (BarDimensionObject bar in list)
            {
                if (entry.size != bar.size) continue;
                double start = Math.Abs(bar.start - entry.start);
                double end = Math.Abs(bar.end - entry.end);
                double area = Math.Abs(bar.area - entry.area);
                double depth = Math.Abs(bar.depth - entry.depth);
                // The single summed tolerance means a difference in any one field large enough to
                // reach 1E-8 makes the entry unique.
                if (start + end + area + depth < 1E-8)
                {
                    unique = false;
                    break;
                }
            }
            if (unique)
            {
                list.Add(entry);
            }

        }

    }
}
