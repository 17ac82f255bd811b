/*
 * Holds the controlling-load-combination results for a compression member and turns them into
 * display values. Update reads four result sets (maximum and minimum shear, maximum and minimum
 * moment), finds the extreme values and their positions, converts them to the project's units, and
 * interpolates where shear and moment cross zero. Result positions are fractions of the member
 * height, so each is scaled by that height in the project's small length unit. Whenever Sections
 * is replaced, PopulateSectionViews builds one shear view and one flexure view per section, each
 * using the highest-utilization result at that position. Project and the four result sets must be
 * set before Update, which also reads FlexureSection and ShearSection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Renledex.Core.Entity;
using Renledex.Core.Project;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using Renledex.Core.Members;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// A bindable result holder: every property setter goes through SetField, so views bound to
    /// these values are refreshed when Update assigns them.
    /// </summary>
    [Serializable]
    public class ControllingLoadCombinationResultProperties : StaticEntity
    {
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
        private double _MinMoment;
        private double _MinMomentLocation;
        private double _MinShear;
        private double _MinShearLocation;
        private string _MomentString;
        private CompressionProject _Project;
        /// <summary>
        /// Backing field for Sections; it is replaced only through the Sections setter so that the
        /// section views are rebuilt.
        /// </summary>
        private ObservableCollection<OutputSection> _Sections;
        private SectionViewProperties _shearSection;
        private bool _ShowZeroMomentLocations;
        private bool _ShowZeroShearLocations;
        private List<double> _ZeroMomentLocations;
        private List<double> _ZeroShearLocations;
        /// <summary>
        /// Each of the four result sets is cast to a sequence of DesignParameters and also indexed
        /// by position; every entry carries a Location fraction and Forces, whose Fy is read as
        /// shear in pounds and whose Mz is read as moment in pound-inches.
        /// </summary>
        private AnalysisResult maxMomentResults;
        private AnalysisResult maxShearResults;
        private AnalysisResult minMomentResults;
        private AnalysisResult minShearResults;

        /// <summary>
        /// Assigning through the setter rather than the field runs PopulateSectionViews, which
        /// returns at once here because Project and the result sets are still null, so SectionViews
        /// stays null until a later Sections assignment.
        /// </summary>
        public ControllingLoadCombinationResultProperties()
        {
            Sections = new ObservableCollection<OutputSection>();
        }

        public SectionViewProperties FlexureSection
        {
            get => _flexureSection;

            set => SetField(ref _flexureSection, value, nameof(FlexureSection));
        }

        public string ForceString
        {
            get => _ForceString;

            set => SetField(ref _ForceString, value, nameof(ForceString));
        }

        public string LengthString
        {
            get => _LengthString;

            set => SetField(ref _LengthString, value, nameof(LengthString));
        }

        public string LoadCase
        {
            get => _LoadCase;

            set => SetField(ref _LoadCase, value, nameof(LoadCase));
        }

        public double MaxFlexureUtilization
        {
            get => _MaxFlexureUtilization;

            set => SetField(ref _MaxFlexureUtilization, value, nameof(MaxFlexureUtilization));
        }

        public double MaxFlexureUtilizationLocation
        {
            get => _MaxFlexureUtilizationLocation;

            set => SetField(ref _MaxFlexureUtilizationLocation, value, nameof(MaxFlexureUtilizationLocation));
        }

        public double MaxMoment
        {
            get => _MaxMoment;

            set => SetField(ref _MaxMoment, value, nameof(MaxMoment));
        }

        public double MaxMomentLocation
        {
            get => _MaxMomentLocation;

            set => SetField(ref _MaxMomentLocation, value, nameof(MaxMomentLocation));
        }

        public AnalysisResult MaxMomentResults
        {
            get => maxMomentResults;

            set => SetField(ref maxMomentResults, value, nameof(MaxMomentResults));
        }

        public double MaxShear
        {
            get => _MaxShear;

            set => SetField(ref _MaxShear, value, nameof(MaxShear));
        }

        public double MaxShearLocation
        {
            get => _MaxShearLocation;

            set => SetField(ref _MaxShearLocation, value, nameof(MaxShearLocation));
        }

        public AnalysisResult MaxShearResults
        {
            get => maxShearResults;

            set => SetField(ref maxShearResults, value, nameof(MaxShearResults));
        }

        public double MaxShearUtilization
        {
            get => _MaxShearUtilization;

            set => SetField(ref _MaxShearUtilization, value, nameof(MaxShearUtilization));
        }

        public double MaxShearUtilizationLocation
        {
            get => _MaxShearUtilizationLocation;

            set => SetField(ref _MaxShearUtilizationLocation, value, nameof(MaxShearUtilizationLocation));
        }

        public double MinMoment
        {
            get => _MinMoment;

            set => SetField(ref _MinMoment, value, nameof(MinMoment));
        }

        public double MinMomentLocation
        {
            get => _MinMomentLocation;

            set => SetField(ref _MinMomentLocation, value, nameof(MinMomentLocation));
        }

        public AnalysisResult MinMomentResults
        {
            get => minMomentResults;

            set => SetField(ref minMomentResults, value, nameof(MinMomentResults));
        }

        public double MinShear
        {
            get => _MinShear;

            set => SetField(ref _MinShear, value, nameof(MinShear));
        }

        public double MinShearLocation
        {
            get => _MinShearLocation;

            set => SetField(ref _MinShearLocation, value, nameof(MinShearLocation));
        }

        public AnalysisResult MinShearResults
        {
            get => minShearResults;

            set => SetField(ref minShearResults, value, nameof(MinShearResults));
        }

        public string MomentString
        {
            get => _MomentString;

            set => SetField(ref _MomentString, value, nameof(MomentString));
        }

        public CompressionProject Project
        {
            get => _Project;

            set => SetField(ref _Project, value, nameof(Project));
        }

        public ObservableCollection<OutputSection> Sections
        {
            get => _Sections;

            set
            {
                // SetField is given the new collection together with the
                // Sections_CollectionChanged handler; when it reports no change the method stops,
                // and otherwise the shear and flexure views are rebuilt for the new sections.
                if (!SetField(ref _Sections, value,
                    new Action<object, System.Collections.Specialized.NotifyCollectionChangedEventArgs>(
                        Sections_CollectionChanged), nameof(Sections)))
                    return;

                PopulateSectionViews();
            }
        }

        /// <summary>
        /// Holds two entries per section, shear first and then flexure, in section order; it is
        /// replaced as a whole by PopulateSectionViews.
        /// </summary>
        public ObservableCollection<SectionViewProperties> SectionViews { get; private set; }

        public SectionViewProperties ShearSection
        {
            get => _shearSection;

            set => SetField(ref _shearSection, value, nameof(ShearSection));
        }

        public bool ShowZeroMomentLocations
        {
            get => _ShowZeroMomentLocations;

            set => SetField(ref _ShowZeroMomentLocations, value, nameof(ShowZeroMomentLocations));
        }

        public bool ShowZeroShearLocations
        {
            get => _ShowZeroShearLocations;

            set => SetField(ref _ShowZeroShearLocations, value, nameof(ShowZeroShearLocations));
        }

        public List<double> ZeroMomentLocations
        {
            get => _ZeroMomentLocations;

            set => SetField(ref _ZeroMomentLocations, value, nameof(ZeroMomentLocations));
        }

        public List<double> ZeroShearLocations
        {
            get => _ZeroShearLocations;

            set => SetField(ref _ZeroShearLocations, value, nameof(ZeroShearLocations));
        }

        /// <summary>
        /// Returns the entry from the minimum- and maximum-moment results whose Location lies
        /// within 1e-6 of loc and has the highest FlexureUtilization, or null when no entry is that
        /// close.
        /// </summary>
        public DesignParameters ControllingFlexureSection(double loc)
        {
            var tol = 1e-6;

            var options = new List<DesignParameters>();
            // Minimum results are added first, so on equal utilization the later maximum-moment
            // entry wins, because only a strictly greater current value keeps the earlier pick.
            options.AddRange((IEnumerable<DesignParameters>) MinMomentResults);
            options.AddRange((IEnumerable<DesignParameters>) MaxMomentResults);

            DesignParameters controlling = null;

            foreach (var parameter in options)
            {
                if (Math.Abs(loc - parameter.Location) > tol)
                    continue;

                // While controlling is null the lifted comparison yields false, so the first entry
                // at the location is always taken.
                if (controlling?.FlexureUtilization > parameter.FlexureUtilization)
                    continue;

                controlling = parameter;
            }

            return controlling;
        }

        public DesignParameters ControllingShearSection(double loc)
        {
            // This match uses a tighter tolerance than the flexure search, so a shear entry must
            // sit at very nearly the exact same Location as loc.
            var tol = 1e-10;

            var options = new List<DesignParameters>();
            options.AddRange((IEnumerable<DesignParameters>) MinShearResults);
            options.AddRange((IEnumerable<DesignParameters>) MaxShearResults);

            DesignParameters controlling = null;

            foreach (var parameter in options)
            {
                if (Math.Abs(loc - parameter.Location) > tol)
                    continue;

                if (controlling?.ShearUtilization > parameter.ShearUtilization)
                    continue;

                controlling = parameter;
            }

            return controlling;
        }

        /// <summary>
        ///     Updates the modified property fields based on the data in the member.
        /// </summary>
        public void Update()
        {
            // Unit labels are refreshed first so the converted values below are shown with
            // matching labels.
            var proj = Project;

            ForceString = proj.Settings.ForceLarge_Str;
            LengthString = proj.Settings.LengthSmall_Str;
            MomentString = proj.Settings.MomentLarge_Str;

            // Shear values
            var locations = MaxShearResults.Select(w => w.Location).ToList();
            var minShearLocations = MinShearResults.Select(w => w.Location).ToList();

            // Both shear sets must be non-empty, since GetMaximum and GetMinimum aggregate over
            // the lists; otherwise the shear properties keep their previous values.
            if (MaxShearResults.Count > 0 && MinShearResults.Count > 0)
            {
                GetMaximum(
                    MaxShearResults.Select(w => w.Forces.Fy.Value).ToList(),
                    locations,
                    out var maximumValue,
                    out var maximumLocation);

                // Forces are converted from pounds to the large force unit; the location fraction
                // is multiplied by the member height in the small length unit, so 0.5 on a 10 ft
                // member with inches as that unit gives 0.5 × 120 = 60.
                MaxShear = maximumValue.Convert(Force.LB, proj.Settings.ForceLarge);
                MaxShearLocation = maximumLocation * proj.Member.Height.Convert(Length.FT, proj.Settings.LengthSmall);

                GetMinimum(
                    MinShearResults.Select(w => w.Forces.Fy.Value).ToList(),
                    minShearLocations, 
                    out var minimumValue, 
                    out var minimumLocation);
                MinShear = minimumValue.Convert(Force.LB, proj.Settings.ForceLarge);
                MinShearLocation = minimumLocation * proj.Member.Height.Convert(Length.FT, proj.Settings.LengthSmall);

                // Zero-shear points are computed from the minimum-shear results only.
                SetZeroShearPoints();

                // The utilization comes from the ShearSection view chosen elsewhere, not from the
                // results scanned above, so ShearSection must already be set.
                MaxShearUtilization = ShearSection.Parameters.ShearUtilization;
                MaxShearUtilizationLocation = ShearSection.Parameters.Location * proj.Member.Height.Convert(Length.FT, proj.Settings.LengthSmall);
            }

            // Moment values
            locations = MaxMomentResults.Select(w => w.Location).ToList();
            var minMomLocations = MinMomentResults.Select(w => w.Location).ToList();

            // As for shear, both moment sets must be non-empty or every moment value and the
            // contraflexure points are left untouched.
            if (MaxMomentResults.Count > 0 && MinMomentResults.Count > 0)
            {
                GetMaximum(
                    MaxMomentResults.Select(w => w.Forces.Mz.Value).ToList(),
                    locations,
                    out var maximumValue,
                    out var maximumLocation);

                MaxMoment = maximumValue.Convert(Moment.LBIN, proj.Settings.MomentLarge);
                MaxMomentLocation = maximumLocation * proj.Member.Height.Convert(Length.FT, proj.Settings.LengthSmall);

                GetMinimum(
                    MinMomentResults.Select(w => w.Forces.Mz.Value).ToList(),
                    minMomLocations,
                    out var minimumValue, 
                    out var minimumLocation);
                MinMoment = minimumValue.Convert(Moment.LBIN, proj.Settings.MomentLarge);
                MinMomentLocation = minimumLocation * proj.Member.Height.Convert(Length.FT, proj.Settings.LengthSmall);

                // Contraflexure points are interpolated from the minimum-moment results only.
                SetContraflexurePoints();

                // Like the shear utilization, this reads FlexureSection, which must be set before
                // Update runs.
                MaxFlexureUtilization = FlexureSection.Parameters.FlexureUtilization;
                MaxFlexureUtilizationLocation = FlexureSection.Parameters.Location * proj.Member.Height.Convert(Length.FT, proj.Settings.LengthSmall);
            }
        }

        /// <summary>
        ///     Gets the maximum controlling value and location.
        /// </summary>
        private void GetMaximum(List<double> values, List<double> locations, out double max, out double location)
        {
            // Aggregate has no seed, so an empty list throws; the two lists must be parallel,
            // because the matching location is looked up by index.
            max = values.Aggregate((curMin, x) => x > curMin ? x : curMin);
            // IndexOf returns the first occurrence, so when the extreme value repeats, the
            // earliest location in the list is reported.
            location = locations[values.IndexOf(max)];
        }

        /// <summary>
        ///     Gets the minimum controlling value and location.
        /// </summary>
        private void GetMinimum(List<double> values, List<double> locations, out double min, out double location)
        {
            min = values.Aggregate((curMin, x) => x < curMin ? x : curMin);
            // As in GetMaximum, a repeated minimum reports the first matching location.
            location = locations[values.IndexOf(min)];
        }

        /// <summary>
        /// Walks a dotted property path on the item by reflection, one segment at a time, and
        /// unboxes the final value as a double, so the last property must be a double.
        /// </summary>
        private double GetValue(DesignParameters item, string prop)
        {
            object source = item;

            foreach (var subprop in prop.Split('.'))
            {
                source = source.GetType().GetProperty(subprop).GetValue(source, null);
            }

            return (double)source;
        }

        /// <summary>
        ///     Populates the data to display for the forces.
        /// </summary>
        private void PopulateSectionViews()
        {
            // Returns quietly when any prerequisite is missing, leaving SectionViews unchanged.
            if (MinShearResults == null || Sections == null || Project == null)
                return;

            var mem = Project.Member;
            var viewProperties = new ObservableCollection<SectionViewProperties>();

            var location = 0.0;

            // For each section, the controlling flexure and shear entries are chosen at the
            // section's Location; either may be null when no result lies within tolerance.
            foreach (var section in Sections)
            {
                location = section.Location;

                var parameter = ControllingFlexureSection(location);
                var shearParams = ControllingShearSection(location);

                var shearModel = new SectionViewProperties();
                var flexureModel = new SectionViewProperties();

                // IDs are 1-based positions in Sections, shared by the section's shear and flexure
                // views.
                flexureModel.ID = (Sections.IndexOf(section) + 1).ToString();
                shearModel.ID = (Sections.IndexOf(section) + 1).ToString();

                flexureModel.Label = "Flexure Section";
                shearModel.Label = "Shear Section";

                shearModel.Member = mem;
                flexureModel.Member = mem;

                shearModel.Information = Project.Settings;
                flexureModel.Information = Project.Settings;

                shearModel.Parameters = shearParams;
                flexureModel.Parameters = parameter;

                // Shear is added before flexure, giving two consecutive entries per section.
                viewProperties.Add(shearModel);
                viewProperties.Add(flexureModel);
            }

            // The new collection replaces the old one as a whole rather than updating it in place.
            SectionViews = viewProperties;
        }

        /// <summary>
        ///     Updates the local properties when the section list is modified.
        /// </summary>
        private void Sections_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            PopulateSectionViews();
        }

        /// <summary>
        /// Finds where the minimum moment changes sign by linear interpolation between adjacent
        /// results: with -30 at 0.2 and 10 at 0.4, x = 0.2, w = 10 / 40 = 0.25, and the zero lies
        /// at 0.4 − 0.05 = 0.35 of the height, then scaled to length.
        /// </summary>
        private void SetContraflexurePoints()
        {
            var cfPoints = new List<double>();

            var length = Project.Member.Height.Convert(Length.FT, Project.Settings.LengthSmall);

            // The pairs checked are (i-1, i) for i from 1 to Count-1, so every adjacent pair is
            // tested.
            for (var i = 0; i < MinMomentResults.Count; i++)
            {
                // Index 0 has no previous entry, so interpolation starts with the pair (0, 1).
                if (i == 0)
                    continue;

                double zeroPoint = 0;
                var result = false;

                // Rounding to 10 decimals makes numerical noise count as exactly zero in the sign
                // test below.
                var moment1 = Math.Round(MinMomentResults[i].Forces.Mz.Value, 10);
                var moment2 = Math.Round(MinMomentResults[i - 1].Forces.Mz.Value, 10);

                // Distance between the adjacent nodes
                var x = MinMomentResults[i].Location - MinMomentResults[i - 1].Location;

                // Sum of absolute values of Mi and Mi-1
                var minM = moment1.Abs() + moment2.Abs();

                // Percent of distance between Nodes that contraflexure occurs.
                var w = moment1.Abs() / minM;

                // x now measures back from node i toward node i-1; when moment1 is zero, the point
                // falls exactly on node i.
                x *= w;

                zeroPoint = length * (MinMomentResults[i].Location - x);

                // A product of zero or less means opposite signs or one zero; excluding the case
                // where both are zero also skips the NaN point produced when minM is zero.
                if (moment1 * moment2 <= 0 && (moment1 != 0 || moment2 != 0))
                    result = true;

                if (result) cfPoints.Add(zeroPoint);
            }

            // The flag lets a view show or hide the list and is true only when at least one point
            // was found.
            ShowZeroMomentLocations = cfPoints.Count > 0;
            ZeroMomentLocations = cfPoints;
        }

        /// <summary>
        /// Finds zero-shear positions in the minimum-shear results using the same interpolation and
        /// sign test as SetContraflexurePoints, applied to Fy instead of Mz.
        /// </summary>
        private void SetZeroShearPoints()
        {
            var cfPoints = new List<double>();

            var length = Project.Member.Height.Convert(Length.FT, Project.Settings.LengthSmall);

            for (var i = 0; i < MinShearResults.Count; i++)
            {
                if (i == 0)
                    continue;

                double zeroPoint = 0;
                var result = false;

                // Rounding to 10 decimals lets near-zero shear count as zero, so a pair whose two
                // values are both effectively zero is excluded.
                var shear1 = Math.Round(MinShearResults[i].Forces.Fy.Value, 10);
                var shear2 = Math.Round(MinShearResults[i - 1].Forces.Fy.Value, 10);

                // Distance between the adjacent nodes
                var x = MinShearResults[i].Location - MinShearResults[i - 1].Location;

                // Sum of absolute values of Vi and Vi-1
                var minM = shear1.Abs() + shear2.Abs();

                // Percent of distance between Nodes that the zero shear occurs.
                var w = shear1.Abs() / minM;

                x *= w;

                // The interpolated fraction is scaled by the member height in the small length
                // unit, matching MaxShearLocation.
                zeroPoint = length * (MinShearResults[i].Location - x);

                if (shear1 * shear2 <= 0 && (shear1 != 0 || shear2 != 0))
                    result = true;

                if (result) cfPoints.Add(zeroPoint);
            }

            // The flag is true only when at least one zero-shear point was found.
            ShowZeroShearLocations = cfPoints.Count > 0;
            ZeroShearLocations = cfPoints;
        }
    }
}
