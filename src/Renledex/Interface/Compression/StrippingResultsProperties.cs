/*
 * Turns one analysis result into display values: the largest and smallest moment, shear, stress
 * and utilization, where each occurs, where moment and shear cross zero, and one view for each
 * requested output section. Update reads Project and Result, finds each extreme by walking a
 * property path with reflection, and converts values into the project's display units. Setting
 * Result or Sections rebuilds SectionViews. Project must be set before a non-null Result, because
 * the rebuild reads Project.Member and Project.Settings.
 */
using Renledex.Core.Entity;
using Renledex.Core.Geometry;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Result summary for one stripping load case, with change notification through
    /// StaticEntity.SetField.
    /// </summary>
    [Serializable]
    public class StrippingResultsProperties : StaticEntity, IResultsDiagrams
    {
        #region Field
        private SectionViewProperties _flexureSection;
        private string _ForceString;
        private ObservableCollection<Point3D> _InsertLoads;
        private string _LengthString;
        private string _LoadCase;
        private double _MaxFlexureUtilization;
        private double _MaxFlexureUtilizationLocation;
        private double _MaxMoment;
        private double _MaxMomentLocation;
        private double _MaxShear;
        private double _MaxShearLocation;
        private double _MaxShearUtilization;
        private double _MaxShearUtilizationLocation;
        private double _MaxStress;
        private double _MaxStressLocation;
        private double _MinMoment;
        private double _MinMomentLocation;
        private double _MinShear;
        private double _MinShearLocation;
        private double _MinStress;
        private double _MinStressLocation;
        private string _MomentString;
        private CompressionProject _Project;
        private AnalysisResult _Result;
        private ObservableCollection<OutputSection> _Sections;
        private SectionViewProperties _shearSection;
        private bool _ShowZeroMomentLocations;
        private bool _ShowZeroShearLocations;

        /// <summary>
        /// Zero-moment positions along the member, already scaled by member height into the small
        /// length unit.
        /// </summary>
        private List<double> _ZeroMomentLocations;

        /// <summary>
        /// Zero-shear positions, scaled the same way as ZeroMomentLocations.
        /// </summary>
        private List<double> _ZeroShearLocations;

        #endregion Field

        #region Constructors

        public StrippingResultsProperties()
        {
            // Goes through the property setter, but Result is still null, so PopulateSectionViews
            // returns at once and SectionViews stays null.
            Sections = new ObservableCollection<OutputSection>();

            InsertLoads = new ObservableCollection<Point3D>();
        }

        #endregion Constructors

        #region Property

        /// <summary>
        /// Has an internal setter and is not assigned in this class.
        /// </summary>
        public double CenterOfLift { get; internal set; }

        public SectionViewProperties FlexureSection
        {
            get { return _flexureSection; }
            set { SetField(ref _flexureSection, value, "FlexureSection"); }
        }

        public string ForceString
        {
            get { return _ForceString; }
            set { SetField(ref _ForceString, value, "ForceString"); }
        }

        public ObservableCollection<Point3D> InsertLoads
        {
            get { return _InsertLoads; }
            set { SetField(ref _InsertLoads, value, "InsertLoads"); }
        }

        public string LengthString
        {
            get { return _LengthString; }
            set { SetField(ref _LengthString, value, "LengthString"); }
        }

        public string LoadCase
        {
            get { return _LoadCase; }
            set { SetField(ref _LoadCase, value, "LoadCase"); }
        }

        public double MaxFlexureUtilization
        {
            get { return _MaxFlexureUtilization; }
            set { SetField(ref _MaxFlexureUtilization, value, "MaxFlexureUtilization"); }
        }

        public double MaxFlexureUtilizationLocation
        {
            get { return _MaxFlexureUtilizationLocation; }
            set { SetField(ref _MaxFlexureUtilizationLocation, value, "MaxFlexureUtilizationLocation"); }
        }

        public double MaxMoment
        {
            get { return _MaxMoment; }
            set { SetField(ref _MaxMoment, value, "MaxMoment"); }
        }

        public double MaxMomentLocation
        {
            get { return _MaxMomentLocation; }
            set { SetField(ref _MaxMomentLocation, value, "MaxMomentLocation"); }
        }

        public double MaxShear
        {
            get { return _MaxShear; }
            set { SetField(ref _MaxShear, value, "MaxShear"); }
        }

        public double MaxShearLocation
        {
            get { return _MaxShearLocation; }
            set { SetField(ref _MaxShearLocation, value, "MaxShearLocation"); }
        }

        public double MaxShearUtilization
        {
            get { return _MaxShearUtilization; }
            set { SetField(ref _MaxShearUtilization, value, "MaxShearUtilization"); }
        }

        public double MaxShearUtilizationLocation
        {
            get { return _MaxShearUtilizationLocation; }
            set { SetField(ref _MaxShearUtilizationLocation, value, "MaxShearUtilizationLocation"); }
        }

        public double MaxStress
        {
            get { return _MaxStress; }
            set { SetField(ref _MaxStress, value, "MaxStress"); }
        }

        public double MaxStressLocation
        {
            get { return _MaxStressLocation; }
            set { SetField(ref _MaxStressLocation, value, "MaxStressLocation"); }
        }

        public double MinMoment
        {
            get { return _MinMoment; }
            set { SetField(ref _MinMoment, value, "MinMoment"); }
        }

        public double MinMomentLocation
        {
            get { return _MinMomentLocation; }
            set { SetField(ref _MinMomentLocation, value, "MinMomentLocation"); }
        }

        public double MinShear
        {
            get { return _MinShear; }
            set { SetField(ref _MinShear, value, "MinShear"); }
        }

        public double MinShearLocation
        {
            get { return _MinShearLocation; }
            set { SetField(ref _MinShearLocation, value, "MinShearLocation"); }
        }

        public double MinStress
        {
            get { return _MinStress; }
            set { SetField(ref _MinStress, value, "MinStress"); }
        }

        public double MinStressLocation
        {
            get { return _MinStressLocation; }
            set { SetField(ref _MinStressLocation, value, "MinStressLocation"); }
        }

        public string MomentString
        {
            get { return _MomentString; }
            set { SetField(ref _MomentString, value, "MomentString"); }
        }

        public CompressionProject Project
        {
            get { return _Project; }
            set { SetField(ref _Project, value, "Project"); }
        }

        /// <summary>
        /// Replacing the result rebuilds the section views only when SetField reports a real
        /// change.
        /// </summary>
        public AnalysisResult Result
        {
            get
            {
                return _Result;
            }

            set
            {
                if (SetField(ref _Result, value, "Result"))
                {
                    PopulateSectionViews();
                }
            }
        }

        /// <summary>
        /// SetField also receives Sections_CollectionChanged, so adding or removing sections
        /// rebuilds SectionViews, as does swapping in a new collection.
        /// </summary>
        public ObservableCollection<OutputSection> Sections
        {
            get { return _Sections; }
            set
            {
                if (SetField(ref _Sections, value, Sections_CollectionChanged, "Sections"))
                {
                    PopulateSectionViews();
                }
            }
        }

        /// <summary>
        /// The setter is private, so PopulateSectionViews raises the change notice for this
        /// property itself.
        /// </summary>
        public ObservableCollection<SectionViewProperties> SectionViews { get; private set; }

        public SectionViewProperties ShearSection
        {
            get { return _shearSection; }
            set { SetField(ref _shearSection, value, "ShearSection"); }
        }

        public bool ShowZeroMomentLocations
        {
            get { return _ShowZeroMomentLocations; }
            set { SetField(ref _ShowZeroMomentLocations, value, "ShowZeroMomentLocations"); }
        }

        public bool ShowZeroShearLocations
        {
            get { return _ShowZeroShearLocations; }
            set { SetField(ref _ShowZeroShearLocations, value, "ShowZeroShearLocations"); }
        }

        public double TiltPotential { get; internal set; }

        public List<double> ZeroMomentLocations
        {
            get { return _ZeroMomentLocations; }
            set { SetField(ref _ZeroMomentLocations, value, "ZeroMomentLocations"); }
        }

        public List<double> ZeroShearLocations
        {
            get { return _ZeroShearLocations; }
            set { SetField(ref _ZeroShearLocations, value, "ZeroShearLocations"); }
        }

        #endregion Property

        #region Methods

        /// <summary>
        /// Requires Project, Project.Member and a non-empty Result. Each location is a result
        /// Location scaled by member height converted from feet into the small length unit. For
        /// example, Location 0.25 on a 40 ft member gives 120 when that unit is inches.
        /// </summary>
        public void Update()
        {
            // The out variables are reused for each quantity, so after a GetMinimum call max holds
            // a minimum.
            double max, location, topStress, topLocation;

            var project = Project;

            var res = Result;

            ForceString = project.Settings.ForceLarge_Str;

            LengthString = project.Settings.LengthSmall_Str;

            MomentString = project.Settings.MomentLarge_Str;

            GetMaximum(res, "Forces.Mz.Value", out max, out location);

            // Moments come from the result in lb·in and are converted to the large moment unit.
            MaxMoment = max.Convert(Moment.LBIN, project.Settings.MomentLarge);

            MaxMomentLocation = location * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);

            GetMinimum(res, "Forces.Mz.Value", out max, out location);

            MinMoment = max.Convert(Moment.LBIN, project.Settings.MomentLarge);

            MinMomentLocation = location * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);

            // Zero-moment points are computed here, alongside the moment extremes, from the same
            // Result.
            SetContraflexurePoints();

            GetMaximum(res, "Forces.Fy.Value", out max, out location);

            // Shear comes from the result in pounds.
            MaxShear = max.Convert(Force.LB, project.Settings.ForceLarge);

            MaxShearLocation = location * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);

            GetMinimum(res, "Forces.Fy.Value", out max, out location);

            MinShear = max.Convert(Force.LB, project.Settings.ForceLarge);

            MinShearLocation = location * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);

            SetZeroShearPoints();

            // The peak stress is the larger of the top-face and bottom-face maxima. On a tie the
            // bottom value and location are kept, because the comparison is strict.
            GetMaximum(res, "TopStress.Value", out topStress, out topLocation);

            GetMaximum(res, "BotStress.Value", out max, out location);

            if (topStress > max)
            {
                max = topStress;

                location = topLocation;
            }

            // Stresses come from the result in psi and are converted to the small pressure unit.
            MaxStress = max.Convert(Pressure.PSI, project.Settings.PressureSmall);

            MaxStressLocation = location * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);

            GetMinimum(res, "TopStress.Value", out topStress, out topLocation);

            GetMinimum(res, "BotStress.Value", out max, out location);

            // The smallest stress is taken over both faces, and a tie again keeps the bottom face.
            if (topStress < max)
            {
                max = topStress;

                location = topLocation;
            }

            MinStress = max.Convert(Pressure.PSI, project.Settings.PressureSmall);

            MinStressLocation = location * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);

            GetMaximum(res, "FlexureUtilization", out max, out location);

            // Utilizations are ratios, so they are stored without unit conversion.
            MaxFlexureUtilization = max;

            MaxFlexureUtilizationLocation = location * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);

            GetMaximum(res, "ShearUtilization", out max, out location);

            MaxShearUtilization = max;

            MaxShearUtilizationLocation = location * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);
        }

        /// <summary>
        /// Aggregate with no seed starts from the first element, so the null test never fires and
        /// an empty result throws InvalidOperationException. The strict comparison keeps the
        /// earliest element when values tie.
        /// </summary>
        private void GetMaximum(AnalysisResult result, string prop, out double max, out double location)
        {
            var maximum = result.Aggregate((curMax, x) => (curMax == null || GetValue(x, prop) > GetValue(curMax, prop) ? x : curMax));

            location = maximum.Location;

            max = GetValue(maximum, prop);
        }

        private void GetMinimum(AnalysisResult result, string prop, out double min, out double location)
        {
            // Mirrors GetMaximum, with the same empty-input and first-tie rules.
            var minimum = result.Aggregate((curMin, x) => (curMin == null || GetValue(x, prop) < GetValue(curMin, prop) ? x : curMin));

            location = minimum.Location;

            min = GetValue(minimum, prop);
        }

        /// <summary>
        /// Follows a dotted path one property at a time. For example, "Forces.Mz.Value" reads
        /// item.Forces, then its Mz, then its Value. Each segment must name a public property on
        /// the runtime type of the previous value. The final value must be a boxed double, because
        /// the cast unboxes it.
        /// </summary>
        private double GetValue(DesignParameters item, string prop)
        {
            object value = item;

            var propNames = prop.Split('.');

            foreach (var propName in propNames)
                value = value.GetType().GetProperty(propName).GetValue(value, null);

            return (double)value;
        }

        /// <summary>
        /// Builds a fresh collection rather than editing the old one, then assigns it and raises
        /// one notification.
        /// </summary>
        private void PopulateSectionViews()
        {
            var res = Result;

            // Either source being null leaves the previous SectionViews in place.
            if (res == null || Sections == null) return;

            var member = Project.Member;

            var collection = new ObservableCollection<SectionViewProperties>();

            foreach (var section in Sections)
            {
                var loc = section.Location;

                DesignParameters minParams = null;

                // Starts at MaxValue so the first result item always wins. If Result is empty,
                // minParams stays null and the view gets no parameters.
                var min = double.MaxValue;

                foreach (var item in Result)
                {
                    // Find the location minimizes the difference between the section and the design location.
                    var val = Math.Abs(item.Location - loc);

                    // The strict comparison makes the earlier result item win when two are equally
                    // close to the section.
                    if (val < min)
                    {
                        min = val;

                        minParams = item;
                    }
                }

                var view = new SectionViewProperties
                {
                    Member = member,

                    Parameters = minParams,

                    Information = Project.Settings,

                    ID = (Sections.IndexOf(section) + 1).ToString()
                };

                collection.Add(view);
            }

            SectionViews = collection;

            NotifyPropertyChanged("SectionViews");
        }

        private void Sections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PopulateSectionViews();
        }

        /// <summary>
        /// Finds where the bending moment crosses zero between neighbouring result points and
        /// places each crossing by linear interpolation.
        /// </summary>
        private void SetContraflexurePoints()
        {
            var minLocations = new List<double>();

            var height = Project.Member.Height.Convert(Length.FT, Project.Settings.LengthSmall);

            for (int index = 0; index < Result.Count; index++)
            {
                // Rounding to 10 decimal places turns floating-point noise near zero into an exact
                // zero.
                var a = Math.Round(Result[index].Forces.Mz.Value, 10);

                var exist = false;

                var minLocation = 0.0;

                if (index != 0)
                {
                    var b = Math.Round(Result[index - 1].Forces.Mz.Value, 10);

                    var deltaX = Result[index].Location - Result[index - 1].Location;

                    // Together with the next lines, this gives a linear interpolation between the
                    // two neighbouring points. For example, b = -10 at 0.4 and a = 30 at 0.5 give
                    // deltaX 0.1 × 30/40 = 0.075, so the crossing is at 0.425 before height
                    // scaling.
                    var deltaD = Math.Abs(a) + Math.Abs(b);

                    var multiple = Math.Abs(a) / deltaD;

                    deltaX *= multiple;

                    // If a is 0, the crossing lands on the current point. If b is 0, it lands on
                    // the previous point.
                    minLocation = height * (Result[index].Location - deltaX);

                    // A sign change or a single zero endpoint counts as a crossing. Two zeros are
                    // excluded; their 0/0 division yields NaN, but that result is never added. A
                    // lone zero between nonzero neighbours is recorded twice at the same position.
                    if (a * b <= 0 && (a != 0 || b != 0)) exist = true;
                }

                if (exist) minLocations.Add(minLocation);
            }

            // The flag turns on only when at least one crossing was found.
            ShowZeroMomentLocations = minLocations.Count > 0;

            ZeroMomentLocations = minLocations;
        }

        /// <summary>
        /// Same interpolation and rules as SetContraflexurePoints, applied to shear Fy instead of
        /// moment Mz.
        /// </summary>
        private void SetZeroShearPoints()
        {
            var minLocations = new List<double>();

            var height = Project.Member.Height.Convert(Length.FT, Project.Settings.LengthSmall);

            for (int index = 0; index < Result.Count; index++)
            {
                // The same rounding to 10 decimal places keeps near-zero shear from producing
                // false sign changes.
                var a = Math.Round(Result[index].Forces.Fy.Value, 10);

                var exist = false;

                var minLocation = 0.0;

                if (index != 0)
                {
                    var b = Math.Round(Result[index - 1].Forces.Fy.Value, 10);

                    var deltaX = Result[index].Location - Result[index - 1].Location;

                    var deltaD = Math.Abs(a) + Math.Abs(b);

                    var multiple = Math.Abs(a) / deltaD;

                    deltaX *= multiple;

                    minLocation = height * (Result[index].Location - deltaX);

                    // A crossing needs opposite signs or one zero endpoint. Both endpoints zero is
                    // skipped.
                    if (a * b <= 0 && (a != 0 || b != 0)) exist = true;
                }

                if (exist) minLocations.Add(minLocation);
            }

            // Shows zero-shear markers only when at least one point was found.
            ShowZeroShearLocations = minLocations.Count > 0;

            ZeroShearLocations = minLocations;
        }

        #endregion Methods
    }
}
