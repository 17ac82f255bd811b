/*
 * Holds the bindable properties of the compression member and a few values derived from them. Most
 * setters store through base SetField with the field, the new value and the property name. Several
 * setters also pass a collection-changed or property-changed handler. A few setters do follow-up
 * work only when SetField returns true: the dunnage and lift-loop counts resize their point lists
 * and may re-place lifters, and PanelWidth and Thickness recompute the Segment's area and moment
 * of inertia. Read builds a member from a binary stream behind a leading existence flag. The
 * closing methods derive deflection limits, centroid depth, tilt angle and a distributed dead load
 * from geometry, restraints and Compliance.
 */
using Renledex.Core;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Connection;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.Interfaces;
using Renledex.Core.Material;
using Renledex.Core.Reinforcement;
using Renledex.Core.StrippingHandling;
using Renledex.Core.Voids;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using Renledex.Analysis.SAC2.Results;
using Renledex.Utilities;
using static Renledex.Utilities.EnumerationExtension;

namespace Renledex.Core.Members
{
    using Math = System.Math;
	public partial class CompressionMember : StaticEntity, IRenledexRead<CompressionMember>, IRenledexWrite
	{
		#region Vars
		public double LoadMultiplierTransportation
		{
			get
			{
				return this._LoadMultiplierTransportation;
			}
			set
			{
				base.SetField<double>(ref this._LoadMultiplierTransportation, value, "LoadMultiplierTransportation");
			}
		}

		/// <summary>
		/// Rebuilt on every get from the enum type that Compliance.GetLoadTypes returns, so each
		/// call yields a new list and changes made to a returned list are not kept. The DependsOn
		/// attribute ties this value to Compliance.
		/// </summary>
		[DependsOn(new string[]
		{
			"Compliance"
		})]
		public List<EnumerationExtension.EnumerationMember> LoadTypes
		{
			get
			{
				EnumerationExtension.EnumerationMember enumerationMember = null;
				// Compliance must be set before this getter runs; the enum type it supplies
				// decides both the entries and their order.
				Type getLoadTypes = this.Compliance.GetLoadTypes;
				EnumerationExtension enumerationExtension = new EnumerationExtension(getLoadTypes);
				Array values = Enum.GetValues(getLoadTypes);
				List<EnumerationExtension.EnumerationMember> members = new List<EnumerationExtension.EnumerationMember>();
				// One entry per enum value, in Enum.GetValues order, pairing the value with the
				// description EnumerationExtension finds for it.
				foreach (Enum @enum in values)
				{
					enumerationMember = new EnumerationExtension.EnumerationMember();
					enumerationMember.Description = enumerationExtension.GetDescription(@enum);
					enumerationMember.Value = @enum;
					members.Add(enumerationMember);
				}
				return members;
			}
		}

		public CalculationMethods LossCalculation
		{
			get
			{
				return this._LossCalculation;
			}
			set
			{
				base.SetField<CalculationMethods>(ref this._LossCalculation, value, "LossCalculation");
			}
		}

		public double ManualFinalLosses
		{
			get
			{
				return this._ManualFinalLosses;
			}
			set
			{
				base.SetField<double>(ref this._ManualFinalLosses, value, "ManualFinalLosses");
			}
		}

		public double ManualInitialLosses
		{
			get
			{
				return this._ManualInitialLosses;
			}
			set
			{
				base.SetField<double>(ref this._ManualInitialLosses, value, "ManualInitialLosses");
			}
		}

		public double MaxSlingAngle
		{
			get
			{
				return this._MaxSlingAngle;
			}
			set
			{
				base.SetField<double>(ref this._MaxSlingAngle, value, "MaxSlingAngle");
			}
		}

		public ObservableCollection<MeshSheetReinforcement> MeshGridReinforcement
		{
			get
			{
				return this.meshGridReinforcement;
			}
			set
			{
				// Unlike MeshReinforcement, this setter hands SetField a collection-changed
				// handler along with the new collection.
				base.SetField<ObservableCollection<MeshSheetReinforcement>>(ref this.meshGridReinforcement, value, new Action<object, NotifyCollectionChangedEventArgs>(this.meshGridReinforcement_CollectionChanged), "MeshGridReinforcement");
			}
		}

		public List<LinearLocatedReinforcement<BaseMeshReinforcement>> MeshReinforcement
		{
			get
			{
				return this.meshReinforcement;
			}
			set
			{
				base.SetField<List<LinearLocatedReinforcement<BaseMeshReinforcement>>>(ref this.meshReinforcement, value, "MeshReinforcement");
			}
		}

		public ObservableCollection<MildRebarReinforcement> MildGridReinforcement
		{
			get
			{
				return this.mildGridReinforcement;
			}
			set
			{
				base.SetField<ObservableCollection<MildRebarReinforcement>>(ref this.mildGridReinforcement, value, new Action<object, NotifyCollectionChangedEventArgs>(this.mildGridReinforcement_CollectionChanged), "MildGridReinforcement");
			}
		}

		public ObservableCollection<Steel> MildMaterialsProps
		{
			get
			{
				return this.mildMaterials;
			}
			set
			{
				base.SetField<ObservableCollection<Steel>>(ref this.mildMaterials, value, new Action<object, NotifyCollectionChangedEventArgs>(this.mildMaterials_CollectionChanged), "MildMaterialsProps");
			}
		}

		public List<LinearLocatedReinforcement<BaseMildReinforcement>> MildReinforcement
		{
			get
			{
				return this.mildReinforcement;
			}
			set
			{
				base.SetField<List<LinearLocatedReinforcement<BaseMildReinforcement>>>(ref this.mildReinforcement, value, "MildReinforcement");
			}
		}

		public double MinLifingAngle
		{
			get
			{
				return this._MinLiftingAngle;
			}
			set
			{
				base.SetField<double>(ref this._MinLiftingAngle, value, "MinLifingAngle");
			}
		}

		public double ModulusRuptureMultiplier
		{
			get
			{
				return this.modulusRuptureMultiplier;
			}
			set
			{
				base.SetField<double>(ref this.modulusRuptureMultiplier, value, "ModulusRuptureMultiplier");
			}
		}

		public int NoOfDunnagePoints
		{
			get
			{
				return this.noOfDunnagePoints;
			}
			set
			{
				// When SetField returns false, nothing else runs: the point list keeps its size
				// and lifters are not re-placed.
				if (!base.SetField<int>(ref this.noOfDunnagePoints, value, "NoOfDunnagePoints"))
				{
					return;
				}
				// The signed difference drives one of the two loops. Setting 4 with 2 existing
				// points gives 2, so two zero points are appended. Setting 1 with 3 points gives
				// -2, so the second loop runs for j = 0 and -1 and removes two points from the
				// end. The earlier points keep their positions.
				int difference = this.noOfDunnagePoints - this.DunnagePoints.Count;
				for (int i = 0; i < difference; i++)
				{
					BindableDouble point = new BindableDouble(0.0);
					this.DunnagePoints.Add(point);
				}
				for (int j = 0; j > difference; j--)
				{
					this.DunnagePoints.RemoveAt(this.DunnagePoints.Count - 1);
				}
				// Re-placing runs after the resize so SetLiftersToDefaultLocations sees the list
				// at its new length.
				if (this.DefaultLiftLocations)
				{
					this.SetLiftersToDefaultLocations();
				}
			}
		}

		/// <summary>
		/// Read-only count taken from Holes on each get; it has no backing field to keep in step.
		/// </summary>
		public int NoOfHoles
		{
			get
			{
				return this.Holes.Count;
			}
		}

		public int NoOfLegs
		{
			get
			{
				return this.Legs.Count;
			}
		}

		public int NoOfLiftLoops
		{
			get
			{
				return this.noOfLiftLoops;
			}
			set
			{
				if (!base.SetField<int>(ref this.noOfLiftLoops, value, "NoOfLiftLoops"))
				{
					return;
				}
				// Same resize scheme as NoOfDunnagePoints, but here the count is matched against
				// LiftPoints.
				int difference = this.noOfLiftLoops - this.LiftPoints.Count;
				for (int i = 0; i < difference; i++)
				{
					// Unlike dunnage points, new lift points start with Selected set to true.
					BindableDouble point = new BindableDouble(0.0)
					{
						Selected = true
					};
					this.LiftPoints.Add(point);
				}
				// With a negative difference, points are removed from the end of LiftPoints, one
				// per step.
				for (int j = 0; j > difference; j--)
				{
					this.LiftPoints.RemoveAt(this.LiftPoints.Count - 1);
				}
				if (this.DefaultLiftLocations)
				{
					this.SetLiftersToDefaultLocations();
				}
			}
		}

		public int NoOfReveals
		{
			get
			{
				return this.Reveals.Count;
			}
		}

		public int NoOfWythes
		{
			get
			{
				return this.noOfWythes;
			}
			set
			{
				base.SetField<int>(ref this.noOfWythes, value, "NoOfWythes");
			}
		}

		public OutputData Output
		{
			get
			{
				// Created lazily on the first get and subscribed to Output_PropertyChanged at that
				// point, so this getter never returns null.
				if (this._Output == null)
				{
					this._Output = new OutputData(this);
					this._Output.PropertyChanged += this.Output_PropertyChanged;
				}
				return this._Output;
			}
			set
			{
				base.SetField<OutputData>(ref this._Output, value, new Action<object, PropertyChangedEventArgs>(this.Output_PropertyChanged), "Output");
			}
		}

		public double PanelThickness
		{
			get
			{
				double result;
				// Only a count of exactly 1 uses Thickness. Any other count, including 0 or 3,
				// sums the three layers. For example, 3 + 2 + 6 gives 11.
				if (this.NoOfWythes == 1)
				{
					result = this.Thickness;
				}
				else
				{
					result = this.InsulationThickness + this.ExteriorWytheThickness + this.InteriorWytheThickness;
				}
				return result;
			}
		}

		public RestraintTypes PanelToPanelConnection
		{
			get
			{
				return this.panelToPanelConnection;
			}
			set
			{
				base.SetField<RestraintTypes>(ref this.panelToPanelConnection, value, "PanelToPanelConnection");
			}
		}

		public double PanelWidth
		{
			get
			{
				return this.panelWidth;
			}
			set
			{
				// Area and moment of inertia are recomputed only when SetField returns true.
				// Segment must be non-null at that point.
				if (base.SetField<double>(ref this.panelWidth, value, "PanelWidth"))
				{
					this.Segment.Area = this.NominalArea();
					this.Segment.MomentInertia = this.NominalMomentOfInertia();
				}
			}
		}

		public double PercentSeismic
		{
			get
			{
				return this._PercentSeismic;
			}
			set
			{
				base.SetField<double>(ref this._PercentSeismic, value, "PercentSeismic");
			}
		}

		public Prestress PrestressData
		{
			get
			{
				return this._PrestressData;
			}
			set
			{
				base.SetField<Prestress>(ref this._PrestressData, value, "PrestressData");
			}
		}

		public ObservableCollection<Prestress> PrestressMaterialsProps
		{
			get
			{
				return this.prestressMaterials;
			}
			set
			{
				base.SetField<ObservableCollection<Prestress>>(ref this.prestressMaterials, value, new Action<object, NotifyCollectionChangedEventArgs>(this.prestressMaterials_CollectionChanged), "PrestressMaterialsProps");
			}
		}

		public double PrestressRelHum
		{
			get
			{
				return this.prestressRelHum;
			}
			set
			{
				base.SetField<double>(ref this.prestressRelHum, value, "PrestressRelHum");
			}
		}

		public ObservableCollection<Restraint> Restraints
		{
			get
			{
				return this.restraints;
			}
			set
			{
				base.SetField<ObservableCollection<Restraint>>(ref this.restraints, value, new Action<object, NotifyCollectionChangedEventArgs>(this.Restraints_CollectionChanged), "Restraints");
			}
		}

		public ObservableCollection<CompressionMember.MemberReveals> Reveals
		{
			get
			{
				return this.reveals;
			}
			set
			{
				base.SetField<ObservableCollection<CompressionMember.MemberReveals>>(ref this.reveals, value, new Action<object, NotifyCollectionChangedEventArgs>(this.reveals_CollectionChanged), "Reveals");
			}
		}

		public CompressionMember.StructuralSegment Segment
		{
			get
			{
				return this._Segment;
			}
			set
			{
				base.SetField<CompressionMember.StructuralSegment>(ref this._Segment, value, new Action<object, PropertyChangedEventArgs>(this.Segment_PropertyChanged), "Segment");
			}
		}

		public LoadCombinationCollection ServiceCombinations
		{
			get
			{
				return this.serviceCombinations;
			}
			set
			{
				base.SetField<LoadCombinationCollection>(ref this.serviceCombinations, value, new Action<object, PropertyChangedEventArgs>(this.ServiceCombinations_PropertyChanged), "ServiceCombinations");
			}
		}

		public IEnumerable<SideLocation> SideLocations
		{
			get
			{
				// Computed by GetSideLocations on every get rather than stored.
				return GetSideLocations();
			}
		}

		public double SoilWeight
		{
			get
			{
				return this._SoilWeight;
			}
			set
			{
				base.SetField<double>(ref this._SoilWeight, value, "SoilWeight");
			}
		}

		public MemberSpecifications Spec
		{
			get
			{
				return this.spec;
			}
			set
			{
				base.SetField<MemberSpecifications>(ref this.spec, value, "Spec");
			}
		}

		public Steel SteelMesh
		{
			get
			{
				return this._SteelMesh;
			}
			set
			{
				base.SetField<Steel>(ref this._SteelMesh, value, "SteelMesh");
			}
		}

		public Steel SteelMild
		{
			get
			{
				return this._SteelMild;
			}
			set
			{
				base.SetField<Steel>(ref this._SteelMild, value, "SteelMild");
			}
		}

		public ObservableCollection<StrandReinforcement> StrandGridExtWytheReinforcement
		{
			get
			{
				return this.strandGridExtWytheReinforcement;
			}
			set
			{
				// Unlike StrandGridReinforcement, the two wythe strand grids pass no
				// collection-changed handler to SetField.
				base.SetField<ObservableCollection<StrandReinforcement>>(ref this.strandGridExtWytheReinforcement, value, "StrandGridExtWytheReinforcement");
			}
		}

		public ObservableCollection<StrandReinforcement> StrandGridIntWytheReinforcement
		{
			get
			{
				return this.strandGridIntWytheReinforcement;
			}
			set
			{
				base.SetField<ObservableCollection<StrandReinforcement>>(ref this.strandGridIntWytheReinforcement, value, "StrandGridIntWytheReinforcement");
			}
		}

		public ObservableCollection<StrandReinforcement> StrandGridReinforcement
		{
			get
			{
				return this.strandGridReinforcement;
			}
			set
			{
				base.SetField<ObservableCollection<StrandReinforcement>>(ref this.strandGridReinforcement, value, new Action<object, NotifyCollectionChangedEventArgs>(this.strandGridReinforcement_CollectionChanged), "StrandGridReinforcement");
			}
		}

		public List<LinearLocatedReinforcement<BasePrestressedReinforcement>> StrandReinforcement
		{
			get
			{
				return this.strandReinforcement;
			}
			set
			{
				base.SetField<List<LinearLocatedReinforcement<BasePrestressedReinforcement>>>(ref this.strandReinforcement, value, "StrandReinforcement");
			}
		}

		public LoadCombinationCollection StrengthCombinations
		{
			get
			{
				return this.strengthCombinations;
			}
			set
			{
				base.SetField<LoadCombinationCollection>(ref this.strengthCombinations, value, new Action<object, PropertyChangedEventArgs>(this.StrengthCombinations_PropertyChanged), "StrengthCombinations");
			}
		}

		public AnalysisResult StrippingResults
		{
			get
			{
				return this._StrippingResults;
			}
			set
			{
				base.SetField<AnalysisResult>(ref this._StrippingResults, value, "StrippingResults");
			}
		}

		public StrippingLiftingType StripTypeOfLifting
		{
			get
			{
				return this.stripTypeOfLifting;
			}
			set
			{
				base.SetField<StrippingLiftingType>(ref this.stripTypeOfLifting, value, "StripTypeOfLifting");
			}
		}

		public StructuralMember StructuralMember
		{
			get
			{
				return this._structuralMember;
			}
			set
			{
				base.SetField<StructuralMember>(ref this._structuralMember, value, "StructuralMember");
			}
		}

		public ObservableCollection<CompressionMember.StructuralSegment> StructuralSegments
		{
			get
			{
				// Backed by the field additionalSectionsAbove.
				return this.additionalSectionsAbove;
			}
			set
			{
				base.SetField<ObservableCollection<CompressionMember.StructuralSegment>>(ref this.additionalSectionsAbove, value, new Action<object, NotifyCollectionChangedEventArgs>(this.StructuralSegments_CollectionChanged), "StructuralSegments");
			}
		}

		public SideLocation StructuralWythe
		{
			get
			{
				return this._StructuralWythe;
			}
			set
			{
				base.SetField<SideLocation>(ref this._StructuralWythe, value, "StructuralWythe");
			}
		}

		public double TempExterior
		{
			get
			{
				return this.tempExterior;
			}
			set
			{
				base.SetField<double>(ref this.tempExterior, value, "TempExterior");
			}
		}

		public double TempInterior
		{
			get
			{
				return this.tempInterior;
			}
			set
			{
				base.SetField<double>(ref this.tempInterior, value, "TempInterior");
			}
		}

		public double TensionStressLimitFinal
		{
			get
			{
				return this._TensionStressLimitFinal;
			}
			set
			{
				base.SetField<double>(ref this._TensionStressLimitFinal, value, "TensionStressLimitFinal");
			}
		}

		public double TensionStressLimitInitial
		{
			get
			{
				return this._TensionStressLimitInitial;
			}
			set
			{
				base.SetField<double>(ref this._TensionStressLimitInitial, value, "TensionStressLimitInitial");
			}
		}

		public double Thickness
		{
			get
			{
				return this.thickness;
			}
			set
			{
				// Mirrors PanelWidth: a Thickness change that SetField reports as true refreshes
				// the Segment's area and moment of inertia.
				if (base.SetField<double>(ref this.thickness, value, "Thickness"))
				{
					this.Segment.Area = this.NominalArea();
					this.Segment.MomentInertia = this.NominalMomentOfInertia();
				}
			}
		}

		public double TopEndBlock
		{
			get
			{
				return this.topEndBlock;
			}
			set
			{
				base.SetField<double>(ref this.topEndBlock, value, "TopEndBlock");
			}
		}

		public SideLocation TopInForm
		{
			get
			{
				return this.topInForm;
			}
			set
			{
				base.SetField<SideLocation>(ref this.topInForm, value, "TopInForm");
			}
		}

		public double TotalWeight
		{
			get
			{
				return this.totalWeight;
			}
			set
			{
				base.SetField<double>(ref this.totalWeight, value, "TotalWeight");
			}
		}

		public AnalysisResult TransportationResults
		{
			get
			{
				return this._TransportationResults;
			}
			set
			{
				base.SetField<AnalysisResult>(ref this._TransportationResults, value, "TransportationResults");
			}
		}

		public double TwoPointPickDefault
		{
			get
			{
				return this._TwoPointPickDefault;
			}
			set
			{
				// Reads the _DefaultLiftLocations field directly, whereas the count setters read
				// the DefaultLiftLocations property.
				if (base.SetField<double>(ref this._TwoPointPickDefault, value, "TwoPointPickDefault"))
				{
					if (this._DefaultLiftLocations)
					{
						this.SetLiftersToDefaultLocations();
					}
				}
			}
		}

		public bool UseFinalConcreteStrengthForErection
		{
			get
			{
				return this._UseFinalConcreteStrengthForErection;
			}
			set
			{
				base.SetField<bool>(ref this._UseFinalConcreteStrengthForErection, value, "UseFinalConcreteStrengthForErection");
			}
		}

		public ObservableCollection<VoidDesignation> VoidDesignations
		{
			get
			{
				return this.voidDesignations;
			}
			set
			{
				base.SetField<ObservableCollection<VoidDesignation>>(ref this.voidDesignations, value, new Action<object, NotifyCollectionChangedEventArgs>(this.voidDesignations_CollectionChanged), "VoidDesignations");
			}
		}

		public ObservableCollection<VoidLocation> VoidLocations
		{
			get
			{
				return this.voidLocations;
			}
			set
			{
				base.SetField<ObservableCollection<VoidLocation>>(ref this.voidLocations, value, new Action<object, NotifyCollectionChangedEventArgs>(this.voidLocs_CollectionChanged), "VoidLocations");
			}
		}

		/// <summary>
		/// The leading boolean is consumed in every case. If it is false, a freshly constructed
		/// member is returned rather than null. If it is true, the result of ReadFile replaces that
		/// member, with the shared references dictionary and checkReferences passed through.
		/// </summary>
		public static CompressionMember Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
		{
			bool exists = reader.ReadBoolean();
			CompressionMember result = new CompressionMember();
			if (exists)
			{
				result = result.ReadFile(ref reader, ref references, checkReferences);
			}
			return result;
		}

		/// <summary>
		/// Walks the restraints in list order and measures each span as the X gap from the previous
		/// restraint, starting at 0. Each span is scaled by 12, and the longest is kept. The final
		/// span runs from the last restraint to Height. That longest span is then divided by
		/// Compliance.AllowableDeflection. For example, restraints at 4 and 10 with Height 16 give
		/// spans 48, 72 and 72, and a divisor of 240 yields 0.3. With no restraints, the result is
		/// Height * 12 divided by the divisor. The spans only describe real gaps when the
		/// restraints are ordered by X.
		/// </summary>
		public double AllowableDeflection()
		{
			double longestSpan = 0.0;
			double previousX = 0.0;
			for (int i = 0; i < this.Restraints.Count; i++)
			{
				double x = this.Restraints[i].Location.X;
				double span = x - previousX;
				longestSpan = longestSpan.Max(span * 12.0);
				previousX = x;
			}
			longestSpan = longestSpan.Max(this.Height * 12.0 - previousX * 12.0);
			return longestSpan / this.Compliance.AllowableDeflection;
		}

		public double CalculateCG()
		{
			double cg = 0.0;
			// With two wythes, the centroid starts at the middle of the structural wythe: interior
			// unless StructuralWythe is Exterior. CompositeDeflection then moves it that fraction
			// of the way toward the middle of the full thickness. For example, interior 6,
			// insulation 2 and exterior 3 with interior structural give a start of 3 and a
			// full-depth middle of 5.5. A fraction of 0.5 yields 4.25, 0 stays at 3 and 1 reaches
			// 5.5. Any other wythe count uses half of Thickness.
			if (this.NoOfWythes == 2)
			{
				cg = this.InteriorWytheThickness / 2.0;
				if (this.StructuralWythe == SideLocation.Exterior)
				{
					cg = this.ExteriorWytheThickness / 2.0;
				}
				cg += this.CompositeDeflection * ((this.InteriorWytheThickness + this.InsulationThickness + this.ExteriorWytheThickness) / 2.0 - cg);
			}
			else
			{
				cg = this.Thickness / 2.0;
			}
			return cg;
		}

		/// <summary>
		/// Converts the X mass-centre fraction to a distance by multiplying by Height and 12. The
		/// offset from cl, divided by the Y mass centre, gives a tangent, and Math.Atan returns the
		/// angle in radians. If MassCenterInY is 0, the double division yields an infinity, giving
		/// plus or minus pi/2, or NaN when cl equals x.
		/// </summary>
		public double CalculateTiltPotential(double cl)
		{
			double x = this.MassCenterInX() * this.Height * 12.0;
			double y = this.MassCenterInY();
			return Math.Atan((cl - x) / y);
		}

		/// <summary>
		/// Builds a uniform load: both ends share the same magnitude, negated and scaled by
		/// 1000/12, and act along X. A magnitude of 0.6 gives -50 at each end. The start and end
		/// locations are copied from the additional dead load settings.
		/// </summary>
		public DistributedLoadEntity CreateAdditionalDeadLoad()
		{
			return new DistributedLoadEntity
			{
				StartLocation = this.AdditionalDeadLoadStart,
				EndLocation = this.AdditionalDeadLoadEnd,
				StartMag = -this.AdditionalDeadLoadMagnitude * 1000.0 / 12.0,
				EndMag = -this.AdditionalDeadLoadMagnitude * 1000.0 / 12.0,
				Direction = Bases.X
			};
		}
		#endregion
	}
}
