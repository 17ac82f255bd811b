/*
 * Draws a dimensioned cross-section of a compression panel, cut at one height, onto a WPF Canvas.
 * It first works out the full section depth from the panel thickness and the deepest interior and
 * exterior legs, and builds a CanvasMapper that turns feet into canvas coordinates. It then adds
 * shapes in layers: the wall bottom, the mesh with its wire marks, mild bars and strands as filled
 * circles, any holes crossing the cut height, and the voids. It finishes with dimensions: a
 * vertical chain along the right side for the layer and leg depths, and a horizontal chain above
 * for the width, split at hole edges. Panel widths are in feet, while most member values and
 * `location` are in inches, so they are divided by 12 before mapping.
 */
using Renledex.Core;
using Renledex.Core.Geometry;
using Renledex.Core.Math;
using Renledex.Core.Project;
using Renledex.Core.Reinforcement;
using Renledex.Core.Voids;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Graphics.Dimension;
using Renledex.Core.Members;
using Line = System.Windows.Shapes.Line;
using Polygon = System.Windows.Shapes.Polygon;





namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        #region Section Views

        /// <summary>
        /// Adds the section's shapes to `memberCanvas`; `location` is a height in inches from the
        /// bottom of the member. A true `summarySheet` turns most coloured strokes and fills black.
        /// </summary>
        public static void DrawSectionView(ref Canvas memberCanvas, CompressionProject c, bool summarySheet, double location )
          {
            // With no project, nothing is drawn and the canvas is left as it was.
            if (c is null)
            {
                return;
            }

            // Panel thickness converted from inches to feet, the unit the mapper works in.
            double thickness = c.Member.PanelThickness / 12;

            double height = 0;

            // `aRed` becomes the full section depth in feet. `gRed` and `bRed` hold the deepest
            // interior and exterior leg depths.
            double aRed = thickness;
            double gRed = 0;
            double bRed = 0;
            int hole = 0;
            // Takes the maximum leg depth on each side, counting only legs whose `Valid()` returns
            // true. Example: interior legs 6 and 8 in, one exterior leg 4 in, and a 6 in panel
            // give gRed = 0.667, bRed = 0.333 and aRed = 1.5 ft.
            for (int i = 0; i < c.Member.Legs.Count(); i++)
            {
             

                if (c.Member.Legs[i].Valid())
                {


                    if (c.Member.Legs[i].Side == SideLocation.Interior && c.Member.Legs[i].Depth / 12 > gRed )  { gRed = c.Member.Legs[i].Depth / 12; }
                    if (c.Member.Legs[i].Side == SideLocation.Exterior && c.Member.Legs[i].Depth / 12 > bRed) { bRed = c.Member.Legs[i].Depth / 12; }




                }
            }


            // The panel and both deepest legs are stacked in one depth, which sizes the mapper and
            // the hole rectangles.
            aRed += (bRed + gRed);


            // Panel width in feet, used as the horizontal extent of the drawing.
            double PanelWidth = c.Member.PanelWidth;
            // Scales the drawing area passed to the mapper and sets the offsets and gaps of the
            // dimension lines.
            double scaleFactor = 10;

            // The mapper fits a region PanelWidth feet wide and aRed feet deep into the canvas,
            // centred both ways. MapX and MapY take feet, and Scale is in canvas units per foot.
            CanvasMapper cm = new CanvasMapper(PanelWidth, aRed, 7.75 * scaleFactor, 3.5 * scaleFactor, memberCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);

            // The panel body starts above the interior legs, so `height` is the vertical base for
            // reinforcement, holes and voids.
            height = gRed;

            bool start = false;

            // A cut height inside the bottom or top end block sets `start`, which is passed to the
            // wall bottom drawing.
            if (location <= c.Member.BottomEndBlock || location >= (c.Member.Height * 12) - c.Member.TopEndBlock)
            {
                start = true;
            }




            // Drawn before everything else. Elements added later with an equal ZIndex render on
            // top of it.
            DrawWallBottom(ref memberCanvas, c, !summarySheet, start,  cm);




            // Drawing Mesh
            FontFamily fontFamily = new FontFamily("Segoe UI"); FontStyle fontStyle = FontStyles.Normal;
            // Font settings for the dimension text further down. The wire marks use their own size
            // of 6.
            FontWeight fontWeight = FontWeights.Normal; FontStretch fontStretch = FontStretches.Normal;
            double fontSize = 11;




            // Each mesh sheet becomes one horizontal line plus an "X" at each line wire it cuts.
            for (int i = 0; i < c.Member.MeshGridReinforcement.Count; i++)
            {
                MeshSheetReinforcement m1 = c.Member.MeshGridReinforcement[i];

                // A sheet with no positive wire spacing is skipped, which also avoids dividing by
                // zero in the wire count below.
                if (m1.CrossWireSpacing > 0 && m1.LineWireSpacing > 0)
                {
                    Line l = new Line();

                    // Blue on screen, black on the summary sheet.
                    l.Stroke = Brushes.Blue;
                    if (summarySheet == true)
                    {
                        l.Stroke = Brushes.Black;
                    }

                    l.StrokeThickness = 1;


                    // Mesh length in feet: the panel width less the inch setbacks from each side.
                    double MeshLength = c.Member.PanelWidth - m1.LocFromLeft / 12 - m1.LocFromRight / 12;

                    // The line runs from local x = 0 to its length in canvas units. Canvas.SetLeft
                    // then moves it to the left setback.
                    l.X2 = MeshLength * cm.Scale;



                    Canvas.SetLeft(l, cm.MapX(m1.LocFromLeft / (double)12));
                    // With the exterior face in the form, mesh depth is measured up from the
                    // bottom face. Otherwise it is measured down from the top face (height +
                    // thickness - depth).
                    if (c.Member.TopInForm == SideLocation.Exterior)
                    {
                        // Half a unit is subtracted so the 1-unit stroke is centred on the mapped
                        // depth.
                        Canvas.SetBottom(l, cm.MapY(height + m1.Depth / 12) - .5);
                    }
                    else
                    {
                        Canvas.SetBottom(l, cm.MapY(height + c.Member.PanelThickness / 12 - m1.Depth / 12) - .5);
                    }



                    memberCanvas.Children.Add(l);






                    // The wire layout below works in inches, like the spacing and the setbacks.
                    double MeshLengthI = MeshLength * 12;

                    double wireCount = MeshLengthI / m1.LineWireSpacing;
                    wireCount = Math.Floor(wireCount);

                    // Spreads the wires evenly and centres them, splitting the leftover length
                    // between both ends. Example: a 50 in mesh at 12 in spacing gives wireCount = 4
                    // and offset = 50 - 36 = 14, so wires sit 7, 19, 31 and 43 in from the mesh
                    // start. A mesh shorter than one spacing gives wireCount = 0 and draws no
                    // wires.
                    double offset = MeshLengthI - (wireCount - 1) * m1.LineWireSpacing;

                    // `j` is an inch position from the panel's left edge. It starts half the
                    // leftover length past the setback and steps by the wire spacing until it
                    // passes the mesh end.
                    for (double j = m1.LocFromLeft + offset / 2; j <= m1.LocFromLeft + MeshLengthI; j += m1.LineWireSpacing)
                    {
                        TextBlock t = new TextBlock();
                        t.Background = Brushes.White;
                        t.Text = "X";

                        // The "X" is measured at size 6 so its Border can be sized to the text and
                        // centred on the wire point.
                        FormattedText formattedText1 = new FormattedText(t.Text, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                                           new Typeface(fontFamily, fontStyle, fontWeight, fontStretch), 6, Brushes.Blue);
                        Size s1 = new Size(formattedText1.Width, formattedText1.Height);


                        // The transparent Border carries the text. Offsetting it by half its width
                        // and height centres the mark on the wire position.
                        Border b = new Border();
                        b.Width = s1.Width;
                        b.Height = s1.Height;
                        b.Background = Brushes.Transparent;

                        t.Width = s1.Width;
                        t.Height = s1.Height;
                        t.VerticalAlignment = VerticalAlignment.Center;
                        t.HorizontalAlignment = HorizontalAlignment.Center;
                        t.FontSize = 6;
                        t.Foreground = Brushes.Blue;
                        t.Background = Brushes.Transparent;

                        if (summarySheet == true)
                        {
                            t.Foreground = Brushes.Black;
                        }

                        // Same vertical rule as the mesh line, so each mark sits on that line.
                        if (c.Member.TopInForm == SideLocation.Exterior)
                        {
                            Canvas.SetBottom(b, cm.MapY(height + m1.Depth / 12) - (b.Height / 2));
                        }
                        else
                        {
                            Canvas.SetBottom(b, cm.MapY(height + (c.Member.PanelThickness / 12) - (m1.Depth / 12)) - (b.Height / 2));
                        }

                        // `j` is converted from inches to feet before mapping.
                        Canvas.SetLeft(b, cm.MapX(j / 12) - (b.Width / 2));

                        b.Child = t;


                        memberCanvas.Children.Add(b);

                    }
                }
            }




            // Each mild bar is drawn as a filled circle at its first point: Z gives the horizontal
            // position and Y the vertical, both in inches.
            if (c.Member.MildReinforcement.Count() > 0)
            {

                for (int i = 0; i < c.Member.MildReinforcement.Count(); i++)
                {
                    LinearLocatedReinforcement<BaseMildReinforcement> llr = c.Member.MildReinforcement[i];
                    Ellipse r = new Ellipse();



                    // Colour depends on the wythe that holds the bar. A single-wythe panel, or a
                    // bar with Y within the interior wythe, is blue. A bar within the insulation
                    // band is black. A bar beyond that is green. On the summary sheet every case
                    // is black.
                    if (c.Member.NoOfWythes == 1)
                    {
                        r.Stroke = Brushes.Blue;
                        r.Fill = Brushes.Blue;
                        if (summarySheet == true)
                        {
                            r.Stroke = Brushes.Black;
                            r.Fill = Brushes.Black;
                        }

                    }
                    else if (llr.FirstPoint.Y <= c.Member.InteriorWytheThickness)
                    {
                        r.Stroke = Brushes.Blue;
                        r.Fill = Brushes.Blue;
                        if (summarySheet == true)
                        {
                            r.Stroke = Brushes.Black;
                            r.Fill = Brushes.Black;
                        }
                    }
                    else if (llr.FirstPoint.Y <= c.Member.InteriorWytheThickness + c.Member.InsulationThickness)
                    {
                        r.Stroke = Brushes.Black;
                        r.Fill = Brushes.Black;
                    }
                    else
                    {
                        r.Stroke = Brushes.Green;
                        r.Fill = Brushes.Green;
                        if (summarySheet == true)
                        {
                            r.Stroke = Brushes.Black;
                            r.Fill = Brushes.Black;
                        }
                    }

                    r.StrokeThickness = 1;

                    // The diameter is mapped to canvas units, with a 1-unit minimum so small bars
                    // stay visible.
                    r.Width = llr.Reinforcement.Diameter / 12 * cm.Scale;
                    if (r.Width < 1)
                    {
                        r.Width = 1;
                    }

                    r.Height = llr.Reinforcement.Diameter / 12 * cm.Scale;
                    if (r.Height < 1)
                    {
                        r.Height = 1;
                    }

                    // Half a diameter is subtracted on both axes so the circle is centred on the
                    // bar's point rather than placed by its corner.
                    Canvas.SetLeft(r, cm.MapX((llr.FirstPoint.Z / 12) - (llr.Reinforcement.Diameter / 12) / 2));
                    Canvas.SetBottom(r, cm.MapY(height + llr.FirstPoint.Y / 12 - (llr.Reinforcement.Diameter / 12) / 2));
                    // ZIndex 2 keeps the bars above the base drawing and below the hole rectangles
                    // at 3.
                    Panel.SetZIndex(r, 2); memberCanvas.Children.Add(r);






                }
            }

            // Strands follow the same colour, size and placement rules as mild bars, but use the
            // nominal strand diameter.
            if (c.Member.StrandReinforcement.Count() > 0)
            { 
                for (int i = 0; i < c.Member.StrandReinforcement.Count(); i++)
                {
                    LinearLocatedReinforcement<BasePrestressedReinforcement> llr = c.Member.StrandReinforcement[i];
                    Ellipse r = new Ellipse();



                    // Same wythe colouring as the mild bars: blue interior, black in the
                    // insulation band, green beyond, and all black on the summary sheet.
                    if (c.Member.NoOfWythes == 1)
                    {
                        r.Stroke = Brushes.Blue;
                        r.Fill = Brushes.Blue;
                        if (summarySheet == true)
                        {
                            r.Stroke = Brushes.Black;
                            r.Fill = Brushes.Black;
                        }
                    }
                    else if (llr.FirstPoint.Y <= c.Member.InteriorWytheThickness)
                    {
                        r.Stroke = Brushes.Blue;
                        r.Fill = Brushes.Blue;
                        if (summarySheet == true)
                        {
                            r.Stroke = Brushes.Black;
                            r.Fill = Brushes.Black;
                        }
                    }
                    else if (llr.FirstPoint.Y <= c.Member.InteriorWytheThickness + c.Member.InsulationThickness)
                    {
                        r.Stroke = Brushes.Black;
                        r.Fill = Brushes.Black;
                    }
                    else
                    {
                        r.Stroke = Brushes.Green;
                        r.Fill = Brushes.Green;
                        if (summarySheet == true)
                        {
                            r.Stroke = Brushes.Black;
                            r.Fill = Brushes.Black;
                        }
                    }

                    r.StrokeThickness = 1;

                    // The 1-unit minimum keeps small strands visible at this scale.
                    r.Width = llr.Reinforcement.NominalStrandDiameter / 12 * cm.Scale;
                    if (r.Width < 1)
                    {
                        r.Width = 1;
                    }

                    r.Height = llr.Reinforcement.NominalStrandDiameter / 12 * cm.Scale;
                    if (r.Height < 1)
                    {
                        r.Height = 1;
                    }


                    // Centred on the strand point, as with the mild bars.
                    Canvas.SetLeft(r, cm.MapX((llr.FirstPoint.Z / 12) - (llr.Reinforcement.NominalStrandDiameter / 12) / 2));
                    Canvas.SetBottom(r, cm.MapY(height + llr.FirstPoint.Y / 12 - (llr.Reinforcement.NominalStrandDiameter / 12) / 2));
                    Panel.SetZIndex(r, 2); memberCanvas.Children.Add(r);



                    
                }
            }




            // Only holes that cross the cut height are drawn. Each one is counted in `hole`, which
            // later decides how the width dimension is split.
            for (int i = 0; i < c.Member.Holes.Count(); i++)
            {
                // A hole crosses the cut when `location` lies between its YLoc and YLoc + Height,
                // inclusive. Holes with zero size are ignored.
                if (c.Member.Holes[i].Height > 0 && c.Member.Holes[i].Width > 0 && location >= c.Member.Holes[i].YLoc && location <= c.Member.Holes[i].YLoc + c.Member.Holes[i].Height)
                {

         

                    // draw hole
                    Rectangle r = new Rectangle();

                    // The white-filled rectangle covers everything beneath it, from the panel base
                    // (`height`) to the top of the section (`aRed`).
                    r.Fill = Brushes.White;
                    r.Stroke = Brushes.Black;
                    r.StrokeThickness = 1;

                    // Height spans the panel thickness plus the exterior legs, `aRed - height`.
                    r.Height = (aRed - height) * cm.Scale;
                    r.Width = (c.Member.Holes[i].Width / 12) * cm.Scale;



                    // A 4-unit white line over the top edge hides the rectangle's top stroke. It
                    // is 2 units shorter and shifted 1 unit right, so the side strokes at the
                    // corners stay visible.
                    Line l = new Line();
                    l.Stroke = Brushes.White;
                    l.StrokeThickness = 4;
                    l.X2 = (c.Member.Holes[i].Width / 12) * cm.Scale - 2;  ;

                    Canvas.SetLeft(l, cm.MapX(c.Member.Holes[i].XLoc / 12) + 1);
                    Canvas.SetLeft(r, cm.MapX(c.Member.Holes[i].XLoc / 12));
                    Canvas.SetBottom(r, cm.MapY(height));
                    // Dropped by 2 so the 4-unit stroke straddles the top edge.
                    Canvas.SetBottom(l, cm.MapY(aRed) - 2);
                    Panel.SetZIndex(l, 4);
                    // The white edge lines at ZIndex 4 sit over the hole rectangle at 3, which
                    // sits over the bars at 2.
                    Panel.SetZIndex(r, 3);

                    memberCanvas.Children.Add(r);
                    memberCanvas.Children.Add(l);

                    // A second white line does the same along the bottom edge, at the panel base.
                    l = new Line();
                    l.Stroke = System.Windows.Media.Brushes.White;
                    l.StrokeThickness = 4;
                    l.X2 = (c.Member.Holes[i].Width / 12) * cm.Scale - 2;  ;

                    Canvas.SetLeft(l, cm.MapX(c.Member.Holes[i].XLoc / 12) + 1);


                    Canvas.SetBottom(l, cm.MapY(height) - 1);
                    Panel.SetZIndex(l, 4);

                    memberCanvas.Children.Add(l);


                    // A hole starting at the panel's left edge also gets a white vertical line
                    // along that edge, so the section reads as open there.
                    if (c.Member.Holes[i].XLoc == 0)
                    {
                        l = new Line();
                        l.Stroke = System.Windows.Media.Brushes.White;
                        l.StrokeThickness = 4;
                        l.Y2 = (aRed - height) * cm.Scale;
                        Canvas.SetLeft(l, cm.MapX(0));
                        Canvas.SetBottom(l, cm.MapY(height));
                        Panel.SetZIndex(l, 4);

                        memberCanvas.Children.Add(l);
                    }

                    // Likewise for a hole ending exactly at the right edge. The test is exact
                    // floating-point equality in feet.
                    if ((c.Member.Holes[i].XLoc / 12) + (c.Member.Holes[i].Width / 12) == PanelWidth)
                    {
                        l = new Line();
                        l.Stroke = System.Windows.Media.Brushes.White;
                        l.StrokeThickness = 4;
                        l.Y2 = (aRed - height) * cm.Scale;
                        Canvas.SetLeft(l, cm.MapX(PanelWidth));
                        Canvas.SetBottom(l, cm.MapY(height));
                        Panel.SetZIndex(l, 4);

                        memberCanvas.Children.Add(l);
                    }






                    // This count sizes the edge array in the width dimension section.
                    hole++;
                }




            }

        
         

            int ii = 0;

            // draw voids
            for (int i = 0; i < c.Member.VoidLocations.Count; i++)
            {
                // A void group is drawn only with a designation, a nonzero height and width, and
                // at least one void.
                if (c.Member.VoidLocations[i].Designation != null && c.Member.VoidLocations[i].Designation.Height != 0 && c.Member.VoidLocations[i].Designation.Width != 0 && c.Member.VoidLocations[i].NoOfVoids > 0)
                {
                    // Spacing in inches between the left edges of neighbouring voids, so the group
                    // fills the space between the two setbacks. Example: a 96 in panel, 12 in
                    // setbacks, 8 in voids and 4 voids give (96 - 12 - 12 - 8) / 3 = 21.33 in,
                    // placing the last void's right edge at 84 in.
                    double spacing = ((PanelWidth * 12) - c.Member.VoidLocations[i].LocFromEnd - c.Member.VoidLocations[i].LocFromStart - c.Member.VoidLocations[i].Designation.Width) / (c.Member.VoidLocations[i].NoOfVoids - 1);

                    double voidOffset = 0;
                    // With one void the divisor is zero and the spacing can come out infinite. The
                    // spacing then becomes 0, and `voidOffset` (in feet) centres the single void
                    // between the setbacks. Example: 8 ft, 12 in setbacks and an 8 in void give (8
                    // - 1 - 1 - 0.667) / 2 = 2.667 ft, centring the void at 4 ft.
                    if (double.IsInfinity(spacing))
                    {
                        voidOffset = ((c.Member.PanelWidth - c.Member.VoidLocations[i].LocFromStart / 12 - c.Member.VoidLocations[i].LocFromEnd / 12 - c.Member.VoidLocations[i].Designation.Width / 12) / 2); spacing = 0;
                    }

                    // Elliptical voids: depth is taken down from the top face, and the shape's
                    // bottom is placed one ellipse height below that point.
                    if (c.Member.VoidLocations[i].Designation.Shape == VoidShapes.Ellipse)
                    {
                        for (int j = 0; j < c.Member.VoidLocations[i].NoOfVoids; j++)
                        {
                            Ellipse e = new Ellipse();

                            e.Stroke = Brushes.Blue;
                            e.StrokeThickness = 1;

                            e.Width = c.Member.VoidLocations[i].Designation.Width / 12 * cm.Scale;
                            e.Height = c.Member.VoidLocations[i].Designation.Height / 12 * cm.Scale;

                            // The left edge combines the start setback, j spacings and the
                            // centring offset, all converted to feet.
                            Canvas.SetLeft(e, cm.MapX(c.Member.VoidLocations[i].LocFromStart / 12 + j * spacing / 12 + voidOffset));
                            Canvas.SetBottom(e, cm.MapY(height + (c.Member.PanelThickness) / 12 - c.Member.VoidLocations[i].Depth / 12) - e.Height);


                            memberCanvas.Children.Add(e);


                            ii++;

                        }
                    }
                    else if (c.Member.VoidLocations[i].Designation.Shape == VoidShapes.Rectangle)
                    {
                        // Rectangular voids use the same depth rule as the mesh: up from the
                        // bottom face when the exterior is in the form, down from the top face
                        // otherwise.
                        for (int j = 0; j < c.Member.VoidLocations[i].NoOfVoids; j++)
                        {
                            Rectangle e = new Rectangle();
                            e.Stroke = Brushes.Blue;
                            e.StrokeThickness = 1;

                            e.Width = c.Member.VoidLocations[i].Designation.Width / 12 * cm.Scale;
                            e.Height = c.Member.VoidLocations[i].Designation.Height / 12 * cm.Scale;


                            Canvas.SetLeft(e, cm.MapX(c.Member.VoidLocations[i].LocFromStart / (double)12 + j * spacing / (double)12 + voidOffset));


                            if (c.Member.TopInForm == SideLocation.Exterior)
                            {
                                // Exterior in form: the rectangle's bottom sits at the void depth
                                // above the panel base.
                                Canvas.SetBottom(e, cm.MapY(height + c.Member.VoidLocations[i].Depth / (double)12));
                            }
                            else
                            {
                                // Otherwise the rectangle hangs from the depth point measured down
                                // from the top face, so its own height is subtracted.
                                Canvas.SetBottom(e, cm.MapY(height + (c.Member.PanelThickness) / (double)12 - c.Member.VoidLocations[i].Depth / (double)12) - e.Height);
                            }

                            memberCanvas.Children.Add(e);

                            ii++;

                        }
                    }
                    else if (c.Member.VoidLocations[i].Designation.Shape == VoidShapes.Triangle)
                    {
                        for (int j = 0; j < c.Member.VoidLocations[i].NoOfVoids; j++)
                        {
                            // Triangular voids are right triangles built from mapped canvas
                            // points, not positioned with Canvas.SetLeft or SetBottom.
                            Polygon v = new Polygon();
                            v.Stroke = Brushes.Blue;
                            v.StrokeThickness = 1;


                            PointCollection points = new PointCollection();
                            System.Windows.Point p1 = new System.Windows.Point();
                            System.Windows.Point p2 = new System.Windows.Point();
                            System.Windows.Point p3 = new System.Windows.Point();


                            // `p1` is the right-angle corner at the void's left edge. `p2` lies
                            // along the width and `p3` along the height.
                            p1.X = cm.MapX(c.Member.VoidLocations[i].LocFromStart / 12 + j * spacing / 12);


                            // The vertical position of `p1` depends on which face is in the form,
                            // mirroring the depth rule used for the other shapes.
                            if (c.Member.TopInForm == SideLocation.Exterior)
                            {
                                p1.Y = cm.MapY((aRed - height) - c.Member.VoidLocations[i].Depth / 12);
                            }
                            else
                            {
                                p1.Y = cm.MapY((aRed - height) - (c.Member.PanelThickness) / 12 + c.Member.VoidLocations[i].Depth / 12);
                            }




                            // The horizontal leg is the void width, converted straight to canvas
                            // units.
                            p2.X = p1.X + c.Member.VoidLocations[i].Designation.Width / 12 * cm.Scale;


                            p2.Y = p1.Y;
                            p3.X = p1.X;

                            // The vertical leg runs in opposite canvas-Y directions for the two
                            // form orientations.
                            if (c.Member.TopInForm == SideLocation.Exterior)
                            {
                                p3.Y = p1.Y - c.Member.VoidLocations[i].Designation.Height / 12 * cm.Scale;
                            }
                            else
                            {
                                p3.Y = p1.Y + c.Member.VoidLocations[i].Designation.Height / 12 * cm.Scale;
                            }

                            points.Add(p1);
                            points.Add(p2);
                            points.Add(p3);

                            v.Points = points;



                            memberCanvas.Children.Add(v);

                            ii++;

                        }
                    }

                }

            }



            // `dp` holds the dimension points in canvas coordinates. `annotation` holds one label
            // per gap between consecutive points, so it always has one entry fewer than `dp`.
            List<Point2D> dp = new List<Point2D>();
            List<String> annotation = new List<string>();


            // Text widths of the labels, kept index-aligned with `annotation`.
            List<double> dimLengthsAnnot = new List<double>();







            // Panel Segments/Boundaries
            dp.Add(new Point2D(cm.MapX(PanelWidth) + 3, cm.MapY(0)));
            // All points sit 3 units right of the panel's right edge and start at depth 0. With
            // the exterior face in the form, the wythes stack from 0 and the legs sit above the
            // panel thickness.
            if (c.Member.TopInForm == SideLocation.Exterior)
            {
                // A multi-wythe panel with insulation gets three layer gaps: exterior wythe,
                // insulation, then interior wythe.
                if (c.Member.NoOfWythes > 1 && c.Member.InsulationThickness > 0)
                {
                    dp.Add(new Point2D(cm.MapX(PanelWidth) + 3, cm.MapY((c.Member.ExteriorWytheThickness) / 12)));
                    dp.Add(new Point2D(cm.MapX(PanelWidth) + 3, cm.MapY((c.Member.ExteriorWytheThickness) / 12 + (c.Member.InsulationThickness) / 12)));
                    dp.Add(new Point2D(cm.MapX(PanelWidth) + 3, cm.MapY((c.Member.ExteriorWytheThickness) / 12 + (c.Member.InsulationThickness) / 12 + (c.Member.InteriorWytheThickness) / 12)));

                    // Labels are the layer thicknesses in feet, formatted as US customary lengths.
                    annotation.Add(EyeshotUltilies.FeetToString((c.Member.ExteriorWytheThickness) / 12, Units.USCustomary, true));
                    annotation.Add(EyeshotUltilies.FeetToString((c.Member.InsulationThickness) / 12, Units.USCustomary, true));
                    annotation.Add(EyeshotUltilies.FeetToString((c.Member.InteriorWytheThickness) / 12, Units.USCustomary, true));



                }
                else
                {
                    // Otherwise one gap spans the whole thickness.
                    dp.Add(new Point2D(cm.MapX(PanelWidth) + 3, cm.MapY((c.Member.Thickness) / 12)));
                    annotation.Add(EyeshotUltilies.FeetToString((c.Member.Thickness) / 12, Units.USCustomary, true));
                }
                // Leg dimensions cover only legs with positive depth and both widths positive,
                // counted first so the array can be sized.
                if (c.Member.NoOfLegs > 0)
                {
                    int noOfLegs = 0;

                    foreach (MemberLegs leg1 in c.Member.Legs)
                    {
                        if (leg1.Depth > 0 && leg1.ExteriorWidth > 0 && leg1.InteriorWidth > 0)
                        {
                            noOfLegs++;
                        }
                    }

                    if (noOfLegs > 0)
                    {
                        double[] locationDim = new double[noOfLegs];

                        int ind = 0;

                        foreach (MemberLegs leg1 in c.Member.Legs)
                        {
                            if (leg1.Depth > 0 && leg1.ExteriorWidth > 0 && leg1.InteriorWidth > 0)
                            {
                                locationDim[ind] = leg1.Depth;
                                ind++;
                            }

                        }
                        // Depths are sorted, and one of each adjacent equal pair is removed by
                        // shifting later entries left and shrinking the count. Example: depths 4,
                        // 4, 6 become 4, 6 with a count of 2.
                        Array.Sort(locationDim);

                        for (int i = 0; i < noOfLegs - 1; i++)
                        {
                            if (locationDim[i] == locationDim[i + 1])
                            {
                                for (int j = i + 1; j < noOfLegs - 1; j++)
                                {
                                    locationDim[j] = locationDim[j + 1];
                                }
                                noOfLegs--;
                            }
                        }



                        // `pc` turns the sorted depths into successive increments. For 4 and 6 in
                        // that is 4 and 2.
                        double[] pc = new double[noOfLegs];
                        pc[0] = locationDim[0];
                        for (int i = 1; i < noOfLegs; i++)
                        {
                            pc[i] = locationDim[i] - locationDim[i - 1];
                        }


                        double added = 0;



                        for (int i = 0; i < noOfLegs; i++)
                        {
                            added += pc[ i];

                            // Increments add up from the panel thickness, so the points fall at
                            // thickness + 4 in and thickness + 6 in, each labelled with its own
                            // increment.
                            dp.Add(new Point2D(cm.MapX(PanelWidth) + 3, cm.MapY(c.Member.PanelThickness / (double)12 + (added / (double)12))));
                            annotation.Add(EyeshotUltilies.FeetToString((pc[i]) / (double)12, Units.USCustomary, true));

                        }
                    }
                }
            }
            else
            {
                // With the interior face in the form, the legs take the lower part of the chain
                // from 0, and the wythes stack above the deepest leg.
                double legOnTopLength = 0;
                if (c.Member.NoOfLegs > 0)
                {

                    int noOflegs3 = 0;

                    foreach (MemberLegs leg2 in c.Member.Legs)
                    {
                        if (leg2.Depth > 0 && leg2.ExteriorWidth > 0 && leg2.InteriorWidth > 0)
                        {
                            noOflegs3++;
                        }
                    }

                    if (noOflegs3 > 0)
                    {
                        double[] locationDim = new double[noOflegs3];

                        int ind = 0;

                        foreach (MemberLegs leg2 in c.Member.Legs)
                        {
                            if (leg2.Depth > 0 && leg2.ExteriorWidth > 0 && leg2.InteriorWidth > 0)
                            {
                                locationDim[ind] = leg2.Depth;
                                ind++;
                            }
                        }
                        // Same sort and duplicate removal as in the exterior branch.
                        Array.Sort(locationDim);
                        for (int i = 0; i < noOflegs3 - 1; i++)
                        {
                            if (locationDim[i] == locationDim[i + 1])
                            {
                                for (int j = i + 1; j < noOflegs3 - 1; j++)
                                {
                                    locationDim[j] = locationDim[j + 1];
                                }
                                noOflegs3--;
                            }
                        }



                        // Increments run in reverse: the gaps between the larger depths come
                        // first, and the smallest depth comes last. Example: depths 4 and 6 give
                        // pc = 2, 4, and the running total reaches 2 then 6 in.
                        double[] pc = new double[noOflegs3];
                        for (int i = 0; i < noOflegs3 - 1; i++)
                        {
                            pc[i] = locationDim[noOflegs3 - i - 1] - locationDim[noOflegs3 - i - 2];
                        }
                        pc[noOflegs3 - 1] = locationDim[0];




                        for (int i = 0; i < noOflegs3; i++)
                        {
                            legOnTopLength += pc[i];
                            // `legOnTopLength` ends as the deepest leg and becomes the base for
                            // the wythe dimensions below.
                            dp.Add(new Point2D(cm.MapX(PanelWidth) + 3, cm.MapY((legOnTopLength ) / (double)12)));
                            annotation.Add(EyeshotUltilies.FeetToString((pc[i]) / (double)12, Units.USCustomary, true));
                        }
                    }
                }


                // Layers stack upward from the deepest leg: interior wythe, insulation, exterior
                // wythe.
                if (c.Member.NoOfWythes > 1 && c.Member.InsulationThickness > 0)
                {
                    dp.Add(new Point2D(cm.MapX(PanelWidth) + 3, cm.MapY((legOnTopLength) / (double)12 + c.Member.InteriorWytheThickness / (double)12)));

                    annotation.Add(EyeshotUltilies.FeetToString((c.Member.InteriorWytheThickness) / 12, Units.USCustomary, true));

                    dp.Add(new Point2D(cm.MapX(PanelWidth) + 3, cm.MapY((legOnTopLength) / (double)12 + (c.Member.InteriorWytheThickness) / 12 + (c.Member.InsulationThickness) / 12)));

                    annotation.Add(EyeshotUltilies.FeetToString((c.Member.InsulationThickness) / 12, Units.USCustomary, true));


                    dp.Add(new Point2D(cm.MapX(PanelWidth) + 3, cm.MapY((legOnTopLength) / (double)12 + (c.Member.ExteriorWytheThickness) / 12 + (c.Member.InsulationThickness) / 12 + (c.Member.InteriorWytheThickness) / 12)));

                    annotation.Add(EyeshotUltilies.FeetToString((c.Member.ExteriorWytheThickness) / 12, Units.USCustomary, true));






                }
                else
                {
                    // Without insulated wythes, one gap spans the whole thickness above the legs.
                    dp.Add(new Point2D(cm.MapX(PanelWidth) + 3, cm.MapY((legOnTopLength) / (double)12 + (c.Member.Thickness) / 12)));
                    annotation.Add(EyeshotUltilies.FeetToString((c.Member.Thickness) / 12, Units.USCustomary, true));
                }



            }



            // The reference line for the vertical chain sits `scaleFactor` units right of the
            // panel edge and runs the full section depth.
            LineSegment2D shift = new LineSegment2D(new Point2D(cm.MapX(PanelWidth) + scaleFactor, cm.MapY(0)), new Point2D(cm.MapX(PanelWidth) + scaleFactor, cm.MapY(aRed)));

            dimLengthsAnnot = new List<double>();
            // Measured with the same font used to draw the labels, so the label widths match the
            // rendered text.
            for (int j = 0; j < annotation.Count(); j++)
            {
                dimLengthsAnnot.Add(Dimension.MeasureString(annotation[j], fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
            }

            // The three lists go in by reference so they stay index-aligned. The tiny tolerance is
            // passed as the last argument.
            FilterDimensions(ref dp, ref dimLengthsAnnot, ref annotation, .00000001);

            List<LineSegment2D> cd = null;
            List<LeaderedDim> cdl = null;

            // Builds the dimension line segments and leadered dimensions from the points, the
            // reference line and the label widths.
            Dimension.CreateDimensions(out cd, out cdl, dp, shift, dimLengthsAnnot, -1, scaleFactor * 1 / 3, scaleFactor * 2 / 3, scaleFactor, 4);

            // The label angle of -90 draws the vertical chain's text rotated.
            Dimension.DrawDimensionOnCanvas(ref memberCanvas, cd, cdl, dimLengthsAnnot, Brushes.Black, .5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, -90, annotation);










            // With no hole at this height, a single dimension spans the full width, 3 units above
            // the top of the section.
            if (hole == 0)
            {
                dp = new List<Point2D>();
                dp.Add(new Point2D(cm.MapX(0), cm.MapY(aRed) + 3));
                dp.Add(new Point2D(cm.MapX(PanelWidth), cm.MapY(aRed) + 3));

                shift = new LineSegment2D( new Point2D(cm.MapX(0), cm.MapY(aRed) + scaleFactor), new Point2D(cm.MapX(PanelWidth), cm.MapY(aRed) + scaleFactor ));

                annotation = new List<string>();
                annotation.Add(EyeshotUltilies.FeetToString(PanelWidth, Units.USCustomary, true));

                dimLengthsAnnot = new List<double>();
                for (int j = 0; j < annotation.Count(); j++)
                {
                    dimLengthsAnnot.Add(Dimension.MeasureString(annotation[j], fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                }

                FilterDimensions(ref dp, ref dimLengthsAnnot, ref annotation, .00000001);

                Dimension.CreateDimensions(out cd, out cdl, dp, shift, dimLengthsAnnot, -1, scaleFactor * 1 / 3, scaleFactor * 2 / 3, scaleFactor, 4);

                Dimension.DrawDimensionOnCanvas(ref memberCanvas, cd, cdl, dimLengthsAnnot, Brushes.Black, .5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0, annotation);

            }
            else
            {

                // Two entries per hole crossing the cut: its left and right edges in feet.
                double[] distToDims = new double[hole * 2];

                // The count is rebuilt with the same test as the drawing loop, so it ends at
                // exactly twice the holes found there, filling the array.
                hole = 0;
                for (int i = 0; i < c.Member.Holes.Count(); i++)
                {
                    if (c.Member.Holes[i].Width > 0 && c.Member.Holes[i].Height > 0 && location >= c.Member.Holes[i].YLoc && location <= c.Member.Holes[i].YLoc + c.Member.Holes[i].Height)
                    {

                        distToDims[hole] = c.Member.Holes[i].XLoc / 12;
                        hole++;
                        distToDims[hole] = (c.Member.Holes[i].XLoc + c.Member.Holes[i].Width) / 12;
                        hole++;

                    }

                }
                // Sorted so the edges run left to right before the panel width is appended.
                Array.Sort(distToDims);

                // Grows the array by one slot for the panel's right edge, so the chain ends at the
                // full width.
                Array.Resize<double>(ref distToDims, hole + 1);
                distToDims[hole] = PanelWidth;
                hole++;

                // Adjacent equal edges are merged. Examples are a hole ending where the next
                // begins, or a hole ending at the right edge, which would repeat the appended
                // width.
                for (int i = 0; i < hole - 1; i++)
                {
                    if (distToDims[i] == distToDims[i + 1])
                    {
                        for (int j = i + 1; j < hole - 1; j++)
                        {
                            distToDims[j] = distToDims[j + 1];
                        }
                        hole--;
                    }
                }



                // A hole starting at the left edge would give a zero-length first gap, because the
                // chain already begins at 0, so that edge is dropped.
                if (distToDims[0] == 0)
                {
                    for (int i = 0; i < hole - 1; i++)
                    {
                        distToDims[i] = distToDims[i + 1];

                    }
                    hole--;
                }




                // Gap lengths between successive edges, starting from 0. Example: a 10 ft panel
                // with a hole at 24 in, 36 in wide, gives edges 2, 5, 10 and gaps 2, 3, 5 ft.
                double[] dist1 = new double[hole];
                dist1[0] = distToDims[0];
                for (int i = 1; i < hole; i++)
                {
                    dist1[i] = distToDims[i] - distToDims[i - 1];
                }



                // The first point is the left panel edge, followed by each remaining edge, giving
                // one point more than `dist1`.
                dp = new List<Point2D>();
                dp.Add(new Point2D(cm.MapX(0), cm.MapY(aRed) + 3));
                for (int i = 0; i < hole; i++)
                {
                    dp.Add(new Point2D(cm.MapX(distToDims[i]), cm.MapY(aRed) + 3));
                }


                shift = new LineSegment2D(new Point2D(cm.MapX(0), cm.MapY(aRed) + scaleFactor), new Point2D(cm.MapX(PanelWidth), cm.MapY(aRed) + scaleFactor));
                annotation = new List<string>();
                for (int i = 0; i < hole; i++)
                {
                    annotation.Add(EyeshotUltilies.FeetToString(dist1[i], Units.USCustomary, true));
                }

                dimLengthsAnnot = new List<double>();
                for (int j = 0; j < annotation.Count(); j++)
                {
                    dimLengthsAnnot.Add(Dimension.MeasureString(annotation[j], fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                }

                FilterDimensions(ref dp, ref dimLengthsAnnot, ref annotation, .00000001);

                // Same call as in the no-hole case, but with the three offset values passed
                // negated.
                Dimension.CreateDimensions(out cd, out cdl, dp, shift, dimLengthsAnnot, -1, -scaleFactor * 1 / 3, -scaleFactor * 2 / 3, -scaleFactor, 4);

                Dimension.DrawDimensionOnCanvas(ref memberCanvas, cd, cdl, dimLengthsAnnot, Brushes.Black, .5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0, annotation);
            }

     

        }

        #endregion
    }
}
