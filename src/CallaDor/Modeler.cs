using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Renledex.Core.Members;
using Renledex.Core.Reinforcement;
using Renledex.Interface.Compression;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using Mesh = devDept.Eyeshot.Entities.Mesh;

namespace CallaDor
{
    /// <summary>
    /// Builds all panel solids in DoWork and adds them to the viewport in WorkCompleted. Each step
    /// cuts or unites solids already in the list, so the order of steps decides which parts a later
    /// cut reaches.
    /// </summary>
    public class Modeler : WorkUnit
    {
        private EntityList entityList;
        private Dictionary<string, int> Layers;
        private MainWindow mainWindow;

        private CompressionProjectViewModel ViewModel;

        private ViewportLayout viewportLayout1;

        public Modeler(CompressionProjectViewModel ViewModel, 
            Dictionary<string,int> Layers, ViewportLayout viewportLayout1,MainWindow mainWindow)
        {
            this.viewportLayout1 = viewportLayout1;
            this.ViewModel = ViewModel;
            this.Layers = Layers;
            this.mainWindow = mainWindow;
        }
        
        protected override void DoWork(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs)
        {
            entityList = new EntityList();
            // The dictionary passed to the constructor is replaced here. This one, filled with the
            // new layer indices, is handed to the main window in WorkCompleted.
            Layers = new Dictionary<string, int>();
            // Concrete is partly transparent (alpha 150), so solids inside it can be seen.
            // Insulation is fully transparent.
            Layers.Add("Concrete", viewportLayout1.Layers.Add(new Layer("Concrete", System.Drawing.Color.FromArgb(150, System.Drawing.Color.LightGray))));
            Layers.Add("Insulation", viewportLayout1.Layers.Add(new Layer("Insulation", System.Drawing.Color.FromArgb(0, System.Drawing.Color.Transparent))));

            Layers.Add("Rebar", viewportLayout1.Layers.Add(new Layer("Rebar", System.Drawing.Color.FromArgb(255, System.Drawing.Color.Red))));
            Layers.Add("Mesh", viewportLayout1.Layers.Add(new Layer("Mesh", System.Drawing.Color.FromArgb(255, System.Drawing.Color.Green))));
            Layers.Add("Prestress", viewportLayout1.Layers.Add(new Layer("Prestress", System.Drawing.Color.FromArgb(255, System.Drawing.Color.Blue))));
            Layers.Add("Edge Lifters", viewportLayout1.Layers.Add(new Layer("Edge Lifters", System.Drawing.Color.FromArgb(255, System.Drawing.Color.Yellow))));
            Layers.Add("Face Lifters", viewportLayout1.Layers.Add(new Layer("Face Lifters", System.Drawing.Color.FromArgb(255, System.Drawing.Color.Yellow))));


            CompressionMember member = ViewModel.Project.Member;
            // Panel width and member height are multiplied by 12; thickness is not. All later
            // offsets are added to these values directly. X runs across the width, Y through the
            // thickness and Z along the length.
            double width = member.PanelWidth * 12;
            double height = member.PanelThickness;
            double length = member.Height * 12;
            // Generate concrete in the shape of panel
            entityList.Add(Solid.CreateBox<Solid_EdgeControl>(width, height, length), Layers["Concrete"]);

            // Add the member legs to the concrete
            foreach (var leg in CompressionMember.CompressionMemberMethods.GetMemberLegs(member, member.TopInForm == SideLocation.Exterior))
            {
                leg.UpdateSectionProperties();
                var polygon = leg.GetPolygon();
                List<Point3D> legPoints = new List<Point3D>();
                foreach (var vertex in polygon.GetAllVerticies())
                {
                    // The leg outline lies in the XY (width, thickness) plane and is extruded
                    // along the full length.
                    legPoints.Add(new Point3D(vertex.X, vertex.Y, 0));
                }
                Mesh legMesh = Mesh.CreatePlanar(legPoints, (Mesh.natureType)5);
                legMesh.ExtrudePlanar(0, 0, length);
                Solid_EdgeControl legSolid = new Solid_EdgeControl(legMesh.ConvertToSolid());
                // Unite the leg with the first concrete solid
                for (int i = 0; i < entityList.Count; i++)
                {
                    // Each leg is united only with the first concrete solid found. The loop stops
                    // after one union, and the result is appended at the end of the list.
                    Solid_EdgeControl concrete = entityList[i] as Solid_EdgeControl;
                    if (concrete.LayerIndex == Layers["Concrete"])
                    {
                        Solid_EdgeControl[] union = Solid.Union(legSolid, concrete);
                        entityList.RemoveAt(i);
                        entityList.AddRange(union, Layers["Concrete"]);
                        break;
                    }
                }
            }

            // One running count caps strands, mesh wires and bars together at 10,000 cylinders.
            // Once the cap is passed, each remaining loop stops.
            int count = 0;
            int limit = 10000;
            // model all strands and rebar
            foreach (var strand in member.StrandReinforcement)
            {
                count++;
                if (count > limit) break;
                double dia = strand.Reinforcement.NominalStrandDiameter;
                // FirstPoint.X and LastPoint.X are fractions of the panel length. Z is used as the
                // position across the width and Y as a depth. With length 240, X from 0.1 to 0.9
                // gives a strand that starts at 24 and is 192 long.
                double x = strand.FirstPoint.X * length;
                double strandLength = (strand.LastPoint.X - strand.FirstPoint.X) * length;
                // Skip empty strands (diameter=0) or no length so that index is kept
                if (strandLength * dia != 0)
                {
                    Solid_EdgeControl strandSolid = Solid.CreateCylinder<Solid_EdgeControl>(dia / 2, strandLength, 8);
                    // GetReinforcementDepth gives thickness − depth when the top in form is Interior.
                    // So the strand sits at Y = depth for Interior and Y = thickness − depth
                    // otherwise. Mesh wires use that result directly, without subtracting it from
                    // the thickness.
                    strandSolid.Translate(strand.FirstPoint.Z, height - GetReinforcementDepth(strand.FirstPoint.Y, height) , x);
                    entityList.Add(strandSolid, Layers["Prestress"]);
                }
            }
            // Model Mesh
            foreach (var mesh in member.MeshGridReinforcement)
            {
                if (count > limit) break;
                double xL = width - mesh.LocFromLeft - mesh.LocFromRight;
                if (xL <= 0) break;
                double zL = length - mesh.StartFromBottom - mesh.EndFromTop;
                if (zL <= 0) break;
                // Fits as many whole spacings as possible and splits the remainder equally on both
                // sides. A span of 100 with spacing 6 gives 17 wires over 96, offset 2 from each
                // side.
                double xNo = (int)(xL / mesh.LineWireSpacing) + 1;
                double offSet = (xL - (xNo - 1) * mesh.LineWireSpacing) / 2;
                double xMesh = mesh.LocFromLeft + offSet;
                // Create line wires
                for (int i = 0; i < xNo; i++)
                {
                    count++;
                    if (count > limit) break;
                    // The size divided by 100 is used as a cross-section area. sqrt(4A/π) is the
                    // diameter of a circle of that area, halved here for the radius. Size 4 gives
                    // area 0.04 and a radius of about 0.113.
                    double wireDia = mesh.LineWireSize / 100.0;
                    double wireRadius = Math.Sqrt(4 * wireDia / Math.PI) / 2;
                    double wireLength = zL;
                    if (wireRadius > 0 && wireLength > 0)
                    {
                        Solid_EdgeControl meshWire = Solid.CreateCylinder<Solid_EdgeControl>(wireRadius, wireLength, 8);
                        meshWire.Translate(xMesh, GetReinforcementDepth( mesh.Depth,height), mesh.StartFromBottom);
                        entityList.Add(meshWire, Layers["Mesh"]);
                    }
                    xMesh += mesh.LineWireSpacing;
                }

                // Create cross wires
                
                 
                double zNo = (int)(zL / mesh.CrossWireSpacing) + 1;
                offSet = (zL - (zNo - 1) * (mesh.CrossWireSpacing)) / 2;
                double zMesh = mesh.StartFromBottom + offSet;
                for (int i = 0; i < zNo; i++)
                {
                    count++;
                    if (count > limit) break;
                    double wireDia = mesh.CrossWireSize / 100.0;
                    double wireRadius = Math.Sqrt(4 * wireDia/ Math.PI)/ 2;
                    double wireLength = xL;
                    if (wireRadius > 0 && wireLength > 0)
                    {
                        Solid_EdgeControl meshWire = Solid.CreateCylinder<Solid_EdgeControl>(wireRadius, wireLength, 8);
                        // A quarter turn about Y lays the Z-axis cylinder along +X, so each cross
                        // wire runs from LocFromLeft across the span xL.
                        meshWire.Rotate(Math.PI / 2.0, Vector3D.AxisY);
                        meshWire.Translate(mesh.LocFromLeft, GetReinforcementDepth( mesh.Depth,height), zMesh);
                        entityList.Add(meshWire, Layers["Mesh"]);
                    }
                    zMesh += mesh.CrossWireSpacing;
                }
            }
            // Model Bar
            foreach (var bar in member.MildReinforcement)
            {
                count++;
                if (count > limit) break;
                double dia = bar.Reinforcement.Diameter;
                double x = bar.FirstPoint.X * length;
                double barLength = (bar.LastPoint.X - bar.FirstPoint.X) * length;
                // Skip empty strands (diameter=0) or no length so that index is kept
                if (barLength * dia != 0)
                {
                    Solid_EdgeControl strandSolid = Solid.CreateCylinder<Solid_EdgeControl>(dia / 2, barLength, 8);
                    strandSolid.Translate(bar.FirstPoint.Z, height - GetReinforcementDepth(bar.FirstPoint.Y,height), x);
                    entityList.Add(strandSolid, Layers["Rebar"]);
                }
            }

            #region Insulation
            // Generated insulation if there are enough wythes and remaining height is > to zero
            if (member.NoOfWythes > 1 && length - member.TopEndBlock - member.BottomEndBlock > 0)
            {
                // Length 240 with end blocks of 12 gives a box 216 long starting at Z 12. In Y it
                // runs from the exterior wythe thickness to that plus the insulation thickness.
                var insulationSolid = Solid.CreateBox<Solid_EdgeControl>(width, member.InsulationThickness, length - member.TopEndBlock - member.BottomEndBlock);
                insulationSolid.Translate(0, member.ExteriorWytheThickness, member.BottomEndBlock);
                // Every solid is cut here, so strands, wires and bars are interrupted where they
                // cross the insulation. A null result leaves the entity unchanged. The insulation
                // box is only a cutter and is never added to the model.
                EntityList insulationTempEntityList = new EntityList();
                // For each entity
                for (int i = 0; i < entityList.Count; i++)
                {
                    // Cast as a solid
                    Solid_EdgeControl entity = entityList[i] as Solid_EdgeControl;
                    // Difference the entitity with with the insulation
                    var diffedEntity = Solid.Difference(entity, insulationSolid);
                    if (diffedEntity != null)
                    {
                        // if operation was successfull, remove the old entity and add the new entities generated. Assign the new entities the same layer as the original entity
                        entityList.RemoveAt(i);
                        // Steps back so the element that moved into slot i after RemoveAt is not
                        // skipped.
                        i--;
                        // Add the differenced entities to the temporary entity list to be added to the main list after the loop
                        foreach (var diff in diffedEntity)
                        {
                            diff.LayerIndex = entity.LayerIndex;
                            insulationTempEntityList.Add(diff);
                        }
                    }
                }

                // Add all of the generated entities after the loop to prevent the loop from iterating over concrete again
                foreach (Entity item in insulationTempEntityList)
                {
                    entityList.Add(item);
                }
            }
            #endregion

            #region Lifters
            // Temporary dimensions
            List<double> locFromLeft = new List<double>();
            double NumLifters = 1;
            double dimBetween = (width - 2 * member.InsertEdgeCover) / NumLifters;
            double dimFromLeft = member.InsertEdgeCover;

            // If dimension is zero, then the numLifters is more than 1, therefore calc new dimFromLeft and dimBetween. If not, then their set values are used.
            if (dimBetween <= 0)
            {
                dimFromLeft = member.InsertSolidWidth / 2;
                dimBetween = width - dimFromLeft * 2;
            }

            // Start and calc all lifter locations and save them in the locFromLeft list
            locFromLeft.Add(dimFromLeft);
            // Together with the first position, NumLifters of 1 gives two positions, one at the
            // edge cover from each side: width 96 and cover 12 give 12 and 84. If the covers leave
            // no room, each position moves to half the insert width in from its edge.
            for (int i = 0; i < NumLifters; i++)
            {
                dimFromLeft = dimFromLeft + dimBetween;
                locFromLeft.Add(dimFromLeft);
            }

            // Temporary solution for detirmining weather to lookup wythe thickness
            bool zones = new bool();
            if (member.NoOfWythes > 1)
            {
                zones = true;
            }
            else
            {
                zones = false;
            }

            // Draw an edge lifter or face lifter for every lifters in locFromLeft list
            foreach (var item in locFromLeft)
            {
                // If edge lifter options is selected, at edge lifter 
                if (member.ErectionEdgeLifter)
                {
                    // The edge lifter sits at the top end, Z = length. It is drawn before the face
                    // lifters at the same position, which then merge all concrete into one solid.
                    DrawEdgeLifter(ref entityList, new Point3D(item, 0.5, length));
                }

                // Draw a face lifter for every lifter point
                foreach (var solidLifterZonez in member.LiftPoints)
                {
                    // Face lifters sit on the face at Y = thickness; each LiftPoints value gives a
                    // Z position.
                    AddFaceLifter(ref entityList, new Point3D(item, height, solidLifterZonez.Value), member.InsertSolidWidth, member.InsertSolidHeight, zones);
                }
            }
            #endregion

            #region Voids
            // For each voidlocation
            foreach (var voidLocations in member.VoidLocations)
            {
                // Ensure the width and depth of the void are greater than 0
                if (voidLocations.Designation.Width > 0 && voidLocations.Designation.Height > 0)
                {
                    // Calculate the starting position and spacing between voids
                    double posFromSide = voidLocations.LocFromStart;
                    // Spacing is measured between void left edges. Width 96, start and end 6, void
                    // width 8 and 4 voids give (96 − 12 − 8) / 3 ≈ 25.33, so the last void ends at
                    // 90. With a single void this divides by zero in double arithmetic, giving
                    // infinity. That value is only added to the position after the one void is
                    // drawn.
                    double spacing = ((member.PanelWidth * 12) - voidLocations.LocFromEnd - voidLocations.LocFromStart - voidLocations.Designation.Width) / (voidLocations.NoOfVoids - 1);

                    // For every void in the selected line
                    for (int voidNumber = 0; voidNumber < voidLocations.NoOfVoids; voidNumber++)
                    {
                        // Draw an ellipse representing the void void shape
                        Region circleRegion = new Region(new Ellipse(Plane.XY, new Point2D(posFromSide + (voidLocations.Designation.Width / 2), voidLocations.Depth + (voidLocations.Designation.Height / 2)), (voidLocations.Designation.Width / 2.0001), (voidLocations.Designation.Height / 2.0001)));
                        // Ensure the void extends past the front and back faces of the member
                        double tempPaddingHole = 0.0001 * length;
                        // Create a mesh representing the void and extruding it the length of the member plus some padding, then covert it to a solid
                        Mesh tempMesh = circleRegion.ExtrudeAsMesh(new Vector3D(0, 0, length + tempPaddingHole - member.BottomEndBlock - member.TopEndBlock), 0.01, (Mesh.natureType)5);
                        // The ellipse radii use 2.0001, so it is slightly smaller than the
                        // designation. Its centre is at Depth + Height/2 in Y, so Depth is
                        // measured through the thickness. The extruded void spans from the bottom
                        // end block to the top end block, overrunning each by half the padding:
                        // length 240 with end blocks of 12 gives Z 11.988 to 228.012.
                        Solid_EdgeControl tempSolid = new Solid_EdgeControl(tempMesh.ConvertToSolid());
                        // Move the void to start at the bottom end block
                        tempSolid.Translate(0, 0, member.BottomEndBlock - (tempPaddingHole / 2));
                        // Variables to store the processed entities
                        var tempEntityList = new EntityList();
                        // Voids cut only concrete, so reinforcement and lifter parts pass through
                        // them. Holes and reveals, by contrast, cut every solid.
                        Solid_EdgeControl tempEnt = null;
                        // For every entity existing in the entityList
                        for (int i = 0; i < entityList.Count; i++)
                        {
                            // Attempt to cast the current index as a solid and ensure it is not null
                            if ((tempEnt = entityList[i] as Solid_EdgeControl) != null)
                            {
                                // If the current entity's layer is concrete
                                if (entityList[i].LayerIndex == Layers["Concrete"])
                                {
                                    // Difference the entities, remove the concrete fragment it intersects with and the void, and add it to the temp list
                                    Solid[] diffedEntity = Solid.Difference(tempEnt, tempSolid);
                                    if (diffedEntity != null)
                                    {
                                        entityList.RemoveAt(i);
                                        i--;
                                        foreach (var diff in diffedEntity)
                                        {
                                            diff.LayerIndex = tempEnt.LayerIndex;
                                            tempEntityList.Add(diff);
                                        }
                                    }
                                }
                            }
                        }
                        // Add all of the processed concrete fragments at the end of the loop to prevent the loop from iterating over them and varying it.
                        foreach (var entity in tempEntityList)
                        {
                            entityList.Add(entity);
                        }
                        // Update for the next void
                        posFromSide += spacing;
                    }
                }
            }
            #endregion

            #region Holes
            // For every hole
            foreach (var holes in member.Holes)
            {
                //Ensure height and width are not 0
                if (holes.Width * holes.Height > 0)
                {
                    // Create holes
                    var tempSolid = Solid.CreateBox<Solid_EdgeControl>(holes.Width, height, holes.Height);
                    // The box spans the full thickness, Y 0 to thickness. YLoc places it along Z.
                    tempSolid.Translate(holes.XLoc, 0, holes.YLoc);
                    // Temporary list to store processed entities
                    var tempEntityList = new EntityList();
                    // For every entity in the entityList
                    for (int i = 0; i < entityList.Count; i++)
                    {
                        // Ensure the current index is cast-able as a solid
                        Solid_EdgeControl holeTarget = entityList[i] as Solid_EdgeControl;
                        if (holeTarget != null)
                        {
                            // Create a check by difference the concrete from the holes
                            var diffedEntity = Solid.Difference(holeTarget, tempSolid);
                            // If check was passed
                            if (diffedEntity != null)
                            {
                                // Remove original entity and replace it with the fragments genereted by the difference. Ensure these fragments are on the same layers as the original entity
                                entityList.RemoveAt(i);
                                i--;
                                foreach (var diff in diffedEntity)
                                {
                                    diff.LayerIndex = holeTarget.LayerIndex;
                                    tempEntityList.Add(diff);
                                }
                            }
                        }
                    }
                    // Add all fragments back to the EntityList
                    foreach (var entity in tempEntityList)
                    {
                        entityList.Add(entity);
                    }
                }
            }
            #endregion

            #region Reveals
            // For every reveal
            foreach (var reveals in member.Reveals)
            {
                if (reveals.Width * reveals.Height * reveals.Depth > 0)
                {
                    double padding = 0.0001; // 1/10,000 * dimension
                    double[] paddings = new double[] { reveals.Width * padding, reveals.Depth * padding, reveals.Height * padding };
                    var tempSolid = Solid.CreateBox<Solid_EdgeControl>(reveals.Width + paddings[0], reveals.Depth + paddings[1], reveals.Height + paddings[2]);

                    // Exterior reveals are cut into the face at Y = 0; all others go into the face at
                    // Y = thickness.
                    if (reveals.Face == SideLocation.Exterior)
                    {
                        tempSolid.Translate(reveals.XLoc, 0, reveals.YLoc);
                    }
                    else
                    {
                        tempSolid.Translate(reveals.XLoc, height - reveals.Depth, reveals.YLoc);
                    }
                    // Centres the padded box on the nominal one, so it overruns each side by half
                    // the padding. Width 12 gives 0.0012, or 0.0006 per side, so the cut passes
                    // through the face rather than meeting it.
                    tempSolid.Translate(-paddings[0] / 2, -paddings[1] / 2, -paddings[2] / 2);
                    var tempEntityList = new EntityList();
                    for (int i = 0; i < entityList.Count; i++)
                    {
                        Solid_EdgeControl revealTarget = entityList[i] as Solid_EdgeControl;
                        if (revealTarget != null)
                        {
                            var diffedEntity = Solid.Difference(revealTarget, tempSolid);

                            if(diffedEntity != null)
                            {
                                entityList.RemoveAt(i);
                                i--;

                                foreach (var diff in diffedEntity)
                                {
                                    diff.LayerIndex = revealTarget.LayerIndex;
                                    tempEntityList.Add(diff);
                                }
                            }
                        }
                    }
                    foreach (var entity in tempEntityList) { entityList.Add(entity); }
                }
            }
            #endregion

            // Edge flags are set only after every boolean step, since each step puts new solids
            // into the list. Only concrete draws edges and silhouettes.
            for (int i = 0; i < entityList.Count; i++)
            {
                var selectedEntity = entityList[i];
                Solid_EdgeControl concrete = entityList[i] as Solid_EdgeControl;

                if (concrete == null)
                {
                    continue;
                }

                if (selectedEntity.LayerIndex == Layers["Concrete"])
                {
                    concrete.drawSilhouettes = true;
                    concrete.drawEdges = true;

                }
                else
                {
                    concrete.drawSilhouettes = false;
                    concrete.drawEdges = false;
                }
            }
            base.DoWork(worker, doWorkEventArgs);
        }

        protected override void WorkCompleted(ViewportLayout viewportLayout)
        {
            // Nothing is added if DoWork has not built the entity list.
            if (entityList == null)
                return;

            this.mainWindow.Layers = Layers;
            // Add geometry
            this.viewportLayout1.Entities.AddRange(entityList);
            // Refreash view
            this.viewportLayout1.Invalidate();
            // Update layer visibility
            this.mainWindow.SetLayerVisibility();

            base.WorkCompleted(viewportLayout);
        }

        /// <summary>
        /// The insert dimensions are fixed here. Only the position and the solid-zone block come
        /// from the member.
        /// </summary>
        private void AddFaceLifter(ref EntityList entList, Point3D point3D, double solidWidth, double solidHeight, bool hasSolidZones)
        {
            double tempPadding = ViewModel.Project.Member.PanelThickness;

            double cupDia = 3;
            double cover = 0.125;
            double topHeadDia = 1;
            double topHeadThick = 0.125;
            double barLength = 5;
            double barDia = 0.25;
            double botHeadDia = 1.5;
            double botHeadThick = 0.125;

            Solid_EdgeControl recessCup;
            EntityList tempEntList = FaceLifter(point3D, cupDia, cover, topHeadDia, topHeadThick, barLength, barDia, botHeadDia, botHeadThick, out recessCup);

            // Concrete under face lifters
            double topSpace = solidHeight;
            double botSpace = 0.0;
            // This block runs only for more than one wythe with a positive insert height and
            // width. The block spans the full thickness and is united with every concrete solid.
            // That puts concrete back into the insulation gap around the lifter and leaves the
            // concrete as a single solid.
            if ((topSpace > botSpace) && (solidWidth > 0) && hasSolidZones)
            {
                Solid_EdgeControl drilledHole;
                drilledHole = Solid.CreateBox<Solid_EdgeControl>(solidWidth, tempPadding, solidHeight);
                drilledHole.Translate(point3D.X - solidWidth / 2, 0, point3D.Z - solidHeight / 2);

                // Temp list of solids to unite, starting with the solid block
                List<Solid> tempListOfCutters = new List<Solid>();
                tempListOfCutters.Add(drilledHole);
                Solid_EdgeControl tempSolid = null;

                // Iterate over the solids and collect the concrete ones
                for (int q = 0; q < entList.Count; q++)
                {
                    tempSolid = entList[q] as Solid_EdgeControl;
                    if (tempSolid == null)
                    {
                        continue;
                    }

                    if (tempSolid.LayerIndex == Layers["Concrete"])
                    {
                        entList.RemoveAt(q);
                        q--;
                        tempListOfCutters.Add(tempSolid);
                    }
                }

                // Unite the collected solids and add the result back into entList
                Solid_EdgeControl union = new Solid_EdgeControl(Solid.Union(tempListOfCutters));
                entList.Add(union, Layers["Concrete"]);
            }

            // Special Difference, difference the concrete with the recess cup of the lifter
            EntityList removedListOfCutters = new EntityList();
            // The recess is cut after the block is united; in the other order the block would
            // refill it. Only concrete is cut here. The lifter parts are added after this loop, so
            // the recess does not cut them.
            for (int q = 0; q < entList.Count; q++)
            {
                var entToBeDiffed = entList[q] as Solid_EdgeControl;
                if (entToBeDiffed == null)
                {
                    continue;
                }

                if (entToBeDiffed.LayerIndex == Layers["Concrete"])
                {
                    Solid[] diffedEntity = Solid.Difference(entToBeDiffed, recessCup);

                    if (diffedEntity != null)
                    {
                        entList.RemoveAt(q);
                        q--;

                        foreach (Solid solid in diffedEntity)
                        {
                            solid.LayerIndex = entToBeDiffed.LayerIndex;
                            removedListOfCutters.Add(solid);
                        }
                    }
                }
            }

            // Add the differenced concrete back into the entities
            foreach (var entity in removedListOfCutters)
            {
                entList.Add(entity);
            }

            // Add temp solids
            entList.AddRange(tempEntList, Layers["Face Lifters"]);
        }

        /// <summary>
        /// plateWidth comes from Thickness − 1. The recess is cut from every solid, reinforcement
        /// included. It is cut before the plate and bars are added, so it never cuts them.
        /// </summary>
        private void DrawEdgeLifter(ref EntityList entList, Point3D point3D)
        {
            double tempPaddingThickness = ViewModel.Project.Member.Thickness - 1;
            double cupDia = 4;
            double cupWidth = 2;
            double plateCover = 0.75;
            double plateWidth = tempPaddingThickness;
            double plateDepth = 0.25;
            double plateHeight = 5;
            double topOpeningCover = 0.5;
            double topOpeningDia = 0.55;
            double botOpeningCover = 1;
            double botOpeningDia = 0.55;
            double tensionBarCover = 0.375;
            double tensionBarAngle = 20;
            double tensionBarLength = 24;
            Solid_EdgeControl recessCup;
            EntityList tempEntList = EdgeLifter(point3D, cupDia, cupWidth, plateCover, plateWidth, plateDepth, plateHeight, topOpeningCover, topOpeningDia, botOpeningCover, botOpeningDia, tensionBarCover, tensionBarAngle, tensionBarLength, out recessCup);


            // Solids under edge lifters
            EntityList differencedEntList = new EntityList();
            for (int i = 0; i < entList.Count; i++)
            {
                Solid_EdgeControl concrete = entList[i] as Solid_EdgeControl;
                if (concrete == null)
                {
                    continue;
                }
                // Difference the recess cup from the solid; if successful, replace the solid with the resulting fragments
                Solid[] diffedEntity = Solid.Difference(concrete, recessCup);
                if (diffedEntity != null)
                {
                    entList.RemoveAt(i);
                    i--;
                    foreach (var diff in diffedEntity)
                    {
                        diff.LayerIndex = concrete.LayerIndex;
                        differencedEntList.Add(diff);
                    }
                }
            }

            foreach (var entity in differencedEntList)
            {
                entList.Add(entity);
            }

            // Add temp solids
            entList.AddRange(tempEntList, Layers["Edge Lifters"]);
        }

        private EntityList EdgeLifter(Point3D liftingLocation, double cupDiameter, double cupWidth, double plateCover, double plateWidth, double plateDepth, double plateHeight, double topOpeningCover, double topOpeningDiameter, double botOpeningCover, double botOpeningDiameter, double tenionBarDiameter, double tensionbarAngle, double tensionBarLength, out Solid_EdgeControl recessCup)
        {
            EntityList tempEntList = new EntityList();

            // build the external cups
            Region reCup = new Region(new Circle(Plane.ZX, liftingLocation, cupDiameter / 2));
            // The cup disc lies in the ZX plane, centred on the lifting point at the top end, so
            // half of it is above the panel and the cut leaves a half-disc notch in the top edge.
            // It is extruded cupWidth along Y and centred in the plate width: with Thickness 8,
            // plateWidth is 7 and the cup spans Y 3.0 to 5.0 for a lifting point at Y 0.5.
            double spareWidth = plateWidth - cupWidth;
            recessCup = new Solid_EdgeControl(reCup.ExtrudeAsSolid(0, cupWidth, 0, .001));
            recessCup.Translate(0, spareWidth / 2, 0);

            var edgePlate = Solid.CreateBox<Solid_EdgeControl>(plateWidth, plateDepth, plateHeight);

            if(botOpeningDiameter > 0)
            {
                var botOpeningC = Solid.CreateCylinder<Solid_EdgeControl>(botOpeningDiameter / 2, plateDepth, 20);
                botOpeningC.Rotate(System.Math.PI / 2, Vector3D.AxisX);
                // Moving by −BoxMin puts the rotated cylinder's lower corner at the origin, so the
                // next translate places its edge rather than its axis.
                botOpeningC.Translate(new Vector3D((-1 * botOpeningC.BoxMin).ToArray()));
                botOpeningC.Translate(5 * plateWidth / 6 - botOpeningDiameter / 2, 0, botOpeningCover);

                Solid_EdgeControl[] pieces = Solid.Difference(edgePlate, botOpeningC);
                if (pieces != null)
                {
                    // Only the first piece of the difference is kept.
                    edgePlate = pieces[0];
                }
            }

            if (botOpeningDiameter > 0)
            {
                var botOpening2 = Solid.CreateCylinder<Solid_EdgeControl>(botOpeningDiameter / 2, plateDepth, 20);
                botOpening2.Rotate(System.Math.PI / 2, Vector3D.AxisX);
                botOpening2.Translate(new Vector3D((-1 * botOpening2.BoxMin).ToArray()));
                botOpening2.Translate(plateWidth / 6 - botOpeningDiameter / 2, 0, botOpeningCover);

                Solid_EdgeControl[] pieces = Solid.Difference(edgePlate, botOpening2);
                if (pieces != null)
                {
                    edgePlate = pieces[0];
                }
            }

            if (topOpeningDiameter > 0)
            {
                var topOpening = Solid.CreateCylinder<Solid_EdgeControl>(topOpeningDiameter / 2, plateDepth, 20);
                topOpening.Rotate(System.Math.PI / 2, Vector3D.AxisX);
                topOpening.Translate(new Vector3D((-1 * topOpening.BoxMin).ToArray()));
                topOpening.Translate(plateWidth / 2 - topOpeningDiameter / 2, 0, plateHeight - topOpeningDiameter - topOpeningCover);

                Solid_EdgeControl[] pieces = Solid.Difference(edgePlate, topOpening);
                if (pieces != null)
                {
                    edgePlate = pieces[0];
                }
            }
            
            // Rotate into proper position
            edgePlate.Rotate(System.Math.PI / 2, Vector3D.AxisZ);
            // The quarter turn about Z above maps the plate width onto Y and its depth onto −X.
            // This translate centres the depth on the lifter X and hangs the plate plateCover
            // below the lifting point. With length 240 the plate spans Z 234.25 to 239.25.
            edgePlate.Translate(liftingLocation.X + plateDepth / 2, liftingLocation.Y, liftingLocation.Z - plateHeight - plateCover);
            tempEntList.Add(edgePlate);

            double dZ, dY;
            // The product is zero when the diameter or length is zero or the half-angle has a zero
            // sine or cosine (0° or 180°). In that case only the plate is returned, so dY is never
            // zero in the divisions below.
            if (tenionBarDiameter * tensionBarLength * System.Math.Cos(tensionbarAngle / 2 * System.Math.PI / 180) * 2*tensionBarLength * System.Math.Sin(tensionbarAngle / 2 * System.Math.PI / 180) == 0)
                return tempEntList;
            else
                dY = 2*tensionBarLength*System.Math.Sin(tensionbarAngle / 2 * System.Math.PI / 180);
                  // Only the dY line belongs to the else. This line still runs on every path that
                  // reaches it, because the if branch has already returned.
                  dZ = tensionBarLength*System.Math.Cos(tensionbarAngle / 2 * System.Math.PI / 180);
            // Create a composite curve to make an optimized polyline
            double a = 4 * dZ / dY;
            // With a = 4·dZ/dY and this b, the curve z = b·x² + a·x passes through (0,0) and
            // (dY,0) and peaks at dZ at x = dY/2. Length 24 and angle 20° give dY = 2·24·sin10° ≈
            // 8.34 and dZ = 24·cos10° ≈ 23.64.
            double b = -a / dY;
            int segments = 20;
            double increment = dY / segments;
            double prevX = 0;
            List<Line> lines = new List<Line>();
            for (int i = 0; i < segments; i++)
            {
                double nextX = prevX + increment;
                double prevY = b * prevX * prevX + a * prevX;
                double nextY = b * nextX * nextX + a * nextX;
                Line line = new Line(prevX, 0, prevY, nextX, 0, nextY);
                prevX = nextX;
                lines.Add(line);
            }
            CompositeCurve tensionBarShape = new CompositeCurve(lines);

            //Sweeping the profile along the centerline
            Region tensionBarProfile = new Region(new Circle(Plane.XY, tenionBarDiameter / 2));
            Solid_EdgeControl tensionBar = tensionBarProfile.SweepAsSolid<Solid_EdgeControl>(tensionBarShape, .001, sweepMethodType.RotationalFrenet);
            // second tension bar rig
            Solid_EdgeControl tensionBar2 = tensionBarProfile.SweepAsSolid<Solid_EdgeControl>(tensionBarShape, .001, sweepMethodType.RotationalFrenet);
            //Translating pieces to location
            tensionBar.Translate(liftingLocation.X - dY / 2, liftingLocation.Y + plateWidth / 6, liftingLocation.Z - dZ - plateCover - plateHeight + botOpeningCover + botOpeningDiameter / 2);
            // Both bars are centred on the lifter X and lowered by dZ, so the apex sits at the
            // centre height of the bottom plate openings. They lie at 1/6 and 5/6 of the plate
            // width, the same offsets as those openings.
            tensionBar2.Translate(liftingLocation.X - dY / 2, liftingLocation.Y + plateWidth * 5 / 6, liftingLocation.Z - dZ - plateCover - plateHeight + botOpeningCover + botOpeningDiameter / 2);
            tempEntList.Add(tensionBar);
            tempEntList.Add(tensionBar2);

            return tempEntList;
        }

        private EntityList FaceLifter(Point3D liftingLocation, double cupDiameter, double cover, double topHeadDia, double topHeadThick, double barLength, double barDia, double botHeadDia, double botHeadThick, out Solid_EdgeControl recessCup)
        {
            var tempEntList = new EntityList();

            recessCup = Solid.CreateSphere<Solid_EdgeControl>(cupDiameter / 2, 20, 20);
            recessCup.Translate(liftingLocation.X, liftingLocation.Y, liftingLocation.Z);

            // Create wire mesh 
            var wireMesh = Solid.CreateCylinder<Solid_EdgeControl>(barDia / 2, barLength, 20);
            // A quarter turn about X turns the Z-axis cylinder toward −Y. The translate then puts
            // the bar between Y = cover and Y = cover + barLength, with a head at each end of that
            // span.
            wireMesh.Rotate(System.Math.PI / 2, Vector3D.AxisX);
            wireMesh.Translate(0, barLength + cover, 0);

            // Create top Head
            Solid_EdgeControl wireMeshTopHead = Solid.CreateCylinder<Solid_EdgeControl>(topHeadDia / 2, topHeadThick, 20);
            wireMeshTopHead.Rotate(System.Math.PI / 2, Vector3D.AxisX);
            wireMeshTopHead.Translate(0, topHeadThick + cover, 0);

            // Create bot Head
            Solid_EdgeControl wireMeshBotHead = Solid.CreateCylinder<Solid_EdgeControl>(botHeadDia / 2, botHeadThick, 20);
            wireMeshBotHead.Rotate(System.Math.PI / 2, Vector3D.AxisX);
            wireMeshBotHead.Translate(0, cover + barLength, 0);


            // Each head lies within the bar's span along Y, so each union joins touching solids.
            // Only the first resulting piece is kept.
            wireMesh = Solid.Union(wireMesh, wireMeshTopHead)[0];
            wireMesh = Solid.Union(wireMesh, wireMeshBotHead)[0];
            tempEntList.Add(wireMesh);

            // The solid is already in the list, but the list holds this same object, so these
            // transforms still apply to it. The half turn about Z flips the anchor to point into
            // the panel from the face at Y = thickness: with thickness 8 it spans Y 7.875 down to
            // 2.875.
            wireMesh.Rotate(System.Math.PI, Vector3D.AxisZ);
            wireMesh.Translate(liftingLocation.X, liftingLocation.Y, liftingLocation.Z);


            return tempEntList;
        }
        
        /// <summary>
        /// Thickness 8 and depth 2 give 6 when the top in form is Interior, and 2 otherwise.
        /// </summary>
        private double GetReinforcementDepth(double inputDepth, double thickness)
        {
            return ViewModel.Project.Member.TopInForm == SideLocation.Interior ? thickness - inputDepth : inputDepth;
        }
    }
}
