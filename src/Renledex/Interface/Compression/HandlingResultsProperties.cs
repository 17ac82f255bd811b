/*
 * Turns an analysis result for a compression member into summary values and section views ready
 * for display. Update reads the Project settings and the Result. It finds the extreme moment,
 * shear, stress and utilization entries through reflection-based property paths and converts them
 * to the project's units. It also scales each entry's Location by the member height and
 * interpolates where moment and shear change sign. Separately, setting Result or Sections rebuilds
 * SectionViews, pairing each output section with the result entry at the same location.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using Renledex.Core.Entity;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Utilities;
using DesignParameters = Renledex.Core.Members.DesignParameters;
using Enums = Renledex.Utilities.Enums;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Holds the bindable state behind the results diagrams; Project and Result must both be set
    /// before Update is called, since Update dereferences both without checks.
    /// </summary>
    [Serializable] public class HandlingResultsProperties : StaticEntity, IResultsDiagrams
    {
        #region Constructors and Destructor

        public HandlingResultsProperties()
        {
            // Goes through the Sections setter, so PopulateSectionViews runs here but returns at
            // once because Result is still null.
            Sections = new ObservableCollection<OutputSection>();
        }

        #endregion

        #region Fields

        private SectionViewProperties _flexureSection;
        private string _ForceString;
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
        private ObservableCollection<SectionViewProperties> _SectionViews;
        private SectionViewProperties _ShearSection;
        private bool _ShowZeroMomentLocations;
        private bool _ShowZeroShearLocations;
        /// <summary>
        /// Filled by SetContraflexurePoints with one interpolated length per sign change of Mz
        /// between neighbouring result entries, or with an empty list.
        /// </summary>
        private List<double> _ZeroMomentLocations;
        private List<double> _ZeroShearLocations;
        /// <summary>
        /// Starts as an empty view model so bindings have a target before FlexureSection2 is first
        /// set.
        /// </summary>
        private ucWallSectionSHViewModel flexureViewModel = new ucWallSectionSHViewModel(){};

        #endregion

        #region Properties

        public SectionViewProperties FlexureSection2
        {
            get { return _flexureSection; }
            set
            {
                // SetField returns true only when the value changed, so reassigning the same
                // section does not rebuild the view model.
                if (SetField(ref _flexureSection, value, nameof(FlexureSection2)))
                {
                    // A null section leaves the previous FlexureViewModel in place; only a
                    // non-null section replaces it with one built from that section's member,
                    // parameters and information.
                    if (_flexureSection != null)
                        FlexureViewModel = new ucWallSectionSHViewModel
                        {
                            Member = _flexureSection.Member,
                            Parameters = _flexureSection.Parameters,
                            Information = _flexureSection.Information
                        };
                }
            }
        }

        public ucWallSectionSHViewModel FlexureViewModel
        {
            get { return flexureViewModel; }
            set { SetField(ref flexureViewModel, value, nameof(FlexureViewModel)); }
        }

        public string ForceString
        {
            get { return _ForceString; }
            set { SetField(ref _ForceString, value, nameof(ForceString)); }
        }

        public string LengthString
        {
            get { return _LengthString; }
            set { SetField(ref _LengthString, value, nameof(LengthString)); }
        }

        public string LoadCase
        {
            get { return _LoadCase; }
            set { SetField(ref _LoadCase, value, nameof(LoadCase)); }
        }

        public double MaxFlexureUtilization
        {
            get { return _MaxFlexureUtilization; }
            set { SetField(ref _MaxFlexureUtilization, value, nameof(MaxFlexureUtilization)); }
        }

        public double MaxFlexureUtilizationLocation
        {
            get { return _MaxFlexureUtilizationLocation; }
            set { SetField(ref _MaxFlexureUtilizationLocation, value, nameof(MaxFlexureUtilizationLocation)); }
        }

        public double MaxMoment
        {
            get { return _MaxMoment; }
            set { SetField(ref _MaxMoment, value, nameof(MaxMoment)); }
        }

        public double MaxMomentLocation
        {
            get { return _MaxMomentLocation; }
            set { SetField(ref _MaxMomentLocation, value, nameof(MaxMomentLocation)); }
        }

        public double MaxShear
        {
            get { return _MaxShear; }
            set { SetField(ref _MaxShear, value, nameof(MaxShear)); }
        }

        public double MaxShearLocation
        {
            get { return _MaxShearLocation; }
            set { SetField(ref _MaxShearLocation, value, nameof(MaxShearLocation)); }
        }

        public double MaxShearUtilization
        {
            get { return _MaxShearUtilization; }
            set { SetField(ref _MaxShearUtilization, value, nameof(MaxShearUtilization)); }
        }

        public double MaxShearUtilizationLocation
        {
            get { return _MaxShearUtilizationLocation; }
            set
            {
                SetField(ref _MaxShearUtilizationLocation, value, nameof(MaxShearUtilizationLocation));
            }
        }

        public double MaxStress
        {
            get { return _MaxStress; }
            set { SetField(ref _MaxStress, value, nameof(MaxStress)); }
        }

        public double MaxStressLocation
        {
            get { return _MaxStressLocation; }
            set { SetField(ref _MaxStressLocation, value, nameof(MaxStressLocation)); }
        }

        public double MinMoment
        {
            get { return _MinMoment; }
            set { SetField(ref _MinMoment, value, nameof(MinMoment)); }
        }

        public double MinMomentLocation
        {
            get { return _MinMomentLocation; }
            set { SetField(ref _MinMomentLocation, value, nameof(MinMomentLocation)); }
        }

        public double MinShear
        {
            get { return _MinShear; }
            set { SetField(ref _MinShear, value, nameof(MinShear)); }
        }

        public double MinShearLocation
        {
            get { return _MinShearLocation; }
            set { SetField(ref _MinShearLocation, value, nameof(MinShearLocation)); }
        }

        public double MinStress
        {
            get { return _MinStress; }
            set { SetField(ref _MinStress, value, nameof(MinStress)); }
        }

        public double MinStressLocation
        {
            get { return _MinStressLocation; }
            set { SetField(ref _MinStressLocation, value, nameof(MinStressLocation)); }
        }

        public string MomentString
        {
            get { return _MomentString; }
            set { SetField(ref _MomentString, value, nameof(MomentString)); }
        }

        public CompressionProject Project
        {
            get { return _Project; }
            set { SetField(ref _Project, value, nameof(Project)); }
        }

        public AnalysisResult Result
        {
            get { return _Result; }
            set
            {
                // SectionViews is rebuilt only when a different result is assigned, keeping the
                // views in step with the result shown.
                if (SetField(ref _Result, value, nameof(Result))) PopulateSectionViews();
            }
        }

        public ObservableCollection<OutputSection> Sections
        {
            get { return _Sections; }
            set
            {
                // Sections_CollectionChanged is passed to SetField together with the new
                // collection, and replacing the collection rebuilds SectionViews right away.
                if (SetField(ref _Sections, value, Sections_CollectionChanged, nameof(Sections)))
                    PopulateSectionViews();
            }
        }

        public ObservableCollection<SectionViewProperties> SectionViews
        {
            get { return _SectionViews; }
            // Only PopulateSectionViews assigns this, each time with a freshly built collection
            // rather than editing the old one.
            private set { SetField(ref _SectionViews, value, nameof(SectionViews)); }
        }

        public SectionViewProperties ShearSection2
        {
            get { return _ShearSection; }
            set { SetField(ref _ShearSection, value, nameof(ShearSection2)); }
        }

        public bool ShowZeroMomentLocations
        {
            get { return _ShowZeroMomentLocations; }
            set { SetField(ref _ShowZeroMomentLocations, value, nameof(ShowZeroMomentLocations)); }
        }

        public bool ShowZeroShearLocations
        {
            get { return _ShowZeroShearLocations; }
            set { SetField(ref _ShowZeroShearLocations, value, nameof(ShowZeroShearLocations)); }
        }

        public List<double> ZeroMomentLocations
        {
            get { return _ZeroMomentLocations; }
            set { SetField(ref _ZeroMomentLocations, value, nameof(ZeroMomentLocations)); }
        }

        public List<double> ZeroShearLocations
        {
            get { return _ZeroShearLocations; }
            set { SetField(ref _ZeroShearLocations, value, nameof(ZeroShearLocations)); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Unit labels are copied first, then moment extremes and zero-moment points, then shear
        /// extremes and zero-shear points, then stresses and utilizations. Raw values are read as
        /// lb-in, lb and psi and converted to the project's large moment, large force and small
        /// pressure units.
        /// </summary>
        public void Update()
        {
            var p = Project;

            var r = Result;

            ForceString = p.Settings.ForceLarge_Str;
            LengthString = p.Settings.LengthSmall_Str;
            MomentString = p.Settings.MomentLarge_Str;

            GetMaximum(r, "Forces.Mz.Value", out double max, out double loc);
            MaxMoment = max.Convert(Enums.Moment.LBIN, p.Settings.MomentLarge);
            // Locations are multiplied by the member height converted from feet to the small
            // length unit, so a location of 0.25 on a 12 ft member shown in inches gives 0.25 ×
            // 144 = 36.
            double normalized = loc * p.Member.Height.Convert(Renledex.Utilities.Enums.Length.FT, p.Settings.LengthSmall);
            MaxMomentLocation = normalized;

            GetMinimum(r, "Forces.Mz.Value", out double min, out loc);
            MinMoment = min.Convert(Enums.Moment.LBIN, p.Settings.MomentLarge);
            MinMomentLocation = loc * p.Member.Height.Convert(Renledex.Utilities.Enums.Length.FT, p.Settings.LengthSmall);

            SetContraflexurePoints();

            GetMaximum(r, "Forces.Fy.Value", out max, out loc);
            MaxShear = max.Convert(Enums.Force.LB, p.Settings.ForceLarge);
            MaxShearLocation = loc * p.Member.Height.Convert(Renledex.Utilities.Enums.Length.FT, p.Settings.LengthSmall);

            GetMinimum(r, "Forces.Fy.Value", out min, out loc);
            MinShear = min.Convert(Enums.Force.LB, p.Settings.ForceLarge);
            MinShearLocation = loc * p.Member.Height.Convert(Renledex.Utilities.Enums.Length.FT, p.Settings.LengthSmall);

            SetZeroShearPoints();

            // The reported maximum stress is the greater of the top and bottom stress maxima; on a
            // tie the bottom value and its location are kept.
            GetMaximum(r, "TopStress.Value", out double top, out double locTop);
            GetMaximum(r, "BotStress.Value", out double bot, out double locBot);

            if (top > bot)
            {
                bot = top;
                locBot = locTop;
            }

            MaxStress = bot.Convert(Enums.Pressure.PSI, p.Settings.PressureSmall);
            MaxStressLocation = locBot * p.Member.Height.Convert(Renledex.Utilities.Enums.Length.FT, p.Settings.LengthSmall);

            // Likewise the minimum is the smaller of the two minima, with ties again going to the
            // bottom value.
            GetMinimum(r, "TopStress.Value", out top, out locTop);
            GetMinimum(r, "BotStress.Value", out bot, out locBot);

            if (top < bot)
            {
                bot = top;
                locBot = locTop;
            }

            MinStress = bot.Convert(Enums.Pressure.PSI, p.Settings.PressureSmall);
            MinStressLocation = locBot * p.Member.Height.Convert(Renledex.Utilities.Enums.Length.FT, p.Settings.LengthSmall);

            // Utilizations are copied without unit conversion; only their locations are scaled by
            // height.
            GetMaximum(r, "FlexureUtilization", out double u, out double l);
            MaxFlexureUtilization = u;
            MaxFlexureUtilizationLocation = l * p.Member.Height.Convert(Renledex.Utilities.Enums.Length.FT, p.Settings.LengthSmall);

            GetMaximum(r, "ShearUtilization", out u, out l);
            MaxShearUtilization = u;
            MaxShearUtilizationLocation = l * p.Member.Height.Convert(Renledex.Utilities.Enums.Length.FT, p.Settings.LengthSmall);
        }

        /// <summary>
        /// Folds the result entries, replacing the current best only when a value at the property
        /// path is strictly greater, so the first of several equal maxima wins. Aggregate without a
        /// seed starts from the first entry, so the result must hold at least one entry or
        /// Aggregate throws.
        /// </summary>
        private void GetMaximum(AnalysisResult result, string prop, out double max, out double location)
        {
            var maxElement = result.Aggregate((curMax, x) =>
                ((curMax == null) || (GetValue(x, prop) > GetValue(curMax, prop))) ? x : curMax);

            max = GetValue(maxElement, prop);
            location = maxElement.Location;
        }

        /// <summary>
        /// Mirrors GetMaximum with a strict less-than test, so the first of several equal minima is
        /// returned along with its Location.
        /// </summary>
        private void GetMinimum(AnalysisResult result, string prop, out double min, out double location)
        {
            var minElement = result.Aggregate((curMin, x) =>
                (curMin == null || GetValue(x, prop) < GetValue(curMin, prop)) ? x : curMin);

            min = GetValue(minElement, prop);
            location = minElement.Location;
        }

        /// <summary>
        /// Follows a dotted property path by reflection: "Forces.Mz.Value" reads item.Forces, then
        /// its Mz, then that object's Value.
        /// </summary>
        private double GetValue(DesignParameters item, string prop)
        {
            object value = item;

            var propsToGet = prop.Split('.');
            foreach (var propertyName in propsToGet)
            {
                // Each step looks the name up on the runtime type of the current value; a name
                // with no matching property makes GetProperty return null and this call throws.
                value = value.GetType().GetProperty(propertyName).GetValue(value, null);
            }

            // The cast unboxes, so the last property on the path must be a double.
            return (double) value;
        }

        /// <summary>
        /// Builds one SectionViewProperties per output section, matched to the result entry whose
        /// Location equals the section's Location. When no entry matches, a new empty
        /// DesignParameters is used instead.
        /// </summary>
        private void PopulateSectionViews()
        {
            AnalysisResult result;

            // Does nothing until both Result and Sections are present, which lets them be set in
            // either order.
            if ((result = Result) == null || Sections == null) return;

            var member = Project.Member;
            var lst = new ObservableCollection<SectionViewProperties>();

            foreach (var section in Sections)
            {
                var parameters = new DesignParameters();
                var location = section.Location;

                // The first matching entry wins, and the test is exact double equality, so a
                // section location that differs only by rounding finds no match.
                foreach (var item in Result)
                    if (item.Location == location)
                    {
                        parameters = item;
                        break;
                    }

                // ID is the one-based position of the section found by IndexOf, so the first
                // section gets "1".
                var semv = new SectionViewProperties
                {
                    Member = member,
                    Parameters = parameters,
                    Information = Project.Settings,
                    ID = (Sections.IndexOf(section) + 1).ToString()
                };

                lst.Add(semv);
            }

            // Assigning a new collection raises one change notification for the whole set of
            // views.
            SectionViews = lst;
        }

        /// <summary>
        /// Any add, remove, move or replace in Sections rebuilds all section views from scratch.
        /// </summary>
        private void Sections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PopulateSectionViews();
        }

        /// <summary>
        /// Finds where the bending moment Mz changes sign between consecutive result entries and
        /// estimates each zero location by linear interpolation.
        /// </summary>
        private void SetContraflexurePoints()
        {
            // The member height converted to the small length unit. It turns fractional locations
            // into lengths.
            var height = Project.Member.Height.Convert(Renledex.Utilities.Enums.Length.FT, Project.Settings.LengthSmall);
            var zeros = new List<double>();

            for (var i = 0; i < Result.Count; i++)
            {
                // Rounding to ten decimals turns floating-point noise near zero into an exact
                // zero, so the sign test below is not tripped by tiny residues.
                var current = System.Math.Round(Result[i].Forces.Mz.Value, 10);
                double cf = 0;

                var exists = false;

                if (i != 0)
                {
                    var previous = System.Math.Round(Result[i - 1].Forces.Mz.Value, 10);

                    // Steps back from the current entry by the share of the span that the current
                    // value makes up. Example: previous Mz 30 at 0.4, current −10 at 0.5. The span
                    // is 0.1 and ratio is 10/40 = 0.25, so the zero sits at 0.5 − 0.025 = 0.475,
                    // or 68.4 for a 144 inch height.
                    var increm = Result[i].Location - Result[i - 1].Location;
                    var absSum = current.Abs() + previous.Abs();
                    var ratio = current.Abs()/absSum;

                    increm = increm*ratio;
                    // When both values are zero, absSum is zero and ratio is NaN, but exists stays
                    // false, so that NaN is never stored.
                    cf = height*(Result[i].Location - increm);

                    // A non-positive product means opposite signs or an exact zero; a zero current
                    // value places the point at the current location, and a zero previous value at
                    // the previous one.
                    if (current*previous <= 0)
                    {
                        // Two zeros in a row are not counted, so a stretch of zero moment adds no
                        // points.
                        if (current != 0 || previous != 0) exists = true;
                    }
                }

                if (exists) zeros.Add(cf);
            }

            // The flag is true only when at least one sign change was found; otherwise the stored
            // list is empty.
            ShowZeroMomentLocations = (zeros.Count > 0);
            ZeroMomentLocations = zeros;
        }

        /// <summary>
        /// Applies the same interpolation as SetContraflexurePoints to the shear force Fy, giving
        /// the locations where shear passes through zero.
        /// </summary>
        private void SetZeroShearPoints()
        {
            var height = Project.Member.Height.Convert(Renledex.Utilities.Enums.Length.FT, Project.Settings.LengthSmall);
            var zeros = new List<double>();

            for (var i = 0; i < Result.Count; i++)
            {
                // Rounded to ten decimals for the same reason as the moment values, so near-zero
                // shear counts as zero in the sign test.
                var current = System.Math.Round(Result[i].Forces.Fy.Value, 10);
                double cf = 0;

                var exists = false;

                if (i != 0)
                {
                    var previous = System.Math.Round(Result[i - 1].Forces.Fy.Value, 10);

                    var increm = Result[i].Location - Result[i - 1].Location;
                    var absSum = current.Abs() + previous.Abs();
                    var ratio = current.Abs()/absSum;

                    increm = increm*ratio;
                    cf = height*(Result[i].Location - increm);

                    if (current*previous <= 0)
                    {
                        if (current != 0 || previous != 0) exists = true;
                    }
                }

                if (exists) zeros.Add(cf);
            }

            // As with moment, the flag and the list both come from zeros, which stays empty when
            // shear never changes sign.
            ShowZeroShearLocations = (zeros.Count > 0);
            ZeroShearLocations = zeros;
        }
        #endregion
    }
}
