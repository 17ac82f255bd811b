using System;
using Renledex.Core.Material;
using Renledex.Core.Section;
using Renledex.Core.Voids;
using Renledex.Core.Geometry;
using Renledex.Core.Connection;
using Renledex.Core.Reinforcement;
using System.Collections.Generic;
using System.Linq;
using Renledex.Core.Interfaces;
using System.IO;
using Renledex.Core.Entity;
using Renledex.Utilities;


namespace Renledex.Core.Members
{
    using Math = System.Math;
    /// <summary>
    /// This class encapsulates the section analysis of a compression member.
    /// </summary>
    public partial class CompressionMember : StaticEntity, IRenledexRead<CompressionMember>, IRenledexWrite
    {
        #region section analysis

        public static partial class CompressionMemberMethods
        {
            /// <summary>
            /// Gets the bottom of the insulation.
            /// </summary>
            private static double GetInsulationBottom(CompressionMember member, List<CompressionMember.MemberReveals> reveals, double y)
            {
                // A single-wythe panel has no insulation layer.
                if (member.NoOfWythes == 1)
                {
                    return Double.NegativeInfinity;
                }

                // Y is a fraction of the panel height, in the range 0 to 1, because Height is in
                // feet and the end blocks are in inches. Inside a solid end block there is no
                // insulation, so negative infinity gives an empty insulation band.
                if (y < member.BottomEndBlock / (member.Height * 12))
                {
                    return Double.NegativeInfinity;
                }

                // This is the same test for the top end block. Y above the start of the top block,
                // as a fraction, is solid concrete.
                if (y > (member.Height * 12 - member.TopEndBlock) / (member.Height * 12))
                {
                    return Double.NegativeInfinity;
                }

                double tempWidth = member.InteriorWytheThickness;
                var enumInterior = reveals.GetEnumerator();
                SideLocation tempSide = SideLocation.Interior;
                double tempDepth = 0d;

                // With the interior on top in the form, the layers are counted from the exterior
                // wythe instead.
                if (member.TopInForm == SideLocation.Interior)
                {
                    tempSide = SideLocation.Exterior;
                    tempWidth = member.ExteriorWytheThickness;
                }

                while (enumInterior.MoveNext())
                {
                    if (enumInterior.Current.Face == tempSide)
                    {
                        tempDepth = Math.Max(enumInterior.Current.Depth, tempDepth);
                    }
                }

                // The bottom of the insulation is the wythe thickness, pushed deeper only when a
                // reveal on that face cuts past the wythe. For example, with a 3 inch wythe and a
                // 4 inch reveal, the result is 3 + 1 = 4.
                return tempWidth + Math.Max(0, tempDepth - tempWidth);
            }

            /// <summary>
            /// Gets the top of the insulation.
            /// </summary>
            private static double GetInsulationTop(CompressionMember member, List<CompressionMember.MemberReveals> reveals, double y)
            {
                if (member.NoOfWythes == 1)
                {
                    return Double.PositiveInfinity;
                }

                // These checks match GetInsulationBottom. Positive infinity here, paired with
                // negative infinity there, means that no insulation exists in a solid region.
                if (y < (member.BottomEndBlock / (member.Height * 12))) { return Double.PositiveInfinity; }
                if (y > (member.Height * 12 - member.TopEndBlock) / (member.Height * 12)) { return Double.PositiveInfinity; }

                // The top of the insulation is measured from the bottom face, so it is the panel
                // thickness less the other wythe.
                double tempWidth = member.PanelThickness - member.ExteriorWytheThickness;
                var enumInterior = reveals.GetEnumerator();
                SideLocation tempSide = SideLocation.Exterior;
                double tempDepth = 0d;

                if (member.TopInForm == SideLocation.Interior)
                {
                    tempSide = SideLocation.Interior;
                    tempWidth = member.PanelThickness - member.InteriorWytheThickness;
                }

                while (enumInterior.MoveNext())
                {
                    if (enumInterior.Current.Face == tempSide)
                    {
                        tempDepth = Math.Max(enumInterior.Current.Depth, tempDepth);
                    }
                }

                // A reveal deeper than the top wythe lowers the insulation top by the excess,
                // mirroring the bottom calculation.
                return tempWidth - Math.Max(0, tempDepth - (member.PanelThickness - tempWidth));
            }

            /// <summary>
            /// Gets the start of the top face, less the deepest reveal on that face.
            /// </summary>
            private static double GetTopStart(CompressionMember member, List<CompressionMember.MemberReveals> reveals)
            {
                double tempDepth = 0;
                SideLocation tempSide = SideLocation.Exterior;
                double tempWidth = member.PanelThickness;

                if (member.TopInForm == SideLocation.Interior)
                {
                    tempSide = SideLocation.Interior;
                }

                var enumInterior = reveals.GetEnumerator();

                while (enumInterior.MoveNext())
                {
                    if (enumInterior.Current.Face == tempSide)
                    {
                        tempDepth = Math.Max(enumInterior.Current.Depth, tempDepth);
                    }
                }

                // The top face sits at the full thickness less the deepest reveal on that face.
                // With no reveals, it is the full panel thickness.
                return tempWidth - tempDepth;
            }

            /// <summary>
            /// Gets the voids of the wall section.
            /// </summary>
            /// <param name="topInterior">Defines if the top side is the interior side.</param>
            private static PolygonalSection GetVoids(CompressionMember member, bool topInterior)
            {
                // variables used later
                double tempSpacing;
                double tempLocFromBottomEdge;
                double area;
                double scaler;

                // create the polygonal section
                PolygonalSection tempSection = new PolygonalSection()
                {
                    // assign the material
                    Material = member.ConcreteData
                };

                // convert the width to inches
                double tempWidth = (member.PanelWidth * 12);

                // all the voids
                foreach (VoidLocation vl in member.VoidLocations)
                {
                    // True ellipse area from the designation's full width and height. For example,
                    // a 4 by 2 void gives pi times 2 times 1, about 6.28. A zero width or height
                    // skips the void entirely, before the spacing division below can run.
                    double tempArea = Math.PI * vl.Designation.Width / 2d * vl.Designation.Height / 2d;
                    if (tempArea == 0) { continue; }

                    // spacing between the voids
                    tempSpacing = (tempWidth - vl.LocFromStart - vl.LocFromEnd - vl.Designation.Width) / (vl.NoOfVoids - 1);

                    // find where the first void should start
                    tempLocFromBottomEdge = vl.LocFromStart;

                    // check to see if its centered
                    if (vl.NoOfVoids == 1)
                    {
                        // A single void is centred across the panel width, ignoring LocFromStart
                        // and LocFromEnd. The spacing computed above is a division by zero in that
                        // case, but it is only added after the one void is placed.
                        tempLocFromBottomEdge = ((member.PanelWidth) * 12 / 2 - (vl.Designation.Width / 2));
                    }

                    // we need to duplicate for the amount of voids
                    for (int i = 0; i < vl.NoOfVoids; i++)
                    {
                        // find out the depth of the void
                        double tempDepth = member.PanelThickness - vl.Depth - (vl.Designation.Height / 2);

                        // measure from the other face when the top is the interior side
                        if (topInterior)
                        {
                            // Mirrors the centre depth through the panel thickness so the void is
                            // measured from the opposite face.
                            tempDepth = member.PanelThickness - tempDepth;
                        }

                        // make a new design void
                        Polygon tempDesignPoly = Polygon.CreateElipse(vl.Designation.Width, vl.Designation.Height, 20);

                        // get the area of this void
                        area = tempDesignPoly.Area();

                        // get the correct ratio
                        scaler = tempArea / area;
                        // Damps the area correction: the polygon is scaled by half the ratio's
                        // excess, so a ratio of 1.04 gives a scale of 1.02 on each axis. Because
                        // both axes grow, the polygon area grows by about the full ratio (1.02
                        // squared is about 1.04), matching the true ellipse area.
                        scaler = (scaler - 1) / 2 + 1;

                        // resize the void
                        tempDesignPoly = Polygon.CreateElipse(vl.Designation.Width * scaler, vl.Designation.Height * scaler, 20);

                        // reverse the verticies
                        tempDesignPoly.Verticies.Reverse();

                        // align the ellipse
                        tempDesignPoly.Translate(vl.Designation.Width / 2d + tempLocFromBottomEdge, tempDepth);

                        // add the ellipse that fixes area
                        tempSection.Polygon.Add(tempDesignPoly);

                        // add onto the location from the bottom edge
                        tempLocFromBottomEdge += tempSpacing;
                    }
                }

                // return the polygon
                return tempSection;
            }

            /// <summary>
            /// Adds a section to the wythe, offset by the given origin.
            /// </summary>
            private static void MergeWythes(ref MultiSection wythe, MultiSection addition, Point2D orgin)
            {
                if (addition.Sections.Count > 0)
                {
                    // This shifts the origin of the added section itself, so the caller's object
                    // is modified. Empty sections are never added and are not shifted.
                    addition.Orgin.X = addition.Orgin.X + orgin.X;
                    addition.Orgin.Y = addition.Orgin.Y + orgin.Y;
                    wythe.Sections.Add(addition);
                }
            }

            /// <summary>
            /// Builds the sorted, distinct fractions of the panel height where the section changes.
            /// The fractions 0 and 1 are always present, so the list always has at least two
            /// entries. Hole and reveal edges, as well as the end block limits of multi-wythe
            /// panels, are added. All inch values are divided by the height in feet times 12.
            /// </summary>
            private static List<double> RegionMarkers(CompressionMember member)
            {
                List<double> tempList = new List<double>();
                double tempPoint;

                // add a temporary variable for the top of the wythe
                tempList.Add(0);

                // do the start
                tempList.Add(1);

                // holes
                foreach (MemberHoles hole in member.Holes)
                {
                    tempPoint = hole.YLoc / (member.Height * 12);
                    // AddUnique keeps repeated edge positions from producing zero-length regions.
                    tempList.AddUnique(tempPoint);

                    tempPoint = (hole.YLoc + hole.Height) / (member.Height * 12);
                    tempList.AddUnique(tempPoint);
                }

                // do the reveals
                foreach (MemberReveals reveal in member.Reveals)
                {
                    tempPoint = reveal.YLoc / (member.Height * 12);
                    tempList.AddUnique(tempPoint);

                    tempPoint = (reveal.YLoc + reveal.Height) / (member.Height * 12);
                    tempList.AddUnique(tempPoint);
                }

                // add for the concrete block heights
                if (member.NoOfWythes > 1)
                {
                    // Only multi-wythe panels have insulation that stops at the end blocks, so
                    // only they need these breaks.
                    tempList.AddUnique(member.BottomEndBlock / (member.Height * 12));
                    tempList.AddUnique((member.Height * 12 - member.TopEndBlock) / (member.Height * 12));
                }

                // sort the list
                tempList.Sort();

                // return the list
                return tempList;
            }

            private static Concrete SectionConcrete(CompressionMember member)
            {
                // A deep clone, so edits to the section's material do not reach the member's
                // concrete.
                return member.ConcreteData.DeepClone<Concrete>();
            }

            /// <summary>
            /// This method swaps the values around.
            /// </summary>
            private static void Swap(ref double a, ref double b)
            {
                double temp = a;
                a = b;
                b = temp;
            }
        }

        #endregion

        #region subclasses

        /// <summary>
        /// Holes within a panel, could be a void or an embed setup.
        /// </summary>
        [Serializable]
        public class MemberHoles : StaticEntity, IRenledexRead<CompressionMember.MemberHoles>, IRenledexWrite
        {
            // variables to hold stuff
            double height;
            double width;
            double xLoc;
            double yLoc;

            /// <summary>
            /// Constructor for a wall opening.
            /// </summary>
            public MemberHoles()
            {
            }

            /// <summary>
            /// Gets or sets the length of the void.
            /// </summary>
            public double Height
            {
                get { return height; }
                set { SetField(ref height, value, "Height"); }
            }

            /// <summary>
            /// Gets or sets the width of the void.
            /// </summary>
            public double Width
            {
                get { return width; }
                set { SetField(ref width, value, "Width"); }
            }

            /// <summary>
            /// Gets or sets the location from the side of the panel.
            /// </summary>
            public double XLoc
            {
                get { return xLoc; }
                set { SetField(ref xLoc, value, "XLoc"); }
            }

            /// <summary>
            /// Gets or sets the location from the bottom of the panel.
            /// </summary>
            public double YLoc
            {
                get { return yLoc; }
                set { SetField(ref yLoc, value, "YLoc"); }
            }

            #region read, clone, and write

            /// <summary>
            /// Method to read in an existing object.
            /// </summary>
            /// <param name="reader">Binary file reader.</param>
            /// <param name="references">Object references so we don't make duplicates.</param>
            /// <param name="checkReferences">Do we need to check for references? The answer will probably be yes, but this parameter is here just in case.</param>
            /// <returns>Returns the object.</returns>
            public new static MemberHoles Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
            {
                // check to see if this object is null
                if (reader.ReadBoolean())
                {
                    // return the new object
                    return new MemberHoles().ReadFile(ref reader, ref references, checkReferences);
                }
                // return an empty object
                return new MemberHoles();
            }

            /// <summary>
            /// Makes a deep copy of the object.
            /// </summary>
            /// <returns>Returns the copy.</returns>
            public new MemberHoles Clone()
            {
                // make a deep clone
                MemberHoles newObj = this.DeepClone();

                // set the fields incase they are not in the file version
                newObj.XLoc = this.XLoc;
                // Each value is copied explicitly after the deep clone so that the copy holds the
                // current values.
                newObj.YLoc = this.YLoc;
                newObj.Width = this.Width;
                newObj.Height = this.Height;

                // return the new object
                return newObj;
            }

            /// <summary>
            /// Method to read in an existing object.
            /// </summary>
            /// <param name="reader">Binary file reader.</param>
            /// <param name="references">Object references so we don't make duplicates.</param>
            /// <param name="checkReferences">Do we need to check for references? The answer will probably be yes, but this parameter is here just in case.</param>
            /// <returns>Returns the object.</returns>
            public MemberHoles ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
            {
                // declare variables
                int reference = -1;

                // check the references
                if (checkReferences)
                {
                    // read in the reference
                    reference = reader.ReadInt32();

                    // do we already have this object?
                    if (references.ContainsKey(reference) && checkReferences)
                    {
                        // return the already create object
                        return (MemberHoles)references[reference];
                    }

                    // add to the existing objects
                    if (checkReferences)
                    {
                        // The object is registered before its body is read, so that later
                        // references to the same id resolve to this instance.
                        references.Add(reference, this);
                    }
                }

                // read the type name
                reader.ReadString();

                // read in the version
                reader.ReadString();

                // read the base
                base.ReadFile(ref reader, ref references, false);

                // read the data
                this.Height = reader.ReadDouble();
                this.Width = reader.ReadDouble();
                this.XLoc = reader.ReadDouble();
                // This is assigned to the field, not the property, so no change notification fires
                // for YLoc while loading. The read order must match the write order in WriteFile:
                // height, width, xLoc, yLoc.
                this.yLoc = reader.ReadDouble();

                return this;
            }

            /// <summary>
            /// Method to write out the object to a byte array.
            /// </summary>
            /// <param name="writer">Data output stream.</param>
            /// <param name="references">Object references so we don't make duplicates.</param>
            /// <param name="checkReferences">Do we need to check for references? The answer will probably be yes, but this parameter is here just in case.</param>
            public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
            {
                // check the references
                if (references.ContainsKey(this) && checkReferences)
                {
                    // write the reference
                    writer.Write(references[this]);

                    // we are done
                    return;
                }

                // add to the existing objects
                if (checkReferences)
                {
                    // The id is the dictionary count at the time of insertion, so ids run 0, 1, 2,
                    // and so on in write order. The reader must meet the objects in the same
                    // order.
                    references.Add(this, references.Count);
                    writer.Write(references[this]);
                }


                // get the object type
                Type myType = typeof(MemberHoles);

                // write the type and the version
                writer.Write(myType.FullName);
                // The type name and assembly version are written here, and ReadFile reads both
                // back and discards them.
                writer.Write(myType.Assembly.GetName().Version.ToString());

                // write the base
                base.WriteFile(ref writer, ref references, false);

                // write the data to the class
                writer.Write(this.height);
                writer.Write(this.width);
                writer.Write(this.xLoc);
                writer.Write(this.yLoc);
            }
            #endregion

            #region calculations

            /// <summary>
            /// X is along the height, as a fraction of the panel height. Z is across the width, in
            /// the same units as XLoc. The Y range spans the whole panel thickness, so every hole
            /// passes through all the layers.
            /// </summary>
            internal void BoundingBox(CompressionMember compressionMember, out Point3D holeMin, out Point3D holeMax)
            {
                holeMin = new Point3D()
                {
                    X = YLoc / (compressionMember.Height * 12),
                    Y = 0,
                    Z = XLoc
                };
                holeMax = new Point3D()
                {
                    X = holeMin.X + Height / (compressionMember.Height * 12),
                    Y = holeMin.Y + compressionMember.PanelThickness,
                    Z = holeMin.Z + Width
                };
            }
            #endregion
        }



        /// <summary>
        /// Reveals on a face of a panel.
        /// </summary>
        [Serializable]
        public partial class MemberReveals : StaticEntity, IRenledexRead<MemberReveals>, IRenledexWrite
        {
            // variables to hold stuff
            double depth;
            double height;
            SideLocation sideLocation;
            double width;
            double xLoc;
            double yLoc;

            /// <summary>
            /// Constructor for a wall opening.
            /// </summary>
            public MemberReveals()
            {
            }

            /// <summary>
            /// Gets or sets the depth of the reveal.
            /// </summary>
            public double Depth
            {
                get { return depth; }
                set { SetField(ref depth, value, "Depth"); }
            }

            /// <summary>
            /// Gets or sets the side location of the reveal.
            /// </summary>
            public SideLocation Face
            {
                get { return sideLocation; }
                set { SetField(ref sideLocation, value, "Face"); }
            }

            /// <summary>
            /// Gets or sets the length of the void.
            /// </summary>
            public double Height
            {
                get { return height; }
                set { SetField(ref height, value, "Height"); }
            }

            /// <summary>
            /// Gets or sets the width of the void.
            /// </summary>
            public double Width
            {
                get { return width; }
                set { SetField(ref width, value, "Width"); }
            }

            /// <summary>
            /// Gets or sets the location from the side of the panel.
            /// </summary>
            public double XLoc
            {
                get { return xLoc; }
                set { SetField(ref xLoc, value, "XLoc"); }
            }

            /// <summary>
            /// Gets or sets the location from the bottom of the panel.
            /// </summary>
            public double YLoc
            {
                get { return yLoc; }
                set { SetField(ref yLoc, value, "YLoc"); }
            }

            #region read, clone, and write

            /// <summary>
            /// Method to read in an existing object.
            /// </summary>
            /// <param name="reader">Binary file reader.</param>
            /// <param name="references">Object references so we don't make duplicates.</param>
            /// <param name="checkReferences">Do we need to check for references? The answer will probably be yes, but this parameter is here just in case.</param>
            /// <returns>Returns the object.</returns>
            public new static MemberReveals Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
            {
                // check to see if this object is null
                if (reader.ReadBoolean())
                {
                    // return the new object
                    return new MemberReveals().ReadFile(ref reader, ref references, checkReferences);
                }
                // return an empty object
                return new MemberReveals();
            }

            /// <summary>
            /// Makes a deep copy of the object.
            /// </summary>
            /// <returns>Returns the copy.</returns>
            public new MemberReveals Clone()
            {
                // make a deep clone
                MemberReveals newObj = this.DeepClone();

                // set the fields incase they are not in the file version
                newObj.XLoc = this.XLoc;
                newObj.YLoc = this.YLoc;
                newObj.Width = this.Width;
                newObj.Height = this.Height;
                newObj.Depth = this.Depth;

                // return the new object
                return newObj;
            }
            #endregion
        }
        
        #endregion
    }
}
