/*
 * Holds the input state of a compression wall panel: geometry, wythe and insulation thicknesses,
 * concrete and steel data, reinforcement and load collections, lift and dunnage points, load
 * combinations and per-stage analysis results. Property writes go through SetField, whose boolean
 * result gates follow-up work. When a change is accepted, setters push derived values into the
 * shared Segment (length, area, moment of inertia, elastic modulus) or move lifters back to their
 * default positions. The constructor depends on this coupling and on call order: it creates
 * Segment first, and it creates both load combination collections before it assigns Compliance.
 */
using System;
using System.Collections.Generic;
namespace Renledex.Core.Members
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.ObjectModel;
	using System.Windows;
	using System.Xml.Serialization;
	using BoundaryConditions;
	using Connection;
	using Entity;
	using Force;
	using Geometry;
	using Interfaces;
	using Material;
	using Reinforcement;
	using StrippingHandling;
	using Structure;
	using Renledex.Utilities;
	using Voids;
	using Point = System.Windows.Point;
	using Restraint = BoundaryConditions.Restraint;
	/// <summary>
	/// This routine takes care of the structural analysis and calculation for compression element
	/// </summary>
	public partial class CompressionMember : StaticEntity, IRenledexRead<CompressionMember>, IRenledexWrite
	{
		 #region Fields

		// temporary fields
		public Dictionary<Enum, double[]> PanelStackAdditionalTopLoads;
		public double[][] PanelStackResults;
		/// <summary>
		/// Marked NonSerialized so binary-formatter serialization skips this field.
		/// </summary>
		[NonSerialized]				public StructuralSystem StructuralSystem;
		private double _AdditionalDeadLoadEccentricity;

		private double _AdditionalDeadLoadEnd;

		private double _AdditionalDeadLoadMagnitude;

		private double _AdditionalDeadLoadStart;

		private WallAnalysisElements _AnalysisPoints;

		private bool _CalculateMcr;
		private double _CenterOfGravityX;
		private double _CenterOfGravityY;
		private double _CompositeDeflection = .5;
		private double _CompositeService = .75;
		private double _CompositeUtimate = 1.00;
		private Concrete _ConcreteData;
		private double _CompressionStressLimitFinal = .4;
		private double _CompressionStressLimitInitial = .6;
		/// <summary>
		/// Field initializers run before the constructor body, so this is already true when the
		/// constructor assigns Height. That assignment therefore takes the default-lifter branch of
		/// the Height setter.
		/// </summary>
		private bool _DefaultLiftLocations = true;
		private double _DebondingLengthMultiplier;
		private double _DevelopmentLengthMultiplier;
		private bool _ErectionEdgeLifter = true;
		private AnalysisResult _ErectionResults;
		private double _ExternalSurcharge;
		/// <summary>
		/// Starting value of FourPointPickDefaultA; changing FourPointPickDefaultA or
		/// FourPointPickDefaultB re-places the lifters while DefaultLiftLocations is true.
		/// </summary>
		private double _FourPointPickDefaultA = .104;
		private double _FourPointPickDefaultB = .396;
		/// <summary>
		/// Defaults to 70, the same as prestressRelHum; nothing in this class links the two fields.
		/// </summary>
		private double _Humidity = 70;

		private bool _GroundReactionErection;

		private bool _HasSolidZonesAtInserts;

		private double _InitialBow;

		private double _InternalFF;
		private double _InternalSurcharge;
		private double _InsertEdgeCover = 24;
		private double _InsertSolidHeight = 12;

		private double _InsertSolidWidth = 12;

		private bool _IsPrestressed;
		private double _LoadMultiplierErection = 1.2;
		private double _LoadMultiplierStripping = 1.4;
		private double _LoadMultiplierTransportation = 1.5;

		/// <summary>
		/// Calculation method for losses
		/// </summary>
		private CalculationMethods _LossCalculation;

		private double _ManualFinalLosses;
		private double _ManualInitialLosses;
		private double _MaxSlingAngle = 60;
		private double _MinLiftingAngle = 60;
		/// <summary>
		/// Output data for this member
		/// </summary>
		private OutputData _Output;
		private double _PercentSeismic;
		private Prestress _PrestressData;
		private double _SoilWeight = 120;
		private StructuralSegment _Segment;
		private Steel _SteelMesh;
		private Steel _SteelMild;
		private AnalysisResult _StrippingResults;

		/// <summary>
		/// Location of structural wythe for member
		/// </summary>
		private SideLocation _StructuralWythe;

		/// <summary>
		/// structural engineering calculation engine for this member
		/// </summary>
		[NonSerialized]		private StructuralMember _structuralMember;

		private double _TensionStressLimitFinal = 12;
		private double _TensionStressLimitInitial = 6;
		private double _TwoPointPickDefault = .207;
		private AnalysisResult _TransportationResults;
		private bool _UseFinalConcreteStrengthForErection;
		private ObservableCollection<StructuralSegment> additionalSectionsAbove;
		private double allowableConcCompressFinal;
		private double allowableConcCompressRelease;
		private double bottomEndBlock;
		private ACI318_14 compliance;
		private double coeffLateralEarthPressure = .5;
		private ObservableCollection<ConcentratedLoadEntity> concLoadEntities;
		private bool crackedSectionAnalysis;
		private ObservableCollection<WindLoadEntity> distLoadEntities;
		private double dunnageImpactFactor;
		private ObservableCollection<BindableDouble> dunnagePoints;
		private ExtFaceSide exteriorFaceSide;

		private double exteriorWytheThickness;

		private double externalGrade;

		private RestraintTypes foundationConnection;

		private double height;
		private ObservableCollection<MemberHoles> holes;
		private double insulationThickness;
		private double interiorWytheThickness;
		private ObservableCollection<MemberLegs> legs;
		private ObservableCollection<BindableDouble> liftPoints;

		private double modulusRuptureMultiplier = 7.5;
		private ObservableCollection<MeshSheetReinforcement> meshGridReinforcement;
		/// <summary>
		/// NonSerialized like the other located-reinforcement lists. The constructor starts it as
		/// an empty list.
		/// </summary>
		[NonSerialized]		private List<LinearLocatedReinforcement<BaseMeshReinforcement>> meshReinforcement;
		private ObservableCollection<MildRebarReinforcement> mildGridReinforcement;
		private ObservableCollection<Steel> mildMaterials;
		[NonSerialized]		private List<LinearLocatedReinforcement<BaseMildReinforcement>> mildReinforcement;
		private int noOfDunnagePoints;

		/// <summary>
		/// The constructor replaces this default of 2 by assigning NoOfLiftLoops = 4 through the
		/// property.
		/// </summary>
		private int noOfLiftLoops = 2;
		private int noOfWythes = 1;

		private RestraintTypes panelToPanelConnection;
		private double panelWidth;
		private PointLoad pl = new PointLoad();
		private double prestressRelHum = 70;
		private ObservableCollection<Prestress> prestressMaterials;
		private ObservableCollection<Restraint> restraints;
		private ObservableCollection<MemberReveals> reveals;
		private LoadCombinationCollection serviceCombinations;
		private MemberSpecifications spec;

		private ObservableCollection<StrandReinforcement> strandGridExtWytheReinforcement;

		private ObservableCollection<StrandReinforcement> strandGridIntWytheReinforcement;

		private ObservableCollection<StrandReinforcement> strandGridReinforcement;

		[NonSerialized]		private List<LinearLocatedReinforcement<BasePrestressedReinforcement>> strandReinforcement;

		private LoadCombinationCollection strengthCombinations;

		private StrippingLiftingType stripTypeOfLifting;
		private double tempExterior;
		private double tempInterior;
		private double thickness;
		private double topEndBlock;
		private SideLocation topInForm = SideLocation.Interior;
		private double totalWeight;

		private ObservableCollection<VoidDesignation> voidDesignations;

		private ObservableCollection<VoidLocation> voidLocations;
		#endregion

		#region Properties

		public double AdditionalDeadLoadEccentricity
		{
			get
			{
				return _AdditionalDeadLoadEccentricity;
			}
			set
			{
				// SetField stores the value under the given property name and returns a flag.
				// Setters in this class that do follow-up work return early when that flag is
				// false.
				SetField(ref _AdditionalDeadLoadEccentricity, value, "AdditionalDeadLoadEccentricity");
			}
		}

		public double AdditionalDeadLoadEnd
		{
			get
			{
				return _AdditionalDeadLoadEnd;
			}
			set
			{
				SetField(ref _AdditionalDeadLoadEnd, value, "AdditionalDeadLoadEnd");
			}
		}

		public double AdditionalDeadLoadMagnitude
		{
			get
			{
				return _AdditionalDeadLoadMagnitude;
			}
			set
			{
				SetField(ref _AdditionalDeadLoadMagnitude, value, "AdditionalDeadLoadMagnitude");
			}
		}

		public double AdditionalDeadLoadStart
		{
			get
			{
				return _AdditionalDeadLoadStart;
			}
			set
			{
				SetField(ref _AdditionalDeadLoadStart, value, "AdditionalDeadLoadStart");
			}
		}

		public double AllowableConcCompressFinal
		{
			get
			{
				return allowableConcCompressFinal;
			}
			set
			{
				SetField(ref allowableConcCompressFinal, value, "AllowableConcCompressFinal");
			}
		}

		public double AllowableConcCompressRelease
		{
			get
			{
				return allowableConcCompressRelease;
			}
			set
			{
				SetField(ref allowableConcCompressRelease, value, "AllowableConcCompressRelease");
			}
		}

		public WallAnalysisElements AnalysisPoints
		{
			get
			{
				return _AnalysisPoints;
			}
			set
			{
				SetField(ref _AnalysisPoints, value, "AnalysisPoints");
			}
		}

		public double BottomEndBlock
		{
			get
			{
				return bottomEndBlock;
			}
			set
			{
				SetField(ref bottomEndBlock, value, "BottomEndBlock");
			}
		}

		public bool CalculateMcr
		{
			get
			{
				return _CalculateMcr;
			}
			set
			{
				SetField(ref _CalculateMcr, value, "CalculateMcr");
			}
		}

		public double CenterOfGravityX
		{
			get
			{
				return _CenterOfGravityX;
			}
			set
			{
				SetField(ref _CenterOfGravityX, value, "CenterOfGravityX");
			}
		}

		public double CenterOfGravityY
		{
			get
			{
				return _CenterOfGravityY;
			}
			set
			{
				SetField(ref _CenterOfGravityY, value, "CenterOfGravityY");
			}
		}

		public double CoeffLateralEarthPressure
		{
			get
			{
				return coeffLateralEarthPressure;
			}
			set
			{
				SetField(ref coeffLateralEarthPressure, value, "CoeffLateralEarthPressure");
			}
		}

		public ACI318_14 Compliance
		{
			get
			{
				return this.compliance;
			}
			set
			{
				// This overload also receives compliance_PropertyChanged alongside the new value.
				// If SetField reports no change, the load-type sync below is skipped.
				if (!SetField(ref compliance, value, compliance_PropertyChanged, "Compliance"))
				{
					return;
				}
				// Assigning null keeps whatever enumType the two combination collections already
				// had.
				if (compliance != null)
				{
					// Both combination collections take their load types from the compliance
					// object. StrengthCombinations and ServiceCombinations must therefore be
					// non-null before Compliance is assigned. The constructor meets this by
					// creating them first.
					this.StrengthCombinations.enumType = compliance.GetLoadTypes;
					this.ServiceCombinations.enumType = compliance.GetLoadTypes;
				}
			}
		}

		public double CompositeDeflection
		{
			get
			{
				return _CompositeDeflection;
			}
			set
			{
				SetField(ref _CompositeDeflection, value, "CompositeDeflection");
			}
		}

		public double CompositeService
		{
			get
			{
				return _CompositeService;
			}
			set
			{
				SetField(ref _CompositeService, value, "CompositeService");
			}
		}

		public double CompositeUtimate
		{
			get
			{
				return _CompositeUtimate;
			}
			set
			{
				SetField(ref _CompositeUtimate, value, "CompositeUtimate");
			}
		}

		public double CompressionStressLimitFinal
		{
			get
			{
				return _CompressionStressLimitFinal;
			}
			set
			{
				SetField(ref _CompressionStressLimitFinal, value, "CompressionStressLimitFinal");
			}
		}

		public double CompressionStressLimitInitial
		{
			get
			{
				return _CompressionStressLimitInitial;
			}
			set
			{
				SetField(ref _CompressionStressLimitInitial, value, "CompressionStressLimitInitial");
			}
		}

		public ObservableCollection<ConcentratedLoadEntity> ConcLoadEntities
		{
			get
			{
				return concLoadEntities;
			}
			set
			{
				SetField(ref concLoadEntities, value, concLoadEntities_CollectionChanged, "ConcLoadEntities");
			}
		}

		public Concrete ConcreteData
		{
			get
			{
				return _ConcreteData;
			}
			set
			{
				if (!SetField(ref _ConcreteData, value, _ConcreteData_PropertyChanged, "ConcreteData"))
				{
					return;
				}
				// Segment receives the modulus the Concrete holds at the moment of assignment. A
				// null assignment leaves Segment's modulus unchanged.
				if (_ConcreteData != null)
				{
					// Segment must already exist, which is why the constructor creates it before
					// assigning ConcreteData.
					Segment.ElasticModulus = _ConcreteData.ElasticModulus;
				}
			}
		}

		public double DebondingLengthMultiplier
		{
			get
			{
				return _DebondingLengthMultiplier;
			}
			set
			{
				SetField(ref _DebondingLengthMultiplier, value, "DebondingLengthMultiplier");
			}
		}

		public bool DefaultLiftLocations
		{
			get
			{
				return _DefaultLiftLocations;
			}
			set
			{
				if (!SetField(ref _DefaultLiftLocations, value, "DefaultLiftLocations"))
				{
					return;
				}
				// Setting the flag to false leaves the current lift points where they are. Setting
				// it to true moves them back to the default locations.
				if (_DefaultLiftLocations)
				{
					SetLiftersToDefaultLocations();
				}
			}
		}

		public double DevelopmentLengthMultiplier
		{
			get
			{
				return _DevelopmentLengthMultiplier;
			}
			set
			{
				SetField(ref _DevelopmentLengthMultiplier, value, "DevelopmentLengthMultiplier");
			}
		}

		public ObservableCollection<WindLoadEntity> DistLoadEntities
		{
			get
			{
				return distLoadEntities;
			}
			set
			{
				SetField(ref distLoadEntities, value, distLoadEntities_CollectionChanged, "DistLoadEntities");
			}
		}

		public double DunnageImpactFactor
		{
			get
			{
				return dunnageImpactFactor;
			}
			set
			{
				SetField(ref dunnageImpactFactor, value, "DunnageImpactFactor");
			}
		}

		public ObservableCollection<BindableDouble> DunnagePoints
		{
			get
			{
				return dunnagePoints;
			}
			set
			{
				SetField(ref dunnagePoints, value, DunnagePoints_CollectionChanged, "DunnagePoints");
			}
		}

		public bool ErectionEdgeLifter
		{
			get
			{
				return _ErectionEdgeLifter;
			}
			set
			{
				SetField(ref _ErectionEdgeLifter, value, "ErectionEdgeLifter");
			}
		}

		public AnalysisResult ErectionResults
		{
			get
			{
				return _ErectionResults;
			}
			set
			{
				SetField(ref _ErectionResults, value, "ErectionResults");
			}
		}

		public ExtFaceSide ExteriorFaceSide
		{
			get
			{
				return exteriorFaceSide;
			}
			set
			{
				SetField(ref exteriorFaceSide, value, "ExteriorFaceSide");
			}
		}

		public double ExteriorWytheThickness
		{
			get
			{
				return exteriorWytheThickness;
			}
			set
			{
				if (!SetField(ref exteriorWytheThickness, value, "ExteriorWytheThickness"))
				{
					return;
				}
				// Area and moment of inertia are recomputed from the current thicknesses after
				// each accepted wythe or insulation change. The InsulationThickness and
				// InteriorWytheThickness setters do the same, so Segment tracks whichever of the
				// three changed last.
				Segment.Area = NominalArea();
				Segment.MomentInertia = NominalMomentOfInertia();
			}
		}

		public double ExternalGrade
		{
			get
			{
				return externalGrade;
			}
			set
			{
				SetField(ref externalGrade, value, "ExternalGrade");
			}
		}

		public double ExternalSurcharge
		{
			get
			{
				return _ExternalSurcharge;
			}
			set
			{
				SetField(ref _ExternalSurcharge, value, "ExternalSurcharge");
			}
		}


		/// <summary>
		/// Only code in the same assembly can replace this list, because the setter is internal.
		/// </summary>
		public List<double[]> FinalLosses { get; internal set; }

		public RestraintTypes FoundationConnection
		{
			get
			{
				return foundationConnection;
			}
			set
			{
				SetField(ref foundationConnection, value, "FoundationConnection");
			}
		}

		public double FourPointPickDefaultA
		{
			get
			{
				return _FourPointPickDefaultA;
			}
			set
			{
				// An unchanged value returns early, so the lifters are re-placed only when the
				// fraction actually differs.
				if (!SetField(ref _FourPointPickDefaultA, value, "FourPointPickDefaultA"))
				{
					return;
				}
				if (_DefaultLiftLocations)
				{
					SetLiftersToDefaultLocations();
				}
			}
		}

		public double FourPointPickDefaultB
		{
			get
			{
				return _FourPointPickDefaultB;
			}
			set
			{
				if (!SetField(ref _FourPointPickDefaultB, value, "FourPointPickDefaultB"))
				{
					return;
				}
				if (_DefaultLiftLocations)
				{
					SetLiftersToDefaultLocations();
				}
			}
		}

		public bool GroundReactionErection
		{
			get
			{
				return _GroundReactionErection;
			}
			set
			{
				SetField(ref _GroundReactionErection, value, "GroundReactionErection");
			}
		}

		public bool HasSolidZonesAtInserts
		{
			get
			{
				return _HasSolidZonesAtInserts;
			}
			set
			{
				SetField(ref _HasSolidZonesAtInserts, value, "HasSolidZonesAtInserts");
			}
		}

		public double Height
		{
			get
			{
				return height;
			}
			set
			{
				if (!SetField(ref height, value, "Height"))
				{
					return;
				}
				// Segment's length mirrors the member height. It is updated before the lifters are
				// re-placed, so both stay in step.
				Segment.Length = height;
				// Lifter positions follow a height change only while default locations are
				// enabled. Manually placed lifters stay put.
				if (DefaultLiftLocations)
				{
					SetLiftersToDefaultLocations();
				}
			}
		}

		public ObservableCollection<MemberHoles> Holes
		{
			get
			{
				return holes;
			}
			set
			{
				SetField(ref holes, value, holes_CollectionChanged, "Holes");
			}
		}

		public double Humidity
		{
			get
			{
				return _Humidity;
			}
			set
			{
				SetField(ref _Humidity, value, "Humidity");
			}
		}

		public double InitialBow
		{
			get
			{
				return _InitialBow;
			}
			set
			{
				SetField(ref _InitialBow, value, "InitialBow");
			}
		}

		public List<double[]> InitialLosses { get; internal set; }

		public double InsertEdgeCover
		{
			get
			{
				return _InsertEdgeCover;
			}
			set
			{
				SetField(ref _InsertEdgeCover, value, "InsertEdgeCover");
			}
		}

		public double InsertSolidHeight
		{
			get
			{
				return _InsertSolidHeight;
			}
			set
			{
				SetField(ref _InsertSolidHeight, value, "InsertSolidHeight");
			}
		}

		public double InsertSolidWidth
		{
			get
			{
				return _InsertSolidWidth;
			}
			set
			{
				SetField(ref _InsertSolidWidth, value, "InsertSolidWidth");
			}
		}

		public double InsulationThickness
		{
			get
			{
				return insulationThickness;
			}
			set
			{
				if (!SetField(ref insulationThickness, value, "InsulationThickness"))
				{
					return;
				}
				Segment.Area = NominalArea();
				Segment.MomentInertia = NominalMomentOfInertia();
			}
		}

		public double InteriorWytheThickness
		{
			get
			{
				return interiorWytheThickness;
			}
			set
			{
				if (!SetField(ref interiorWytheThickness, value, "InteriorWytheThickness"))
				{
					return;
				}
				Segment.Area = NominalArea();
				Segment.MomentInertia = NominalMomentOfInertia();
			}
		}

		public double InternalFF
		{
			get
			{
				return _InternalFF;
			}
			set
			{
				SetField(ref _InternalFF, value, "InternalFF");
			}
		}

		public double InternalSurcharge
		{
			get
			{
				return _InternalSurcharge;
			}
			set
			{
				SetField(ref _InternalSurcharge, value, "InternalSurcharge");
			}
		}

		public bool IsPrestressed
		{
			get
			{
				return _IsPrestressed;
			}
			set
			{
				SetField(ref _IsPrestressed, value, "IsPrestressed");
			}
		}

		public ObservableCollection<MemberLegs> Legs
		{
			get
			{
				return legs;
			}
			set
			{
				SetField(ref legs, value, legs_CollectionChanged, "Legs");
			}
		}

		public ObservableCollection<BindableDouble> LiftPoints
		{
			get
			{
				return liftPoints;
			}
			set
			{
				SetField(ref liftPoints, value, LiftPoints_CollectionChanged, "LiftPoints");
			}
		}

		public double LoadMultiplierErection
		{
			get
			{
				return _LoadMultiplierErection;
			}
			set
			{
				SetField(ref _LoadMultiplierErection, value, "LoadMultiplierErection");
			}
		}

		public double LoadMultiplierStripping
		{
			get
			{
				return _LoadMultiplierStripping;
			}
			set
			{
				SetField(ref _LoadMultiplierStripping, value, "LoadMultiplierStripping");
			}
		}
		#endregion

		#region Constructors

		public CompressionMember()
		{
			// Segment is created first because the Height, thickness and ConcreteData setters
			// below write straight into it. Any of those assignments made before this line would
			// dereference a null Segment.
			Segment = new StructuralSegment(null);
			Segment.Label = "Current";
			Segment.ID = "1";
			// The constructor marks this segment as not accepting input and sets Source to point
			// back at the member that owns it.
			Segment.InputAllowed = false;
			Segment.Source = this;
			// Runs the Height setter: Segment.Length becomes 20, and because _DefaultLiftLocations
			// starts true, SetLiftersToDefaultLocations is also invoked.
			Height = 20;
			PanelWidth = 6;
			Thickness = 8;
			// Each of these three setters recomputes Segment area and inertia. The final values
			// come from 3 + 2 + 3 = 8, which matches the Thickness of 8 set just above.
			ExteriorWytheThickness = 3;
			InsulationThickness = 2;
			InteriorWytheThickness = 3;
			ConcreteData = new Concrete();
			// These values are set on the Concrete after the ConcreteData setter has already run.
			// The copy into Segment.ElasticModulus in that setter used whatever modulus the new
			// Concrete held then, not this number.
			ConcreteData.ElasticModulus = 4287000;
			ConcreteData.Eci = 4287000;
			ConcreteData.ConcreteType = ConcreteTypes.Normalweight;
			ConcreteData.Fci = 3500;
			// The lift point collection exists before NoOfLiftLoops is assigned. The same order is
			// used for DunnagePoints and NoOfDunnagePoints just below.
			LiftPoints = new ObservableCollection<BindableDouble>();
			NoOfLiftLoops = 4;
			DunnagePoints = new ObservableCollection<BindableDouble>();
			NoOfDunnagePoints = 2;
			SteelMild = new Steel();
			SteelMild.Yield = 60000.0;
			SteelMesh = new Steel();
			SteelMesh.Yield = 70000.0;
			PrestressData = new Prestress();
			PrestressData.FpuEnum = PrestressUltimate.TwoHundredSeventy;
			Restraints = new ObservableCollection<Restraint>();
			// Starts with a single restraint on the Y translation degree of freedom, labelled "1".
			Restraints.Add(new Restraint()
			{
				DoF = DegreesOfFreedom.YTranslation,
				Location = new Point3D(18, 0.0, 0.0),
				Label = "1"
			});
			// StructuralSegments starts with Segment as its sole entry, so edits made through the
			// properties above show up in that collection.
			StructuralSegments = new ObservableCollection<StructuralSegment>();
			StructuralSegments.Add(Segment);
			// Output receives this member, after the segment, materials and restraints are in
			// place.
			Output = new OutputData(this);
			Holes = new ObservableCollection<MemberHoles>();
			Reveals = new ObservableCollection<MemberReveals>();
			Legs = new ObservableCollection<MemberLegs>();
			MildMaterialsProps = new ObservableCollection<Steel>();
			PrestressMaterialsProps = new ObservableCollection<Prestress>();
			StrandGridReinforcement = new ObservableCollection<StrandReinforcement>();
			MildGridReinforcement = new ObservableCollection<MildRebarReinforcement>();
			StrandReinforcement = new List<LinearLocatedReinforcement<BasePrestressedReinforcement>>();
			MildReinforcement = new List<LinearLocatedReinforcement<BaseMildReinforcement>>();
			MeshGridReinforcement = new ObservableCollection<MeshSheetReinforcement>();
			MeshReinforcement = new List<LinearLocatedReinforcement<BaseMeshReinforcement>>();
			StrandGridIntWytheReinforcement = new ObservableCollection<StrandReinforcement>();
			StrandGridExtWytheReinforcement = new ObservableCollection<StrandReinforcement>();
			ConcLoadEntities = new ObservableCollection<ConcentratedLoadEntity>();
			DistLoadEntities = new ObservableCollection<WindLoadEntity>();
			VoidDesignations = new ObservableCollection<VoidDesignation>();

			// void c/l
			VoidLocations = new ObservableCollection<VoidLocation>();
			// The default strength set has one combination with a dead-load factor of 1.4 and no
			// other factors set.
			StrengthCombinations = new LoadCombinationCollection();
			StrengthCombinations.Collection.Add(new LoadCombination() { D = 1.4 });
			ServiceCombinations = new LoadCombinationCollection();
			// The default service set has one combination with factors of 1 on D, L, E, R, T,
			// H_Max and W.
			ServiceCombinations.Collection.Add(new LoadCombination()
			{
				D = 1,
				L = 1,
				E = 1,
				R = 1,
				T = 1,
				H_Max = 1,
				W = 1
			});
			_structuralMember = new StructuralMember();
			Spec = MemberSpecifications.ACI_318_14;
			ExteriorFaceSide = ExtFaceSide.Right;
			// Assigned after both combination collections exist, because the Compliance setter
			// writes enumType onto each of them.
			Compliance = new ACI318_14();
			StructuralWythe = SideLocation.Interior;
		}

		#endregion Constructors
	}
}
