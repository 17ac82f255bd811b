/*
 * Holds the input model of a strip footing: section dimensions, soil on each side, concrete and
 * steel materials, rebar and mesh reinforcement entries, code factors and load entries, with
 * change notifications raised through SetField and NotifyPropertyChanged. The editable
 * reinforcement collections feed two derived lists. CreateMildReinforcement and
 * CreateMeshReinforcement turn each entry into points whose x is a fraction of SlabWidth and whose
 * y is a fraction of PedHeight plus SlabThickness. Collection-change handlers rerun these
 * builders. Setting Spec creates Compliance, and setting Compliance replaces LoadCombinations with
 * that code's defaults. After deserialization the non-serialized state is rebuilt in that same
 * order, and any saved combinations are kept.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml.Serialization;
using Renledex.Core.Connection;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Material;
using Renledex.Core.Members;
using Renledex.Core.Reinforcement;
using Renledex.Core.Voids;
using Renledex.Utilities;
using Renledex.Utilities.RangeValidation;

namespace Renledex.Core.Foundations
{
    using Math = System.Math;
	/// <summary>
	/// Fields marked NonSerialized (the two derived reinforcement lists and compliance) come back
	/// empty from the formatter and are recreated in OnDeserializedMethod.
	/// </summary>
	[Serializable]
	public class StripFooting : StaticEntity
	{
		private double fileVersion;

		private double wallThickness;
		private double pedWidth;
		private double pedHeight;
		private double slabWidth;
		private double slabThickness;
		private double pedLocation;
		private double wallLocation;
		private double keyDepth;

		private double leftSoilHeight;
		private double leftSoilDensity;
		private BearingStrength leftBearingStrength;
		private double leftUserDefinedBearingStrength;

		private double rightSoilHeight;
		private double rightSoilDensity;
		private BearingStrength rightBearingStrength;
		private double rightUserDefinedBearingStrength;

		//Materials
		private Concrete concreteProperties;
		private ObservableCollection<Steel> mildMaterials;

        //Reinforcement
		private ObservableCollection<MildRebarReinforcement> mildGridLongReinforcement;
		private ObservableCollection<MildRebarReinforcement> mildGridTransReinforcement;
		/// <summary>
		/// The shown code never edits this list in place; CreateMildReinforcement replaces it whole
		/// through the setter on each rebuild, and it is rebuilt again after loading.
		/// </summary>
		[NonSerialized]
		private List<LinearLocatedReinforcement<BaseMildReinforcement>> mildReinforcement; 
        public ObservableCollection<MildRebarReinforcement> MildGridLongReinforcement
		{
			get { return mildGridLongReinforcement; }
			set {
				SetField(ref mildGridLongReinforcement, value, mildGridLongReinforcement_CollectionChanged, "MildGridLongReinforcement");
			}
		}
		/// <summary>
		/// The derived list is rebuilt before the notification, so a listener reacting to it reads
		/// the new points. Only collection changes reach this handler, so editing a grid entry in
		/// place does not rerun the rebuild from here.
		/// </summary>
		private void mildGridLongReinforcement_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			CreateMildReinforcement();
			NotifyPropertyChanged("MildGridLongReinforcement");
		}
        public ObservableCollection<MildRebarReinforcement> MildGridTransReinforcement
        {
            get { return mildGridTransReinforcement; }
            set
            {
                SetField(ref mildGridTransReinforcement, value, mildGridTransReinforcement_CollectionChanged, "MildGridTransReinforcement");
            }
        }
		private void mildGridTransReinforcement_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			CreateMildReinforcement();
			NotifyPropertyChanged("MildGridTransReinforcement");
		}
		public List<LinearLocatedReinforcement<BaseMildReinforcement>> MildReinforcement
		{
			get { return mildReinforcement; }
			set
			{
				SetField(ref mildReinforcement, value, "MildReinforcement");
			}
		}
		/// <summary>
		/// This field is static, so every StripFooting instance shares it. Each Steel added to any
		/// footing takes the next character, labels keep counting across footings, and letters
		/// freed by removal are not reused.
		/// </summary>
		static private char cMildMaterialsName = 'A';
		public ObservableCollection<Steel> MildMaterialsProps
		{
			get { return mildMaterials; }
			set
			{
				SetField(ref mildMaterials, value, mildMaterials_CollectionChanged, "MildMaterialsProps");
			}
		}
		/// <summary>
		/// Only Add and Remove are handled, so Replace, Move and Reset change neither subscriptions
		/// nor labels. Labels follow the order of addition: the first two steels added in the
		/// process become "A" and "B".
		/// </summary>
		private void mildMaterials_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
				foreach (Steel newItem in e.NewItems)
				{
					newItem.PropertyChanged += mildMaterials_PropertyChanged;
					newItem.Label = string.Format("{0}", cMildMaterialsName++);
				}
			if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
				foreach (Steel oldItem in e.OldItems)
					oldItem.PropertyChanged -= mildMaterials_PropertyChanged;
		}
		/// <summary>
		/// Any property change on a subscribed steel is passed on as a notification from the
		/// footing itself.
		/// </summary>
		private void mildMaterials_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("MildMaterials");
		}
		/// <summary>
		/// This counter is separate from the steel one, so mesh designations run through their own
		/// character sequence, also shared by all instances.
		/// </summary>
		static private char cMeshSheetDesigName = 'A';
		public ObservableCollection<MeshSheetDesignation> MeshSheetDesignations
		{
			get { return meshSheetDesignations; }
			set
			{
				SetField(ref meshSheetDesignations, value, meshSheetDesigs_CollectionChanged, "MeshSheetDesignations");
			}
		}
		/// <summary>
		/// Unlike the steel handler, this one rebuilds the mesh points after every collection
		/// action, including Replace and Reset, although subscriptions only change on Add and
		/// Remove.
		/// </summary>
		private void meshSheetDesigs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
				foreach (MeshSheetDesignation newItem in e.NewItems)
				{
					newItem.PropertyChanged += meshSheetDesig_PropertyChanged;
					newItem.Label = string.Format("{0}", cMeshSheetDesigName++);
				}
			if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
				foreach (MeshSheetDesignation oldItem in e.OldItems)
					oldItem.PropertyChanged -= meshSheetDesig_PropertyChanged;
			CreateMeshReinforcement();
		}
		/// <summary>
		/// A designation edited in place, such as a new wire size or spacing, changes the derived
		/// points, so the rebuild runs here as well as on collection changes.
		/// </summary>
		private void meshSheetDesig_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("MeshSheetDesignations");
			CreateMeshReinforcement();
		}
		public ObservableCollection<MeshSheetLocation> MeshSheetLocations
		{
			get { return meshSheetLocations; }
			set
			{
				SetField(ref meshSheetLocations, value, meshSheetLocs_CollectionChanged, "MeshSheetLocations");
			}
		}
		private void meshSheetLocs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
				foreach (MeshSheetLocation newItem in e.NewItems)
					newItem.PropertyChanged += meshSheetLoc_PropertyChanged;
			if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
				foreach (MeshSheetLocation oldItem in e.OldItems)
					oldItem.PropertyChanged -= meshSheetLoc_PropertyChanged;
			CreateMeshReinforcement();
		}
		private void meshSheetLoc_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("MeshSheetLocations");
			CreateMeshReinforcement();
		}
		public List<LinearLocatedReinforcement<BaseMildReinforcement>> MeshReinforcement
		{
			get { return meshReinforcement; }
			set
			{
				SetField(ref meshReinforcement, value, "MeshReinforcement");
			}
		}
		private ObservableCollection<MeshSheetDesignation> meshSheetDesignations;
		private ObservableCollection<MeshSheetLocation> meshSheetLocations;
		/// <summary>
		/// Derived from MeshSheetLocations and their designations by CreateMeshReinforcement, and
		/// rebuilt after loading instead of being serialized.
		/// </summary>
		[NonSerialized]
		private List<LinearLocatedReinforcement<BaseMildReinforcement>> meshReinforcement;
		

		//Code Informations
		private MemberSpecifications spec;
		public MemberSpecifications Spec {
			get { return spec; }
			set {
				// Compliance is recreated only when SetField returns true, which in turn resets
				// LoadCombinations through the Compliance setter.
				if (SetField(ref spec, value, "Spec"))
					Compliance = CodeCompliance.CreateSpecification(spec);
			}
		}
		/// <summary>
		/// Not serialized; OnDeserializedMethod recreates it from spec.
		/// </summary>
		[NonSerialized]
		private CodeCompliance compliance;
		public CodeCompliance Compliance {
			get { return compliance; }
			set {
				// A new compliance discards the current load combinations and installs a fresh
				// collection built from its load types and default combinations. Setting null
				// instead empties the existing collection, which requires LoadCombinations to be
				// non-null.
				if (SetField(ref compliance, value, compliance_PropertyChanged, "Compliance")) {
					if (compliance != null) {
						LoadCombinationCollection newCollection = new LoadCombinationCollection(compliance.GetLoadTypes);
						foreach (LoadCombination defaultLoadCombination in compliance.DefaultLoadCombinations())
						{
							newCollection.Collection.Add(defaultLoadCombination);
						}
						LoadCombinations = newCollection;
					}
					else
						LoadCombinations.Collection.Clear();
				}
			}
		}
		private void compliance_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("Compliance");
		}
		/// <summary>
		/// Built anew on every read, with one value and description pair per value of the enum type
		/// that Compliance reports, in Enum.GetValues order. Reading it while Compliance is null
		/// throws.
		/// </summary>
		[DependsOn("Compliance")]
		public List<EnumerationExtension.EnumerationMember> LoadTypes
		{
			get
			{
				EnumerationExtension.EnumerationMember re;
				Type enumType = Compliance.GetLoadTypes;
				EnumerationExtension ee = new EnumerationExtension(enumType);
				Array enumValArray = Enum.GetValues(enumType);
				List<EnumerationExtension.EnumerationMember> reList = new List<EnumerationExtension.EnumerationMember>();
				foreach (Enum val in enumValArray)
				{
					re = new EnumerationExtension.EnumerationMember();
					re.Value = val;
					re.Description = ee.GetDescription(val);
					reList.Add(re);
				}
				return reList;
			}
		}
		private LoadCombinationCollection loadCombinations;
		public LoadCombinationCollection LoadCombinations { get { return loadCombinations; } set { SetField(ref loadCombinations, value, loadCombinations_PropertyChanged, "LoadCombinations"); } }
		private void loadCombinations_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("LoadCombinations");
		}
		private double flexurePhiFactor;
		public double FlexurePhiFactor {
			get { return flexurePhiFactor; }
			set {
				SetField(ref flexurePhiFactor, value, "FlexurePhiFactor");
			}
		}
		private double shearPhiFactor;
		public double ShearPhiFactor {
			get { return shearPhiFactor; }
			set {
				SetField(ref shearPhiFactor, value, "ShearPhiFactor");
			}
		}
		private double tensionControlPhiFactor;
		public double TensionControlPhiFactor { get { return tensionControlPhiFactor; } set { SetField(ref tensionControlPhiFactor, value, "TensionControlPhiFactor"); } }
		private double compressionControlPhiFactor;
		public double CompressionControlPhiFactor { get { return compressionControlPhiFactor; } set { SetField(ref compressionControlPhiFactor, value, "CompressionControlPhiFactor"); } }

		private double allowableConcCompressRelease;
		public double AllowableConcCompressRelease { get { return allowableConcCompressRelease; } set { SetField(ref allowableConcCompressRelease, value, "AllowableConcCompressRelease"); } }
		private double allowableConcCompressFinal;
		public double AllowableConcCompressFinal { get { return allowableConcCompressFinal; } set { SetField(ref allowableConcCompressFinal, value, "AllowableConcCompressFinal"); } }
		private double concreteStressLimitCompress;
		public double ConcreteStressLimitCompress { get { return concreteStressLimitCompress; } set { SetField(ref concreteStressLimitCompress, value, "ConcreteStressLimitCompress"); } }
		private double concreteStressLimitTension;
		public double ConcreteStressLimitTension { get { return concreteStressLimitTension; } set { SetField(ref concreteStressLimitTension, value, "ConcreteStressLimitTension"); } }
		private double modulusRuptureMultiplier;
		public double ModulusRuptureMultiplier { get { return modulusRuptureMultiplier; } set { SetField(ref modulusRuptureMultiplier, value, "ModulusRuptureMultiplier"); } }

		private ObservableCollection<StripFootingLoadEntity> stripFootingLoadEntities;
		public ObservableCollection<StripFootingLoadEntity> StripFootingLoadEntities
		{
			get { return stripFootingLoadEntities; }
			set { SetField(ref stripFootingLoadEntities, value, stripFootingLoadEntities_CollectionChanged, "StripFootingLoadEntities"); }
		}
		/// <summary>
		/// Only subscribes and unsubscribes entries so that their edits raise a footing-level
		/// notification; no derived data is rebuilt here.
		/// </summary>
		private void stripFootingLoadEntities_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
				foreach (StripFootingLoadEntity newItem in e.NewItems)
					newItem.PropertyChanged += stripFootingLoadEntities_PropertyChanged;
			if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
				foreach (StripFootingLoadEntity oldItem in e.OldItems)
					oldItem.PropertyChanged -= stripFootingLoadEntities_PropertyChanged;
		}
		private void stripFootingLoadEntities_PropertyChanged(object sender, PropertyChangedEventArgs e)
			{NotifyPropertyChanged("StripFootingLoadEntities");}

		public double WallThickness
		{
			get { return wallThickness; }
			set {
				SetField(ref wallThickness, value, "WallThickness");
			}
		}
		public double PedWidth
		{
			get { return pedWidth; }
			set {
				SetField(ref pedWidth, value, "PedWidth");
			}
		}
		public double PedHeight
		{
			get { return pedHeight; }
			set {
				SetField(ref pedHeight, value, "PedHeight");
			}
		}
		public double SlabWidth
		{
			get { return slabWidth; }
			set
			{
				SetField(ref slabWidth, value, "SlabWidth");
			}
		}
		public double SlabThickness
		{
			get { return slabThickness; }
			set
			{
				SetField(ref slabThickness, value, "SlabThickness");
			}
		}
		public double PedLocation
		{
			get { return pedLocation; }
			set {
				SetField(ref pedLocation, value, "PedLocation");
			}
		}
		public double WallLocation
		{
			get { return wallLocation; }
			set {
				SetField(ref wallLocation, value, "WallLocation");
			}
		}
		public double KeyDepth
		{
			get { return keyDepth; }
			set {
				SetField(ref keyDepth, value, "KeyDepth");
			}
		}

		public double LeftSoilHeight
		{
			get { return leftSoilHeight; }
			set {
				SetField(ref leftSoilHeight, value, "LeftSoilHeight");
			}
		}
		public double LeftSoilDensity
		{
			get { return leftSoilDensity; }
			set {
				SetField(ref leftSoilDensity, value, "LeftSoilDensity");
			}
		}
		public BearingStrength LeftBearingStrength
		{
			get { return leftBearingStrength; }
			set {
				SetField(ref leftBearingStrength, value, "LeftBearingStrength");
			}
		}
		public double LeftUserDefinedBearingStrength
		{
			get { return leftUserDefinedBearingStrength; }
			set {
				SetField(ref leftUserDefinedBearingStrength, value, "LeftUserDefinedBearingStrength");
			}
		}

		public double RightSoilHeight
		{
			get { return rightSoilHeight; }
			set {
				SetField(ref rightSoilHeight, value, "RightSoilHeight");
			}
		}
		public double RightSoilDensity
		{
			get { return rightSoilDensity; }
			set {
				SetField(ref rightSoilDensity, value, "RightSoilDensity");
			}
		}
		public BearingStrength RightBearingStrength
		{
			get { return rightBearingStrength; }
			set {
				SetField(ref rightBearingStrength, value, "RightBearingStrength");
			}
		}
		public double RightUserDefinedBearingStrength
		{
			get { return rightUserDefinedBearingStrength; }
			set {
				SetField(ref rightUserDefinedBearingStrength, value, "RightUserDefinedBearingStrength");
			}
		}

		#region Materials
		public Concrete ConcreteProperties
		{
			get { return concreteProperties; }
			set
			{
				SetField(ref concreteProperties, value, "ConcreteProperties");
			}
		}
		#endregion
		
		/// <summary>
		/// Builds a fresh list and assigns it through MildReinforcement in one step, so listeners
		/// never see a half-built list. x divides a distance by SlabWidth, and y is 1 minus Depth
		/// over PedHeight plus SlabThickness. Both grid collections must be non-null or the foreach
		/// throws.
		/// </summary>
		public void CreateMildReinforcement()
		{
			double depth, x, y = 0, z = 0;

			List<LinearLocatedReinforcement<BaseMildReinforcement>> reinforcements = new List<LinearLocatedReinforcement<BaseMildReinforcement>>();
			foreach (MildRebarReinforcement m in MildGridLongReinforcement)
			{
				// Longitudinal entries with zero or negative spacing or length are skipped, which
				// also keeps the spacing division below away from zero.
				if (!(m.Spacing > 0 && m.Length > 0))
					continue;
				LinearLocatedReinforcement<BaseMildReinforcement> location = new LinearLocatedReinforcement<BaseMildReinforcement>();
				location.Reinforcement = new BaseMildReinforcement();
				location.Reinforcement.Steel = m.SteelMaterial;
				location.Reinforcement.Size = m.BarSize;
				if (location.Reinforcement.Size == MildSizes.Custom)
				{
					location.Reinforcement.Diameter = m.CustomBarDiameter;
					location.Reinforcement.Area = m.CustomBarArea;
				}
				// Turns the single-bar area into area per 12 length units of width. For example,
				// Spacing 6 gives a factor of 2, so a bar area of 0.2 becomes 0.4. For a standard
				// size, the value scaled is whatever the reinforcement holds after Size is set.
				location.Reinforcement.Area *= 12 / m.Spacing;
				depth = m.Depth;
				x = (m.LocOfFirstBar)/ SlabWidth;
				// Example: PedHeight 0, SlabThickness 12 and Depth 3 give y = 9/12 = 0.75.
				y = (PedHeight + SlabThickness - depth)/(PedHeight+SlabThickness);
				z = 0;
				location.AddLocation(x, y, z);
				// The run's start and end: LocOfFirstBar 6, Length 48 and SlabWidth 60 give x from
				// 0.1 to 0.9.
				x = (m.LocOfFirstBar + m.Length)/SlabWidth;
				location.AddLocation(x, y, z);
				reinforcements.Add(location);
			}
			foreach (MildRebarReinforcement m in MildGridTransReinforcement)
			{
				// Transverse entries get one point per bar, with no spacing check and no area
				// scaling; NoOfBars of zero or less adds nothing.
				for (int i = 0; i < m.NoOfBars;i++)
				{
					LinearLocatedReinforcement<BaseMildReinforcement> location = new LinearLocatedReinforcement<BaseMildReinforcement>();
					location.Reinforcement = new BaseMildReinforcement();
					location.Reinforcement.Steel = m.SteelMaterial;
					location.Reinforcement.Size = m.BarSize;
					if (location.Reinforcement.Size == MildSizes.Custom)
					{
						location.Reinforcement.Diameter = m.CustomBarDiameter;
						location.Reinforcement.Area = m.CustomBarArea;
					}
					// Example: LocOfFirstBar 3, Spacing 12 and SlabWidth 60 place bars i = 0, 1, 2
					// at x = 0.05, 0.25 and 0.45.
					x = (m.LocOfFirstBar+i*m.Spacing) / SlabWidth;
					y = (PedHeight + SlabThickness - m.Depth)/(PedHeight+SlabThickness);
					z = 0;
					// Start and end are the same point, so each transverse bar is recorded at a
					// single position in the section.
					location.AddLocation(x, y, z);
					location.AddLocation(x, y, z);
					reinforcements.Add(location);
				}
			}
			MildReinforcement = reinforcements;
		}

		/// <summary>
		/// Produces one point per usable mesh location and holds only the cross wire; the line wire
		/// is sized just to set the depth. Locations without a designation, or with a non-positive
		/// line or cross spacing, are skipped. MeshSheetLocations must be non-null.
		/// </summary>
		public void CreateMeshReinforcement()
		{
			double depth;
			var reinforcements = new List<LinearLocatedReinforcement<BaseMildReinforcement>>();
			foreach (var meshSheetLocation in MeshSheetLocations)
			{
				if (meshSheetLocation.Designation == null) continue;
				if (!(meshSheetLocation.Designation.LineWireSpacing > 0 && meshSheetLocation.Designation.CrossWireSpacing > 0))
					continue;
				var lineWire = BaseMildReinforcement.Rebar(meshSheetLocation.Designation.LineWireSize);
				if (meshSheetLocation.Designation.LineWireSize == MildSizes.Custom)
				{
					// The custom size is divided by 100 to give the area, and the diameter is that
					// of a circle with that area. For example, custom size 20 gives area 0.2 and
					// diameter sqrt(0.8/π) ≈ 0.505.
					lineWire.Area = meshSheetLocation.Designation.LineWireCustomSize/100;
					lineWire.Diameter = Math.Sqrt(4*(meshSheetLocation.Designation.LineWireCustomSize/100)/Math.PI);
				}
				var crossWire = BaseMildReinforcement.Rebar(meshSheetLocation.Designation.CrossWireSize);
				if (meshSheetLocation.Designation.CrossWireSize == MildSizes.Custom)
				{
					crossWire.Area = meshSheetLocation.Designation.CrossWireCustomSize / 100;
					crossWire.Diameter = Math.Sqrt(4 * (meshSheetLocation.Designation.CrossWireCustomSize / 100) / Math.PI);
				}
				// The point sits half a cross-wire diameter plus half a line-wire diameter deeper
				// than the location's Depth. For example, Depth 2 with both diameters 0.5 gives
				// 2.5.
				depth = meshSheetLocation.Depth + crossWire.Diameter/2 + lineWire.Diameter/2;

				var location = new LinearLocatedReinforcement<BaseMildReinforcement>();
				location.Reinforcement = crossWire;
				// Uses the same normalization as the rebar points, so LocFromStart 30 with
				// SlabWidth 60 gives x = 0.5.
				location.AddLocation(meshSheetLocation.LocFromStart/SlabWidth, (PedHeight + SlabThickness - depth)/(PedHeight + SlabThickness), 0);
				reinforcements.Add(location);
			}
			MeshReinforcement = reinforcements;
		}

		/// <summary>
		/// The steps run in order. Compliance is restored from spec first, and the serialized load
		/// combinations are kept when present. Then the two derived reinforcement lists are
		/// rebuilt from the serialized collections, so those collections must not be null at this
		/// point.
		/// </summary>
		[OnDeserialized]
		internal void OnDeserializedMethod(StreamingContext context)
		{
			// The Compliance setter overwrites loadCombinations with defaults, so the deserialized
			// collection is held here and put back afterwards.
			LoadCombinationCollection savedCombinations = loadCombinations;
			Compliance = CodeCompliance.CreateSpecification(spec);
			if (savedCombinations != null)
				LoadCombinations = savedCombinations;
			CreateMildReinforcement();
			CreateMeshReinforcement();
		}
	}
}
