using System;
using System.Collections.Generic;
using Renledex.Core.Force;
using System.Xml.Serialization;
using Renledex.Utilities;
using System.Collections.ObjectModel;
using Renledex.Core.Voids;
using Renledex.Core.Connection;
using Renledex.Core.Section;
using Renledex.Core.Reinforcement;
using Renledex.Core.Members;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Core.Geometry;

namespace Renledex.Core.Members
{
    public partial class CompressionMember : StaticEntity, IRenledexRead<CompressionMember>, IRenledexWrite
    {
#region Private Methods

        /// <summary>
        /// Keeps per-item subscriptions in step with the distributed-load collection: added
        /// entities get distLoadEntities_PropertyChanged and removed ones lose it, so an edit
        /// inside any entity surfaces as a change of DistLoadEntities. The foreach casts each item
        /// to WindLoadEntity, so an item of another type would throw InvalidCastException here.
        /// </summary>
        void distLoadEntities_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                        foreach (WindLoadEntity entity in e.NewItems)
                            entity.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(distLoadEntities_PropertyChanged);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                        foreach (WindLoadEntity entity in e.OldItems)
                            entity.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(distLoadEntities_PropertyChanged);
                    break;
            }
            // Runs after the switch whatever the action, so listeners hear about the collection
            // change itself as well as about item edits.
            NotifyPropertyChanged("DistLoadEntities");
        }
        /// <summary>
        /// Forwards a change inside any single load entity as a change of the whole
        /// DistLoadEntities property; the inner property name is dropped.
        /// </summary>
        void distLoadEntities_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("DistLoadEntities");
        }
        /// <summary>
        /// Any edit to one dunnage position value is reported as a change of the whole
        /// DunnagePoints list.
        /// </summary>
        void DunnagePoint_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("DunnagePoints");
        }
        /// <summary>
        /// Checks NewItems and OldItems independently rather than switching on the action, so an
        /// action carrying both, such as Replace, unsubscribes the old values and subscribes the
        /// new ones in one pass.
        /// </summary>
        void DunnagePoints_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (BindableDouble item in e.NewItems)
                    item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DunnagePoint_PropertyChanged);
            if (e.OldItems != null)
                foreach (BindableDouble item in e.OldItems)
                    item.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(DunnagePoint_PropertyChanged);
            NotifyPropertyChanged("DunnagePoints");
        }
        /// <summary>
        /// Expands each base combination into wind and H variants. Two scans of every connected
        /// member's loads decide which expansions apply to the whole structural system.
        /// </summary>
        LoadCombinationCollection GenerateFullCombinations(LoadCombinationCollection baseCollection)
        {
            LoadCombinationCollection lcc = new LoadCombinationCollection();
            // One load of type Ws, Wp or W on any connected member turns on the split of W into Wp
            // and Ws below.
            bool thereAreWindLoads = false;
            for (int u = 0; u < StructuralSystem.Connectivity.Count; u++)
            {
                foreach (AppliedLoad load in StructuralSystem.Connectivity[u].member.Loads)
                {
                    if (load.LoadType.Equals(ACI318_14_LoadTypes.Ws) || load.LoadType.Equals(ACI318_14_LoadTypes.Wp) || load.LoadType.Equals(ACI318_14_LoadTypes.W))
                    { thereAreWindLoads = true; break; }
                }
            }
            // One H_Max or H_Min load on any member turns on the extra variant with the two H
            // factors swapped.
            bool thereAreDynamicLoads = false;
            for (int u = 0; u < StructuralSystem.Connectivity.Count; u++)
            {
                foreach (AppliedLoad load in StructuralSystem.Connectivity[u].member.Loads)
                {
                    if (load.LoadType.Equals(ACI318_14_LoadTypes.H_Max) || load.LoadType.Equals(ACI318_14_LoadTypes.H_Min))
                    { thereAreDynamicLoads = true; }
                }
            }


            foreach (LoadCombination lc in baseCollection.Collection)
            {
                List<LoadCombination> combinations = new List<LoadCombination>();
                List<LoadCombination> newLCs = new List<LoadCombination>();

                // First variant: W is copied into Wp and Ws is zeroed. With no wind loads in the
                // system, the factors copied from lc are left unchanged.
                LoadCombination newlc = new LoadCombination();
                newlc.SetFactors(lc);
                if (thereAreWindLoads)
                {
                    newlc.Wp = newlc.W;
                    newlc.Ws = 0;
                }
                newLCs.Add(newlc);
                // Second variant only when W is nonzero: W goes into Ws and Wp is zeroed. Example:
                // W = 1.0 gives {Wp 1.0, Ws 0} and {Ws 1.0, Wp 0}; W = 0 gives only the first.
                if (thereAreWindLoads && newlc.W != 0)
                {
                    LoadCombination newlc2 = new LoadCombination();
                    newlc2.SetFactors(lc);
                    newlc2.Ws = newlc2.W;
                    newlc2.Wp = 0;
                    newLCs.Add(newlc2);
                }
                foreach (LoadCombination dlc in newLCs)
                {
                    // The H factors are taken from the base combination lc and written onto each
                    // wind variant.
                    double Hmax = lc.H_Max, Hmin = lc.H_Min; LoadCombination newdlc;
                    newdlc = new LoadCombination();
                    newdlc.SetFactors(dlc);
                    newdlc.H_Max = Hmax; newdlc.H_Min = Hmin;
                    combinations.Add(newdlc);
                    // The swapped copy is added only when dynamic loads exist and the two factors
                    // differ. Example: W = 1.0, H_Max = 1.6, H_Min = 0.9 with both load kinds
                    // present yields 2 wind variants × 2 H orders = 4 combinations; with H_Max =
                    // H_Min it yields 2.
                    if (thereAreDynamicLoads && Hmax != Hmin)
                    {
                        newdlc = new LoadCombination();
                        newdlc.SetFactors(dlc);
                        newdlc.H_Max = Hmin; newdlc.H_Min = Hmax;
                        combinations.Add(newdlc); // the combination is created twice, once with the Hmax = maxH and then once more with Hmax = minH and Hmin = maxH
                    }
                }
                // Results are appended per base combination in order, so all variants of one base
                // stay adjacent in the output.
                lcc.Collection.AddRange(combinations);
            }
            return lcc;
        }
        /// <summary>
        /// Returns every hole covering point (x, y). x is compared directly with XLoc and XLoc +
        /// Width, while y is a fraction of height * 12 compared with YLoc and YLoc + Height divided
        /// by that value. Example: height 10 gives 120; a hole at YLoc 30, Height 24 spans 0.25 to
        /// 0.45, so y = 0.3 with x inside its width matches. Bounds are inclusive; an empty list
        /// means no hit.
        /// </summary>
        List<MemberHoles> GetHolesAt(double x, double y)
        {
            double panelHeight = height * 12, width = panelWidth;
            List<MemberHoles> holesFound = new List<MemberHoles>();
            foreach (MemberHoles hole in Holes)
                if ((hole.YLoc + hole.Height) / panelHeight >= y && hole.XLoc <= x && hole.XLoc + hole.Width >= x && hole.YLoc / panelHeight <= y)// to check intersection between input and hole location
                    holesFound.Add(hole);
            return holesFound;
        }
        /// <summary>
        /// Same inclusive test as GetHolesAt applied to Reveals: x is in absolute units and y is a
        /// fraction of height * 12.
        /// </summary>
        List<MemberReveals> GetRevealsAt(double x, double y)
        {
            double panelHeight = height * 12, width = panelWidth;
            List<MemberReveals> revealsFound = new List<MemberReveals>();
            foreach (MemberReveals reveal in Reveals)
                if ((reveal.YLoc + reveal.Height) / panelHeight >= y && reveal.XLoc <= x && reveal.XLoc + reveal.Width >= x && reveal.YLoc / panelHeight <= y)// to check intersection between input and reveal location
                    revealsFound.Add(reveal);
            return revealsFound;
        }
        /// <summary>
        /// Subscribes added holes and unsubscribes removed ones, so edits to a hole's own
        /// properties raise a Holes change.
        /// </summary>
        void holes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                        foreach (MemberHoles hole in e.NewItems)
                            hole.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(holes_PropertyChanged);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                        foreach (MemberHoles hole in e.OldItems)
                            hole.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(holes_PropertyChanged);
                    break;
            }
            NotifyPropertyChanged("Holes");
        }
        /// <summary>
        /// Any edit inside a single hole is reported as a change of the Holes property.
        /// </summary>
        void holes_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Holes");
        }
        /// <summary>
        /// Keeps leg subscriptions in step with the Legs collection, in the same way as the holes
        /// handler.
        /// </summary>
        void legs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                        foreach (MemberLegs leg in e.NewItems)
                            leg.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(legs_PropertyChanged);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                        foreach (MemberLegs leg in e.OldItems)
                            leg.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(legs_PropertyChanged);
                    break;
            }
            NotifyPropertyChanged("Legs");
        }
        /// <summary>
        /// Any edit inside a single leg is reported as a change of the Legs property.
        /// </summary>
        void legs_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Legs");
        }
        /// <summary>
        /// Any edit to one lift position value is reported as a change of the whole LiftPoints
        /// list.
        /// </summary>
        void LiftPoint_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("LiftPoints");
        }
        /// <summary>
        /// Like DunnagePoints_CollectionChanged, this handles new and old items independently of
        /// the action type.
        /// </summary>
        void LiftPoints_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (BindableDouble item in e.NewItems)
                    item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(LiftPoint_PropertyChanged);
            if (e.OldItems != null)
                foreach (BindableDouble item in e.OldItems)
                    item.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(LiftPoint_PropertyChanged);
            NotifyPropertyChanged("LiftPoints");
        }
        /// <summary>
        /// Volume-weighted centroid: each region's end-section area times its length (End.X -
        /// Start.X) weights that section's centroid Y. The result is PanelThickness minus the
        /// weighted mean. Example: area 20 over length 10 at Y 3, plus area 20 over length 30 at Y
        /// 5, gives (600 + 3000) / 800 = 4.5; with thickness 8 the result is 3.5.
        /// </summary>
        double MassCenterInY()
        {
            double mass = 0, mass_times_location = 0, hstar;

            SectionRegionList memberSections = CompressionMemberMethods.BuildSections(this, TopInForm);
            foreach (Region<BaseSection> r in memberSections)
            {
                // Only the section at the region's end (iEnd) is used, so it stands for the whole
                // region length.
                MultiPolygon poly = r.iEnd.GetPolygon();
                double area = poly.Area() * (r.End.X - r.Start.X);
                // The section centroid's Y coordinate, multiplied by the weighted area on the next
                // line.
                double centroidY = poly.Centroid().Y;
                mass_times_location += area * centroidY;
                mass += area;
            }
            // With no regions, or only zero-length ones, mass is 0 and 0/0 gives NaN, which
            // carries into the return value.
            hstar = mass_times_location / mass;
            return PanelThickness - hstar;
        }
        /// <summary>
        /// Rebuilds the mesh reinforcement before notifying, so subscribers reading
        /// MeshGridReinforcement see the regenerated state.
        /// </summary>
        void meshGridReinforcement_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                        foreach (MeshSheetReinforcement reinforcement in e.NewItems)
                            reinforcement.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(meshReinforcement_Entry);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                        foreach (MeshSheetReinforcement reinforcement in e.OldItems)
                            reinforcement.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(meshReinforcement_Entry);
                    break;
            }
            CreateMeshReinforcement();
            NotifyPropertyChanged("MeshGridReinforcement");
        }
        /// <summary>
        /// Any property change on one mesh sheet triggers a full CreateMeshReinforcement rebuild,
        /// followed by the same notification as a collection change.
        /// </summary>
        void meshReinforcement_Entry(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CreateMeshReinforcement();
            NotifyPropertyChanged("MeshGridReinforcement");
        }
        /// <summary>
        /// Mirrors the mesh handler for mild rebar: it keeps subscriptions in step, rebuilds
        /// through CreateMildReinforcement, then notifies.
        /// </summary>
        void mildGridReinforcement_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                        foreach (MildRebarReinforcement reinforcement in e.NewItems)
                            reinforcement.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(mildReinforcement_Entry);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                        foreach (MildRebarReinforcement reinforcement in e.OldItems)
                            reinforcement.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(mildReinforcement_Entry);
                    break;
            }
            CreateMildReinforcement();
            NotifyPropertyChanged("MildGridReinforcement");
        }
#endregion
    }
}
