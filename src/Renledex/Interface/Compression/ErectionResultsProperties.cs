/*
 * Summarises an erection analysis result for display: Update reads the extreme moment, shear,
 * stress and utilization values from Result, converts them to the project's display units, and
 * records where along the member each occurs. It also finds the positions where moment and shear
 * change sign. Every position is a Location value multiplied by the member height, converted from
 * feet to the project's small length unit. Update needs Project, with its Settings and Member, and
 * a non-empty Result. Separately, whenever Result or Sections changes, PopulateSectionViews builds
 * one SectionViewProperties per output section.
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
using System.Linq;
using System.Reflection;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Properties raise change notification through SetField. A true return from SetField is taken
    /// as a real change, which Result and Sections use to decide whether to rebuild SectionViews.
    /// </summary>
    [Serializable]
    public class ErectionResultsProperties : StaticEntity
    {
        #region Fields
        private SectionViewProperties _flexureSection;
        private string _ForceString;
        private ObservableCollection<Point3D> _InsertLoads;
        private string _LengthString;
        private string _LoadCase;
        private double _MaxFlexureUtilization;
        /// <summary>
        /// Every *Location field holds a position along the member in the small length unit,
        /// already scaled by member height when Update sets it.
        /// </summary>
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
        /// SetContraflexurePoints and SetZeroShearPoints fill these lists in result order. Each
        /// Update replaces the list with a new one instead of clearing the old one.
        /// </summary>
        private List<double> _ZeroMomentLocations;
        private List<double> _ZeroShearLocations;
        #endregion

        #region Constructors

        /// <summary>
        /// Sections is assigned while Result is still null, so PopulateSectionViews returns at once
        /// and SectionViews stays null until a Result is assigned.
        /// </summary>
        public ErectionResultsProperties()
        {
            Sections = new ObservableCollection<OutputSection>();
            InsertLoads = new ObservableCollection<Point3D>();
        }

        #endregion

        #region Properties

        public double CenterOfLift { get; internal set; }

        public SectionViewProperties FlexureSection
        {
            get { return _flexureSection; }
            set { SetField(ref _flexureSection, value); }
        }

        public string ForceString
        {
            get { return _ForceString; }
            set { SetField(ref _ForceString, value); }
        }

        public ObservableCollection<Point3D> InsertLoads
        {
            get { return _InsertLoads; }
            set { SetField(ref _InsertLoads, value); }
        }

        public string LengthString
        {
            get { return _LengthString; }
            set { SetField(ref _LengthString, value); }
        }

        public string LoadCase
        {
            get { return _LoadCase; }
            set { SetField(ref _LoadCase, value); }
        }

        public double MaxFlexureUtilization
        {
            get { return _MaxFlexureUtilization; }
            set { SetField(ref _MaxFlexureUtilization, value); }
        }

        public double MaxFlexureUtilizationLocation
        {
            get { return _MaxFlexureUtilizationLocation; }
            set { SetField(ref _MaxFlexureUtilizationLocation, value); }
        }

        public double MaxMoment
        {
            get { return _MaxMoment; }
            set { SetField(ref _MaxMoment, value); }
        }

        public double MaxMomentLocation
        {
            get { return _MaxMomentLocation; }
            set { SetField(ref _MaxMomentLocation, value); }
        }

        public double MaxShear
        {
            get { return _MaxShear; }
            set { SetField(ref _MaxShear, value); }
        }

        public double MaxShearLocation
        {
            get { return _MaxShearLocation; }
            set { SetField(ref _MaxShearLocation, value); }
        }

        public double MaxShearUtilization
        {
            get { return _MaxShearUtilization; }
            set { SetField(ref _MaxShearUtilization, value); }
        }

        public double MaxShearUtilizationLocation
        {
            get { return _MaxShearUtilizationLocation; }
            set { SetField(ref _MaxShearUtilizationLocation, value); }
        }

        public double MaxStress
        {
            get { return _MaxStress; }
            set { SetField(ref _MaxStress, value); }
        }

        public double MaxStressLocation
        {
            get { return _MaxStressLocation; }
            set { SetField(ref _MaxStressLocation, value); }
        }

        public double MinMoment
        {
            get { return _MinMoment; }
            set { SetField(ref _MinMoment, value); }
        }

        public double MinMomentLocation
        {
            get { return _MinMomentLocation; }
            set { SetField(ref _MinMomentLocation, value); }
        }

        public double MinShear
        {
            get { return _MinShear; }
            set { SetField(ref _MinShear, value); }
        }

        public double MinShearLocation
        {
            get { return _MinShearLocation; }
            set { SetField(ref _MinShearLocation, value); }
        }

        public double MinStress
        {
            get { return _MinStress; }
            set { SetField(ref _MinStress, value); }
        }

        public double MinStressLocation
        {
            get { return _MinStressLocation; }
            set { SetField(ref _MinStressLocation, value); }
        }

        public string MomentString
        {
            get { return _MomentString; }
            set { SetField(ref _MomentString, value); }
        }

        public CompressionProject Project
        {
            get { return _Project; }
            set { SetField(ref _Project, value); }
        }

        public AnalysisResult Result
        {
            get { return _Result; }
            set
            {
                // Views are rebuilt only when SetField reports a change, so assigning the same
                // Result again leaves SectionViews untouched.
                if (SetField(ref _Result, value))
                {
                    PopulateSectionViews();
                }
            }
        }

        public ObservableCollection<OutputSection> Sections
        {
            get { return _Sections; }
            set
            {
                // Both replacing the collection and changing its contents (through
                // Sections_CollectionChanged) lead to a rebuild of SectionViews.
                if (SetField(ref _Sections, value, Sections_CollectionChanged))
                {
                    PopulateSectionViews();
                }
            }
        }

        /// <summary>
        /// PopulateSectionViews replaces this collection as a whole and never edits it in place.
        /// </summary>
        public ObservableCollection<SectionViewProperties> SectionViews { get; private set; }

        public SectionViewProperties ShearSection
        {
            get { return _shearSection; }
            set { SetField(ref _shearSection, value); }
        }

        public bool ShowZeroMomentLocations
        {
            get { return _ShowZeroMomentLocations; }
            set { SetField(ref _ShowZeroMomentLocations, value); }
        }

        public bool ShowZeroShearLocations
        {
            get { return _ShowZeroShearLocations; }
            set { SetField(ref _ShowZeroShearLocations, value); }
        }

        public double TiltPotential { get; internal set; }

        public List<double> ZeroMomentLocations
        {
            get { return _ZeroMomentLocations; }
            set { SetField(ref _ZeroMomentLocations, value); }
        }

        public List<double> ZeroShearLocations
        {
            get { return _ZeroShearLocations; }
            set { SetField(ref _ZeroShearLocations, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each call overwrites every summary value and both zero-location lists. It throws if
        /// Project, Settings or Member is null, or if Result is empty, because the aggregates need
        /// at least one item.
        /// </summary>
        public void Update()
        {
            var project = Project;
            var result = Result;
            double val;
            double i;
            ForceString = project.Settings.ForceLarge_Str;
            LengthString = project.Settings.LengthSmall_Str;
            MomentString = project.Settings.MomentLarge_Str;
            // Moments arrive in lb·in and are converted to the large moment unit. For example,
            // with i = 0.25 and a 10 ft member shown in inches, the location is 0.25 × 120 = 30.
            GetMaximum(result, "Forces.Mz.Value", out val, out i);
            MaxMoment = val.Convert(Moment.LBIN, project.Settings.MomentLarge);
            MaxMomentLocation = i * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);
            GetMinimum(result, "Forces.Mz.Value", out val, out i);
            MinMoment = val.Convert(Moment.LBIN, project.Settings.MomentLarge);
            MinMomentLocation = i * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);
            // Zero-moment points are computed from the same Result right after the moment
            // extremes, before the shear values are read.
            SetContraflexurePoints();
            GetMaximum(result, "Forces.Fy.Value", out val, out i);
            MaxShear = val.Convert(Force.LB, project.Settings.ForceLarge);
            MaxShearLocation = i * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);
            GetMinimum(result, "Forces.Fy.Value", out val, out i);
            MinShear = val.Convert(Force.LB, project.Settings.ForceLarge);
            MinShearLocation = i * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);
            SetZeroShearPoints();
            // The maximum stress is the larger of the top and bottom maxima. Because the
            // comparison is strict, a tie takes the bottom value and its location.
            GetMaximum(result, "TopStress.Value", out var tv, out var l);
            GetMaximum(result, "BotStress.Value", out var bv, out var k);
            if (tv > bv)
            {
                val = tv;
                i = l;
            }
            else
            {
                val = bv;
                i = k;
            }
            MaxStress = val.Convert(Pressure.PSI, project.Settings.PressureSmall);
            MaxStressLocation = i * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);
            // The same choice applies to the minimum: on a tie the bottom value and location are
            // used.
            GetMinimum(result, "TopStress.Value", out tv, out l);
            GetMinimum(result, "BotStress.Value", out bv, out k);
            if (tv < bv)
            {
                val = tv;
                i = l;
            }
            else
            {
                val = bv;
                i = k;
            }
            MinStress = val.Convert(Pressure.PSI, project.Settings.PressureSmall);
            MinStressLocation = i * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);
            // Utilizations are ratios, so only their locations are scaled and the values are
            // stored as read.
            GetMaximum(result, "FlexureUtilization", out val, out i);
            MaxFlexureUtilization = val;
            MaxFlexureUtilizationLocation = i * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);
            GetMaximum(result, "ShearUtilization", out val, out i);
            MaxShearUtilization = val;
            MaxShearUtilizationLocation = i * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);
        }

        /// <summary>
        /// Aggregate has no seed, so an empty result throws InvalidOperationException. The strict
        /// comparison keeps the first of several equal maxima, and every comparison reads both
        /// values again by reflection.
        /// </summary>
        private void GetMaximum(AnalysisResult result, string prop, out double max, out double location)
        {
            var maxItem = result.Aggregate((curMax, x) => GetValue(x, prop) > GetValue(curMax, prop) ? x : curMax);
            max = GetValue(maxItem, prop);
            location = maxItem.Location;
        }

        private void GetMinimum(AnalysisResult result, string prop, out double min, out double location)
        {
            // This mirrors GetMaximum: the first of several equal minima is kept, and an empty
            // result throws.
            var maxItem = result.Aggregate((curMin, x) => GetValue(x, prop) < GetValue(curMin, prop) ? x : curMin);
            min = GetValue(maxItem, prop);
            location = maxItem.Location;
        }

        /// <summary>
        /// Reads a dotted property path by reflection. For "Forces.Mz.Value" it reads item.Forces,
        /// then .Mz, then .Value. An unknown segment makes GetProperty return null and the next
        /// call throws. The final dynamic value is converted to double on return, so the last
        /// segment must be numeric.
        /// </summary>
        private double GetValue(DesignParameters item, string prop)
        {
            dynamic data = item;
            foreach (var part in prop.Split('.'))
            {
                data = data.GetType().GetProperty(part).GetValue(data, null);
            }
            return data;
        }

        private void PopulateSectionViews()
        {
            // The views wait until both Result and Sections are set. Project must already be
            // assigned by then, because its Member and Settings are read without a null check.
            if (Result == null || Sections == null)
            {
                return;
            }

            var cmem = Project.Member;
            var views = new ObservableCollection<SectionViewProperties>();
            foreach (var sect in Sections)
            {
                var loc = sect.Location;
                var parameters = new DesignParameters();
                // Sections are matched to result samples by exact double equality on Location. A
                // section with no matching sample gets a new, default DesignParameters.
                foreach (var candidate in Result)
                {
                    if (candidate.Location == loc)
                    {
                        parameters = candidate;
                        break;
                    }
                }
                // ID is the 1-based position in Sections. IndexOf returns the first match, so a
                // section listed twice gets the earlier ID both times.
                var view = new SectionViewProperties
                {
                    Member = cmem,
                    Parameters = parameters,
                    Information = Project.Settings,
                    ID = (Sections.IndexOf(sect) + 1).ToString()
                };
                views.Add(view);
            }
            SectionViews = views;
        }

        /// <summary>
        /// Any change to the collection rebuilds every view from scratch.
        /// </summary>
        private void Sections_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            PopulateSectionViews();
        }

        /// <summary>
        /// Scans consecutive pairs of result samples and, where the moment changes sign, estimates
        /// the zero point by linear interpolation between the pair. The first sample has no pair,
        /// so it can only take part as the previous value of the second.
        /// </summary>
        private void SetContraflexurePoints()
        {
            var crossings = new List<double>();
            double ht = Project.Member.Height.Convert(Length.FT, Project.Settings.LengthSmall);
            for (int i = 0; i < Result.Count; i++)
            {
                // Rounding to 10 decimals lets tiny floating-point residues count as exactly zero,
                // which the sign test below depends on.
                double current = Math.Round(Result[i].Forces.Mz.Value, 10);
                double crossingLocation = 0;
                bool found = false;
                if (i != 0)
                {
                    double previous = Math.Round(Result[i - 1].Forces.Mz.Value, 10);
                    double diff = Result[i].Location - Result[i - 1].Location;
                    double magnitudeSum = Math.Abs(current) + Math.Abs(previous);
                    double percent = Math.Abs(current) / magnitudeSum;
                    double percentDiff = diff * percent;
                    // Worked case: previous = 10 at 0.4 and current = -30 at 0.5. Then diff = 0.1
                    // and percent = 30/40 = 0.75, giving 0.5 − 0.075 = 0.425. With ht = 120, that
                    // is a crossing at 51.
                    crossingLocation = ht * (Result[i].Location - percentDiff);
                    // A product at or below zero means a sign change or a point exactly at zero.
                    // Requiring one nonzero side rejects flat zero spans, and it also keeps out
                    // the NaN from magnitudeSum being zero, because crossingLocation is only kept
                    // when found.
                    if (current * previous <= 0.0 && (current != 0.0 || previous != 0.0))
                    {
                        found = true;
                    }
                }
                if (found)
                {
                    crossings.Add(crossingLocation);
                }
            }
            ShowZeroMomentLocations = crossings.Count > 0;
            ZeroMomentLocations = crossings;
        }

        /// <summary>
        /// Uses the same pairwise interpolation as SetContraflexurePoints, applied to shear Fy
        /// instead of moment Mz.
        /// </summary>
        private void SetZeroShearPoints()
        {
            var crossings = new List<double>();
            double ht = Project.Member.Height.Convert(Length.FT, Project.Settings.LengthSmall);
            for (int i = 0; i < Result.Count; i++)
            {
                double current = Math.Round(Result[i].Forces.Fy.Value, 10);
                double crossingLocation = 0;
                bool found = false;
                if (i != 0)
                {
                    double previous = Math.Round(Result[i - 1].Forces.Fy.Value, 10);
                    double diff = Result[i].Location - Result[i - 1].Location;
                    double magnitudeSum = Math.Abs(current) + Math.Abs(previous);
                    double percent = Math.Abs(current) / magnitudeSum;
                    double percentDiff = diff * percent;
                    crossingLocation = ht * (Result[i].Location - percentDiff);
                    // A sample that is exactly zero, with nonzero neighbours on both sides, passes
                    // this test once as current and once as previous. Each pass interpolates to
                    // that sample's own location, so that position is added twice.
                    if (current * previous <= 0.0 && (current != 0.0 || previous != 0.0))
                    {
                        found = true;
                    }
                }
                // Only pairs that pass the sign test contribute. The interpolated value computed
                // for other pairs, including any NaN, is dropped.
                if (found)
                {
                    crossings.Add(crossingLocation);
                }
            }
            // The show flag follows from whether any crossing was found, so it is reset to false
            // when none is.
            ShowZeroShearLocations = crossings.Count > 0;
            ZeroShearLocations = crossings;
        }
        #endregion
    }
}
