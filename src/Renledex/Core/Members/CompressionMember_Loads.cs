/*
 * Turns the wall's input data into analysis input for a list of StructuralMember segments stacked
 * from the base. It adds concentrated, wind, additional dead, soil, surcharge, self-weight and
 * seismic loads to each segment, and turns restraints into essential boundary conditions or spring
 * restraints. Input locations are multiplied by 12 before they are compared with cumulative
 * segment lengths. Each result is stored on a segment as a fraction of that segment's length. The
 * segment list must already exist and be non-empty. The same code also forwards change
 * notifications from nested objects and splits reinforcement around openings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.Interfaces;
using Renledex.Core.Reinforcement;
using Renledex.Utilities;

namespace Renledex.Core.Members
{
    public partial class CompressionMember : StaticEntity, IRenledexRead<CompressionMember>, IRenledexWrite
    {
        /// <summary>
        /// Adds the loads to members.
        /// </summary>
        /// <param name="members">The members.</param>
        /// <param name="totalHeight">Height of the total.</param>
        private void AddLoadsToMembers(List<StructuralMember> members, double totalHeight)
        {
            //Concentrated loads first
            foreach (var item in ConcLoadEntities)
            {
                // MapLoads picks the segment that holds the load and its local position xs; a null
                // member means the load could not be placed, and it is skipped.
                StructuralMember member;
                double xs;
                item.MapLoads(members, totalHeight, out member, out xs);

                if (member == null)
                    continue; //not a valid load

                // The loads returned here are cast to PointLoad below, so this call must yield
                // point loads. The flag is true only when the top sits on the interior side.
                List<AppliedLoad> loads = item.ExtractAppliedLoads(SystemEccenticity(), TopInForm == SideLocation.Interior);

                // Each point load's X is replaced by xs, the fraction along the chosen segment,
                // before it is added to that segment.
                foreach (AppliedLoad load in loads)
                {
                    ((PointLoad)load.Force).Location.X = xs;
                    member.Loads.Add(load);
                }
            }

            //Wind loads to applied loads
            foreach (var item in DistLoadEntities)
            {
                // Each distributed entity is handled as a wind entity, and its span may cover
                // several segments.
                AddWindLoadEntityToMembers(item, members, totalHeight); //maps to members and loads
            }

            //Dead loads to applied loads
            if (AdditionalDeadLoadMagnitude != 0.0)
            {
                // The additional dead load runs axially (Bases.X) and is skipped when its
                // magnitude is exactly zero.
                DistributedLoadEntity additionalDeadLoad = CreateAdditionalDeadLoad(totalHeight);
                AddDistributedLoadEntityToMembers(additionalDeadLoad, members, totalHeight, ACI318_14_LoadTypes.D);
            }

            //Lateral loads to applied loads
            if (ExternalGrade > 0.0)
            {
                // The end location is the grade depth times 12, so the triangular soil load spans
                // only from the base up to grade. The surcharge is added only when an external
                // grade exists, and it covers the same span.
                DistributedLoadEntity load1 = CreateExternalGradeLoad(ExternalGrade * 12.0);
                AddDistributedLoadEntityToMembers(load1, members, totalHeight, ACI318_14_LoadTypes.H_Max);
                if (ExternalSurcharge > 0.0)
                {
                    load1 = CreateExternalSurchageLoad(ExternalGrade * 12.0);
                    AddDistributedLoadEntityToMembers(load1, members, totalHeight, ACI318_14_LoadTypes.H_Max);
                }
            }
            if (InternalFF > 0.0)
            {
                // The internal fill load mirrors the external one with a positive sign and is
                // classed H_Min rather than H_Max.
                DistributedLoadEntity load1 = CreateInternalFFLoad(InternalFF * 12.0);
                AddDistributedLoadEntityToMembers(load1, members, totalHeight, ACI318_14_LoadTypes.H_Min);
                if (InternalSurcharge > 0.0)
                {
                    load1 = CreateInternalSurchargeLoad(InternalFF * 12.0);
                    AddDistributedLoadEntityToMembers(load1, members, totalHeight, ACI318_14_LoadTypes.H_Min);
                }
            }

            //Self weight (dead load) to applied loads and seismic load if necessary
            foreach (var item in members)
            {
                // Self weight is produced per segment. When PercentSeismic is non-zero, each
                // self-weight load also yields a lateral E load over the same span.
                var list = item.SelfWeight();
                item.Loads.AddRange(list);

                if (PercentSeismic != 0.0)
                {
                    foreach (var load in list)
                    {
                        AppliedLoad loadEQ = new AppliedLoad();
                        loadEQ.LoadType = ACI318_14_LoadTypes.E;
                        DistributedLoad newDL = new DistributedLoad();
                        // The locations are copied so that the seismic load does not share point
                        // objects with the self-weight load.
                        newDL.StartLoad.Location = ((DistributedLoad)load.Force).StartLoad.Location.Copy();
                        // The axial component becomes a lateral one: for example, Fx = -50 with
                        // PercentSeismic = 0.2 gives Fy = |-10| = 10, so the seismic load always
                        // acts in +Y.
                        newDL.StartLoad.Fy = (((DistributedLoad)load.Force).StartLoad.Fx * PercentSeismic).Abs();
                        newDL.EndLoad.Location = ((DistributedLoad)load.Force).EndLoad.Location.Copy();
                        newDL.EndLoad.Fy = (((DistributedLoad)load.Force).EndLoad.Fx * PercentSeismic).Abs();
                        loadEQ.Force = newDL;
                        item.Loads.Add(loadEQ);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the restraints to members.
        /// </summary>
        /// <param name="members">The members.</param>
        private void AddRestraintsToMembers(List<StructuralMember> members, double th)
        {
            // The same variable is reused for each boundary condition created below.
            EssentialBC bc;
            // Pinned adds a zero Y translation at the base of the first segment. Fixed adds a zero
            // Z rotation and a zero Y translation there. Any value other than None then also fixes
            // X translation at the base.
            if (FoundationConnection != RestraintTypes.None)
            {
                switch (FoundationConnection)
                {
                    case RestraintTypes.Pinned:
                        bc = new EssentialBC();
                        bc.DoF = DegreesOfFreedom.YTranslation;
                        bc.Displacement = 0;
                        bc.Location.X = 0;
                        members[0].EssentialBCs.Add(bc);
                        break;
                    case RestraintTypes.Fixed:
                        bc = new EssentialBC();
                        bc.Location.X = 0;
                        bc.DoF = DegreesOfFreedom.ZRotation;
                        bc.Displacement = 0;
                        members[0].EssentialBCs.Add(bc);
                        bc = new EssentialBC();
                        bc.Location.X = 0;
                        bc.DoF = DegreesOfFreedom.YTranslation;
                        bc.Displacement = 0;
                        members[0].EssentialBCs.Add(bc);
                        break;
                }

                bc = new EssentialBC();
                bc.Location.X = 0;
                bc.DoF = DegreesOfFreedom.XTranslation;
                bc.Displacement = 0;
                members[0].EssentialBCs.Add(bc);
            }

            // Each restraint is matched to a segment by summing lengths. With segments of 120 and
            // 96 and a restraint at 15, the target is 180. The sum reaches 120, then 216 ≥ 180, so
            // length falls back to 120 and the local X is (180-120)/96 = 0.625. A point exactly on
            // a joint goes to the lower segment at X = 1.
            foreach (Restraint item in Restraints)
            {
                double length = 0.0;
                StructuralMember mem = null;

                foreach (StructuralMember s in members)
                {
                    length += s.Length;
                    if (item.Location.X * 12.0 > length)
                        continue;

                    length -= s.Length;
                    mem = s;
                    break;
                }

                // A location beyond the summed length leaves mem null, and the restraint is
                // ignored.
                if (mem == null)
                    continue; //location is invalid

                // A spring restraint becomes a Y-direction partial restraint with its stiffness
                // scaled by 1000. It gets no rigid boundary condition.
                if (item.Spring)
                {
                    PartialRestraint bcp = new PartialRestraint();
                    // Like the rigid restraint below, this divides by the length of the member
                    // that contains the location.
                    bcp.Location = new Point3D { X = (item.Location.X * 12.0 - length) / mem.Length };
                    bcp.DoF = DegreesOfFreedom.YTranslation;
                    bcp.Stiffness = item.Stiffness * 1000.0;
                    mem.SpringRestraints.Add(bcp);
                    continue; //this is a member with stiffness on it
                }

                // A restraint that is not a spring fixes Y translation at its local position.
                bc = new EssentialBC();
                bc.Location.X = (item.Location.X * 12.0 - length) / mem.Length;
                bc.DoF = DegreesOfFreedom.YTranslation;
                bc.Displacement = 0;
                mem.EssentialBCs.Add(bc);
            }

            //no foundation connection: the lowest restraint is also fixed axially
            if (FoundationConnection != RestraintTypes.None || Restraints.Count <= 0)
                return;

            // With no foundation connection, the restraint with the smallest location, whether or
            // not it is a spring, gets zero Y and X translation. This locates the wall axially.
            // The segment search uses the same cumulative-length walk as above.
            var minLoc = Restraints.Min(w => w.Location.X);
            double lcheck = 0.0;
            StructuralMember lmem = null;
            foreach (StructuralMember s in members)
            {
                lcheck += s.Length;
                if (minLoc * 12.0 > lcheck)
                    continue;

                lcheck -= s.Length;
                lmem = s;
                break;
            }
            if (lmem == null)
                return; //location is invalid

            // This is the same fraction within the segment as used for the other restraints, for
            // example (180-120)/96 = 0.625.
            double xNode = (minLoc * 12.0 - lcheck) / lmem.Length;

            bc = new EssentialBC();
            bc.Location.X = xNode;
            bc.DoF = DegreesOfFreedom.YTranslation;
            bc.Displacement = 0;
            lmem.EssentialBCs.Add(bc);
            bc = new EssentialBC();
            bc.Location.X = xNode;
            bc.DoF = DegreesOfFreedom.XTranslation;
            bc.Displacement = 0;
            lmem.EssentialBCs.Add(bc);
        }

        /// <summary>
        /// Adds the wind load entity to members.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="mems">The mems.</param>
        /// <param name="totalHeight">Height of the total.</param>
        private void AddWindLoadEntityToMembers(WindLoadEntity item, List<StructuralMember> mems, double totalHeight)
        {
            List<StructuralMember> members;
            List<double> xsstart, xsend;
            // MapLoads returns parallel lists: the segments covered, and the start and end
            // fractions of the load within each one.
            item.MapLoads(mems, totalHeight, out members, out xsstart, out xsend);

            for (int i = 0; i < members.Count; i++)
            {
                // priorLengths is the summed length of every segment below this one, found by
                // reference comparison against the full list.
                double priorLengths = 0.0;

                //Find everything up to the member (starting at 1st member) in list
                foreach (var mem in mems)
                {
                    if (members[i] == mem)
                        break;
                    priorLengths += mem.Length;
                }

                // Local fractions are turned into fractions of the total height, so that
                // ExtractAppliedLoads can take the right part of the wind profile. For example,
                // prior 120, start 0.25 and length 96 give (120+24)/240 = 0.6.
                double fracMemberStart = (priorLengths + xsstart[i] * members[i].Length) / totalHeight;
                double fracMemberEnd = (priorLengths + xsend[i] * members[i].Length) / totalHeight;
                List<AppliedLoad> loads = item.ExtractAppliedLoads(fracMemberStart, fracMemberEnd, totalHeight);
                // The extracted loads are then set back to the segment-local start and end
                // fractions before they are attached.
                foreach (AppliedLoad load in loads)
                {
                    ((DistributedLoad)load.Force).StartLoad.Location.X = xsstart[i];
                    ((DistributedLoad)load.Force).EndLoad.Location.X = xsend[i];
                    members[i].Loads.Add(load);
                }
            }
        }

        private void compliance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change inside Compliance is raised again with its property name prefixed by
            // "Compliance.".
            NotifyPropertyChanged(string.Format("Compliance.{0}", e.PropertyName));
        }

        private void concLoadEntities_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handlers are attached to added loads and detached from removed ones, so that edits
            // to a single load also raise ConcLoadEntities. Move and Reset change no
            // subscriptions.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                        foreach (var c in e.NewItems)
                            ((ConcentratedLoadEntity)c).PropertyChanged += concLoadEntities_PropertyChanged;
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                        foreach (var c in e.OldItems)
                            ((ConcentratedLoadEntity)c).PropertyChanged -= concLoadEntities_PropertyChanged;
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
            }
            NotifyPropertyChanged("ConcLoadEntities");
        }

        private void concLoadEntities_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on one concentrated load is reported as a change to the whole
            // collection.
            NotifyPropertyChanged("ConcLoadEntities");
        }

        private DistributedLoadEntity CreateAdditionalDeadLoad(double totalHeight)
        {
            DistributedLoadEntity additionalDeadLoad = new DistributedLoadEntity();
            additionalDeadLoad.StartLocation = AdditionalDeadLoadStart;
            // The end is measured down from the top: with a total height of 240 and
            // AdditionalDeadLoadEnd of 24, the load stops at 216.
            additionalDeadLoad.EndLocation = totalHeight - AdditionalDeadLoadEnd;
            // The magnitude is scaled by 1000/12 and made negative. For example, 0.6 gives -50 at
            // both ends, which makes a uniform axial load.
            additionalDeadLoad.StartMag = -AdditionalDeadLoadMagnitude * 1000.0 / 12.0;
            additionalDeadLoad.EndMag = -AdditionalDeadLoadMagnitude * 1000.0 / 12.0;
            additionalDeadLoad.Direction = Bases.X;
            return additionalDeadLoad;
        }

        private DistributedLoadEntity CreateExternalGradeLoad(double loadEnd)
        {
            DistributedLoadEntity entity = new DistributedLoadEntity();
            entity.StartLocation = 0.0;
            entity.EndLocation = loadEnd;
            // Earth pressure at the base is grade × SoilWeight × CoeffLateralEarthPressure ×
            // PanelWidth / 12. With EndMag at zero, it tapers linearly to zero at loadEnd and acts
            // in -Y.
            entity.StartMag = -(ExternalGrade * SoilWeight * CoeffLateralEarthPressure) * PanelWidth / 12.0;
            entity.EndMag = 0.0;
            entity.Direction = Bases.Y;
            return entity;
        }

        private DistributedLoadEntity CreateExternalSurchageLoad(double loadEnd)
        {
            DistributedLoadEntity entity = new DistributedLoadEntity();
            entity.StartLocation = 0.0;
            entity.EndLocation = loadEnd;
            // The surcharge pressure times the coefficient gives a uniform -Y load over the same
            // span as the grade load.
            entity.StartMag = -ExternalSurcharge * PanelWidth / 12.0 * CoeffLateralEarthPressure;
            entity.EndMag = -ExternalSurcharge * PanelWidth / 12.0 * CoeffLateralEarthPressure;
            entity.Direction = Bases.Y;
            return entity;
        }

        private DistributedLoadEntity CreateInternalFFLoad(double loadEnd)
        {
            DistributedLoadEntity entity = new DistributedLoadEntity();
            entity.StartLocation = 0.0;
            entity.EndLocation = loadEnd;
            // This is the same triangular form as the external grade load, with the opposite sign
            // so that it pushes in +Y.
            entity.StartMag = InternalFF * SoilWeight * CoeffLateralEarthPressure * PanelWidth / 12.0;
            entity.EndMag = 0.0;
            entity.Direction = Bases.Y;
            return entity;
        }

        private DistributedLoadEntity CreateInternalSurchargeLoad(double loadEnd)
        {
            DistributedLoadEntity entity = new DistributedLoadEntity();
            entity.StartLocation = 0.0;
            entity.EndLocation = loadEnd;
            // This is a uniform +Y surcharge over the internal fill span, the counterpart of the
            // external surcharge.
            entity.StartMag = InternalSurcharge * PanelWidth / 12.0 * CoeffLateralEarthPressure;
            entity.EndMag = InternalSurcharge * PanelWidth / 12.0 * CoeffLateralEarthPressure;
            entity.Direction = Bases.Y;
            return entity;
        }

        private List<LinearLocatedReinforcement<T>> CutReinforcementAtOpenings<T>(LinearLocatedReinforcement<T> rein) where T : IInteroperable<T>, ICopy<T>
        {
            // The list works as a queue of bar pieces, and it starts with only the given bar.
            List<LinearLocatedReinforcement<T>> reins = new List<LinearLocatedReinforcement<T>>();

            reins.Add(rein);

            for (int j = 0; j < reins.Count; j++)
            {
                Point3D c, d;
                this.ReinforcementBoundingBox(reins[j], out c, out d);

                for (int i = 0; i < Holes.Count; ++i)
                {
                    Point3D e, f;
                    // The bar's bounding box is tested against each hole in order, and only the
                    // first overlapping hole is handled before the scan restarts.
                    Holes[i].BoundingBox(this, out e, out f);

                    if (OverlappingBoundingBox(c, d, e, f) == false)
                        continue;

                    List<Point3D> nds, nde;
                    // The centroids are split at the hole's X extents into a part before the hole
                    // and a part after it.
                    SplitBarPath(out nds, out nde, reins[j].Centroids, e.X, f.X);

                    LinearLocatedReinforcement<T> ll;
                    // A piece is kept only when it has at least two centroids. Each kept piece
                    // gets its own deep clone of the reinforcement, so the pieces share no state.
                    if (nds.Count > 1)
                    {
                        ll = new LinearLocatedReinforcement<T>();
                        ll.Reinforcement = reins[j].Reinforcement.DeepClone<T>();
                        ll.Centroids = nds;
                        reins.Add(ll);
                    }

                    if (nde.Count > 1)
                    {
                        ll = new LinearLocatedReinforcement<T>();
                        ll.Reinforcement = reins[j].Reinforcement.DeepClone<T>();
                        ll.Centroids = nde;
                        reins.Add(ll);
                    }
                    // The split bar is removed, and j = -1 restarts the scan from the first piece
                    // once the loop increments it. The method returns when no piece overlaps any
                    // hole.
                    reins.RemoveAt(j);
                    j = -1;

                    break;
                }
            }
            return reins;
        }
    }
}
