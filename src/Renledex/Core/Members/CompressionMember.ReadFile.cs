/*
 * Rebuilds a CompressionMember from a binary stream by reading its fields in one fixed order, then
 * its material and load objects, then a series of collections. UpdateCG recomputes the centre of
 * gravity and total weight from the member's current state. A shared dictionary maps integer
 * reference ids to objects already read. When checkReferences is true, a member or collection that
 * appears twice therefore resolves to one instance instead of a second copy. Each object is
 * registered in that dictionary before its contents are read. The reads must match the stream's
 * layout byte for byte, because nothing in the stream marks where one field ends and the next
 * begins.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Xml.Serialization;

using static Renledex.Analysis.SAC2.Results.Design;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Interfaces;
using Renledex.Core.Material;
using Renledex.Core.Reinforcement;
using Renledex.Core.StrippingHandling;
using Renledex.Core.Voids;
using Renledex.Utilities;

namespace Renledex.Core.Members
{
    [Serializable]
    public partial class CompressionMember : StaticEntity, IRenledexRead<CompressionMember>, IRenledexWrite
    {
        #region Methods
        /// <summary>
        /// Fills this instance from reader and returns it. If the leading reference id is already
        /// in references, it returns the object stored under that id instead, reads nothing more
        /// and leaves this instance untouched. With checkReferences false, no ids are read anywhere
        /// in this method, so the stream must have been written without them. The flag is passed to
        /// every nested Read except the base call, so the whole tree uses one layout, and the ref
        /// parameters let all nested readers share one reader and one dictionary.
        /// </summary>
        public CompressionMember ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences)
        {
            // reference of this member
            int tempRef = -1;
            // The id is present in the stream only when references are tracked; otherwise tempRef
            // stays -1 and is never added to the dictionary.
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            // The cached branch is taken only when checkReferences is true, so a -1 key from an
            // untracked read never returns a stored object. Example: if id 7 was registered while
            // reading an earlier member, a second 7 returns that first member and leaves the
            // reader just past the id.
            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                return (CompressionMember)references[tempRef];
            }

            // add to dictionary
            if (checkReferences)
            {
                // Registering this before any field is read lets nested objects that point back to
                // this member resolve to it during the same read instead of recursing into it
                // again. The check above has already ruled out a duplicate key for Add.
                references.Add(tempRef, this);
            }

            // version of libraries
            string version = reader.ReadString();
            // base
            reader.ReadString();
            // The two strings above are consumed only to keep the stream aligned: the version goes
            // into a local that nothing here uses, and the base marker is dropped. The base part
            // is then read with checkReferences false, so it carries no id of its own and sits
            // under this member's id.
            base.ReadFile(ref reader, ref references, false);

            // member props
            AdditionalDeadLoadEccentricity = reader.ReadDouble();
            // The scalar block begins with the eccentricity above and runs in stored order, not
            // grouped by meaning. Each line uses the reader call for its stored type: 8 bytes for
            // a double, 4 for an Int32 and 1 for a Boolean. Swapping two lines or changing one
            // type shifts every value read after it.
            AdditionalDeadLoadEnd = reader.ReadDouble();
            AdditionalDeadLoadMagnitude = reader.ReadDouble();
            AdditionalDeadLoadStart = reader.ReadDouble();
            CompositeDeflection = reader.ReadDouble();
            CompositeService = reader.ReadDouble();
            CompositeUtimate = reader.ReadDouble();
            CompressionStressLimitFinal = reader.ReadDouble();
            CompressionStressLimitInitial = reader.ReadDouble();
            DebondingLengthMultiplier = reader.ReadDouble();
            // A Boolean takes one byte, so reading it as any other type would misalign everything
            // that follows.
            DefaultLiftLocations = reader.ReadBoolean();
            DevelopmentLengthMultiplier = reader.ReadDouble();
            ErectionEdgeLifter = reader.ReadBoolean();
            ExternalSurcharge = reader.ReadDouble();
            FourPointPickDefaultA = reader.ReadDouble();
            FourPointPickDefaultB = reader.ReadDouble();
            HasSolidZonesAtInserts = reader.ReadBoolean();
            Humidity = reader.ReadDouble();
            InsertEdgeCover = reader.ReadDouble();
            InsertSolidHeight = reader.ReadDouble();
            InsertSolidWidth = reader.ReadDouble();
            InternalFF = reader.ReadDouble();
            InternalSurcharge = reader.ReadDouble();
            LoadMultiplierErection = reader.ReadDouble();
            LoadMultiplierStripping = reader.ReadDouble();
            LoadMultiplierTransportation = reader.ReadDouble();
            // Enums are stored as Int32 and cast with no range check, so an unknown number becomes
            // an undefined enum value rather than an error.
            LossCalculation = (CalculationMethods)reader.ReadInt32();
            ManualFinalLosses = reader.ReadDouble();
            ManualInitialLosses = reader.ReadDouble();
            MaxSlingAngle = reader.ReadDouble();
            MinLifingAngle = reader.ReadDouble();
            SoilWeight = reader.ReadDouble();
            StructuralWythe = (SideLocation)reader.ReadInt32();
            TensionStressLimitFinal = reader.ReadDouble();
            TensionStressLimitInitial = reader.ReadDouble();
            TwoPointPickDefault = reader.ReadDouble();
            AllowableConcCompressFinal = reader.ReadDouble();
            AllowableConcCompressRelease = reader.ReadDouble();
            BottomEndBlock = reader.ReadDouble();
            CoeffLateralEarthPressure = reader.ReadDouble();
            // Unlike its neighbours, this value is assigned to the lower-case name
            // crackedSectionAnalysis.
            crackedSectionAnalysis = reader.ReadBoolean();
            DunnageImpactFactor = reader.ReadDouble();
            ExteriorFaceSide = (ExtFaceSide)reader.ReadInt32();
            ExteriorWytheThickness = reader.ReadDouble();
            ExternalGrade = reader.ReadDouble();
            FoundationConnection = (RestraintTypes)reader.ReadInt32();
            Height = reader.ReadDouble();
            InsulationThickness = reader.ReadDouble();
            InteriorWytheThickness = reader.ReadDouble();
            ModulusRuptureMultiplier = reader.ReadDouble();
            // These counts are plain Int32 scalars, separate from the DunnagePoints and LiftPoints
            // collections read later, which carry their own counts. Nothing here checks that the
            // two agree.
            NoOfDunnagePoints = reader.ReadInt32();
            NoOfLiftLoops = reader.ReadInt32();
            NoOfWythes = reader.ReadInt32();
            PanelWidth = reader.ReadDouble();
            PrestressRelHum = reader.ReadDouble();
            Spec = (MemberSpecifications)reader.ReadInt32();
            StripTypeOfLifting = (StrippingLiftingType)reader.ReadInt32();
            TempExterior = reader.ReadDouble();
            TempInterior = reader.ReadDouble();
            Thickness = reader.ReadDouble();
            TopEndBlock = reader.ReadDouble();
            TopInForm = (SideLocation)reader.ReadInt32();
            AnalysisPoints = (WallAnalysisElements)reader.ReadInt32();
            IsPrestressed = reader.ReadBoolean();
            // InitialBow is the last scalar; everything after it is read through the nested types'
            // own Read methods.
            InitialBow = reader.ReadDouble();

            // concrete and steel material
            ConcreteData = Concrete.Read(ref reader, ref references, checkReferences);
            // These nested reads run in a fixed sequence, and each receives checkReferences so it
            // can apply the same id scheme used in this method.
            PrestressData = Prestress.Read(ref reader, ref references, checkReferences);
            Segment = StructuralSegment.Read(ref reader, ref references, checkReferences);
            // SteelMesh and SteelMild are two consecutive Steel records, and their order is the
            // only thing that tells them apart in the stream.
            SteelMesh = Steel.Read(ref reader, ref references, checkReferences);
            SteelMild = Steel.Read(ref reader, ref references, checkReferences);
            Compliance = ACI318_14.Read(ref reader, ref references, checkReferences);
            StrengthCombinations = LoadCombinationCollection.Read(ref reader, ref references, checkReferences);
            ServiceCombinations = LoadCombinationCollection.Read(ref reader, ref references, checkReferences);
            // This PointLoad record ends the single-object section; the collections follow.
            pl = PointLoad.Read(ref reader, ref references, checkReferences);

            // additional design sections
            tempRef = -1;
            // Each collection below is stored as an optional reference id. Only if that id is new
            // does an Int32 count follow, then that many items.
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            // When the id is already known, the existing collection object is reused and neither
            // its count nor its items are read. Two members can then hold the very same
            // collection, so a change through one shows in the other.
            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                additionalSectionsAbove = (ObservableCollection<StructuralSegment>)references[tempRef];
            }
            else
            {
                // create the object
                additionalSectionsAbove = new ObservableCollection<StructuralSegment>();

                // add to dictionary
                if (checkReferences)
                {
                    // The new, still empty collection is registered before its items are read, so
                    // an item that refers back to it resolves to this same instance.
                    references.Add(tempRef, additionalSectionsAbove);
                }

                // additional design sections
                int additionalCount = reader.ReadInt32();
                // A count of zero leaves an empty collection, and a negative count also skips the
                // loop. Items are appended in stored order.
                for (int j = 0; j < additionalCount; j++)
                {
                    StructuralSegment segment = StructuralSegment.Read(ref reader, ref references, checkReferences);
                    additionalSectionsAbove.Add(segment);
                }
            }

            // concentrated load entities
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            // This block follows the same pattern. The cast expects the registered object to be a
            // collection of ConcentratedLoadEntity; any other stored type throws
            // InvalidCastException.
            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                ConcLoadEntities = (ObservableCollection<ConcentratedLoadEntity>)references[tempRef];
            }
            else
            {
                // create the object
                ConcLoadEntities = new ObservableCollection<ConcentratedLoadEntity>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, ConcLoadEntities);
                }

                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    ConcentratedLoadEntity load = ConcentratedLoadEntity.Read(ref reader, ref references, checkReferences);
                    ConcLoadEntities.Add(load);
                }
            }

            // distributed load entities
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            // Every distributed load in the stream is read as a WindLoadEntity, because that is
            // the item type of DistLoadEntities.
            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                DistLoadEntities = (ObservableCollection<WindLoadEntity>)references[tempRef];
            }
            else
            {
                // create the object
                DistLoadEntities = new ObservableCollection<WindLoadEntity>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, DistLoadEntities);
                }

                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    WindLoadEntity load = WindLoadEntity.Read(ref reader, ref references, checkReferences);
                    DistLoadEntities.Add(load);
                }
            }

            // dunnage points
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            // DunnagePoints and LiftPoints both hold BindableDouble values but are stored under
            // separate ids. They are shared only if the stream gave them the same id.
            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                DunnagePoints = (ObservableCollection<BindableDouble>)references[tempRef];
            }
            else
            {
                // create the object
                DunnagePoints = new ObservableCollection<BindableDouble>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, DunnagePoints);
                }

                // points
                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    // Each point is read through BindableDouble.Read with the same flag, so points
                    // can be resolved by id as well.
                    BindableDouble point = BindableDouble.Read(ref reader, ref references, checkReferences);
                    DunnagePoints.Add(point);
                }
            }

            // member holes
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            // Holes, legs, lift points, mesh, mild rebar, materials, restraints, reveals, strands
            // and voids are read in exactly this sequence. Reordering any block breaks every block
            // after it.
            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                Holes = (ObservableCollection<MemberHoles>)references[tempRef];
            }
            else
            {
                // create the object
                Holes = new ObservableCollection<MemberHoles>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, Holes);
                }

                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    MemberHoles hole = MemberHoles.Read(ref reader, ref references, checkReferences);
                    Holes.Add(hole);
                }
            }

            // member legs
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                Legs = (ObservableCollection<MemberLegs>)references[tempRef];
            }
            else
            {
                // create the object
                Legs = new ObservableCollection<MemberLegs>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, Legs);
                }

                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    MemberLegs leg = MemberLegs.Read(ref reader, ref references, checkReferences);
                    Legs.Add(leg);
                }
            }

            // lift points
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                LiftPoints = (ObservableCollection<BindableDouble>)references[tempRef];
            }
            else
            {
                // create the object
                LiftPoints = new ObservableCollection<BindableDouble>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, LiftPoints);
                }

                // points
                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    BindableDouble point = BindableDouble.Read(ref reader, ref references, checkReferences);
                    LiftPoints.Add(point);
                }
            }

            // mesh sheet
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                MeshGridReinforcement = (ObservableCollection<MeshSheetReinforcement>)references[tempRef];
            }
            else
            {
                // create the object
                MeshGridReinforcement = new ObservableCollection<MeshSheetReinforcement>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, MeshGridReinforcement);
                }

                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    MeshSheetReinforcement sheet = MeshSheetReinforcement.Read(ref reader, ref references, checkReferences);
                    MeshGridReinforcement.Add(sheet);
                }
            }

            // mild rebar sheet
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            // The mild rebar grid comes after the mesh grid and before the material lists.
            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                MildGridReinforcement = (ObservableCollection<MildRebarReinforcement>)references[tempRef];
            }
            else
            {
                // create the object
                MildGridReinforcement = new ObservableCollection<MildRebarReinforcement>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, MildGridReinforcement);
                }

                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    MildRebarReinforcement rebar = MildRebarReinforcement.Read(ref reader, ref references, checkReferences);
                    MildGridReinforcement.Add(rebar);
                }
            }

            // Mild material properties
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            // MildMaterialsProps is a list separate from the single SteelMild record read earlier,
            // and nothing here links the two.
            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                MildMaterialsProps = (ObservableCollection<Steel>)references[tempRef];
            }
            else
            {
                // create the object
                MildMaterialsProps = new ObservableCollection<Steel>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, MildMaterialsProps);
                }

                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    Steel steel = Steel.Read(ref reader, ref references, checkReferences);
                    MildMaterialsProps.Add(steel);
                }
            }

            // Prestress Material Props
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            // Prestress materials are collected here independently of the single PrestressData
            // record read near the top.
            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                PrestressMaterialsProps = (ObservableCollection<Prestress>)references[tempRef];
            }
            else
            {
                // create the object
                PrestressMaterialsProps = new ObservableCollection<Prestress>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, PrestressMaterialsProps);
                }

                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    Prestress prestress = Prestress.Read(ref reader, ref references, checkReferences);
                    PrestressMaterialsProps.Add(prestress);
                }
            }

            // restraints
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                Restraints = (ObservableCollection<Restraint>)references[tempRef];
            }
            else
            {
                // create the object
                Restraints = new ObservableCollection<Restraint>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, Restraints);
                }

                // restraints
                int additionalCount = reader.ReadInt32();
                // Restraints are appended in stored order, so any index-based lookup elsewhere
                // depends on the order in which they were written.
                for (int j = 0; j < additionalCount; j++)
                {
                    Restraint restraint = Restraint.Read(ref reader, ref references, checkReferences);
                    Restraints.Add(restraint);
                }
            }

            // member reveals
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                Reveals = (ObservableCollection<MemberReveals>)references[tempRef];
            }
            else
            {
                // create the object
                Reveals = new ObservableCollection<MemberReveals>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, Reveals);
                }

                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    MemberReveals reveal = MemberReveals.Read(ref reader, ref references, checkReferences);
                    Reveals.Add(reveal);
                }
            }

            // exterior wythe strand
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            // Three strand collections follow, all read with StrandReinforcement.Read: exterior
            // wythe, then interior wythe, then the sheet grid.
            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                StrandGridExtWytheReinforcement = (ObservableCollection<StrandReinforcement>)references[tempRef];
            }
            else
            {
                // create the object
                StrandGridExtWytheReinforcement = new ObservableCollection<StrandReinforcement>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, StrandGridExtWytheReinforcement);
                }

                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    StrandReinforcement strand = Core.Reinforcement.StrandReinforcement.Read(ref reader, ref references, checkReferences);
                    // Each strand read here has its Member set to this instance, a back-reference
                    // the stream does not supply. Strands in a collection reused from the
                    // dictionary skip this loop and keep whatever Member they had.
                    strand.Member = this;
                    StrandGridExtWytheReinforcement.Add(strand);
                }
            }

            // interior wythe strand
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                StrandGridIntWytheReinforcement = (ObservableCollection<StrandReinforcement>)references[tempRef];
            }
            else
            {
                // create the object
                StrandGridIntWytheReinforcement = new ObservableCollection<StrandReinforcement>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, StrandGridIntWytheReinforcement);
                }

                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    StrandReinforcement strand = Core.Reinforcement.StrandReinforcement.Read(ref reader, ref references, checkReferences);
                    // Interior wythe strands get the same back-reference as the exterior ones.
                    strand.Member = this;
                    StrandGridIntWytheReinforcement.Add(strand);
                }
            }

            // strand sheet reinf
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                StrandGridReinforcement = (ObservableCollection<StrandReinforcement>)references[tempRef];
            }
            else
            {
                // create the object
                StrandGridReinforcement = new ObservableCollection<StrandReinforcement>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, StrandGridReinforcement);
                }

                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    StrandReinforcement strand = Core.Reinforcement.StrandReinforcement.Read(ref reader, ref references, checkReferences);
                    // Strands in this third collection receive the back-reference too, so all
                    // three strand lists point to this member after a fresh read.
                    strand.Member = this;
                    StrandGridReinforcement.Add(strand);
                }
            }

            // void designations
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            // Void designations are read before void locations, and each list is stored with its
            // own id and count.
            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                VoidDesignations = (ObservableCollection<VoidDesignation>)references[tempRef];
            }
            else
            {
                // create the object
                VoidDesignations = new ObservableCollection<VoidDesignation>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, VoidDesignations);
                }

                // designations
                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    VoidDesignation designation = VoidDesignation.Read(ref reader, ref references, checkReferences);
                    VoidDesignations.Add(designation);
                }
            }

            // void locations
            tempRef = -1;
            if (checkReferences)
            {
                tempRef = reader.ReadInt32();
            }

            // Void locations are the last block in the record, so the reader ends positioned just
            // after them for whatever the caller reads next.
            if (references.ContainsKey(tempRef) && checkReferences)
            {
                // in the class dictionary
                VoidLocations = (ObservableCollection<VoidLocation>)references[tempRef];
            }
            else
            {
                // create the object
                VoidLocations = new ObservableCollection<VoidLocation>();

                // add to dictionary
                if (checkReferences)
                {
                    references.Add(tempRef, VoidLocations);
                }

                // locations
                int additionalCount = reader.ReadInt32();
                for (int j = 0; j < additionalCount; j++)
                {
                    VoidLocation location = VoidLocation.Read(ref reader, ref references, checkReferences);
                    VoidLocations.Add(location);
                }
            }

            // This line is reached only on the path that read the full record; the early return
            // near the top hands back the cached object instead.
            return this;
        }

        /// <summary>
        /// Recomputes the centre of gravity and total weight from the current state. ReadFile does
        /// not call it, so callers must run it after loading if they need these values. It reads
        /// Height, so calling it before Height is set uses whatever value Height held then.
        /// </summary>
        public void UpdateCG()
        {
            // The X value is MassCenterInX scaled by Height and then by 12. For example, a result
            // of 0.4 with Height 20 gives 0.4 * 20 * 12 = 96.
            CenterOfGravityX = MassCenterInX() * Height * 12;
            // Y takes MassCenterInY as returned, with neither Height nor the factor applied, so
            // the two coordinates are scaled differently.
            CenterOfGravityY = MassCenterInY();
            // TotalWeight is overwritten with PanelWeight's result each time this method runs.
            TotalWeight = PanelWeight();
        }

        #endregion
    }
}
