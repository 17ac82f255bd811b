/*
 * Keeps the member's change notifications current and builds its structural cross-sections along
 * its length. Collection handlers subscribe to each added child and unsubscribe from each removed
 * one. Collection and child changes are re-raised as a property change named after the owning
 * collection, so listeners watch only the member. The nested static methods split the member into
 * spans, assemble a composite section for each span from strips, legs and voids, and return them
 * as regions. The eccentricity helper uses those regions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;

using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.Material;
using Renledex.Core.Reinforcement;
using Renledex.Core.Entity;
using Renledex.Core.Voids;
using Renledex.Core.Section;
using Renledex.Core.Interfaces;

namespace Renledex.Core.Members
{
    public partial class CompressionMember : StaticEntity, IRenledexRead<CompressionMember>, IRenledexWrite
    {
        #region Properties
        /// <summary>
        /// Any property change on a single segment is reported as a change of the whole
        /// StructuralSegments collection.
        /// </summary>
        private void StructuralSegment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("StructuralSegments");
        }
        /// <summary>
        /// Acts on NewItems and OldItems whatever the action is, so a Replace both subscribes the
        /// incoming segments and unsubscribes the outgoing ones.
        /// </summary>
        private void StructuralSegments_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var en = e.NewItems;
            if (en != null)
            {
                foreach (StructuralSegment seg in e.NewItems)
                {
                    seg.PropertyChanged += new PropertyChangedEventHandler(StructuralSegment_PropertyChanged);
                }
            }
            if (e.OldItems != null)
            {
                foreach (StructuralSegment seg in e.OldItems)
                {
                    // Removing a freshly created delegate still works, because delegates compare
                    // equal when their target and method match.
                    seg.PropertyChanged -= new PropertyChangedEventHandler(StructuralSegment_PropertyChanged);
                }
            }
            this.NotifyPropertyChanged("StructuralSegments");
        }
        #endregion

        /// <summary>
        /// Re-raises a surcharge entity's property change as a SurchargeLoadEntities change.
        /// </summary>
        private void surchargeLoadEntities_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("SurchargeLoadEntities");
        }

        #region helpers
        /// <summary>
        /// Returns 0 when the top is the interior face, otherwise the full panel thickness, which
        /// puts the reference face at the opposite side.
        /// </summary>
        private double SystemDatum()
        {
            double datum = 0.0;
            if (this.TopInForm != SideLocation.Interior)
                datum = this.PanelThickness;
            return datum;
        }
        /// <summary>
        /// Computes a length-weighted average of the section centroids Cy over all spans, with the
        /// exterior face on top. For example, spans 0–0.5 and 0.5–1 on a Height of 10 with Cy 3 and
        /// 5 give (3·5 + 5·5) / 10 = 4.
        /// </summary>
        private double SystemEccenticity()
        {
            SectionRegionList regions = CompressionMemberMethods.BuildSections(this, SideLocation.Exterior);
            double centroid = 0.0;
            double height = 0.0;
            foreach (Region<BaseSection> reg in regions)
            {
                // Insulated sections are put in the service composite state and recomputed before
                // Cy is read, so the centroid reflects service-level composite action.
                InsulatedWallSection isec = reg.iEnd as InsulatedWallSection;
                if (isec != null)
                {
                    (reg.iEnd as InsulatedWallSection).SetPercentComposite(InsulatedWallSection.CompositeStates.Service);
                    (reg.iEnd as InsulatedWallSection).UpdateSectionProperties();
                }
                // Span markers are scaled by Height, so each span's weight is its share of the
                // member height.
                double localHeight = (reg.End.X - reg.Start.X) * this.Height; //a point is 1 so this is a reduced height procedure
                centroid += reg.iEnd.Cy * localHeight;
                height += localHeight;
            }
            return centroid / height;
        }

        #endregion

        #region events
        /// <summary>
        /// Subscriptions change only on Add and Remove actions; any other action just raises the
        /// notification.
        /// </summary>
        private void voidLocs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var en = e.NewItems;
                if (en != null)
                {
                    foreach (VoidLocation door in e.NewItems)
                    {
                        door.PropertyChanged += new PropertyChangedEventHandler(voidLoc_PropertyChanged);
                    }
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                {
                    foreach (VoidLocation door in e.OldItems)
                    {
                        door.PropertyChanged -= new PropertyChangedEventHandler(voidLoc_PropertyChanged);
                    }
                }
            }
            this.NotifyPropertyChanged("VoidLocations");
        }

        /// <summary>
        /// Re-raises a void location's property change as a VoidLocations change.
        /// </summary>
        private void voidLoc_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("VoidLocations");
        }

        /// <summary>
        /// Each item in the collection must be a WindLoadEntity, because the foreach cast throws
        /// for any other type.
        /// </summary>
        private void vertDistLoadEntities_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                IList items = (IList)e.NewItems;
                if (items != null)
                {
                    foreach (WindLoadEntity item in e.NewItems)
                    {
                        item.PropertyChanged += new PropertyChangedEventHandler(vertDistLoadEntities_PropertyChanged);
                    }
                }
            }
            //if this was a remove operation then unregister the event handler
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                {
                    foreach (WindLoadEntity item in e.OldItems)
                    {
                        item.PropertyChanged -= new PropertyChangedEventHandler(vertDistLoadEntities_PropertyChanged);
                    }
                }
            }
            this.NotifyPropertyChanged("VertDistLoadEntities");
        }
        /// <summary>
        /// Re-raises a wind load entity's property change as a VertDistLoadEntities change.
        /// </summary>
        private void vertDistLoadEntities_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("VertDistLoadEntities");
        }

        /// <summary>
        /// Unlike the other collection handlers, this one raises no notification for the collection
        /// change itself. Only later property changes on a designation report VoidDesignations.
        /// </summary>
        private void voidDesignations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                IList items = (IList)e.NewItems;
                if (items != null)
                {
                    foreach (VoidDesignation room in e.NewItems)
                    {
                        room.PropertyChanged += new PropertyChangedEventHandler(voidDesignations_PropertyChanged);
                    }
                }
            }
            //if this was a remove operation then unregister the event handler
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                {
                    foreach (VoidDesignation room in e.OldItems)
                    {
                        room.PropertyChanged -= new PropertyChangedEventHandler(voidDesignations_PropertyChanged);
                    }
                }
            }
        }
        private void voidDesignations_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("VoidDesignations");
        }

        #endregion

        #region CompositeMethods
        /// <summary>
        /// Methods which return composite properties based on the class members
        /// </summary>
        public static partial class CompressionMemberMethods
        {
            /// <summary>
            /// Produces one region per pair of adjacent length markers. Each region holds a single
            /// section at both ends. Inside a span, cross-section markers at the span midpoint
            /// split the thickness into strips. Strips that contain a hole are dropped, and the
            /// rest are combined with legs and voids.
            /// </summary>
            public static SectionRegionList BuildSections(CompressionMember member, SideLocation topFace)
            {
                double memberCompositeBottom, memberCompositeTop, bottomInsulation,TopInsulation;
                Region<BaseSection> region;
                // The geometry is flipped whenever the face requested on top differs from the face
                // the member was formed with on top.
                bool topCorrect = (member.TopInForm != topFace);
                SectionRegionList regList = new SectionRegionList();
                Concrete mix = SectionConcrete(member);
                List<double> row = RegionMarkers(member);
                for (int i = 0; i < row.Count - 1; i++)
                {
                    List<BaseSection> column = new List<BaseSection>();
                    // Section properties for a span are sampled at its midpoint. Markers 0.2 and
                    // 0.6, for example, sample at 0.4.
                    double width = (row[i] + row[i + 1]) / 2;
                    List<double> step = CrossSectionMarkers(member, width);
                    for (int j = 0; j < step.Count - 1; j++)
                    {
                        // Holes and reveals are tested at each strip's midpoint, so a strip is
                        // either wholly kept or wholly dropped.
                        double v = (step[j] + step[j + 1]) / 2;
                        if (member.GetHolesAt(v, width).Count == 0)
                        {
                            List<MemberReveals> reveals = member.GetRevealsAt(v, width);
                            memberCompositeBottom = GetBottomStart(member, reveals);
                            memberCompositeTop = GetTopStart(member, reveals);
                            bottomInsulation = GetInsulationBottom(member, reveals,width);
                            TopInsulation = GetInsulationTop(member, reveals, width);

                            // Swaps the bottom and top limits, then measures each from the other
                            // face. With thickness 8, a composite layer from 0 to 3 becomes 5 to
                            // 8.
                            if (topCorrect)
                            {
                                Swap(ref memberCompositeBottom, ref memberCompositeTop);
                                Swap(ref bottomInsulation, ref TopInsulation);
                                bottomInsulation = member.PanelThickness - bottomInsulation;
                                memberCompositeTop = member.PanelThickness - memberCompositeTop;
                                TopInsulation = member.PanelThickness - TopInsulation;
                                memberCompositeBottom = member.PanelThickness - memberCompositeBottom;
                            }
                            // CreateSection may return null for a strip, and such strips are
                            // skipped. The strip bounds step[j] and step[j+1] are passed
                            // unflipped.
                            BaseSection section = CreateSection(memberCompositeBottom, memberCompositeTop, step[j], step[j + 1], bottomInsulation, TopInsulation);
                            if (section != null)
                            {
                                section.Material = mix;
                                column.Add(section);
                                column[column.Count - 1].UpdateSectionProperties();
                            }
                        }
                    }
                    // The topCorrect flag also places legs and voids on the flipped side, so they
                    // match the mirrored strips.
                    List<BaseSection> legs = GetMemberLegs(member, topCorrect);
                    PolygonalSection void1 = GetVoids(member, topCorrect);
                    BaseSection SpanSec = CreateSection(column, legs, void1);

                    // Composite factors are copied from the member. The service state is selected
                    // so the section properties computed below are service values.
                    if (SpanSec is InsulatedWallSection)
                    {
                        InsulatedWallSection composite = SpanSec as InsulatedWallSection;
                        composite._compDeflection = member.CompositeDeflection;
                        composite._compService = member.CompositeService;
                        composite._compUltimate = member.CompositeUtimate;
                        composite.SetPercentComposite(InsulatedWallSection.CompositeStates.Service);

                        // TopWytheStructural is true when the structural wythe is the face now on
                        // top.
                        if (topFace != SideLocation.Interior)
                            composite.TopWytheStructural = member.StructuralWythe == SideLocation.Exterior;
                        else
                            composite.TopWytheStructural = member.StructuralWythe == SideLocation.Interior;
                    }

                    // Spans whose combined section is null produce no region, so the returned list
                    // may have gaps or be empty.
                    if (SpanSec != null)
                    {
                        SpanSec.Material = mix;
                        SpanSec.UpdateSectionProperties();
                        region = new Region<BaseSection>();
                        region.iEnd = SpanSec;
                        region.Start = new Point3D(row[i], 0.0, 0.0);
                        region.jEnd = SpanSec;
                        region.End = new Point3D(row[i + 1], 0.0, 0.0);
                        regList.Add(region);
                    }
                }
                return regList;
            }
            /// <summary>
            /// Builds a closed trapezoid for each valid leg. Its wide base touches the panel face
            /// and its narrow tip extends by Depth. For example, Left 10, InteriorWidth 6 and
            /// ExteriorWidth 4 give a taper of 1, tip x from 11 to 15, and base x from 10 to 16.
            /// </summary>
            public static List<BaseSection> GetMemberLegs(CompressionMember member, bool topLegs)
            {
                List<BaseSection> final = new List<BaseSection>();
                foreach (MemberLegs legs in member.legs)
                {
                    // Legs that fail Valid() are skipped and add nothing to the section.
                    if (!legs.Valid())
                        continue;
                    double left = legs.Left;
                    double taper = (legs.InteriorWidth - legs.ExteriorWidth) / 2.0;
                    double tipLeft = left + taper;
                    double tipRight = left + taper + legs.ExteriorWidth;
                    double right = tipRight + taper;
                    double baseY = 0.0;
                    double tipY = 0.0;
                    // Top legs rise from the panel thickness upward. Bottom legs hang from zero to
                    // negative depth.
                    if (topLegs)
                    {
                        baseY = member.PanelThickness;
                        tipY = baseY + legs.Depth;
                    }
                    else
                    {
                        baseY = 0.0;
                        tipY = -legs.Depth;
                    }
                    Point2D baseLeftPoint = new Point2D(left, baseY);
                    Point2D baseRightPoint = new Point2D(right, baseY);
                    Point2D tipRightPoint = new Point2D(tipRight, tipY);
                    Point2D tipLeftPoint = new Point2D(tipLeft, tipY);
                    // The first point is repeated to close the ring.
                    Polygon polygon = new Polygon(new List<Point2D> { baseLeftPoint, tipLeftPoint, tipRightPoint, baseRightPoint, baseLeftPoint });
                    // Reversing the vertices makes the signed area non-negative whichever side the
                    // leg projects from, since the two sides traverse in opposite directions.
                    if (polygon.Area() < 0.0)
                    {
                        polygon.Verticies.Reverse();
                    }
                    PolygonalSection legSection = new PolygonalSection();
                    legSection.Material = member.ConcreteData;
                    legSection.Polygon.Add(polygon);
                    final.Add(legSection);
                }
                return final;
            }
        }
        #endregion
    }
}
