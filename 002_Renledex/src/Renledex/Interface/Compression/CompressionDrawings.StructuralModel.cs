using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Controls;

using Renledex.Graphics;
using Renledex.Core.Project;
using Renledex.Core.Math;
using Renledex.Core.Entity;
using Renledex.Core.BoundaryConditions;
using Renledex.Core;
using static Renledex.Core.Members.CompressionMember;
using Drawing = Renledex.Graphics.Drawing;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// This class handles adding the structural model to the CFPM drawings.
    /// </summary>
	    public static partial class CompressionDrawings
	    {
        #region -- Methods --
        /// <summary>
        /// Draws the structural model of the member allong the pile cap.
        /// </summary>
        /// <param name="memberCanvas">The memberCanvas to draw the pile cap compression analysis results onto.</param>
        /// <param name="c">The compression model for the project.</param>
        /// <param name="topCover">The top clear dimension of the wall.</param>
        /// <param name="botCover">The bottom depth below the foundation dimension of the wall.</param>
        /// <param name="drawElevations">A flag if the member canvas should draw the member elevation dimensions as well as the restraint labels.</param>
        /// <param name="rotateLabels">A flag indicating if the labels should be rotated 90 degrees.</param>
        public static void DrawStructuralModel(ref Canvas memberCanvas, CompressionProject c, double topCover = 30, double botCover = 20, bool drawElevations = true, bool rotateLabels = false)
        {
            // A null project leaves the canvas untouched.
            if (c == null)
                return;

            double fontSize = 12;

            // Calculate Sizes
            double width = memberCanvas.Width;
            // The drawing area excludes both covers, and the full member length z maps onto it
            // from the bottom up. Canvas 300 tall with covers 30 and 20 gives 250; a restraint at
            // 5 ft on a 20 ft member sits 20 + 5/20*250 = 82.5 from the bottom.
            double height = memberCanvas.Height - topCover - botCover;

            //Draw the foundation and foundation restraint
            switch (c.Member.FoundationConnection)
            {
                case RestraintTypes.Fixed:
                    Canvas f = Drawing.Support(6 * 1, 6 * 1, 0, 1, 8, 2);
                    // Centres the support horizontally under the bottom of the drawing area.
                    Canvas.SetLeft(f, width / 2 - f.Width / 2);
                    Canvas.SetTop(f, topCover + height);
                    memberCanvas.Children.Add(f);
                    break;
                case RestraintTypes.Pinned:
                    Canvas g = Drawing.Support(0 * 6 * 1, 0 * 6, 0, 1, 8, 2);
                    Canvas.SetLeft(g, width / 2 - g.Width / 2);
                    Canvas.SetTop(g, topCover + height);
                    memberCanvas.Children.Add(g);
                    break;
                case RestraintTypes.Roller:
                    Canvas h = Drawing.Support(6 * 1, 6 * 1, 2, 3, 8, 2);
                    Canvas.SetTop(h, topCover + height);
                    Canvas.SetLeft(h, width / 2 - h.Width / 2);
                    memberCanvas.Children.Add(h);
                    break;
                case RestraintTypes.Free:
                default:
                    break;
            }

            //Draw vertical bar line at the centerline of the pile cap
            List<double> lines = new List<double>();

            //Draw a line under each of the segments
            double len = 0;
            // Segments are walked in reverse so lengths add up from the foundation. Lengths 4, 6,
            // 10 give joints at 4 and 10 and z = 20; neither 0 nor the top end is added.
            foreach (var x in c.Member.StructuralSegments.Reverse())
            {
                if(len != 0) //Do not draw a line at the start of the segment.
                    lines.Add(len);
                len += x.Length;
            }
            // With no segments, or lengths summing to zero, z is 0, so every j / z and d / z below
            // becomes NaN or infinity.
            double z = len; //End of segment/length of member

            //Add restraint locations to the lines list
            List<double> restraintLocations = new List<double>();
            foreach (Restraint x in c.Member.Restraints)
            {
                //Check if the restraint at the end for the member if it is free and thus the restraint is the on the cap and not the member
                if (x.Location.X <= z)
                    restraintLocations.Add(x.Location.X);
            }
            // Stays 0 when no restraint lies on the member, but then the loop below never runs.
            double restraintLocationMin = 0;
            if (restraintLocations.Count > 0)
                restraintLocationMin = restraintLocations.Min();

            //draw location lines
            Line line = new Line();
            line.X1 = width / 2;
            line.X2 = width / 2;
            line.Y1 = topCover;
            line.Y2 = topCover + height;
            line.Stroke = Brushes.Black;
            line.StrokeThickness = 1;
            memberCanvas.Children.Add(line);

            // Draw restraint boundaries
            foreach (double j in restraintLocations)
            {
                // k stays in scope after the branch because the elevation label is offset by its
                // Height.
                Canvas k;

                //draw restraint lines and free end support if the free point is also a restraint point
                if (j == restraintLocationMin && c.Member.FoundationConnection == RestraintTypes.Free)
                {
                    // Draw the column support
                    k = Drawing.Support(6 * 1, 6 * 1, 0, 1, 8, 2);
                    k.LayoutTransform = new RotateTransform(-90);
                    Canvas.SetLeft(k, width / 2);
                    // After the -90 rotation the support's Width runs vertically, so subtracting
                    // half of it centres the symbol on the elevation.
                    Canvas.SetBottom(k, botCover + j / z * height - (k.Width) / 2);
                    memberCanvas.Children.Add(k);
                }
                else
                {
                    k = Drawing.Support(6*1, 6*1, 2, 3, 8, 2);
                    k.LayoutTransform = new RotateTransform(-90);
                    Canvas.SetLeft(k, width / 2);
                    Canvas.SetBottom(k, botCover + j / z * height - (k.Width) / 2);
                    memberCanvas.Children.Add(k);
                }

                if (drawElevations)
                {
                    #region -- Elevation Labels --
                    TextBlock b = new TextBlock();

                    b.FontSize = fontSize;
                    b.Text = j.ToString("F2") + " ft";
                    // Measure fills DesiredSize, which the bottom offset needs before the block is
                    // laid out.
                    b.Measure(memberCanvas.DesiredSize);

                    Canvas.SetLeft(b, 5 + k.Height + width / 2);
                    Canvas.SetBottom(b, botCover + j / z * height - b.DesiredSize.Height / 2);
                    memberCanvas.Children.Add(b);

                    if (rotateLabels)
                    {
                        b.LayoutTransform = new RotateTransform(-90);

                        // DesiredSize still holds the unrotated measure, so its Width is now the
                        // vertical extent and its Height the horizontal one.
                        Canvas.SetLeft(b, 5 + k.Height + width / 2 - 2 * b.DesiredSize.Height);
                        Canvas.SetBottom(b, botCover + j / z * height - b.DesiredSize.Width / 2);
                    }
                    #endregion -- Elevation Labels --
                }
            }

            //Draw Markers at the end of wall segments and retaining wall supports
            foreach (double d in lines)
            {
                Ellipse e;
                
                e = new Ellipse();
                double circleWidth = 4;
                e.Width = circleWidth;
                e.Height = circleWidth;
                e.Fill = Brushes.White;
                e.Stroke = Brushes.Black;
                e.StrokeThickness = 1;
                Canvas.SetLeft(e, width / 2 - circleWidth / 2);
                Canvas.SetBottom(e, botCover + d / z * height - circleWidth / 2);
                memberCanvas.Children.Add(e);
            }

            //Draw member segment labels
            double elevation = 0;
            foreach (var x in c.Member.StructuralSegments.Reverse())
            {
                // Uses the same bottom-up accumulation as the joint markers, so each label sits
                // halfway between its two markers.
                double mid = elevation + x.Length / 2;
                double end = elevation + x.Length;

                TextBlock b = new TextBlock();
                b.FontSize = fontSize;
                string label = x.Label;
                // Text from the first "(" onward is dropped and the rest trimmed, so "Wall A
                // (upper)" shows as "Wall A".
                if (label.Contains("("))
                {
                    label = label.Remove(label.IndexOf("("));
                    label = label.Trim();
                }
                b.Text = label;
                b.TextAlignment = System.Windows.TextAlignment.Right;
                b.Measure(memberCanvas.DesiredSize);
                Canvas.SetRight(b, 2 + width / 2);
                Canvas.SetBottom(b, botCover + mid / z * height - b.DesiredSize.Height / 2);
                memberCanvas.Children.Add(b);

                // Only upright labels get the " -" leader toward the centreline; rotated ones do
                // not.
                if (rotateLabels)
                {
                    b.LayoutTransform = new RotateTransform(-90);
                    Canvas.SetRight(b, 2 + width / 2 + b.DesiredSize.Height);
                    Canvas.SetBottom(b, botCover + mid / z * height - b.DesiredSize.Width / 2);
                }
                else
                    b.Text += " -";

                elevation = end;
            }
        }

        #endregion -- Methods --
    } //End class
} //End namespace
