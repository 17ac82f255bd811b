/*
 * Draws a cross-section of a compression wall panel onto a WPF Canvas. It shows the panel outline
 * through DrawWallBottom, mesh lines with wire marks and leader notes, mild bar and strand
 * circles, holes open at the requested height, voids, and stacked dimension rows. The single
 * static method first finds the section extents in feet (panel thickness plus the deepest interior
 * and exterior legs) and margins sized from the bar layers and strand groups. It then builds a
 * CanvasMapper that every later shape is placed through. MapY values are bottom-based for
 * Canvas.SetBottom and are flipped against the canvas Height wherever points feed the dimension
 * routines. Dimension rows stack by moving minHeightOfDim down and minXdim left after each row, so
 * the order of the row loops decides the layout.
 */
using System.Collections.Generic;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using Renledex.Core.Geometry;
using Renledex.Core.Members;
using System.Windows.Shapes;
using System.Windows.Media;
using System;
using System.Linq;
using Renledex.Core.Reinforcement;
using Line = System.Windows.Shapes.Line;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        
        /// <summary>
        /// Draws the section at location, which is in inches along the member because it is
        /// compared with BottomEndBlock and Height * 12. summarySheet turns coloured strokes black
        /// and is passed inverted to DrawWallBottom. bDrawHoles enables the hole cut-outs and the
        /// hole-split width row. typicalSection skips the end-block test. Points are flipped with
        /// memberCanvas.Height, so that property needs a numeric value.
        /// </summary>
        public static void DrawReinforcementSection(ref System.Windows.Controls.Canvas memberCanvas, Core.Project.CompressionProject c, bool summarySheet, double location, bool bDrawHoles = false, bool typicalSection = false)
        {
            // A null project draws nothing and leaves the canvas as it was.
            if (c == null) return;
            // Check to see if there are any holes within the drawing.  If so, let's draw them.

            //Figure out what our clips are from the top and bottom of the wall.
            double ymax = c.Member.PanelThickness / 12;
            double ymin = 0.0;
            double mshDepth = 0;
            // Section height in feet is panel thickness plus the deepest valid interior leg (ymin,
            // also the lift of the panel body above the drawing bottom) plus the deepest valid
            // exterior leg. Example: thickness 8 in, interior legs 12 and 6 in, exterior leg 6 in
            // gives ymin 1.0, mshDepth 0.5 and ymax 0.667 + 1.5 = 2.167 ft.
            for (int legCount = 0; legCount < c.Member.Legs.Count(); ++legCount)
            {
                if (c.Member.Legs[legCount].Valid())
                {
                    if (c.Member.Legs[legCount].Side == SideLocation.Interior)
                    {
                        if (c.Member.Legs[legCount].Depth / 12 > ymin) ymin = c.Member.Legs[legCount].Depth / 12;
                    }
                    if (c.Member.Legs[legCount].Side == SideLocation.Exterior)
                    {
                        if (c.Member.Legs[legCount].Depth / 12 > mshDepth) mshDepth = c.Member.Legs[legCount].Depth / 12;
                    }
                }
            }
            ymax += ymin + mshDepth;
            // PanelWidth is used in feet as it stands, while depths, insets and locations are
            // divided by 12 throughout.
            double xMax = c.Member.PanelWidth;
            double xMin = 0.0;
            double wallWidth = xMax - xMin;
            // Pixel gap from the member to the first dimension line; it also spaces the mesh
            // leader levels and sets the three dimension offsets of 5, 10 and 15 px.
            double memberDimensionDistanceToMember = 15;

            // World rectangle handed to the mapper, in feet, with width across the panel and
            // height through the section.
            Rect memberReinforcement = new Rect();
            memberReinforcement.Height = ymax;
            memberReinforcement.Width = wallWidth;

            // Each bar layer and each strand group adds 32 px to the left and bottom margins for
            // its depth and width rows. The bottom count starts at 1, which leaves room for the
            // overall width row.
            int mildDimensionLevels = 1;
            int totalDimensionLevels = 0;

            // Mild grid bars come back as a list of layers. Each non-empty layer gets a centreline
            // label named after its first bar's size, and custom bars show their area with an inch
            // mark. A size matching no case leaves only the centreline symbol. barTextGrid
            // therefore holds one entry per non-empty layer, which is what the row loop later
            // reads with numRow - 1.
            List<List<BarDimensionObject>> textLogMesh = SplitToLayers(GetBarDimensions(c.Member.MildGridReinforcement));
            List<string> barTextGrid = new List<string>();
            foreach (List<BarDimensionObject> layer in textLogMesh)
            {
                if (layer.Count > 0)
                {
                    BarDimensionObject firstBar = layer[0];
                    string size = "℄ ";
                    switch (firstBar.size)
                    {
                        case MildSizes.US_Rebar_3:
                            size += "#3 bars";
                            break;
                        case MildSizes.US_Rebar_4:
                            size += "#4 bars";
                            break;
                        case MildSizes.US_Rebar_5:
                            size += "#5 bars";
                            break;
                        case MildSizes.US_Rebar_6:
                            size += "#6 bars";
                            break;
                        case MildSizes.US_Rebar_7:
                            size += "#7 bars";
                            break;
                        case MildSizes.US_Rebar_8:
                            size += "#8 bars";
                            break;
                        case MildSizes.US_Rebar_9:
                            size += "#9 bars";
                            break;
                        case MildSizes.US_Rebar_10:
                            size += "#10 bars";
                            break;
                        case MildSizes.US_Rebar_11:
                            size += "#11 bars";
                            break;
                        case MildSizes.Custom:
                            size += firstBar.area.ToString() + "\"";
                            break;
                    }
                    barTextGrid.Add(size);
                }
            }
            // This counts every layer, empty ones included, although empty layers get neither a
            // label nor a dimension row.
            mildDimensionLevels += textLogMesh.Count;
            totalDimensionLevels += textLogMesh.Count;
            // Strand grids are cloned into a working list that the grouping loop shrinks, so
            // removals never touch the member's own list.
            List<StrandReinforcement> continuousStrandReinf = new List<StrandReinforcement>();
            foreach (StrandReinforcement strandReinf in c.Member.StrandGridReinforcement)
                continuousStrandReinf.Add(strandReinf.Clone());
            List<string> textStrandGrid = new List<string>();
            Dictionary<int, List<StrandReinforcement>> logNotedStrand = new Dictionary<int, List<StrandReinforcement>>();
            int noteIndex = 0;
            // Groups strands with exactly equal Area and PullPercent, using plain double equality.
            // Each match is removed from the working list, and j is stepped back so the element
            // that slides into its slot is also tested. Example: areas 0.153, 0.217, 0.153 at the
            // same pull give groups {first, third} and {second}. The list shrinks to two entries
            // and noteIndex ends at 2.
            for (int i = 0; i < continuousStrandReinf.Count(); i++)
            {
                List<StrandReinforcement> tempList = new List<StrandReinforcement>();
                tempList.Add(continuousStrandReinf[i]);
                if (i < continuousStrandReinf.Count() - 1)
                {
                    for (int j = i + 1; j < continuousStrandReinf.Count(); j++)
                    {
                        if (continuousStrandReinf[i].Area == continuousStrandReinf[j].Area && continuousStrandReinf[i].PullPercent == continuousStrandReinf[j].PullPercent)
                        {
                            tempList.Add(continuousStrandReinf[j]);
                            continuousStrandReinf.Remove(continuousStrandReinf[j]);
                            j--;
                        }
                    }
                }
                // Keys run 0, 1, 2 in the order groups are found, the same order in which their
                // labels are added to textStrandGrid. The group's first strand supplies the
                // diameter and material shown in the label.
                logNotedStrand.Add(noteIndex, tempList);
                string strandSize = "℄ ";
                strandSize += string.Format("{0:0.000}\"", continuousStrandReinf[i].Diameter);
                // The cast needs PrestressMaterial to be a Core.Material.Steel, and any other type
                // throws InvalidCastException. Ultimate is divided by 1000, so 270000 prints as
                // 270KSI.
                strandSize += "Ø " + ((Core.Material.Steel)continuousStrandReinf[i].PrestressMaterial).Ultimate / 1000 + "KSI";
                strandSize += " @ ";
                // Force per strand is area × ultimate / 1000 × PullPercent. Example: 0.153 × 270 ×
                // 0.75 = 30.98, printed as 31.0K/strand.
                double pull = continuousStrandReinf[i].Area * ((Core.Material.Steel)continuousStrandReinf[i].PrestressMaterial).Ultimate / 1000 * continuousStrandReinf[i].PullPercent;
                strandSize += pull.ToString("0.0") + "K/strand";
                textStrandGrid.Add(strandSize);
                noteIndex++;
            }

            // Strand groups add levels to both margins, like bar layers do.
            mildDimensionLevels += noteIndex;
            totalDimensionLevels += noteIndex;

            // All labels here share one Segoe UI face at size 11. The widest strand or bar label
            // sets the right margin, never less than 30 px, plus one font size.
            FontFamily fontFamy = new FontFamily("Segoe UI");
            System.Windows.FontStyle fontStyle = System.Windows.FontStyles.Normal;
            System.Windows.FontWeight fontWeight = System.Windows.FontWeights.Normal;
            System.Windows.FontStretch fontStretch = System.Windows.FontStretches.Normal;
            double fontSize = 11;
            List<string> allText = new List<string>();
            allText.AddRange(textStrandGrid);
            allText.AddRange(barTextGrid);
            double maxWidthText = 0.0;
            foreach (string textStr in allText)
            {
                System.Windows.Size textSize = Renledex.Graphics.Dimension.Dimension.MeasureString(textStr, fontSize, fontFamy, fontStyle, fontWeight, fontStretch);
                maxWidthText = maxWidthText.Max(textSize.Width);
            }
            //Now we need to figure out the tables underneath.
            int numStirrupLevels = 0;
            // Meshes with both spacings set are split by depth. Those shallower than half the
            // panel thickness count toward numMeshLevels, the rest toward numStirrupLevels. The
            // larger count sets the top margin at 1.5 × 15 = 22.5 px per level, which is the space
            // the stacked mesh notes climb into.
            int numMeshLevels = 0;
            for (int meshIndx = 0; meshIndx < c.Member.MeshGridReinforcement.Count; ++meshIndx)
            {
                if (c.Member.MeshGridReinforcement[meshIndx].CrossWireSpacing > 0 && c.Member.MeshGridReinforcement[meshIndx].LineWireSpacing > 0)
                {
                    if (c.Member.MeshGridReinforcement[meshIndx].Depth < c.Member.PanelThickness / 2)
                        numMeshLevels++;
                    else
                        numStirrupLevels++;
                }
            }

            int totalLevels = numStirrupLevels;
            if (numMeshLevels > totalLevels) totalLevels = numMeshLevels;

            // Thickness takes left, top, right, bottom. Example: two bar layers and one strand
            // group give a left margin of 3 × 32 = 96 px and a bottom margin of 4 × 32 = 128 px.
            System.Windows.Thickness marginBounds = new System.Windows.Thickness(totalDimensionLevels * 32, totalLevels * 1.5 * memberDimensionDistanceToMember, (maxWidthText).Max(2 * memberDimensionDistanceToMember) + fontSize, mildDimensionLevels * 32);

            // A negative scale from the mapper ends the method before any shape has been added to
            // the canvas.
            Core.CanvasMapper mapping = new Core.CanvasMapper(memberReinforcement, marginBounds, memberCanvas);
            if (mapping.Scale < 0)
                return;
            double xWidth = wallWidth;

            // Bottom of the panel body in feet, sitting above the interior legs. Bar, strand and
            // void heights are measured from here.
            double controlLoc1 = ymin;
            bool bDrawTOW = false;

            // Outside a typical section, the top-of-wall flag is raised when location falls inside
            // an end block. Example: Height 20 ft, BottomEndBlock 12, TopEndBlock 18. Locations
            // below 12 in or above 240 - 18 = 222 in set it, and 100 in does not.
            if (!typicalSection)
            {
                if (location < c.Member.BottomEndBlock || location > c.Member.Height * 12 - c.Member.TopEndBlock)// we have a bottom end block.
                    bDrawTOW = true;
            }

            // Reinforcement below uses Z-index 2 and hole cut-outs Z-index 3, so an opening covers
            // any bars and mesh drawn inside it.
            DrawWallBottom(ref memberCanvas, c, !summarySheet, bDrawTOW, mapping);
            // Two separate counters stagger the mesh notes, one for shallow meshes and one for
            // deep ones. Each level moves a note 15 px further out and 10 px sideways.
            int numStirrupDepthDimensionsLevel = 1;//for stirrups
            int numMeshDepthDimensionsLevel = 1;//for meshs
            // A mesh with a zero spacing is skipped entirely, with no line, marks or note.
            foreach (MeshSheetReinforcement mesh in c.Member.MeshGridReinforcement)
            {
                if (mesh.CrossWireSpacing > 0 && mesh.LineWireSpacing > 0)
                {
                    Line mshLine = new Line();
                    mshLine.Stroke = System.Windows.Media.Brushes.Blue;
                    
                    if (summarySheet)
                        mshLine.Stroke = System.Windows.Media.Brushes.Black;

                    mshLine.StrokeThickness = 1;
                    // Mesh run in feet between its left and right insets. Depth is measured down
                    // from the top of the section, and the half-pixel drop centres the 1 px stroke
                    // on it.
                    double mshLength = c.Member.PanelWidth - mesh.LocFromLeft / 12 - mesh.LocFromRight / 12;
                    mshLine.X2 = mshLength * mapping.Scale;
                    System.Windows.Controls.Canvas.SetLeft(mshLine, mapping.MapX(mesh.LocFromLeft / 12));
                    System.Windows.Controls.Canvas.SetBottom(mshLine, mapping.MapY(ymax - mesh.Depth / 12) - 0.5);
                    System.Windows.Controls.Panel.SetZIndex(mshLine, 2);
                    memberCanvas.Children.Add(mshLine);
                    // tfLength is the run in inches, and the space left over after numTFs - 1
                    // spacings is split equally at both ends. Example: a 100 in run at 12 in
                    // spacing gives numTFs 8 and extraSpc 100 - 84 = 16, so there are eight marks
                    // at 8, 20, ..., 92 in. A run shorter than one spacing starts past its end and
                    // draws no marks.
                    double tfLength = mshLength * 12;
                    double numTFs = tfLength / mesh.LineWireSpacing;
                    numTFs = Math.Floor(numTFs);
                    double extraSpc = tfLength - (numTFs - 1) * mesh.LineWireSpacing;

                    for (double count = mesh.LocFromLeft + extraSpc / 2; count <= mesh.LocFromLeft + tfLength; count += mesh.LineWireSpacing)
                    {
                        // Each mark is an X TextBlock placed inside a Border sized from
                        // FormattedText. Subtracting half the border's width and height centres
                        // the letter on the wire point.
                        System.Windows.Controls.TextBlock mshTxtBlk = new System.Windows.Controls.TextBlock();
                        mshTxtBlk.Background = Brushes.White;
                        mshTxtBlk.Text = "X";
                        FormattedText mshFT = new FormattedText(mshTxtBlk.Text, System.Globalization.CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, new Typeface(fontFamy, fontStyle, fontWeight, fontStretch), fontSize, Brushes.Blue);
                        System.Windows.Size mshTxtSz = new System.Windows.Size(mshFT.Width, mshFT.Height);
                        System.Windows.Controls.Border mshBd = new System.Windows.Controls.Border();
                        mshBd.Width = mshTxtSz.Width;
                        mshBd.Height = mshTxtSz.Height;
                        mshBd.Background = Brushes.Transparent;
                        mshTxtBlk.Width = mshTxtSz.Width;
                        mshTxtBlk.Height = mshTxtSz.Height;
                        mshTxtBlk.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        mshTxtBlk.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        mshTxtBlk.FontSize = fontSize;
                        mshTxtBlk.Foreground = System.Windows.Media.Brushes.Blue;
                        mshTxtBlk.Background = Brushes.Transparent;
                        if (summarySheet)
                            mshTxtBlk.Foreground = System.Windows.Media.Brushes.Black;

                        System.Windows.Controls.Canvas.SetBottom(mshBd, mapping.MapY(ymax - mesh.Depth / 12) - mshBd.Height / 2);
                        System.Windows.Controls.Canvas.SetLeft(mshBd, mapping.MapX(count / 12) - mshBd.Width / 2);
                        System.Windows.Controls.Panel.SetZIndex(mshBd, 2);
                        mshBd.Child = mshTxtBlk;
                        memberCanvas.Children.Add(mshBd);
                    }

                    Renledex.Graphics.Dimension.LeaderHeader mshTxt = new Renledex.Graphics.Dimension.LeaderHeader();

                    // Meshes shallower than half the thickness put the arrow a quarter of the run
                    // in from the left and the note out to the left with right-aligned text.
                    // Deeper meshes mirror this from the right end.
                    bool bOnBottom = true;

                    if (mesh.Depth >= c.Member.PanelThickness / 2)
                        bOnBottom = false;

                    //decides which side of the memeber it will be on., should end up being the same side as the bars out left and right.
                    double arrowX;

                    if (bOnBottom)
                        arrowX = mesh.LocFromLeft / 12 + mshLength / 4;
                    else
                        arrowX = c.Member.PanelWidth - mesh.LocFromRight / 12 - mshLength / 4;

                    // The arrow x is nudged 10 px per level so that stacked arrows do not
                    // coincide: right for shallow meshes, left for deep ones.
                    double xLocationTxtBlock = 10 * numStirrupDepthDimensionsLevel;
                    if (!bOnBottom)
                        xLocationTxtBlock = -10 * numMeshDepthDimensionsLevel;

                    // MapY is bottom-based, and subtracting it from canvas Height gives the
                    // top-based coordinate the leader uses.
                    mshTxt.ArrowHead = new Core.Geometry.Point2D(mapping.MapX(arrowX) + xLocationTxtBlock, memberCanvas.Height - mapping.MapY(ymax - mesh.Depth / 12));
                    double yLocationTxtBlock;
                    // Shallow meshes hang their note above the full section top, and deep ones
                    // above the panel body top (controlLoc1 plus thickness). Each level adds 15
                    // px. The counter is bumped here, so the horizontal offsets below use the next
                    // level number.
                    if (mesh.Depth < c.Member.PanelThickness / 2)
                    {
                        yLocationTxtBlock = memberCanvas.Height - mapping.MapY(ymax) - memberDimensionDistanceToMember * numStirrupDepthDimensionsLevel;
                        numStirrupDepthDimensionsLevel++;
                    }
                    else
                    {
                        yLocationTxtBlock = memberCanvas.Height - mapping.MapY(controlLoc1 + c.Member.PanelThickness / 12) - memberDimensionDistanceToMember * numMeshDepthDimensionsLevel;
                        numMeshDepthDimensionsLevel++;
                    }

                    // dX is the pivot's horizontal distance from the arrow and grows 10 px per
                    // level. dY is added to the pivot's X to place the text. Example: first
                    // shallow mesh, with its counter now 2, gives dX = -15 - 20 = -35, and the
                    // text sits a further 8 px left.
                    double dX = 15 + 10 * numMeshDepthDimensionsLevel;
                    double dY = 8;

                    if (bOnBottom)
                    {
                        dX = -15 - 10 * numStirrupDepthDimensionsLevel;
                        dY = -8;
                    }

                    mshTxt.PivotPoint = new Core.Geometry.Point2D(mshTxt.ArrowHead.X + dX, yLocationTxtBlock);
                    mshTxt.TextLocation = new Core.Geometry.Point2D(mshTxt.PivotPoint.X + dY, mshTxt.PivotPoint.Y);
                    // The note gives cross spacing x line spacing, then both wire sizes to one
                    // decimal, each prefixed D for deformed and W otherwise. Example: spacings 6
                    // and 6 with sizes 2.9 and 4.0, not deformed, gives 6 x 6-W2.9 x W4.0.
                    string meshTxt = mesh.CrossWireSpacing.ToString() + " x " + mesh.LineWireSpacing.ToString() + "-";
                    if (mesh.MeshType == BarTypes.Deformed)
                        meshTxt += "D";
                    else
                        meshTxt += "W";
                    meshTxt += mesh.CrossWireSize.ToString("0.0") + " x ";
                    if (mesh.MeshType == BarTypes.Deformed)
                        meshTxt += "D";
                    else
                        meshTxt += "W";
                    meshTxt += mesh.LineWireSize.ToString("0.0");
                    mshTxt.Text = meshTxt;
                    if (bOnBottom)
                        mshTxt.HorizontalTextAlignment = System.Windows.HorizontalAlignment.Right;
                    else
                        mshTxt.HorizontalTextAlignment = System.Windows.HorizontalAlignment.Left;

                    mshTxt.VerticalTextAlignment = System.Windows.VerticalAlignment.Center;

                    mshTxt.DrawToCanvas(ref memberCanvas);
                }
            }

            // Mild bars are open circles coloured by wythe from FirstPoint.Y, the height in inches
            // above the panel body bottom. Single-wythe panels and bars within the interior wythe
            // are blue, bars within the insulation are black, and bars beyond it are green.
            // Summary sheets turn the blue and green to black.
            if (c.Member.MildReinforcement.Count() > 0)
            {
                foreach (LinearLocatedReinforcement<BaseMildReinforcement> rebar in c.Member.MildReinforcement)
                {
                    Ellipse mCircle = new Ellipse();
                    if (c.Member.NoOfWythes == 1)
                    {
                        mCircle.Stroke = System.Windows.Media.Brushes.Blue;
                        if (summarySheet)
                            mCircle.Stroke = System.Windows.Media.Brushes.Black;
                    }
                    else if (rebar.FirstPoint.Y <= c.Member.InteriorWytheThickness)
                    {
                        mCircle.Stroke = System.Windows.Media.Brushes.Blue;
                        if (summarySheet)
                            mCircle.Stroke = System.Windows.Media.Brushes.Black;

                    }
                    else if (rebar.FirstPoint.Y <= (c.Member.InteriorWytheThickness + c.Member.InsulationThickness))
                    {
                        mCircle.Stroke = System.Windows.Media.Brushes.Black;
                    }
                    else
                    {
                        mCircle.Stroke = System.Windows.Media.Brushes.Green;
                        if (summarySheet)
                            mCircle.Stroke = System.Windows.Media.Brushes.Black;
                    }

                    mCircle.StrokeThickness = 1;
                    // The diameter converts to pixels with a 1 px floor on each side. Subtracting
                    // half a diameter (D / 24 ft) from FirstPoint Z and Y puts the circle's centre
                    // on the bar.
                    mCircle.Width = (rebar.Reinforcement.Diameter / 12) * mapping.Scale;

                    if (mCircle.Width < 1)
                        mCircle.Width = 1;

                    mCircle.Height = (rebar.Reinforcement.Diameter / 12) * mapping.Scale;

                    if (mCircle.Height < 1)
                        mCircle.Height = 1;

                    System.Windows.Controls.Canvas.SetLeft(mCircle, mapping.MapX(rebar.FirstPoint.Z / 12 - rebar.Reinforcement.Diameter / 24));
                    System.Windows.Controls.Canvas.SetBottom(mCircle, mapping.MapY(controlLoc1 + rebar.FirstPoint.Y / 12 - rebar.Reinforcement.Diameter / 24));
                    System.Windows.Controls.Panel.SetZIndex(mCircle, 2);
                    memberCanvas.Children.Add(mCircle);
                }
            }
            // Strands follow the same wythe colours but are filled. Their size is doubled after
            // the 1 px floor, so a 0.5 in strand draws as wide as a 1 in circle would.
            if (c.Member.StrandReinforcement.Count() > 0)
            {
                foreach (LinearLocatedReinforcement<BasePrestressedReinforcement> rebar in c.Member.StrandReinforcement)
                {
                    Ellipse mCircle = new Ellipse();
                    if (c.Member.NoOfWythes == 1)
                    {
                        mCircle.Stroke = System.Windows.Media.Brushes.Blue;
                        mCircle.Fill = System.Windows.Media.Brushes.Blue;
                        if (summarySheet)
                        {
                            mCircle.Stroke = System.Windows.Media.Brushes.Black;
                            mCircle.Fill = System.Windows.Media.Brushes.Black;
                        }
                    }
                    else if (rebar.FirstPoint.Y <= c.Member.InteriorWytheThickness)
                    {
                        mCircle.Stroke = System.Windows.Media.Brushes.Blue;
                        mCircle.Fill = System.Windows.Media.Brushes.Blue;
                        if (summarySheet)
                        {
                            mCircle.Stroke = System.Windows.Media.Brushes.Black;
                            mCircle.Fill = System.Windows.Media.Brushes.Black;
                        }
                    }
                    else if (rebar.FirstPoint.Y <= (c.Member.InteriorWytheThickness + c.Member.InsulationThickness))
                    {
                        mCircle.Stroke = System.Windows.Media.Brushes.Black;
                        mCircle.Fill = System.Windows.Media.Brushes.Black;
                    }
                    else
                    {
                        mCircle.Stroke = System.Windows.Media.Brushes.Green;
                        mCircle.Fill = System.Windows.Media.Brushes.Green;
                        if (summarySheet)
                        {
                            mCircle.Stroke = System.Windows.Media.Brushes.Black;
                            mCircle.Fill = System.Windows.Media.Brushes.Black;
                        }
                    }

                    mCircle.StrokeThickness = 1;
                    mCircle.Width = (rebar.Reinforcement.NominalStrandDiameter / 12) * mapping.Scale;

                    if (mCircle.Width < 1)
                        mCircle.Width = 1;

                    mCircle.Width *= 2;
                    mCircle.Height = (rebar.Reinforcement.NominalStrandDiameter / 12) * mapping.Scale;

                    if (mCircle.Height < 1)
                        mCircle.Height = 1;

                    mCircle.Height *= 2;
                    System.Windows.Controls.Canvas.SetLeft(mCircle, mapping.MapX(rebar.FirstPoint.Z / 12 - rebar.Reinforcement.NominalStrandDiameter / 24));
                    System.Windows.Controls.Panel.SetZIndex(mCircle, 2);
                    System.Windows.Controls.Canvas.SetBottom(mCircle, mapping.MapY(controlLoc1 + rebar.FirstPoint.Y / 12 - rebar.Reinforcement.NominalStrandDiameter / 24));
                    memberCanvas.Children.Add(mCircle);
                }
            }

            // Counts the holes cut here. This count later decides whether the width row is one
            // span or is split at hole edges, and it stays 0 when bDrawHoles is false.
            int numHoles = 0;
            //Dimension the Holes if applicable

            if (bDrawHoles)
            {
                for (int count = 0; count < c.Member.Holes.Count(); ++count)
                {//we have holes of some kind. Need to draw them in?
                    // A hole is cut only when it has a positive size and location lies within YLoc
                    // to YLoc + Height, both ends included.
                    if (c.Member.Holes[count].Height > 0 && c.Member.Holes[count].Width > 0 &&
                        location >= c.Member.Holes[count].YLoc && location <= (c.Member.Holes[count].YLoc + c.Member.Holes[count].Height))
                    {//we are going to draw in this hole, it is a good location etc.
                        // The white rectangle spans the full section depth at Z-index 3 and covers
                        // whatever lies in the opening.
                        System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
                        rect.Fill = System.Windows.Media.Brushes.White;
                        rect.Stroke = System.Windows.Media.Brushes.Black;
                        rect.StrokeThickness = 1;
                        rect.Height = ymax * mapping.Scale;
                        rect.Width = ((c.Member.Holes[count].Width / 12) * mapping.Scale);
                        System.Windows.Controls.Canvas.SetLeft(rect, mapping.MapX(c.Member.Holes[count].XLoc / 12));
                        System.Windows.Controls.Canvas.SetBottom(rect, mapping.MapY(0));
                        System.Windows.Controls.Panel.SetZIndex(rect, 3);
                        memberCanvas.Children.Add(rect);
                        //We have to Knockout the holes.
                        Line hLine = new Line();
                        // Two white 4 px lines, inset 1 px at each end, blank out the rectangle's
                        // bottom and top edges so that only its two sides stay outlined.
                        hLine.Stroke = System.Windows.Media.Brushes.White;
                        hLine.StrokeThickness = 4;
                        hLine.X2 = ((c.Member.Holes[count].Width / 12) * mapping.Scale) - 2;
                        System.Windows.Controls.Canvas.SetLeft(hLine, mapping.MapX(c.Member.Holes[count].XLoc / 12) + 1);
                        System.Windows.Controls.Canvas.SetBottom(hLine, mapping.MapY(0) - 1);
                        memberCanvas.Children.Add(hLine);
                        Line hLine2 = new Line();
                        hLine2.Stroke = System.Windows.Media.Brushes.White;
                        hLine2.StrokeThickness = 4;
                        hLine2.X2 = ((c.Member.Holes[count].Width / 12) * mapping.Scale) - 2;
                        System.Windows.Controls.Canvas.SetLeft(hLine2, mapping.MapX(c.Member.Holes[count].XLoc / 12) + 1);
                        System.Windows.Controls.Canvas.SetBottom(hLine2, mapping.MapY(ymax) - 2);
                        memberCanvas.Children.Add(hLine2);
                        numHoles++;
                    }
                }
            }



            //draw our voids next.
            int numVoids = 0;
            // Voids are drawn only when the designation exists, has nonzero width and height, and
            // the count is at least one.
            for (int count = 0; count < c.Member.VoidLocations.Count; ++count)
            {
                if (c.Member.VoidLocations[count].Designation != null)
                {
                    if (c.Member.VoidLocations[count].Designation.Height != 0 && c.Member.VoidLocations[count].Designation.Width != 0 && c.Member.VoidLocations[count].NoOfVoids > 0)
                    {
                        // Pitch in inches that spreads the voids evenly between the start and end
                        // insets. Example: 120 in panel, insets 12 and 12, 16 in voids, 5 voids
                        // gives (120 - 12 - 12 - 16) / 4 = 20. The voids start at 12, 32, 52, 72
                        // and 92 in, and the last ends at 108.
                        double spacing = ((xWidth * 12) - c.Member.VoidLocations[count].LocFromEnd - c.Member.VoidLocations[count].LocFromStart - c.Member.VoidLocations[count].Designation.Width) / (c.Member.VoidLocations[count].NoOfVoids - 1);
                        double addOffset = 0;
                        // With one void the division is by zero. When that yields infinity, the
                        // void is centred in the clear width instead. Example: 10 ft panel, 1 ft
                        // insets, 16 in void gives addOffset = (10 - 1 - 1 - 1.333) / 2 = 3.333
                        // ft, so the void starts 4.333 ft from each edge.
                        if (double.IsInfinity(spacing))
                        {
                            addOffset = (c.Member.PanelWidth - c.Member.VoidLocations[count].LocFromStart / 12 - c.Member.VoidLocations[count].LocFromEnd / 12 - c.Member.VoidLocations[count].Designation.Width / 12) / 2;
                            spacing = 0;
                        }
                        // Ellipses hang from the panel body top, with their top edge Depth below
                        // controlLoc1 plus thickness. That is why their own height is subtracted
                        // from the bottom offset.
                        if (c.Member.VoidLocations[count].Designation.Shape == Core.Voids.VoidShapes.Ellipse)
                        {
                            for (int i = 0; i < c.Member.VoidLocations[count].NoOfVoids; ++i)
                            {
                                Ellipse rect = new Ellipse();
                                rect.Stroke = System.Windows.Media.Brushes.Blue;
                                rect.StrokeThickness = 1;
                                rect.Width = c.Member.VoidLocations[count].Designation.Width / 12 * mapping.Scale;
                                rect.Height = c.Member.VoidLocations[count].Designation.Height / 12 * mapping.Scale;
                                System.Windows.Controls.Canvas.SetLeft(rect,
                                    mapping.MapX(c.Member.VoidLocations[count].LocFromStart / 12 + (i * spacing) / 12 + addOffset));
                                System.Windows.Controls.Canvas.SetBottom(rect,
                                     mapping.MapY(controlLoc1 + (c.Member.PanelThickness / 12) - (c.Member.VoidLocations[count].Depth / 12)) - rect.Height);
                                memberCanvas.Children.Add(rect);
                                numVoids++;
                            }

                        }
                        else if (c.Member.VoidLocations[count].Designation.Shape == Core.Voids.VoidShapes.Rectangle)
                        {
                            for (int i = 0; i < c.Member.VoidLocations[count].NoOfVoids; ++i)
                            {

                                System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
                                rect.Stroke = System.Windows.Media.Brushes.Blue;
                                rect.StrokeThickness = 1;
                                rect.Width = c.Member.VoidLocations[count].Designation.Width / 12 * mapping.Scale;
                                rect.Height = c.Member.VoidLocations[count].Designation.Height / 12 * mapping.Scale;
                                System.Windows.Controls.Canvas.SetLeft(rect,
                                    mapping.MapX(c.Member.VoidLocations[count].LocFromStart / 12 + (i * spacing) / 12 + addOffset));
                                // Rectangles depend on which face is up in the form. With the
                                // exterior up, Depth is measured up from the panel body bottom;
                                // otherwise it is measured down from the body top, as for
                                // ellipses.
                                if (c.Member.TopInForm == SideLocation.Exterior)
                                {
                                    System.Windows.Controls.Canvas.SetBottom(rect,
                                         mapping.MapY(controlLoc1 + (c.Member.VoidLocations[count].Depth / 12)));
                                }
                                else
                                {
                                    System.Windows.Controls.Canvas.SetBottom(rect,
                                         mapping.MapY(controlLoc1 + (c.Member.PanelThickness / 12) - (c.Member.VoidLocations[count].Depth / 12)) - rect.Height);
                                }

                                memberCanvas.Children.Add(rect);
                                numVoids++;
                            }
                        }
                        else if (c.Member.VoidLocations[count].Designation.Shape == Core.Voids.VoidShapes.Triangle)
                        {
                            for (int i = 0; i < c.Member.VoidLocations[count].NoOfVoids; ++i)
                            {
                                // Triangles are right triangles. Point1 is the right-angle corner,
                                // Point2 lies one void width to its right, and Point3 lies one
                                // void height from it vertically, in a direction that flips with
                                // TopInForm.
                                System.Windows.Shapes.Polygon rect = new System.Windows.Shapes.Polygon();
                                rect.Stroke = System.Windows.Media.Brushes.Blue;
                                rect.StrokeThickness = 1;
                                PointCollection Points = new PointCollection();
                                System.Windows.Point Point1 = new System.Windows.Point();
                                Point1.X = mapping.MapX(c.Member.VoidLocations[count].LocFromStart / 12 + (i * spacing) / 12);
                                if (c.Member.TopInForm == SideLocation.Exterior)
                                    Point1.Y = mapping.MapY(ymax - controlLoc1 - (c.Member.VoidLocations[count].Depth / 12));
                                else
                                    Point1.Y = mapping.MapY(ymax - controlLoc1 - (c.Member.PanelThickness / 12) + (c.Member.VoidLocations[count].Depth / 12));
                                System.Windows.Point Point2 = new System.Windows.Point();
                                Point2.X = Point1.X + (c.Member.VoidLocations[count].Designation.Width / 12) * mapping.Scale;
                                Point2.Y = Point1.Y;
                                System.Windows.Point Point3 = new System.Windows.Point();
                                Point3.X = Point1.X;
                                if (c.Member.TopInForm == SideLocation.Exterior)
                                    Point3.Y = Point1.Y - (c.Member.VoidLocations[count].Designation.Height / 12) * mapping.Scale;
                                else
                                    Point3.Y = Point1.Y + (c.Member.VoidLocations[count].Designation.Height / 12) * mapping.Scale;
                                Points.Add(Point1);
                                Points.Add(Point2);
                                Points.Add(Point3);
                                rect.Points = Points;
                                memberCanvas.Children.Add(rect);
                                numVoids++;
                            }
                        }
                    }
                }
            }


            //Calculate the Dimensions of all the legs. Get them into an array we can dimension off of.
            List<Core.Geometry.Point2D> points = new List<Core.Geometry.Point2D>();
            // Right-hand vertical chain. It starts at the section bottom, 3 px right of the panel,
            // then adds one station per distinct leg depth, followed by the wythe or thickness
            // stations.
            List<string> labels = new List<string>();
            List<double> widths = new List<double>();

            points.Add(new Core.Geometry.Point2D(mapping.MapX(xWidth) + 3, mapping.MapY(0)));
            double stepSum = 0.0;

            if (c.Member.NoOfLegs > 0)
            {
                // Here a leg counts when its depth and both widths are positive, which is a
                // separate test from the Valid() check above.
                int numSlots = 0;
                foreach (MemberLegs testLeg in c.Member.Legs)
                {
                    if (testLeg.Depth > 0.0 && testLeg.ExteriorWidth > 0.0 && testLeg.InteriorWidth > 0)
                    {
                        numSlots++;
                    }
                }
                if (numSlots > 0)
                {
                    double[] steps = new double[numSlots];
                    int count = 0;
                    foreach (MemberLegs leg in c.Member.Legs)
                    {
                        if (leg.Depth > 0.0 && leg.ExteriorWidth > 0.0 && leg.InteriorWidth > 0)
                        {
                            steps[count] = leg.Depth;
                            count++;
                        }
                    }
                    // Depths are sorted, and equal neighbours are shifted out, shrinking numSlots.
                    // angleSteps lists the gaps from the deepest down and ends with the shallowest
                    // depth itself, so the running sum rises from the bottom. Example: depths 10,
                    // 4, 10 sort to 4, 10, 10 and reduce to 4, 10. The steps are 6 and 4, giving
                    // stations at 6 and 10 in.
                    Array.Sort(steps);
                    for (int index = 0; index < numSlots - 1; ++index)
                    {
                        if (steps[index] == steps[index + 1])
                        {
                            for (int index2 = index + 1; index2 < numSlots - 1; ++index2)
                            {
                                steps[index2] = steps[index2 + 1];
                            }
                            numSlots--;
                        }
                    }
                    double[] angleSteps = new double[numSlots];
                    for (int index = 0; index < numSlots - 1; ++index)
                    {
                        angleSteps[index] = steps[numSlots - index - 1] - steps[numSlots - index - 2];
                    }
                    angleSteps[numSlots - 1] = steps[0];

                    for (int index = 0; index < numSlots; ++index)
                    {
                        stepSum += angleSteps[index];
                        points.Add(new Renledex.Core.Geometry.Point2D(mapping.MapX(xWidth) + 3, mapping.MapY(stepSum / 12)));
                        labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString(angleSteps[index] / 12, Units.USCustomary, true));
                    }
                }
            }

            // Multi-wythe panels with insulation add three stations above the legs, ordered by
            // TopInForm. With the exterior up the order is interior wythe, insulation, exterior
            // wythe; otherwise it is reversed. Every other panel adds a single station at
            // Thickness.
            if (c.Member.NoOfWythes > 1 && c.Member.InsulationThickness > 0.0)
            {
                if (c.Member.TopInForm == SideLocation.Exterior)
                {
                    points.Add(new Renledex.Core.Geometry.Point2D(mapping.MapX(xWidth) + 3, mapping.MapY(stepSum / 12 + c.Member.InteriorWytheThickness / 12)));
                    points.Add(new Renledex.Core.Geometry.Point2D(mapping.MapX(xWidth) + 3, mapping.MapY(stepSum / 12 + c.Member.InteriorWytheThickness / 12 + c.Member.InsulationThickness / 12)));
                    points.Add(new Renledex.Core.Geometry.Point2D(mapping.MapX(xWidth) + 3, mapping.MapY(stepSum / 12 + c.Member.ExteriorWytheThickness / 12 + +c.Member.InsulationThickness / 12 + c.Member.InteriorWytheThickness / 12)));
                    //labels
                    labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString(c.Member.InteriorWytheThickness / 12, Units.USCustomary, true));
                    labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString(c.Member.InsulationThickness / 12, Units.USCustomary, true));
                    labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString(c.Member.ExteriorWytheThickness / 12, Units.USCustomary, true));

                }
                else
                {

                    points.Add(new Renledex.Core.Geometry.Point2D(mapping.MapX(xWidth) + 3, mapping.MapY(stepSum / 12 + c.Member.ExteriorWytheThickness / 12)));
                    points.Add(new Renledex.Core.Geometry.Point2D(mapping.MapX(xWidth) + 3, mapping.MapY(stepSum / 12 + c.Member.ExteriorWytheThickness / 12 + c.Member.InsulationThickness / 12)));
                    points.Add(new Renledex.Core.Geometry.Point2D(mapping.MapX(xWidth) + 3, mapping.MapY(stepSum / 12 + c.Member.ExteriorWytheThickness / 12 + c.Member.InsulationThickness / 12 + c.Member.InteriorWytheThickness / 12)));
                    //labels
                    labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString(c.Member.ExteriorWytheThickness / 12, Units.USCustomary, true));
                    labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString(c.Member.InsulationThickness / 12, Units.USCustomary, true));
                    labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString(c.Member.InteriorWytheThickness / 12, Units.USCustomary, true));
                }
            }
            else
            {
                points.Add(new Renledex.Core.Geometry.Point2D(mapping.MapX(xWidth) + 3, mapping.MapY(stepSum / 12 + c.Member.Thickness / 12)));
                labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString(c.Member.Thickness / 12, Units.USCustomary, true));
            }

            // Flip to the top-based coordinates the dimension routines take. Every chain from here
            // on is built that way.
            foreach (Core.Geometry.Point2D point in points)
                point.Y = memberCanvas.Height - point.Y;

            LineSegment2D dimensionControl = new LineSegment2D(new Core.Geometry.Point2D(mapping.MapX(xWidth) + memberDimensionDistanceToMember, memberCanvas.Height - mapping.MapY(0)), new Core.Geometry.Point2D(mapping.MapX(xWidth) + memberDimensionDistanceToMember,  memberCanvas.Height - mapping.MapY(ymax)));

            widths = new List<double>();
            for (int count = 0; count < labels.Count(); ++count)
            {
                widths.Add(Renledex.Graphics.Dimension.Dimension.MeasureString(labels[count], fontSize, fontFamy, fontStyle, fontWeight, fontStretch).Width);
            }



            List<LineSegment2D> recursivePoints = new List<LineSegment2D>();
            List<Renledex.Graphics.Dimension.LeaderedDim> leadedDim = new List<Renledex.Graphics.Dimension.LeaderedDim>();
            // Every chain follows the same sequence: measure label widths, run FilterDimensions on
            // the point, width and label lists with 1e-8, then CreateDimensions against a control
            // line, then DrawDimensionOnCanvas. The routines receive -90 for vertical chains and 0
            // for horizontal ones.
            FilterDimensions(ref points, ref widths, ref labels, .00000001);
            Renledex.Graphics.Dimension.Dimension.CreateDimensions(out recursivePoints, out leadedDim, points, dimensionControl, widths, -1, -memberDimensionDistanceToMember * 1 / 3, -memberDimensionDistanceToMember * 2 / 3, -memberDimensionDistanceToMember, 4);

            Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, recursivePoints, leadedDim, widths, System.Windows.Media.Brushes.Black, .5, fontSize, fontFamy, fontStyle, fontWeight, fontStretch, -90, labels);
            
            // Counts drawn bar rows from 1 and indexes barTextGrid. Layers without bars draw
            // nothing and do not advance it.
            int numRow = 1;


            //assumption we are drawing from bottom up with one dim, two dim, three dim etc.
            double minHeightOfDim = memberCanvas.Height - mapping.MapY(0) + 5;
            // Rows stack downward from 5 px below the section. After each horizontal chain,
            // minHeightOfDim moves to the lowest label plus half a text height. minXdim moves
            // leftward the same way after each depth chain.
            double minXdim = mapping.MapX(0);
            foreach (List<BarDimensionObject> lstDim in textLogMesh)
            {
                // Horizontal chain for one layer. Values in inches hold 0, then the start and end
                // of each entry in start order, then the panel width. Labels alternate the gap
                // before an entry with the entry's own label. Example: 10 ft panel and one entry
                // from 1 to 9 ft labelled L give values 0, 12, 108, 120 and labels 1 ft, L, 1 ft.
                int noOfOffsets = 1;
                foreach (BarDimensionObject dim in lstDim.OrderBy(w => w.start).ToList())
                {
                    noOfOffsets += 2;
                }

                if (noOfOffsets > 1)
                {

                    double[] values = new double[noOfOffsets + 1];
                    values[0] = 0.0;
                    int Indx = 1;
                    labels = new List<string>();
                    foreach (BarDimensionObject dim in lstDim.OrderBy(w => w.start).ToList())
                    {
                        values[Indx] = dim.start * 12;
                        labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString( dim.start - values[Indx - 1] / 12, Units.USCustomary, true));
                        Indx += 1;
                        values[Indx] = dim.end * 12;
                        labels.Add(dim.label);
                        Indx += 1;
                    }
                    // For n entries, noOfOffsets is now 2n + 2, one more than the 2n + 1 labels,
                    // which is the point count the chain needs.
                    noOfOffsets += 1;
                    values[noOfOffsets - 1] = c.Member.PanelWidth * 12;
                    labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString((values[noOfOffsets - 1] - values[noOfOffsets - 2]) / 12, Units.USCustomary, true));

                    points = new List<Core.Geometry.Point2D>();
                    LineSegment2D dimLoc = new LineSegment2D(new Core.Geometry.Point2D(mapping.MapX(0), minHeightOfDim + 10), new Core.Geometry.Point2D(mapping.MapX(xWidth), minHeightOfDim + 10));
                    widths = new List<double>();

                    for (int count = 0; count < noOfOffsets; ++count)
                        points.Add(new Core.Geometry.Point2D(mapping.MapX(0) + (values[count] / 12) * mapping.Scale, minHeightOfDim));

                    //need to figure out the width of the strings.
                    widths = new List<double>();
                    double maxPtSz = 0;
                    for (int count = 0; count < labels.Count(); ++count)
                    {
                        System.Windows.Size txtSz = Renledex.Graphics.Dimension.Dimension.MeasureString(labels[count], fontSize, fontFamy, fontStyle, fontWeight, fontStretch);
                        widths.Add(txtSz.Width);
                        maxPtSz = Math.Max(maxPtSz, txtSz.Height);
                    }

                    recursivePoints = new List<LineSegment2D>();
                    leadedDim = new List<Renledex.Graphics.Dimension.LeaderedDim>();
                    FilterDimensions(ref points, ref widths, ref labels, .00000001);
                    Renledex.Graphics.Dimension.Dimension.CreateDimensions(out recursivePoints, out leadedDim, points, dimLoc, widths, -1, -memberDimensionDistanceToMember * 1 / 3, -memberDimensionDistanceToMember * 2 / 3, -memberDimensionDistanceToMember, 4);

                    // Moves the row baseline below this chain's lowest label so the next row
                    // cannot overlap it.
                    foreach (Renledex.Graphics.Dimension.LeaderedDim dim in leadedDim)
                        minHeightOfDim = Math.Max(dim.textPosition[1] + maxPtSz / 2, minHeightOfDim);

                    Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, recursivePoints, leadedDim, widths, System.Windows.Media.Brushes.Black, .5, fontSize, fontFamy, fontStyle, fontWeight, fontStretch, 0, labels);
                    
                    // Depth chain for the same layer. Bar depths in inches from the top, plus 0
                    // and the full depth, are sorted and deduplicated, with Index stepped back so
                    // runs of equal values collapse. The leading 0 is then dropped and the rest
                    // turned into gaps. Example: 8 in section with depths 2 and 2 gives 0, 2, 2,
                    // 8, reduced to 2, 8. The labels are 2 in and 6 in, with points at the top and
                    // 2 and 8 in down.
                    noOfOffsets = 1;
                    foreach (BarDimensionObject dim in lstDim)
                    {
                        noOfOffsets++;
                    }
                    values = new double[noOfOffsets + 1];
                    values[0] = 0.0;
                    Indx = 1;
                    foreach (BarDimensionObject dim in lstDim)
                    {
                        values[Indx] = dim.depth;
                        Indx += 1;
                    }
                    noOfOffsets += 1;
                    values[noOfOffsets - 1] = ymax * 12;

                    Array.Sort(values);
                    for (int Index = 0; Index < noOfOffsets - 1; Index++)
                    {
                        if (values[Index] == values[(Index + 1)])
                        {
                            for (int Index2 = Index + 1; Index2 < noOfOffsets - 1; ++Index2)
                            {
                                values[Index2] = values[(Index2 + 1)];
                            }
                            noOfOffsets--;
                            Index--;
                        }
                    }
                    if (values[0] == 0.0)
                    {
                        for (int Index = 0; Index < noOfOffsets - 1; ++Index)
                        {
                            values[Index] = values[(Index + 1)];
                        }
                        noOfOffsets--;
                    }
                    double[] adjValues = new double[noOfOffsets];
                    adjValues[0] = values[0];
                    for (int i = 1; i < noOfOffsets; ++i)
                    {
                        adjValues[i] = values[i] - values[i - 1];
                    }

                    points = new List<Core.Geometry.Point2D>();
                    LineSegment2D dimLoc2 = new LineSegment2D(new Core.Geometry.Point2D(minXdim - 10, memberCanvas.Height - mapping.MapY(ymax)), new Core.Geometry.Point2D(minXdim - 10, memberCanvas.Height - mapping.MapY(0)));

                    labels = new List<string>();
                    widths = new List<double>();
                    points.Add(new Core.Geometry.Point2D(minXdim, memberCanvas.Height - mapping.MapY(ymax)));
                    for (int count = 0; count < noOfOffsets; ++count)
                        points.Add(new Core.Geometry.Point2D(minXdim, memberCanvas.Height - mapping.MapY(ymax) + (values[count] / 12) * mapping.Scale));
                    labels = new List<string>();
                    for (int count = 0; count < noOfOffsets; ++count)
                        labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString(adjValues[count] / 12, Units.USCustomary, true));
                    //need to figure out the width of the strings.
                    widths = new List<double>();
                    for (int count = 0; count < labels.Count(); ++count)
                    {
                        widths.Add(Renledex.Graphics.Dimension.Dimension.MeasureString(labels[count], fontSize, fontFamy, fontStyle, fontWeight, fontStretch).Width);
                    }

                    recursivePoints = new List<LineSegment2D>();
                    leadedDim = new List<Renledex.Graphics.Dimension.LeaderedDim>();
                    FilterDimensions(ref points, ref widths, ref labels, .00000001);
                    Renledex.Graphics.Dimension.Dimension.CreateDimensions(out recursivePoints, out leadedDim, points, dimLoc2, widths, -2, -memberDimensionDistanceToMember * 1 / 3, -memberDimensionDistanceToMember * 2 / 3, -memberDimensionDistanceToMember, 4);

                    foreach (Renledex.Graphics.Dimension.LeaderedDim dim in leadedDim)
                        minXdim = Math.Min(dim.textPosition[0] - maxPtSz / 2, minXdim);

                    Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, recursivePoints, leadedDim, widths, System.Windows.Media.Brushes.Black, .5, fontSize, fontFamy, fontStyle, fontWeight, fontStretch, -90, labels);

                    // Two thin lines join the bottom row to the left depth chain at a corner. One
                    // extends the row's dimension line from the panel's left edge to the depth
                    // line's x. The other runs up that depth line from the row's y to the section
                    // bottom.
                    Line HorzLine = new Line();
                    HorzLine.X1 = dimLoc.MinX;
                    HorzLine.Y1 = dimLoc.MinY;
                    HorzLine.X2 = dimLoc2.MinX;
                    HorzLine.Y2 = dimLoc.MinY;
                    HorzLine.StrokeThickness = .5;
                    HorzLine.Stroke = System.Windows.Media.Brushes.Black;
                    memberCanvas.Children.Add(HorzLine);


                    Line VertLine = new Line();
                    VertLine.X1 = dimLoc2.MinX;
                    VertLine.Y1 = dimLoc.MinY;
                    VertLine.X2 = dimLoc2.MinX;
                    VertLine.Y2 = dimLoc2.MaxY;
                    VertLine.StrokeThickness = .5;
                    VertLine.Stroke = System.Windows.Media.Brushes.Black;
                    memberCanvas.Children.Add(VertLine);


                    // The layer label sits on a leader that extends right from the row's end by
                    // its measured width plus 5 px. Measure with a 1000 × 1000 bound fills
                    // DesiredSize before any layout pass.
                    System.Windows.Controls.TextBlock lbl = new System.Windows.Controls.TextBlock();
                    lbl.Text = barTextGrid[numRow - 1];
                    lbl.FontSize = fontSize;
                    lbl.Foreground = System.Windows.Media.Brushes.Black;
                    lbl.Measure(new System.Windows.Size(1000, 1000));

                    Line leaderLine = new Line();
                    leaderLine.X1 = dimLoc.End.X;
                    leaderLine.Y1 = dimLoc.End.Y;
                    leaderLine.X2 = leaderLine.X1 + lbl.DesiredSize.Width + 5;
                    leaderLine.Y2 = leaderLine.Y1;
                    leaderLine.StrokeThickness = .5;
                    leaderLine.Stroke = System.Windows.Media.Brushes.Black;
                    memberCanvas.Children.Add(leaderLine);
                    System.Windows.Controls.Canvas.SetLeft(lbl, leaderLine.X1 + 2);
                    System.Windows.Controls.Canvas.SetTop(lbl, leaderLine.Y1 - lbl.DesiredSize.Height + 2);
                    memberCanvas.Children.Add(lbl);
                    numRow += 1;
                }
            }
            // firstIndex makes the strand label index start at 0 in textStrandGrid, however many
            // bar rows came before.
            int firstIndex = numRow;
            foreach (List<StrandReinforcement> lstDim in logNotedStrand.Values)
            {
                // Within each strand, Offsets are running spacings in inches accumulated from 0,
                // so offsets 6, 12, 12 place strands at 6, 18 and 30. The panel width closes the
                // chain, and equal stations from different strands in the group merge. Example: a
                // 120 in panel gives gap labels 6, 12, 12 and 90 in. Groups with no offsets draw
                // no rows.
                int noOfOffsets = 1;
                foreach (StrandReinforcement strnd in lstDim)
                    noOfOffsets += strnd.Offsets.Count;
                if (noOfOffsets > 1)
                {
                    double[] values = new double[noOfOffsets + 1];
                    values[0] = 0.0;
                    int Indx = 1;
                    foreach (StrandReinforcement strnd in lstDim)
                    {
                        double cur = 0.0;
                        for (int preStrandCount = 0; preStrandCount < strnd.Offsets.Count; ++preStrandCount)
                        {

                            values[Indx] = cur + strnd.Offsets[preStrandCount].Value;
                            cur = values[Indx];
                            Indx += 1;
                        }
                    }
                    noOfOffsets += 1;
                    values[noOfOffsets - 1] = c.Member.PanelWidth * 12;

                    Array.Sort(values);
                    for (int Index = 0; Index < noOfOffsets - 1; Index++)
                    {
                        if (values[Index] == values[(Index + 1)])
                        {
                            for (int Index2 = Index + 1; Index2 < noOfOffsets - 1; ++Index2)
                            {
                                values[Index2] = values[(Index2 + 1)];
                            }
                            noOfOffsets--;
                            Index--;
                        }
                    }
                    if (values[0] == 0.0)
                    {
                        for (int Index = 0; Index < noOfOffsets - 1; ++Index)
                        {
                            values[Index] = values[(Index + 1)];
                        }
                        noOfOffsets--;
                    }
                    double[] adjValues = new double[noOfOffsets];
                    adjValues[0] = values[0];
                    for (int index = 1; index < noOfOffsets; ++index)
                    {
                        adjValues[index] = values[index] - values[index - 1];
                    }

                    points = new List<Core.Geometry.Point2D>();
                    LineSegment2D dimLoc = new LineSegment2D(new Core.Geometry.Point2D(mapping.MapX(0), minHeightOfDim + 10), new Core.Geometry.Point2D(mapping.MapX(xWidth), minHeightOfDim + 10));

                    labels = new List<string>();
                    widths = new List<double>();
                    // The row starts at the panel's left edge, so there is one more point than gap
                    // labels.
                    points.Add(new Core.Geometry.Point2D(mapping.MapX(0), minHeightOfDim));
                    for (int count = 0; count < noOfOffsets; ++count)
                        points.Add(new Core.Geometry.Point2D(mapping.MapX(0) + (values[count] / 12) * mapping.Scale, minHeightOfDim));

                    //labels
                    labels = new List<string>();
                    for (int count = 0; count < noOfOffsets; ++count)
                        labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString(adjValues[count] / 12, Units.USCustomary, true));

                    //need to figure out the width of the strings.
                    widths = new List<double>();
                    double maxPtSz = 0;
                    for (int count = 0; count < noOfOffsets; ++count)
                    {
                        System.Windows.Size txtSz = Renledex.Graphics.Dimension.Dimension.MeasureString(labels[count], fontSize, fontFamy, fontStyle, fontWeight, fontStretch);
                        widths.Add(txtSz.Width);
                        maxPtSz = Math.Max(maxPtSz, txtSz.Height);
                    }

                    recursivePoints = new List<LineSegment2D>();
                    leadedDim = new List<Renledex.Graphics.Dimension.LeaderedDim>();
                    FilterDimensions(ref points, ref widths, ref labels, .00000001);
                    Renledex.Graphics.Dimension.Dimension.CreateDimensions(out recursivePoints, out leadedDim, points, dimLoc, widths, -1, -memberDimensionDistanceToMember * 1 / 3, -memberDimensionDistanceToMember * 2 / 3, -memberDimensionDistanceToMember, 4);

                    foreach (Renledex.Graphics.Dimension.LeaderedDim dim in leadedDim)
                        minHeightOfDim = Math.Max(dim.textPosition[1] + maxPtSz / 2, minHeightOfDim);

                    Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, recursivePoints, leadedDim, widths, System.Windows.Media.Brushes.Black, .5, fontSize, fontFamy, fontStyle, fontWeight, fontStretch, 0, labels);

                    // Depth chain built from each strand's Depth, using the same sort, merge and
                    // gap steps as the bar layers.
                    noOfOffsets = 1;
                    foreach (StrandReinforcement strnd in lstDim)
                    {
                        noOfOffsets++;
                    }
                    values = new double[noOfOffsets + 1];
                    values[0] = 0.0;
                    Indx = 1;
                    foreach (StrandReinforcement strnd in lstDim)
                    {
                        values[Indx] = strnd.Depth;
                        Indx += 1;
                    }
                    noOfOffsets += 1;
                    values[noOfOffsets - 1] = ymax * 12;

                    Array.Sort(values);
                    for (int Index = 0; Index < noOfOffsets - 1; Index++)
                    {
                        if (values[Index] == values[(Index + 1)])
                        {
                            for (int Index2 = Index + 1; Index2 < noOfOffsets - 1; ++Index2)
                            {
                                values[Index2] = values[(Index2 + 1)];
                            }
                            noOfOffsets--;
                            Index--;
                        }
                    }
                    if (values[0] == 0.0)
                    {
                        for (int Index = 0; Index < noOfOffsets - 1; ++Index)
                        {
                            values[Index] = values[(Index + 1)];
                        }
                        noOfOffsets--;
                    }
                    adjValues = new double[noOfOffsets];
                    adjValues[0] = values[0];
                    for (int i = 1; i < noOfOffsets; ++i)
                    {
                        adjValues[i] = values[i] - values[i - 1];
                    }

                    points = new List<Core.Geometry.Point2D>();
                    LineSegment2D dimLoc2 = new LineSegment2D(new Core.Geometry.Point2D(minXdim - 10, memberCanvas.Height - mapping.MapY(ymax)), new Core.Geometry.Point2D(minXdim - 10, memberCanvas.Height - mapping.MapY(0)));

                    labels = new List<string>();
                    widths = new List<double>();
                    points.Add(new Core.Geometry.Point2D(minXdim, memberCanvas.Height - mapping.MapY(ymax)));
                    for (int count = 0; count < noOfOffsets; ++count)
                        points.Add(new Core.Geometry.Point2D(minXdim, memberCanvas.Height - mapping.MapY(ymax) + (values[count] / 12) * mapping.Scale));
                    labels = new List<string>();
                    for (int count = 0; count < noOfOffsets; ++count)
                        labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString(adjValues[count] / 12, Units.USCustomary, true));
                    //need to figure out the width of the strings.
                    widths = new List<double>();
                    for (int count = 0; count < noOfOffsets; ++count)
                    {
                        widths.Add(Renledex.Graphics.Dimension.Dimension.MeasureString(labels[count], fontSize, fontFamy, fontStyle, fontWeight, fontStretch).Width);
                    }

                    recursivePoints = new List<LineSegment2D>();
                    leadedDim = new List<Renledex.Graphics.Dimension.LeaderedDim>();
                    FilterDimensions(ref points, ref widths, ref labels, .00000001);
                    Renledex.Graphics.Dimension.Dimension.CreateDimensions(out recursivePoints, out leadedDim, points, dimLoc2, widths, -1, -memberDimensionDistanceToMember * 1 / 3, -memberDimensionDistanceToMember * 2 / 3, -memberDimensionDistanceToMember, 4);

                    foreach (Renledex.Graphics.Dimension.LeaderedDim dim in leadedDim)
                        minXdim = Math.Min(dim.textPosition[0] - maxPtSz / 2, minXdim);

                    Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, recursivePoints, leadedDim, widths, System.Windows.Media.Brushes.Black, .5, fontSize, fontFamy, fontStyle, fontWeight, fontStretch, -90, labels);

                    Line HorzLine = new Line();
                    HorzLine.X1 = dimLoc.MinX;
                    HorzLine.Y1 = dimLoc.MinY;
                    HorzLine.X2 = dimLoc2.MinX;
                    HorzLine.Y2 = dimLoc.MinY;
                    HorzLine.StrokeThickness = .5;
                    HorzLine.Stroke = System.Windows.Media.Brushes.Black;
                    memberCanvas.Children.Add(HorzLine);


                    Line VertLine = new Line();
                    VertLine.X1 = dimLoc2.MinX;
                    VertLine.Y1 = dimLoc.MinY;
                    VertLine.X2 = dimLoc2.MinX;
                    VertLine.Y2 = dimLoc2.MaxY;
                    VertLine.StrokeThickness = .5;
                    VertLine.Stroke = System.Windows.Media.Brushes.Black;
                    memberCanvas.Children.Add(VertLine);


                    System.Windows.Controls.TextBlock lbl = new System.Windows.Controls.TextBlock();
                    lbl.Text = textStrandGrid[numRow - firstIndex];
                    lbl.FontSize = fontSize;
                    lbl.Foreground = System.Windows.Media.Brushes.Black;
                    lbl.Measure(new System.Windows.Size(1000, 1000));

                    Line leaderLine = new Line();
                    leaderLine.X1 = dimLoc.End.X;
                    leaderLine.Y1 = dimLoc.End.Y;
                    leaderLine.X2 = leaderLine.X1 + lbl.DesiredSize.Width + 5;
                    leaderLine.Y2 = leaderLine.Y1;
                    leaderLine.StrokeThickness = .5;
                    leaderLine.Stroke = System.Windows.Media.Brushes.Black;
                    memberCanvas.Children.Add(leaderLine);
                    System.Windows.Controls.Canvas.SetLeft(lbl, leaderLine.X1 + 2);
                    System.Windows.Controls.Canvas.SetTop(lbl, leaderLine.Y1 - lbl.DesiredSize.Height);
                    memberCanvas.Children.Add(lbl);
                    numRow += 1;
                }
            }

            // Without cut holes, the last row is a single overall-width dimension, and the method
            // ends here.
            if (numHoles == 0)
            {
                //define the dimension locations.
                points = new List<Core.Geometry.Point2D>();
                points.Add(new Core.Geometry.Point2D(mapping.MapX(0), minHeightOfDim));
                points.Add(new Core.Geometry.Point2D(mapping.MapX(xWidth), minHeightOfDim));

                //assume the next line is the same basis line.

                dimensionControl = new LineSegment2D(new Core.Geometry.Point2D(mapping.MapX(0), minHeightOfDim + 10), new Core.Geometry.Point2D(mapping.MapX(xWidth), minHeightOfDim + 10));
                labels = new List<string>();

                labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString(xWidth, Units.USCustomary, true));
                widths = new List<double>();
                foreach (string labelStr in labels)
                    widths.Add(Renledex.Graphics.Dimension.Dimension.MeasureString(labelStr, fontSize, fontFamy, fontStyle, fontWeight, fontStretch).Width);

                FilterDimensions(ref points, ref widths, ref labels, .00000001);
                Renledex.Graphics.Dimension.Dimension.CreateDimensions(out recursivePoints, out leadedDim, points, dimensionControl, widths, -1, -memberDimensionDistanceToMember * 1 / 3, -memberDimensionDistanceToMember * 2 / 3, -memberDimensionDistanceToMember, 4);
                Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, recursivePoints, leadedDim, widths, System.Windows.Media.Brushes.Black, .5, fontSize, fontFamy, fontStyle, fontWeight, fontStretch, 0, labels);
                return;
            }
            // Otherwise the width row is split at hole edges, in feet. Both edges of each hole
            // that passes the same test as the drawing loop are collected, sorted, and extended by
            // the panel width. Duplicates and a leading 0 are removed, and the remaining stations
            // are turned into spans. Example: 10 ft panel with one hole at 24 in, 36 in wide gives
            // stations 2, 5, 10 and spans 2, 3 and 5 ft.
            double[] holesX = new double[numHoles * 2];
            // numHoles is reused as the write index for hole edges and ends at twice the number of
            // holes cut.
            numHoles = 0;
            for (int count = 0; count < c.Member.Holes.Count; ++count)
            {
                if (c.Member.Holes[count].Width > 0 && c.Member.Holes[count].Height > 0 &&
                   location >= c.Member.Holes[count].YLoc && location <= c.Member.Holes[count].YLoc + c.Member.Holes[count].Height)
                {//only if we draw in the holes are these valid location Xs
                    holesX[numHoles] = c.Member.Holes[count].XLoc / 12;
                    numHoles++;
                    holesX[numHoles] = (c.Member.Holes[count].XLoc + c.Member.Holes[count].Width) / 12;
                    numHoles++;
                }
            }
            Array.Sort(holesX);
            Array.Resize(ref holesX, numHoles + 1);
            holesX[numHoles] = c.Member.PanelWidth;
            numHoles++;
            for (int index = 0; index < numHoles - 1; index++)
            {
                if (holesX[index] == holesX[(index + 1)])
                {
                    for (int index2 = index + 1; index2 < numHoles - 1; ++index2)
                    {
                        holesX[index2] = holesX[(index2 + 1)];
                    }
                    numHoles--;
                }
            }
            if (holesX[0] == 0.0)
            {
                for (int index = 0; index < numHoles - 1; ++index)
                {
                    holesX[index] = holesX[(index + 1)];
                }
                numHoles--;
            }
            double[] differences = new double[numHoles];
            differences[0] = holesX[0];

            for (int diffIndx = 1; diffIndx < numHoles; ++diffIndx)
            {
                differences[diffIndx] = holesX[diffIndx] - holesX[diffIndx - 1];
            }

            points = new List<Core.Geometry.Point2D>();
            points.Add(new Core.Geometry.Point2D(mapping.MapX(0), minHeightOfDim));
            for (int linkIndx = 0; linkIndx < numHoles; ++linkIndx)
                points.Add(new Core.Geometry.Point2D(mapping.MapX(holesX[linkIndx]), minHeightOfDim));

            //assume the next line is the same basis line.

            dimensionControl = new LineSegment2D(new Core.Geometry.Point2D(mapping.MapX(0), minHeightOfDim + 10), new Core.Geometry.Point2D(mapping.MapX(xWidth), minHeightOfDim + 10));
            labels = new List<string>();
            for (int labelIndex = 0; labelIndex < numHoles; ++labelIndex)
            {
                labels.Add(Renledex.Utilities.EyeshotUltilies.FeetToString(differences[labelIndex], Units.USCustomary, true));
            }
            //need to figure out the width of the strings.
            widths = new List<double>();
            for (int widthIndex = 0; widthIndex < numHoles; ++widthIndex)
            {
                widths.Add(Renledex.Graphics.Dimension.Dimension.MeasureString(labels[widthIndex], fontSize, fontFamy, fontStyle, fontWeight, fontStretch).Width);
            }
            FilterDimensions(ref points, ref widths, ref labels, .00000001);
            Renledex.Graphics.Dimension.Dimension.CreateDimensions(out recursivePoints, out leadedDim, points, dimensionControl, widths, -1, -memberDimensionDistanceToMember * 1 / 3, -memberDimensionDistanceToMember * 2 / 3, -memberDimensionDistanceToMember, 4);
            Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, recursivePoints, leadedDim, widths, System.Windows.Media.Brushes.Black, .5, fontSize, fontFamy, fontStyle, fontWeight, fontStretch, 0, labels);
        }
                
    }
}
