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
            // The drawing area excludes both covers, and the full memberLength maps onto it from
            // the bottom up. Canvas 300 tall with covers 30 and 20 gives 250; a restraint at
            // 5 ft on a 20 ft member sits 20 + 5/20*250 = 82.5 from the bottom.
            double height = memberCanvas.Height - topCover - botCover;

            //Draw the foundation and foundation restraint
            switch (c.Member.FoundationConnection)
            {
                case RestraintTypes.Fixed:
                    Canvas fixedSupport = Drawing.Support(6 * 1, 6 * 1, 0, 1, 8, 2);
                    // Centres the support horizontally under the bottom of the drawing area.
                    Canvas.SetLeft(fixedSupport, width / 2 - fixedSupport.Width / 2);
                    Canvas.SetTop(fixedSupport, topCover + height);
                    memberCanvas.Children.Add(fixedSupport);
                    break;
                case RestraintTypes.Pinned:
                    Canvas pinnedSupport = Drawing.Support(0 * 6 * 1, 0 * 6, 0, 1, 8, 2);
                    Canvas.SetLeft(pinnedSupport, width / 2 - pinnedSupport.Width / 2);
                    Canvas.SetTop(pinnedSupport, topCover + height);
                    memberCanvas.Children.Add(pinnedSupport);
                    break;
                case RestraintTypes.Roller:
                    Canvas rollerSupport = Drawing.Support(6 * 1, 6 * 1, 2, 3, 8, 2);
                    Canvas.SetTop(rollerSupport, topCover + height);
                    Canvas.SetLeft(rollerSupport, width / 2 - rollerSupport.Width / 2);
                    memberCanvas.Children.Add(rollerSupport);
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
            // 10 give joints at 4 and 10 and memberLength = 20; neither 0 nor the top end is
            // added.
            foreach (var segment in c.Member.StructuralSegments.Reverse())
            {
                if(len != 0) //Do not draw a line at the start of the segment.
                    lines.Add(len);
                len += segment.Length;
            }
            // With no segments, or lengths summing to zero, memberLength is 0, so every location
            // divided by it below becomes NaN or infinity.
            double memberLength = len; //End of segment/length of member

            //Add restraint locations to the lines list
            List<double> restraintLocations = new List<double>();
            foreach (Restraint restraint in c.Member.Restraints)
            {
                //Check if the restraint at the end for the member if it is free and thus the restraint is the on the cap and not the member
                if (restraint.Location.X <= memberLength)
                    restraintLocations.Add(restraint.Location.X);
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
            foreach (double restraintLocation in restraintLocations)
            {
                // support stays in scope after the branch because the elevation label is offset by
                // its Height.
                Canvas support;

                //draw restraint lines and free end support if the free point is also a restraint point
                if (restraintLocation == restraintLocationMin && c.Member.FoundationConnection == RestraintTypes.Free)
                {
                    // Draw the column support
                    support = Drawing.Support(6 * 1, 6 * 1, 0, 1, 8, 2);
                    support.LayoutTransform = new RotateTransform(-90);
                    Canvas.SetLeft(support, width / 2);
                    // After the -90 rotation the support's Width runs vertically, so subtracting
                    // half of it centres the symbol on the elevation.
                    Canvas.SetBottom(support, botCover + restraintLocation / memberLength * height - (support.Width) / 2);
                    memberCanvas.Children.Add(support);
                }
                else
                {
                    support = Drawing.Support(6*1, 6*1, 2, 3, 8, 2);
                    support.LayoutTransform = new RotateTransform(-90);
                    Canvas.SetLeft(support, width / 2);
                    Canvas.SetBottom(support, botCover + restraintLocation / memberLength * height - (support.Width) / 2);
                    memberCanvas.Children.Add(support);
                }

                if (drawElevations)
                {
                    #region -- Elevation Labels --
                    TextBlock labelBlock = new TextBlock();

                    labelBlock.FontSize = fontSize;
                    labelBlock.Text = restraintLocation.ToString("F2") + " ft";
                    // Measure fills DesiredSize, which the bottom offset needs before the block is
                    // laid out.
                    labelBlock.Measure(memberCanvas.DesiredSize);

                    Canvas.SetLeft(labelBlock, 5 + support.Height + width / 2);
                    Canvas.SetBottom(labelBlock, botCover + restraintLocation / memberLength * height - labelBlock.DesiredSize.Height / 2);
                    memberCanvas.Children.Add(labelBlock);

                    if (rotateLabels)
                    {
                        labelBlock.LayoutTransform = new RotateTransform(-90);

                        // DesiredSize still holds the unrotated measure, so its Width is now the
                        // vertical extent and its Height the horizontal one.
                        Canvas.SetLeft(labelBlock, 5 + support.Height + width / 2 - 2 * labelBlock.DesiredSize.Height);
                        Canvas.SetBottom(labelBlock, botCover + restraintLocation / memberLength * height - labelBlock.DesiredSize.Width / 2);
                    }
                    #endregion -- Elevation Labels --
                }
            }

            //Draw Markers at the end of wall segments and retaining wall supports
            foreach (double jointLocation in lines)
            {
                Ellipse marker;
                
                marker = new Ellipse();
                double circleWidth = 4;
                marker.Width = circleWidth;
                marker.Height = circleWidth;
                marker.Fill = Brushes.White;
                marker.Stroke = Brushes.Black;
                marker.StrokeThickness = 1;
                Canvas.SetLeft(marker, width / 2 - circleWidth / 2);
                Canvas.SetBottom(marker, botCover + jointLocation / memberLength * height - circleWidth / 2);
                memberCanvas.Children.Add(marker);
            }

            //Draw member segment labels
            double elevation = 0;
            foreach (var segment in c.Member.StructuralSegments.Reverse())
            {
                // Uses the same bottom-up accumulation as the joint markers, so each label sits
                // halfway between its two markers.
                double mid = elevation + segment.Length / 2;
                double end = elevation + segment.Length;

                TextBlock labelBlock = new TextBlock();
                labelBlock.FontSize = fontSize;
                string label = segment.Label;
                // Text from the first "(" onward is dropped and the rest trimmed, so "Wall A
                // (upper)" shows as "Wall A".
                if (label.Contains("("))
                {
                    label = label.Remove(label.IndexOf("("));
                    label = label.Trim();
                }
                labelBlock.Text = label;
                labelBlock.TextAlignment = System.Windows.TextAlignment.Right;
                labelBlock.Measure(memberCanvas.DesiredSize);
                Canvas.SetRight(labelBlock, 2 + width / 2);
                Canvas.SetBottom(labelBlock, botCover + mid / memberLength * height - labelBlock.DesiredSize.Height / 2);
                memberCanvas.Children.Add(labelBlock);

                // Only upright labels get the " -" leader toward the centreline; rotated ones do
                // not.
                if (rotateLabels)
                {
                    labelBlock.LayoutTransform = new RotateTransform(-90);
                    Canvas.SetRight(labelBlock, 2 + width / 2 + labelBlock.DesiredSize.Height);
                    Canvas.SetBottom(labelBlock, botCover + mid / memberLength * height - labelBlock.DesiredSize.Width / 2);
                }
                else
                    labelBlock.Text += " -";

                elevation = end;
            }
        }

        #endregion -- Methods --
    } //End class
} //End namespace
