/*
 * Draws two WPF canvas views of a compression member taken from a CompressionProject. DrawLiftLocs
 * scales the member's length across the canvas width. It marks each lift point with an arrow above
 * a horizontal baseline, and draws the member's self-weight below that line as groups of arrows
 * built from the member's sections. DrawMember works out the wall's thickness from the panel and
 * its deepest legs, and maps thickness and height into the canvas through a CanvasMapper. It then
 * draws the wall side and adds height dimensions on both sides plus a thickness dimension along
 * one edge. Both methods add children to the given canvas and read its Width and Height.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Renledex.Core;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.Members;
using static Renledex.Core.Members.CompressionMember;
using Renledex.Core.Section;
using Renledex.Core.Project;
using Renledex.Graphics.Dimension;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using Canvas = System.Windows.Controls.Canvas;
using Dimension = Renledex.Graphics.Dimension.Dimension;
using Line = System.Windows.Shapes.Line;
using Shape = System.Windows.Shapes.Shape;
using Point = System.Windows.Point;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        /// <summary>
        /// Draws the member's length as a line, with lift points above it and self-weight arrows
        /// below it; the canvas x axis stands for the member's height.
        /// </summary>
        public static void DrawLiftLocs(ref Canvas memberCanvas, CompressionProject c)
        {
            // A null project leaves the canvas untouched.
            if (c == null) return;
            #region Create canvas for drawing

            //Create the rectangle of the wall
            var width = memberCanvas.Width;
            var height = memberCanvas.Height;

            //Determine gap from edge of wall
            double leftGap = 10, rightGap = 10;

            // Baseline at half the canvas height, inset 10 px from each side; both lift arrows and
            // load arrows are placed relative to this line.
            Line orig = new Line();
            orig.X1 = leftGap;
            orig.X2 = width - rightGap;
            orig.Y1 = height / 2;
            orig.Y2 = height / 2;
            orig.Stroke = Brushes.Black;
            orig.StrokeThickness = 1;
            memberCanvas.Children.Add(orig);
            if (c.Member.LiftPoints != null)
            {
                //Convert all Lift Locations to pixels
                foreach (var L in c.Member.LiftPoints)
                {
                    Point ptVecStart = new Point();
                    ptVecStart.Y = height / 2 - 5;
                    // L.Value / 12 / Height gives the lift point's fraction of the member length,
                    // scaled into the inset width. With a 400 px canvas, Value 60 and Height 20:
                    // 60 / 12 / 20 = 0.25, so X = 10 + 0.25 * 380 = 105.
                    ptVecStart.X = leftGap + (L.Value / 12 / c.Member.Height) * (width - leftGap - rightGap);

                    Point ptVecEnd = new Point();
                    ptVecEnd.X = ptVecStart.X;
                    ptVecEnd.Y = ptVecStart.Y - 30;

                    // The upper point, 35 px above the baseline, is passed first and the point 5
                    // px above the baseline second.
                    foreach (Shape s in GetArrow(ptVecEnd, ptVecStart, 6, Brushes.Black))
                    {
                        memberCanvas.Children.Add(s);
                    }
                }

            }


            #endregion
            #region Draw Distributed Load Entities

            double vecLength = 5;
            double sizeMod = 10;
            List<DistributedLoad> lLoad = new List<DistributedLoad>();
            //Convert the distribution from sections to a nice set of points
            var sections = CompressionMemberMethods.BuildSections(c.Member, c.Member.TopInForm);

            // Each section region becomes a linear load whose end values are the negated area
            // times the material unit weight at that end, so tapered sections give different start
            // and end values.
            foreach (Region<BaseSection> t in sections)
            {
                DistributedLoad dLoad = new DistributedLoad();
                dLoad.StartLoad.Location = t.Start;
                dLoad.StartLoad.Fy = -((t.iEnd.Area) * t.iEnd.Material.UnitWeight);
                dLoad.EndLoad.Location = t.End;
                dLoad.EndLoad.Fy = -(t.jEnd.Area * t.jEnd.Material.UnitWeight);

                lLoad.Add(dLoad);
            }

            //Determine the size of the arrows to be drawn dynamically
            double arrowSize = 30;
            double weight = 15;
            // These track the largest and smallest absolute end values over loads with any nonzero
            // end, and every load's arrow lengths are scaled against this shared range. If every
            // load is zero, they stay at MinValue and MaxValue.
            double momMax = double.MinValue;
            double momMin = double.MaxValue;
            double widthDist = (width - leftGap - rightGap);
            foreach (var load in lLoad)
            {
                if (load.StartLoad.Fy != 0 || load.EndLoad.Fy != 0)
                {
                    momMax = Math.Max(momMax, load.StartLoad.Fy.Abs());
                    momMax = Math.Max(momMax, load.EndLoad.Fy.Abs());
                    momMin = Math.Min(momMin, load.StartLoad.Fy.Abs());
                    momMin = Math.Min(momMin, load.EndLoad.Fy.Abs());
                }


            }

            double locY = (height / 2 + 10+arrowSize); //Determine the height that the line should actually be drawn at

            //Draw arrows on canvas
            foreach (var load in lLoad)
            {
                //Construct wind load entities along just this load


                WindLoadEntity w = new WindLoadEntity();
                // Both locations are in inches of member length. With Location.X 0.25 at the start
                // and 0.75 at the end on a 20 ft member, StartLocation = 0.25 * 240 = 60 and
                // EndLocation = (1 - 0.75) * 240 = 60.
                w.StartLocation = load.StartLoad.Location.X * c.Member.Height * 12;
                w.EndLocation =
                    (1 - load.EndLoad.Location.X) * c.Member.Height * 12;
                w.StartMagPressure = load.StartLoad.Fy;
                w.EndMagPressure = load.EndLoad.Fy;
                // Returns pixel offsets measured from the left gap, because each is added to
                // leftGap below.
                var loc = GetDistributedLoadArrowLocations(w, sizeMod,  (width - leftGap - rightGap), c.Member.Height * 12);
                // Lengths are read by the same index as the locations in the loop below.
                var lengths = GetDistributedLoadArrowLengths(arrowSize, weight, momMax, momMin, loc, w, widthDist, c.Member.Height*12, true);
                double locX;
                Line lineStart = new Line();
                Line lineEnd = new Line();

                // A load with no arrow lengths draws nothing, not even its outline lines.
                if (lengths.Count <= 0) continue;

                int i = 0;
                while(i < loc.Count)
                {
                    locX = leftGap + loc[i] ;
                    
                    Point vecStart = new Point(locX, locY);
                    Point vecEnd = new Point(locX, locY);
                    vecEnd.Y = vecEnd.Y - (lengths[i]);


                    foreach (Shape s in GetArrow(vecStart, vecEnd, vecLength, Brushes.Black))
                    {
						memberCanvas.Children.Add(s);
					}
                    // The first arrow starts the tip line (lineStart) and the base line (lineEnd),
                    // and the last arrow ends them. With a single arrow only the starts are set,
                    // which is why one-arrow loads skip the lines below.
                    if(i==0)
                    {
                        lineStart = new Line();
                        lineStart.X1 = vecEnd.X;
                        lineStart.Y1 = vecEnd.Y;

                        lineEnd.X1 = vecStart.X;
                        lineEnd.Y1 = vecStart.Y;

                    }else if (i == loc.Count - 1)
                    {
                        lineStart.X2 = vecEnd.X;
                        lineStart.Y2 = vecEnd.Y;

                        lineEnd.X2 = vecStart.X;
                        lineEnd.Y2 = vecStart.Y;
                    }
                    i++;
                }
                if (loc.Count == 1) continue;
                // Base line joining the bottoms of the first and last arrows.
                lineEnd.StrokeThickness = 0.5;
                lineEnd.Stroke = Brushes.Black;
                memberCanvas.Children.Add(lineEnd);

                // A new Line copies lineStart's coordinates, joining the first and last arrow tips
                // so the load's outline slopes with the end magnitudes.
                Line line = new Line();

                line.Stroke = Brushes.Black;
                line.StrokeThickness = 0.5;
                line.X1 = lineStart.X1;
                line.X2 = lineStart.X2;
                line.Y1 = lineStart.Y1;
                line.Y2 = lineStart.Y2;
                memberCanvas.Children.Add(line);
                    
                    

            }
            #endregion
        }
        /// <summary>
        /// Draws the wall in section with its height and total thickness dimensioned, using a
        /// mapper from feet to canvas pixels.
        /// </summary>
        public static void DrawMember(ref Canvas memberCanvas, CompressionProject c)
        {
            if (c == null) return;
            #region Create canvas for drawing

            // Total thickness in feet is the panel plus the deepest valid exterior leg plus the
            // deepest valid interior leg. For example, an 8 in panel, a 12 in interior leg and a 4
            // in exterior leg give 8/12 + 1 + 4/12 = 2 ft.
            double thick = c.Member.PanelThickness / 12;
            double outside = 0;
            double depth = 0;
            foreach (var leg in c.Member.Legs)
            {
               
                if (leg.Valid())
                {
                    if (leg.Side == SideLocation.Interior && leg.Depth / 12 > depth) depth = leg.Depth / 12;
                    if (leg.Side == SideLocation.Exterior && leg.Depth / 12 > outside) outside = leg.Depth / 12;
                }


            }

            thick += outside + depth;
            var height = c.Member.Height;

            // This one value sets the mapper's 25 px margins and the 12.5 px padding passed to
            // DrawWallSide.
            var thickness = 10.0;

            var edgeDist = thickness * 2.5;


            // The mapper fits a thick-by-height region in feet into the canvas, centered both
            // ways, so every MapX and MapY call below takes feet.
            CanvasMapper mapper = new CanvasMapper(thick, height, edgeDist, edgeDist, memberCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);

            DrawWallSide(ref memberCanvas, c, false, true, memberCanvas.Width, new Thickness(thickness * 1.25));

			//Draw Side Dimensions

			double fontSize = 11;
			// Left dimension points sit 11 px left of the wall face (radius plus 3) and the spine
			// sits 18 px left (radius plus offset).
			double radiusDim = 8;
            double OffsetDim = 10;
			var fontFamily = new FontFamily("Segoe UI");
			var fontStyle = FontStyles.Normal;
			var fontWeight = FontWeights.Normal;
			var fontStretch = FontStretches.Normal;
			List<Point2D> ptsDim = new List<Point2D>();
			List<LineSegment2D> DimLinesDim = null;
			List<LeaderedDim> DimTextDim = null;

			ptsDim.Add(new Point2D(mapper.MapX(0) - radiusDim - 3, mapper.MapY(height)));
			ptsDim.Add(new Point2D(mapper.MapX(0) - radiusDim - 3, mapper.MapY(0)));
			LineSegment2D spinePlace = new LineSegment2D(new Point2D(mapper.MapX(0) - radiusDim - OffsetDim, mapper.MapY(height)), new Point2D(mapper.MapX(0) - radiusDim - OffsetDim, mapper.MapY(0)));

			List<double> dimsXDim = new List<double>();

			List <string> strXDim = new List<string>();

			// One label is made per point, and both carry the full height text.
			for (int i = 0; i < ptsDim.Count; i++)
			{
				strXDim.Add(EyeshotUltilies.FeetToString(height, Units.USCustomary, true));
			}

			for (int i = 0; i < strXDim.Count; i++)
			{
				// Label widths are measured with the same font that DrawDimensionOnCanvas later
				// draws with, so the text space matches the drawn text.
				dimsXDim.Add(Dimension.MeasureString(strXDim[i], fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);

			}
			if (ptsDim.Count > 1)
			{
				// Points, widths and labels are passed by ref together, so they stay aligned by
				// index after filtering at a 1e-08 tolerance.
				FilterDimensions(ref ptsDim, ref dimsXDim, ref strXDim, 1e-08);

				// The left chain uses side -1 with positive offsets; the right and bottom chains
				// use side 1 with the same offsets negated.
				Dimension.CreateDimensions(out DimLinesDim, out DimTextDim, ptsDim, spinePlace, dimsXDim, -1,
					OffsetDim * 1.0 / 3.0, OffsetDim * 2.0 / 3.0, OffsetDim, 4.0);

				Dimension.DrawDimensionOnCanvas(ref memberCanvas, DimLinesDim, DimTextDim, dimsXDim, Brushes.Black, 0.5, fontSize, fontFamily,
					fontStyle, fontWeight, fontStretch, 0, strXDim);
			}





			ptsDim = new List<Point2D>();


			// Right chain sits 3 px outside the wall's far face at MapX(thick), with its spine 15
			// px out.
			ptsDim.Add(new Point2D(mapper.MapX(thick) + 3, mapper.MapY(height)));
			ptsDim.Add(new Point2D(mapper.MapX(thick) + 3, mapper.MapY(0.0)));
			strXDim = new List<string>();

			// Only one label is built here, unlike the two on the left side.
			strXDim.Add(EyeshotUltilies.FeetToString(height, Units.USCustomary, true));


			spinePlace = new LineSegment2D(new Point2D(mapper.MapX(thick) + 1.5 * OffsetDim, mapper.MapY(height)), new Point2D(mapper.MapX(thick) + 1.5 * OffsetDim, mapper.MapY(0.0)));
			dimsXDim = new List<double>();

			for (int i = 0; i < strXDim.Count; i++)
			{
				dimsXDim.Add(Dimension.MeasureString(strXDim[i], fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);

			}

			FilterDimensions(ref ptsDim, ref dimsXDim, ref strXDim, 1e-08);


			Dimension.CreateDimensions(out DimLinesDim, out DimTextDim, ptsDim, spinePlace, dimsXDim, 1,
				-OffsetDim * 1.0 / 3.0, -OffsetDim * 2.0 / 3.0, -OffsetDim, 4.0);

			Dimension.DrawDimensionOnCanvas(ref memberCanvas, DimLinesDim, DimTextDim, dimsXDim, Brushes.Black, 0.5, fontSize, fontFamily,
				fontStyle, fontWeight, fontStretch, 0, strXDim);

            //Draw Bottom Dimensions
            ptsDim = new List<Point2D>();


			// Bottom chain runs from x = 0 to the full thickness, 3 px beyond MapY(height), with
			// its spine 5 px beyond that.
			ptsDim.Add(new Point2D(mapper.MapX(0), mapper.MapY(height) + 3));
			ptsDim.Add(new Point2D(mapper.MapX(thick), mapper.MapY(height) + 3));

			strXDim = new List<string>();

            // The label shows the combined panel-and-legs thickness in feet, computed at the start
            // of this method.
            strXDim.Add(EyeshotUltilies.FeetToString(thick, Units.USCustomary, true));
			
			spinePlace = new LineSegment2D(new Point2D(mapper.MapX(0), mapper.MapY(height) + OffsetDim / 2),  new Point2D(mapper.MapX(thick), mapper.MapY(height) + OffsetDim / 2));
			dimsXDim = new List<double>();

			for (int i = 0; i < strXDim.Count; i++)
			{
				dimsXDim.Add(Dimension.MeasureString(strXDim[i], fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                
			}

			FilterDimensions(ref ptsDim, ref dimsXDim, ref strXDim, 1e-08);


			Dimension.CreateDimensions(out DimLinesDim, out DimTextDim, ptsDim, spinePlace, dimsXDim, 1,
				-OffsetDim * 1.0 / 3.0, -OffsetDim * 2.0 / 3.0, -OffsetDim, 4.0);

			Dimension.DrawDimensionOnCanvas(ref memberCanvas, DimLinesDim, DimTextDim, dimsXDim, Brushes.Black, 0.5, fontSize, fontFamily,
				fontStyle, fontWeight, fontStretch, 0, strXDim);
			#endregion
		}
    }
}
