/*
 * Holds one retaining wall model: stem, footing, pedestal, taper and key geometry, front and back
 * fill with water levels, concrete and mild steel materials, slab and stem reinforcement lists,
 * design code settings, resistance factors, stress limits, and concentrated and surcharge loads.
 * Scalar properties are stored through SetField. Each collection property passes a
 * collection-change handler to SetField; those handlers subscribe to item property changes on Add,
 * unsubscribe on Remove, and re-raise later item edits as a change named on the wall. Setting Spec
 * builds a new Compliance, and setting Compliance builds a fresh LoadCombinations filled with that
 * code's defaults. ReadFile and WriteFile share an integer id table so an object reached twice is
 * stored once, and both walk the same fixed field order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Interfaces;
using Renledex.Core.Material;
using Renledex.Core.Members;
using Renledex.Core.Reinforcement;
using Renledex.Utilities;

namespace Renledex.Core.Wall
{
    /// <summary>
    /// Wall geometry, fill, materials, design settings and loads, with change notification for
    /// binding and binary save and load through the Renledex reader and writer.
    /// </summary>
    public class RetainingWall : StaticEntity, IRenledexRead<RetainingWall>, IRenledexWrite
    {
        /// <summary>
        /// Stem and footing dimensions, each exposed by the property of the matching name below.
        /// </summary>
        double stemHeight, footingWidth, stemThickness, footingThickness, stemStart;
        /// <summary>
        /// Pedestal and taper sizes on either side of the stem, stored the same way as the main
        /// dimensions.
        /// </summary>
        double leftPedestalWidth, rightPedestalWidth, pedestalHeight, leftTaperWidth, rightTaperWidth;
        double keyStart, keyWidth, keyHeight;
        /// <summary>
        /// Fill on the front and back of the wall; the boolean flag beside the slope length is
        /// stored and saved as its own value.
        /// </summary>
        double frontFillDepth, backFillDepth, backFillSlope, backFillSlopeLength;
        bool backFillSlopeLengthInfinite;
        double frontFillWaterDepth, backFillWaterDepth;

        /// <summary>
        /// Both ReadFile and WriteFile call into this instance directly, so it must be set before
        /// either runs.
        /// </summary>
        Concrete concreteProperties;
        ObservableCollection<Steel> mildMaterials;
        ObservableCollection<RetainingWallReinforcement> slabReinforcement;
        ObservableCollection<RetainingWallReinforcement> stemReinforcement;
        /// <summary>
        /// Spec, compliance and load combinations form a chain: a change to the first rebuilds the
        /// second, which rebuilds the third.
        /// </summary>
        MemberSpecifications spec;
        CodeCompliance compliance;
        LoadCombinationCollection loadCombinations;
        /// <summary>
        /// Resistance factors, only stored and exposed here.
        /// </summary>
        double flexurePhiFactor, shearPhiFactor, tensionControlPhiFactor, compressionControlPhiFactor;
        double allowableConcCompressRelease, allowableConcCompressFinal, concreteStressLimitCompress, concreteStressLimitTension, modulusRuptureMultiplier;
        /// <summary>
        /// Wall load lists, each watched by its own handler pair further down.
        /// </summary>
        ObservableCollection<WallConcentratedLoadEntity> concLoadEntities;
        ObservableCollection<WallSurchargeLoadEntity> surchargeLoadEntities;

        #region properties
        public double StemHeight { get { return stemHeight; } set { SetField(ref stemHeight, value); } }
        public double FootingWidth { get { return footingWidth; } set { SetField(ref footingWidth, value); } }
        public double StemThickness { get { return stemThickness; } set { SetField(ref stemThickness, value); } }
        public double FootingThickness { get { return footingThickness; } set { SetField(ref footingThickness, value); } }
        public double StemStart { get { return stemStart; } set { SetField(ref stemStart, value); } }
        public double LeftPedestalWidth { get { return leftPedestalWidth; } set { SetField(ref leftPedestalWidth, value); } }
        public double RightPedestalWidth { get { return rightPedestalWidth; } set { SetField(ref rightPedestalWidth, value); } }
        public double PedestalHeight { get { return pedestalHeight; } set { SetField(ref pedestalHeight, value); } }
        public double LeftTaperWidth { get { return leftTaperWidth; } set { SetField(ref leftTaperWidth, value); } }
        public double RightTaperWidth { get { return rightTaperWidth; } set { SetField(ref rightTaperWidth, value); } }

        public double KeyStart { get { return keyStart; } set { SetField(ref keyStart, value); } }
        public double KeyWidth { get { return keyWidth; } set { SetField(ref keyWidth, value); } }
        public double KeyHeight { get { return keyHeight; } set { SetField(ref keyHeight, value); } }
        /// <summary>
        /// True only when both footing thickness and width are positive; for example thickness 0.5
        /// with width 0 gives false. The DependsOn attributes name those two inputs.
        /// </summary>
        [DependsOn("FootingThickness")]
        [DependsOn("FootingWidth")]
        public bool HasSlab { get { return FootingThickness > 0 && FootingWidth > 0; } }

        public double FrontFillDepth { get { return frontFillDepth; } set { SetField(ref frontFillDepth, value); } }
        public double BackFillDepth { get { return backFillDepth; } set { SetField(ref backFillDepth, value); } }
        public double BackFillSlope { get { return backFillSlope; } set { SetField(ref backFillSlope, value); } }
        public double BackFillSlopeLength { get { return backFillSlopeLength; } set { SetField(ref backFillSlopeLength, value); } }
        public bool BackFillSlopeLengthInfinite { get { return backFillSlopeLengthInfinite; } set { SetField(ref backFillSlopeLengthInfinite, value); } }
        public double FrontFillWaterDepth { get { return frontFillWaterDepth; } set { SetField(ref frontFillWaterDepth, value); } }
        public double BackFillWaterDepth { get { return backFillWaterDepth; } set { SetField(ref backFillWaterDepth, value); } }

        public Concrete ConcreteProperties { get { return concreteProperties; } set { SetField(ref concreteProperties, value); } }
        /// <summary>
        /// The steel list used as mild material choices; item edits are raised under the name
        /// MildMaterials, so listeners watch that name rather than MildMaterialsProps.
        /// </summary>
        public ObservableCollection<Steel> MildMaterialsProps
        {
            get { return mildMaterials; }
            set
            {
                SetField(ref mildMaterials, value, this.mildMaterials_CollectionChanged);
            }
        }


        /// <summary>
        /// On Add, hooks each new steel and gives it the next label from the static counter shared
        /// by all walls, so three steels added in turn get A, B and C. On Remove, the hook is
        /// detached. This handler raises no notification itself; only later edits of a steel do.
        /// </summary>
        void mildMaterials_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                {
                    foreach (Steel item in e.NewItems)
                    {
                        item.PropertyChanged += mildMaterials_PropertyChanged;
                        item.Label = string.Format("{0}", cMildMaterialsName++);
                    }
                }
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                {
                    foreach (Steel item in e.OldItems)
                        item.PropertyChanged -= mildMaterials_PropertyChanged;

                }
            }
        }
        void mildMaterials_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("MildMaterials");
        }

        public ObservableCollection<RetainingWallReinforcement> SlabReinforcement
        {
            get { return slabReinforcement; }
            set { SetField(ref slabReinforcement, value, this.slabReinforcement_CollectionChanged); }
        }


        /// <summary>
        /// Same subscribe and unsubscribe pattern as the steel collection, without labelling; only
        /// Add and Remove are handled. Every change of the list is raised as a change on the wall.
        /// </summary>
        void slabReinforcement_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Subscription keeps item edits flowing to the wall; removed items are detached so an
            // old reinforcement no longer raises changes here.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                    foreach (RetainingWallReinforcement item in e.NewItems)
                        item.PropertyChanged += slabReinforcement_PropertyChanged;
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                    foreach (RetainingWallReinforcement item in e.OldItems)
                        item.PropertyChanged -= slabReinforcement_PropertyChanged;
            }
            // Raised after both branches, so any action, including Reset or Replace, still
            // notifies even though no subscriptions change.
            base.NotifyPropertyChanged("SlabReinforcement");
        }
        void slabReinforcement_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("SlabReinforcement");
        }



        /// <summary>
        /// Same pattern as the slab list, raising StemReinforcement for both list changes and item
        /// edits.
        /// </summary>
        public ObservableCollection<RetainingWallReinforcement> StemReinforcement
        {
            get { return stemReinforcement; }
            set { SetField(ref stemReinforcement, value, this.stemReinforcement_CollectionChanged); }
        }


        void stemReinforcement_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                    foreach (RetainingWallReinforcement item in e.NewItems)
                        item.PropertyChanged += stemReinforcement_PropertyChanged;
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                    foreach (RetainingWallReinforcement item in e.OldItems)
                        item.PropertyChanged -= stemReinforcement_PropertyChanged;
            }
            // As with the slab list, this runs for every collection action, not only Add and
            // Remove.
            base.NotifyPropertyChanged("StemReinforcement");
        }
        void stemReinforcement_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("StemReinforcement");
        }

        /// <summary>
        /// Compliance is rebuilt only when SetField reports a change, so assigning the same spec
        /// again keeps the current compliance and its load combinations.
        /// </summary>
        public MemberSpecifications Spec { get { return spec; } set { if (SetField(ref spec, value)) { Compliance = CodeCompliance.CreateSpecification(spec); } } }


        public CodeCompliance Compliance
        {
            get { return compliance; }
            set
            {
                // Nothing below runs unless the value actually changed.
                if (SetField(ref compliance, value, this.compliance_PropertyChanged))
                    if (compliance != null)
                    {
                        // The new collection is built for the load type enum the compliance
                        // reports, then filled with its default combinations.
                        var obs = new LoadCombinationCollection(compliance.GetLoadTypes);

                        foreach (var item in compliance.DefaultLoadCombinations())
                        {
                            obs.Collection.Add(item);
                        }

                        // Assigned through the property so the same SetField path and handler
                        // apply as for an outside assignment.
                        LoadCombinations = obs;
                    }
                    else
                    {
                        // Setting compliance to null empties the existing combinations in place,
                        // which relies on LoadCombinations already holding a collection.
                        LoadCombinations.Collection.Clear();
                    }
            }
        }
        /// <summary>
        /// Any inner change of the compliance object is raised as a change of Compliance, which
        /// LoadTypes lists as its dependency.
        /// </summary>
        void compliance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        { NotifyPropertyChanged(string.Format("Compliance")); }


        [DependsOn("Compliance")]
        public List<EnumerationExtension.EnumerationMember> LoadTypes
        {
            // Built anew on each read by walking the enum values of the compliance's load type and
            // pairing each with its description, in the order Enum.GetValues returns them.
            // Requires a non-null Compliance.
            get
            {
                var loadtype = Compliance.GetLoadTypes;

                var e = new EnumerationExtension(loadtype);
                var members = System.Enum.GetValues(loadtype);

                EnumerationExtension.EnumerationMember member;
                var enumerationMembers = new List<EnumerationExtension.EnumerationMember>();
                foreach (System.Enum item in members)
                {
                    member = new EnumerationExtension.EnumerationMember();
                    member.Description = e.GetDescription(item);
                    member.Value = item;
                    enumerationMembers.Add(member);
                }
                return enumerationMembers;
            }
        }




        /// <summary>
        /// Edits inside the collection object are raised as a change of LoadCombinations.
        /// </summary>
        public LoadCombinationCollection LoadCombinations { get { return loadCombinations; } set { SetField(ref loadCombinations, value, this.loadCombinations_PropertyChanged); } }
        void loadCombinations_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        { NotifyPropertyChanged("LoadCombinations"); }

        public double FlexurePhiFactor { get { return flexurePhiFactor; } set { SetField(ref flexurePhiFactor, value); } }
        public double ShearPhiFactor { get { return shearPhiFactor; } set { SetField(ref shearPhiFactor, value); } }
        public double TensionControlPhiFactor { get { return tensionControlPhiFactor; } set { SetField(ref tensionControlPhiFactor, value); } }
        public double CompressionControlPhiFactor { get { return compressionControlPhiFactor; } set { SetField(ref compressionControlPhiFactor, value); } }



        /// <summary>
        /// Concrete stress limits and modulus of rupture multiplier, stored and exposed without
        /// checks.
        /// </summary>
        public double AllowableConcCompressRelease { get { return allowableConcCompressRelease; } set { SetField(ref allowableConcCompressRelease, value); } }
        public double AllowableConcCompressFinal { get { return allowableConcCompressFinal; } set { SetField(ref allowableConcCompressFinal, value); } }
        public double ConcreteStressLimitCompress { get { return concreteStressLimitCompress; } set { SetField(ref concreteStressLimitCompress, value); } }
        public double ConcreteStressLimitTension { get { return concreteStressLimitTension; } set { SetField(ref concreteStressLimitTension, value); } }
        public double ModulusRuptureMultiplier { get { return modulusRuptureMultiplier; } set { SetField(ref modulusRuptureMultiplier, value); } }





        /// <summary>
        /// Handler pair for concentrated loads; item edits are raised as ConcentratedLoadEntities.
        /// </summary>
        public ObservableCollection<WallConcentratedLoadEntity> ConcLoadEntities
        {
            get { return concLoadEntities; }
            set { SetField(ref concLoadEntities, value, this.concLoadEntities_CollectionChanged); }
        }


        /// <summary>
        /// Unlike the reinforcement and surcharge handlers, this one raises nothing on Add or
        /// Remove; only later edits of an item raise a change.
        /// </summary>
        void concLoadEntities_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                    foreach (WallConcentratedLoadEntity item in e.NewItems)
                        item.PropertyChanged += concLoadEntities_PropertyChanged;
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                    foreach (WallConcentratedLoadEntity item in e.OldItems)
                        item.PropertyChanged -= concLoadEntities_PropertyChanged;
            }
        }
        void concLoadEntities_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.NotifyPropertyChanged("ConcentratedLoadEntities");
        }





        public ObservableCollection<WallSurchargeLoadEntity> SurchargeLoadEntities
        {
            get { return surchargeLoadEntities; }
            set { SetField(ref surchargeLoadEntities, value, this.surchargeLoadEntities_CollectionChanged); }
        }


        /// <summary>
        /// Like the reinforcement handlers, a change is raised after any collection action as well
        /// as on item edits.
        /// </summary>
        void surchargeLoadEntities_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                    foreach (WallSurchargeLoadEntity item in e.NewItems)
                        item.PropertyChanged += surchargeLoadEntities_PropertyChanged;
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                    foreach (WallSurchargeLoadEntity item in e.OldItems)
                        item.PropertyChanged -= surchargeLoadEntities_PropertyChanged;

            }
            base.NotifyPropertyChanged("SurchargeLoadEntities");
        }
        void surchargeLoadEntities_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        { base.NotifyPropertyChanged("SurchargeLoadEntities"); }



        #endregion

        #region IRenledexRead Members


        /// <summary>
        /// Static, so the label sequence continues across every wall in the process and is never
        /// reset.
        /// </summary>
        static char cMildMaterialsName = 'A';
        /// <summary>
        /// Reads the layout WriteFile produces. With checkReferences true, a leading id is read
        /// first; if that id is already in the table the stored wall is returned and nothing more
        /// is read. Otherwise this wall is added under the id before its body is read, so later
        /// references to the same id resolve to it.
        /// </summary>
        public RetainingWall ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            int key;
            key = -1;
            if (checkReferences)
                key = reader.ReadInt32();
            if (references.ContainsKey(key) & checkReferences)
                return (RetainingWall)references[key];
            if (checkReferences)
                references.Add(key, this);

            // Skips the type name and assembly version string that WriteFile puts after the id.
            reader.ReadString();
            reader.ReadString();
            // False because the id was already consumed here; the base data follows directly.
            base.ReadFile(ref reader, ref references, false);
            // Order must match WriteFile exactly: stem thickness comes before footing width, not
            // in field declaration order.
            StemHeight = reader.ReadDouble();
            StemThickness = reader.ReadDouble();
            FootingWidth = reader.ReadDouble();
            FootingThickness = reader.ReadDouble();
            StemStart = reader.ReadDouble();
            LeftPedestalWidth = reader.ReadDouble();
            RightPedestalWidth = reader.ReadDouble();
            PedestalHeight = reader.ReadDouble();
            LeftTaperWidth = reader.ReadDouble();
            RightTaperWidth = reader.ReadDouble();
            FrontFillDepth = reader.ReadDouble();
            BackFillDepth = reader.ReadDouble();
            BackFillSlope = reader.ReadDouble();
            BackFillSlopeLength = reader.ReadDouble();
            BackFillSlopeLengthInfinite = reader.ReadBoolean();
            FrontFillWaterDepth = reader.ReadDouble();
            BackFillWaterDepth = reader.ReadDouble();
            // The returned object replaces the current one, since an id already in the table
            // yields the shared instance.
            ConcreteProperties = ConcreteProperties.ReadFile(ref reader, ref references, checkReferences);

            // The steel collection has its own id, read the same way as the wall's.
            key = -1;
            if (checkReferences)
                key = reader.ReadInt32();
            if (references.ContainsKey(key) & checkReferences)
            {
                // A collection already read is shared, and the stream holds no count or items for
                // it, so reading ends here.
                MildMaterialsProps = (ObservableCollection<Steel>)references[key];
                return this;
            }
            // Registered before its items are read so any item that points back to it finds it in
            // the table.
            MildMaterialsProps = new ObservableCollection<Steel>();
            if (checkReferences)
                references.Add(key, MildMaterialsProps);
            // The item count follows the id; with zero the list stays empty.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Steel item = new Steel();
                // Steel.ReadFile may return an already read instance, which is then added instead
                // of the new one.
                item = item.ReadFile(ref reader, ref references, checkReferences);
                MildMaterialsProps.Add(item);
            }
            return this;
        }

        #endregion

        #region IRenledexWrite Members
        /// <summary>
        /// Mirror of ReadFile. With checkReferences true, a wall already in the table is written as
        /// its id only; otherwise it is given the next id and its full body follows.
        /// </summary>
        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) & checkReferences)
            {
                writer.Write(references[this]);
            }
            else
            {
                if (checkReferences)
                {
                    int id;
                    // Ids are the table size at the moment of adding, so in an empty table this
                    // wall gets 0 and the next object registered gets 1.
                    id = references.Count;
                    references.Add(this, id);
                    writer.Write(id);
                }
                // The name and version string are written for the layout only; ReadFile reads and
                // drops them.
                var t = typeof(RetainingWall);
                writer.Write(t.FullName);
                writer.Write(t.Assembly.GetName().Version.ToString());
                // False because the id has already been written here.
                base.WriteFile(ref writer, ref references, false);
                writer.Write(StemHeight);
                writer.Write(StemThickness);
                writer.Write(FootingWidth);
                writer.Write(FootingThickness);
                writer.Write(StemStart);
                writer.Write(LeftPedestalWidth);
                writer.Write(RightPedestalWidth);
                writer.Write(PedestalHeight);
                writer.Write(LeftTaperWidth);
                writer.Write(RightTaperWidth);
                writer.Write(FrontFillDepth);
                writer.Write(BackFillDepth);
                writer.Write(BackFillSlope);
                writer.Write(BackFillSlopeLength);
                writer.Write(BackFillSlopeLengthInfinite);
                writer.Write(FrontFillWaterDepth);
                writer.Write(BackFillWaterDepth);
                // Concrete writes itself with the same reference table, so a concrete shared
                // elsewhere is written once.
                ConcreteProperties.WriteFile(ref writer, ref references, checkReferences);

                // A steel collection already written is stored as its id alone, matching the early
                // return in ReadFile.
                if (references.ContainsKey(MildMaterialsProps) & checkReferences)
                {
                    writer.Write(references[MildMaterialsProps]);
                    return;
                }
                int count;
                // count first holds the collection's new id, then is reused for the item count.
                if (checkReferences)
                {
                    count = references.Count;
                    references.Add(MildMaterialsProps, count);

                    writer.Write(count);
                }
                // Written even when the collection is empty, so the reader finds a zero count.
                count = MildMaterialsProps.Count;

                writer.Write(count);
                foreach (var item in MildMaterialsProps)
                    item.WriteFile(ref writer, ref references, checkReferences);
            }
        }
        #endregion
    }
}
