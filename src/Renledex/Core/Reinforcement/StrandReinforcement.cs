/*
 * Holds a member's prestressing strand layout as strand properties shared by all strands plus a
 * list of spacings across the panel width, and expands it into one located strand per strand.
 * Changing the strand count rebuilds the spacings from the member's panel width. Spacing edits and
 * panel width changes are re-raised as property notifications so that LocationOfLastStrand stays
 * current. ReadFile and WriteFile exchange the scalar fields and the prestress material with a
 * binary stream. They use a reference table so that an instance met again is written as its number
 * alone and read back as the same object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

using Renledex.Core;
using Renledex.Core.Entity;
using Renledex.Core.Material;
using Renledex.Core.Members;
using Renledex.Core.Interfaces;

using Renledex.Utilities;

namespace Renledex.Core.Reinforcement
{
    [Serializable]
    public class StrandReinforcement :  StaticEntity, IRenledexRead<StrandReinforcement>, IRenledexWrite
    {
        #region Constructor

        /// <summary>
        /// Member is assigned before NoOfStrands so that the count setter can build default offsets
        /// from the member's panel width; with a null member the offsets list is created empty. The
        /// material and pull ratio go straight to their fields, so no notification is raised for
        /// them.
        /// </summary>
        public StrandReinforcement(CompressionMember mem)
        {
            Member = mem;
            prestressMaterial = new Prestress();
            pullPercent = 0.75;
            NoOfStrands = 4; 
            Diameter = 0.375;
            Area = 0.085;
            Depth = 1.5;
        }        
        #endregion

        #region Fields

            private CompressionMember _Member;

            /// <summary>
            /// Each entry is the gap from the previous strand rather than an absolute position; the
            /// first entry is measured from the panel edge, as CalculateStrands sums them.
            /// </summary>
            private ObservableCollection<BindableDouble> _Offsets;
            
            private double area;
            private double depth;
            private double diameter;
            private double lengthDebondingBot;
            private double lengthDebondingTop;
            private int noOfStrands;
            private Prestress prestressMaterial;
            private double pullPercent;

        #endregion

        #region Properties

            public double Area { get { return area; } set { this.SetField(ref area, value, "Area"); } }

            public double Depth { get { return depth; } set { SetField(ref depth, value, "Depth"); } }

            public double Diameter { get { return diameter; } set { SetField(ref diameter, value, "Diameter"); } }

            public double LengthDebondingBot { get { return lengthDebondingBot; } set { this.SetField(ref lengthDebondingBot, value, "LengthDebondingBot"); } }

            public double LengthDebondingTop { get { return lengthDebondingTop; } set { this.SetField(ref lengthDebondingTop, value, "LengthDebondingTop"); } }

            [DependsOn("Offsets", "Member.PanelWidth")]
            public double LocationOfLastStrand
            {
                // Sums the offsets to get the last strand's position and subtracts that sum from
                // the panel width times 12. For example, width 4 with offsets 6, 12, 12, 12 gives
                // 48 − 42 = 6.
                get
                {
                    double pos = 0;
                    foreach (var item in Offsets)
                        pos += item.Value;

                    if (Member == null) return 0.0;
                       
                    return Member.PanelWidth * 12 - pos;
                }
            }

            public CompressionMember member { get { return Member; } set { Member = value; } }

            /// <summary>
            /// SetField is given _Member_PropertyChanged as the handler, so a PanelWidth change on
            /// the member re-raises LocationOfLastStrand.
            /// </summary>
            public CompressionMember Member { get { return _Member; } set { this.SetField(ref _Member, value,_Member_PropertyChanged, "Member"); } }

            /// <summary>
            /// Any change of count replaces the offsets with defaults, discarding custom spacings,
            /// before NoOfStrands is raised; assigning the same count leaves the offsets untouched.
            /// </summary>
            public int NoOfStrands { get { return noOfStrands; } set { if (value != noOfStrands) {noOfStrands = value; SetDefaultOffsets();  NotifyPropertyChanged("NoOfStrands"); }  } }

            public ObservableCollection<BindableDouble> Offsets
            {
                get { return _Offsets; }
                // _Offsets_CollectionChanged is passed in so that adds and removes, and edits to
                // entries added after assignment, surface as an Offsets change.
                set { this.SetField(ref _Offsets, value, _Offsets_CollectionChanged, "Offsets"); }
            }

            public Prestress PrestressMaterial { get { return prestressMaterial; } set { this.SetField(ref prestressMaterial, value, "PrestressMaterial"); } }

            public Double PullPercent { get { return pullPercent; } set { this.SetField(ref pullPercent, value, "PullPercent"); } }

        #endregion

        #region Methods
                        
            /// <summary>
            /// A leading boolean marks whether data follows. When it is false, a new instance with
            /// no member and constructor defaults is returned instead of null.
            /// </summary>
            public static StrandReinforcement Read(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
            {
                bool isNotNull = reader.ReadBoolean();

                StrandReinforcement reinforcement = new StrandReinforcement(null);

                if (isNotNull)
                    reinforcement = reinforcement.ReadFile(ref reader, ref references, checkReferences);

                return reinforcement;
            }


            private void _Member_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "PanelWidth")
                    this.NotifyPropertyChanged("LocationOfLastStrand");
            }

            private void _Offsets_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // Only Add and Remove change the item subscriptions; every action, including the
                // others, still reaches the Offsets notification below.
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        if(e.NewItems != null)
                            foreach(BindableDouble item in e.NewItems)
                                item.PropertyChanged += new PropertyChangedEventHandler(Offset_PropertyChanged);
                        break;
                    case NotifyCollectionChangedAction.Remove:
						if(e.OldItems != null)
							foreach(BindableDouble item in e.OldItems)
                                item.PropertyChanged -= new PropertyChangedEventHandler(Offset_PropertyChanged);
                        break;
                    default:
                        break;
                }
                
                NotifyPropertyChanged("Offsets");
            }

            /// <summary>
            /// Relays an edit to any single offset as a change of the whole Offsets property, which
            /// LocationOfLastStrand names in its DependsOn attribute.
            /// </summary>
            private void Offset_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                NotifyPropertyChanged("Offsets");
            }

            /// <summary>
            /// Notifications are paused while the list is rebuilt and resumed on every return path.
            /// With no member, the method only makes sure that the list exists.
            /// </summary>
            private void SetDefaultOffsets()
            {
                PausePropertyChanged = true;

                if (Offsets == null)
                    Offsets = new ObservableCollection<BindableDouble>();

                if (Member == null)
                {
                    PausePropertyChanged = false;
                    return;
                }

                // A single strand sits at mid-width; for example, PanelWidth 4 gives 48 / 2 = 24.
                if(NoOfStrands == 1)
                {
                    Offsets.Clear();
                    Offsets.Add(new BindableDouble(Member.PanelWidth * 12 / 2));
                    PausePropertyChanged = false;
                    return;
                }

                // Spreads the strands evenly between the end margins. For example, width 4 with 4
                // strands gives (48 − 12) / 3 = 12, so the offsets 6, 12, 12, 12 place the strands
                // at 6, 18, 30 and 42.
                double increment = (Member.PanelWidth * 12 - 12) / (NoOfStrands - 1); //12 = 2 x 6 inch end spacing

                PausePropertyChanged = true;

                Offsets.Clear();

                Offsets.Add(new BindableDouble(6));

                for(int i = 1; i < NoOfStrands; i++)
                {
                    Offsets.Add(new BindableDouble(increment));
                }

                PausePropertyChanged = false;
            }

            /// <summary>
            /// Each strand gets its own BasePrestressedReinforcement with NumberStrands set to 1,
            /// carrying this object's diameter, area, pull ratio, debonding lengths and material,
            /// and the given fci as transfer strength.
            /// </summary>
            public List<LinearLocatedReinforcement<BasePrestressedReinforcement>> CalculateStrands(double xLength, double yLength, double zLength, double fci)
            {

                // Offsets are created here when they are null or empty. With no Member they stay
                // empty, and every strand then lands at x = 0.
                if (Offsets == null || Offsets.Count == 0)
                {
                    this.SetDefaultOffsets();
                }

                List<LinearLocatedReinforcement<BasePrestressedReinforcement>> locatedStrands = new List<LinearLocatedReinforcement<BasePrestressedReinforcement>>();

                double yLocation = 0;
                double xLocation = 0;

                for (int i = 0; i < NoOfStrands; i++)
                {
                    var currentStrand = new LinearLocatedReinforcement<BasePrestressedReinforcement>();

                    currentStrand.Reinforcement = new BasePrestressedReinforcement();

                    currentStrand.Reinforcement.NominalStrandDiameter = Diameter;

                    currentStrand.Reinforcement.StrandArea = Area;

                    currentStrand.Reinforcement.EffectivePullRatio = PullPercent;

                    currentStrand.Reinforcement.LengthDebondingTop = LengthDebondingTop;

                    currentStrand.Reinforcement.LengthDebondingBot = LengthDebondingBot;

                    currentStrand.Reinforcement.Material = PrestressMaterial;

                    currentStrand.Reinforcement.NumberStrands = 1;

                    currentStrand.Reinforcement.TransferStrength = fci;

                    // Every strand sits at the same height, Depth below yLength; for example,
                    // yLength 8 and Depth 1.5 give 6.5.
                    double actualY = yLength - Depth;

                    // xLocation carries over between iterations and turns the gaps into absolute
                    // positions. When there are fewer offsets than strands, the extra strands
                    // repeat the last position.
                    if (Offsets.Count > i)
                        xLocation += Offsets[i].Value;

                    // Adds two points that differ only in their first coordinate, 0 and 1, at the
                    // same y and x.
                    currentStrand.AddLocation(yLocation, actualY, xLocation);

                    currentStrand.AddLocation(1, actualY, xLocation);

                    locatedStrands.Add(currentStrand);

                }

                return locatedStrands;
            }

            /// <summary>
            /// Creates a copy of the <see cref="StrandReinforcement"/>.
            /// </summary>
            public StrandReinforcement Clone()
            {
                // Offsets are cleared and refilled from this instance. The clone ends up holding
                // copies of the BindableDouble objects, not the same objects.
                var clone = this.DeepClone();

                clone.Area = this.Area;

                clone.Depth = this.Depth;

                clone.Diameter = this.Diameter;

                clone.LengthDebondingBot = this.LengthDebondingBot;

                clone.LengthDebondingTop = this.LengthDebondingTop;

                // The field is set directly, bypassing the NoOfStrands setter, so the clone's
                // offsets are not regenerated before they are replaced below.
                clone.noOfStrands = this.NoOfStrands;

                clone.Offsets.Clear();

                foreach (var offset in this.Offsets)
                {
                    clone.Offsets.Add(new BindableDouble(offset.Value));
                }

                clone.PullPercent = this.PullPercent;

                return clone;
            }

            public StrandReinforcement ReadFile(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
            {
                // With checkReferences, the leading number is looked up first: a known number
                // returns the object already read. Otherwise this instance is registered before
                // its fields are read, so later references to it resolve to it.
                int reference = -1;

                if (checkReferences)
                    reference = reader.ReadInt32();

                if (references.ContainsKey(reference) && checkReferences)
                    return (StrandReinforcement)references[reference];

                if (checkReferences)
                    references.Add(reference, this);

                // The type name and version strings are read to keep the stream aligned with what
                // WriteFile emits.
                string assemblyQualifiedName = reader.ReadString();

                string version = reader.ReadString();

                // The base part is read with checkReferences false because this object's reference
                // number has already been handled.
                base.ReadFile(ref reader, ref references, false);

                Area = reader.ReadDouble();

                Depth = reader.ReadDouble();

                Diameter = reader.ReadDouble();

                LengthDebondingBot = reader.ReadDouble();

                LengthDebondingTop = reader.ReadDouble();

                // The reads must follow WriteFile's order exactly. Setting NoOfStrands goes
                // through its setter, so offsets are rebuilt as defaults from the member rather
                // than taken from the stream.
                NoOfStrands = reader.ReadInt32();

                PullPercent = reader.ReadDouble();

                PrestressMaterial = Prestress.Read(ref reader, ref references, checkReferences);

                return this;
            }

            public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
            {
                // An object already in the table is written as its number alone. A new one gets
                // the table's current count as its number, so numbers run 0, 1, 2 in first-seen
                // order.
                if (references.ContainsKey(this) && checkReferences)
                {
                    writer.Write(references[this]);
                    return;
                }

                if (checkReferences)
                {
                    int reference = references.Count;
                    references.Add(this, reference);
                    writer.Write(reference);
                }

                Type type = typeof(StrandReinforcement);

                writer.Write(type.FullName);

                writer.Write(type.Assembly.GetName().Version.ToString());

                // The base is written with checkReferences false, matching ReadFile, because the
                // reference number has already been written.
                base.WriteFile(ref writer, ref references, false);

                writer.Write(area);

                writer.Write(depth);

                writer.Write(diameter);

                writer.Write(lengthDebondingBot);

                writer.Write(lengthDebondingTop);

                writer.Write(noOfStrands);

                writer.Write(pullPercent);

                // The material goes last and uses the same reference table, so a Prestress shared
                // by several strand layouts is written in full only once.
                writer.Write<Prestress>(ref prestressMaterial, ref references, checkReferences);
            }

        #endregion
        
    }
}
