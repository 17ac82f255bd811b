/*
 * Gathers one load combination's analysis output for display. Update reads the Project settings
 * and the AnalysisResult points to fill in the extreme moment, shear and utilization values with
 * their positions, plus lists of points where moment or shear crosses zero. Each point's Location
 * is a ratio of member height, scaled by the height into the project's small length unit.
 * Assigning Result or Sections rebuilds SectionViews, with one SectionViewProperties for each
 * requested output section, paired with the result point at the same location. Project must
 * already be set when both Result and Sections are non-null, and Update needs Project plus a
 * non-empty Result.
 */
using System;

//Dependencies
using Renledex.Analysis.SAC2;
using Renledex.Analysis.SAC2.Results;

//Local Dependencies
using Renledex.Core;
using Renledex.Core.Entity;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Core.Voids;
using Renledex.Core.Reinforcement;
using Renledex.Core.Connection;
using Renledex.Utilities;
using static Renledex.Utilities.Converter;
using Renledex.Utilities.Enums;
using Renledex.Utilities.RangeValidation;

//Namespaces
using System.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Renledex.Interface.Compression
{
    [Serializable]
    public class LoadCombinationResultProperties : StaticEntity
    {
        #region Fields
 
        SectionViewProperties _flexureSection;
        String _ForceString;
        String _LengthString;
        String _LoadCase;
        Double _MaxFlexureUtilization;
        Double _MaxFlexureUtilizationLocation;
        Double _MaxMoment;
        Double _MaxMomentLocation;
        Double _MaxShear;
        Double _MaxShearLocation;
        Double _MaxShearUtilization;
        Double _MaxShearUtilizationLocation;
        Double _MinMoment;
        Double _MinMomentLocation;
        Double _MinShear;
        Double _MinShearLocation;
        String _MomentString;
        CompressionProject _Project;
        AnalysisResult _Result;
        ObservableCollection<OutputSection> _Sections;
        SectionViewProperties _shearSection;
        Boolean _ShowZeroMomentLocations;
        Boolean _ShowZeroShearLocations;
        List<Double> _ZeroMomentLocations;
        List<Double> _ZeroShearLocations;

        #endregion //Fields

        #region Constructors

        /// <summary>
        /// Assigning through the Sections property runs PopulateSectionViews, which returns at once
        /// because Result is still null, so Project need not be set yet.
        /// </summary>
        public LoadCombinationResultProperties() 
        {
            Sections = new ObservableCollection<OutputSection>();
        }

        #endregion

        #region Properties

        public SectionViewProperties FlexureSection
        {
            get { return _flexureSection; }
            set { SetField(ref  _flexureSection, value, "FlexureSection"); }
        }

        public String ForceString
        {
            get { return _ForceString; }
            set { SetField(ref _ForceString, value, "ForceString"); }
        }

        public String LengthString
        {
            get { return _LengthString; }
            set { SetField(ref _LengthString, value, "LengthString"); }
        }

        public String LoadCase
        {
            get { return _LoadCase; }
            set { SetField(ref _LoadCase, value, "LoadCase"); }
        }

        public Double MaxFlexureUtilization
        {
            get { return _MaxFlexureUtilization; }
            set { SetField(ref _MaxFlexureUtilization, value, "MaxFlexureUtilization"); }
        }

        public Double MaxFlexureUtilizationLocation
        {
            get { return _MaxFlexureUtilizationLocation; }
            set { SetField(ref _MaxFlexureUtilizationLocation, value, "MaxFlexureUtilizationLocation"); }
        }

        public Double MaxMoment
        {
            get { return _MaxMoment; }
            set { SetField(ref _MaxMoment, value, "MaxMoment"); }
        }

        public Double MaxMomentLocation
        {
            get { return _MaxMomentLocation; }
            set { SetField(ref _MaxMomentLocation, value, "MaxMomentLocation"); }
        }

        public Double MaxShear
        {
            get { return _MaxShear; }
            set { SetField(ref _MaxShear, value, "MaxShear"); }
        }

        public Double MaxShearLocation
        {
            get { return _MaxShearLocation; }
            set { SetField(ref _MaxShearLocation, value, "MaxShearLocation"); }
        }

        public Double MaxShearUtilization
        {
            get { return _MaxShearUtilization; }
            set { SetField(ref _MaxShearUtilization, value, "MaxShearUtilization"); }
        }

        public Double MaxShearUtilizationLocation
        {
            get { return _MaxShearUtilizationLocation; }
            set { SetField(ref _MaxShearUtilizationLocation, value, "MaxShearUtilizationLocation"); }
        }

        public Double MinMoment
        {
            get { return _MinMoment; }
            set { SetField(ref _MinMoment, value, "MinMoment"); }
        }

        public Double MinMomentLocation
        {
            get { return _MinMomentLocation; }
            set { SetField(ref _MinMomentLocation, value, "MinMomentLocation"); }
        }

        public Double MinShear
        {
            get { return _MinShear; }
            set { SetField(ref _MinShear, value, "MinShear"); }
        }

        public Double MinShearLocation
        {
            get { return _MinShearLocation; }
            set { SetField(ref _MinShearLocation, value, "MinShearLocation"); }
        }

        public String MomentString
        {
            get { return _MomentString; }
            set { SetField(ref _MomentString, value, "MomentString"); }
        }

        public CompressionProject Project
        {
            get { return _Project; }
            set { SetField(ref _Project, value, "Project"); }
        }

        public AnalysisResult Result
        {
            get { return _Result; }
            // PopulateSectionViews runs only when SetField returns true; because Sections is
            // non-null from construction, Project must be set before a non-null Result is
            // assigned, since the rebuild reads Project.Member.
            set { if (SetField(ref _Result, value, "Result")) PopulateSectionViews(); }
        }

        public ObservableCollection<OutputSection> Sections
        {
            get { return _Sections; }
            // Sections_CollectionChanged is handed to SetField along with the new collection, and
            // a successful replacement also rebuilds the views straight away.
            set { if (SetField(ref _Sections, value, Sections_CollectionChanged, "Sections")) PopulateSectionViews(); }
        }

        /// <summary>
        /// Stays null until PopulateSectionViews first finds both Result and Sections; each rebuild
        /// swaps in a new collection instead of editing the old one, so bindings must follow this
        /// property itself.
        /// </summary>
        public ObservableCollection<SectionViewProperties> SectionViews { get; private set; }

        public SectionViewProperties ShearSection
        {
            get { return _shearSection; }
            set { SetField(ref _shearSection, value, "ShearSection"); }
        }

        public Boolean ShowZeroMomentLocations
        {
            get { return _ShowZeroMomentLocations; }
            set { SetField(ref _ShowZeroMomentLocations, value, "ShowZeroMomentLocations"); }
        }

        public Boolean ShowZeroShearLocations
        {
            get { return _ShowZeroShearLocations; }
            set { SetField(ref _ShowZeroShearLocations, value, "ShowZeroShearLocations"); }
        }

        public List<Double> ZeroMomentLocations
        {
            get { return _ZeroMomentLocations; }
            set { SetField(ref _ZeroMomentLocations, value, "ZeroMomentLocations"); }
        }

        public List<Double> ZeroShearLocations
        {
            get { return _ZeroShearLocations; }
            set { SetField(ref _ZeroShearLocations, value, "ZeroShearLocations"); }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Fills every summary property from the current Result; it must hold at least one point,
        /// because the unseeded Aggregate in GetMaximum and GetMinimum throws on an empty sequence.
        /// Moments are converted from pound-inches and shears from pounds into the project's large
        /// units, while utilizations are copied unchanged.
        /// </summary>
        public void Update()
        {
            var proj = Project;
            AnalysisResult result = Result;
            Double max, location;

            ForceString = proj.Settings.ForceLarge_Str;
            LengthString = proj.Settings.LengthSmall_Str;
            MomentString = proj.Settings.MomentLarge_Str;
            GetMaximum(result, "Forces.Mz.Value", out max, out location);
            MaxMoment = max.Convert(Moment.LBIN, proj.Settings.MomentLarge);
            // Location is a height ratio, so if the converted height is 120 and the extreme point
            // sits at 0.25, the stored location is 30.
            MaxMomentLocation = location * proj.Member.Height.Convert(Length.FT, proj.Settings.LengthSmall);
            // The out variable named max receives the minimum here and again in the shear call
            // below.
            GetMinimum(result, "Forces.Mz.Value", out max, out location);
            MinMoment = max.Convert(Moment.LBIN, proj.Settings.MomentLarge);
            MinMomentLocation = location * proj.Member.Height.Convert(Length.FT, proj.Settings.LengthSmall);
            // The contraflexure and zero-shear lists are recomputed from every Result point on
            // each Update, separately from the extremes found just before.
            SetContraflexurePoints();
            GetMaximum(result, "Forces.Fy.Value", out max, out location);
            MaxShear = max.Convert(Force.LB, proj.Settings.ForceLarge);
            MaxShearLocation = location * proj.Member.Height.Convert(Length.FT, proj.Settings.LengthSmall);
            GetMinimum(result, "Forces.Fy.Value", out max, out location);
            MinShear = max.Convert(Force.LB, proj.Settings.ForceLarge);
            MinShearLocation = location * proj.Member.Height.Convert(Length.FT, proj.Settings.LengthSmall);
            SetZeroShearPoints();
            GetMaximum(result, "FlexureUtilization", out max, out location);
            MaxFlexureUtilization = max;
            MaxFlexureUtilizationLocation = location * proj.Member.Height.Convert(Length.FT, proj.Settings.LengthSmall);
            GetMaximum(result, "ShearUtilization", out max, out location);
            MaxShearUtilization = max;
            MaxShearUtilizationLocation = location * proj.Member.Height.Convert(Length.FT, proj.Settings.LengthSmall);
        }

        void GetMaximum(AnalysisResult result, String prop, out Double max, out Double location)
        {
            // With no seed, Aggregate starts from the first point, so the null test only matters
            // for null entries; the strict comparison keeps the earliest point when several tie
            // for the maximum.
            DesignParameters maximum = result.Aggregate((curMax, x) => (curMax == null || (GetValue(x, prop) > GetValue(curMax, prop))) ? x : curMax);
            max = GetValue(maximum, prop);
            location = maximum.Location;
        }

        void GetMinimum(AnalysisResult result, String prop, out Double min, out Double location)
        {
            // Mirrors GetMaximum with a strict less-than, so ties keep the earliest point.
            DesignParameters minimum = result.Aggregate((curMin, x) => (curMin == null || (GetValue(x, prop) < GetValue(curMin, prop))) ? x : curMin);
            min = GetValue(minimum, prop);
            location = minimum.Location;
        }

        /// <summary>
        /// Walks a dotted property path by reflection: for Forces.Mz.Value it reads item.Forces,
        /// then that object's Mz, then its Value. Each segment must name a public instance property
        /// and the last must hold a Double, otherwise the call throws, since GetProperty yields
        /// null for an unknown name.
        /// </summary>
        double GetValue(DesignParameters item, string prop)
        {
            Object value = item;
            String[] fields = prop.Split('.');

            for (int i = 0; i < fields.Length; i++)
                value = value.GetType().GetProperty(fields[i]).GetValue(value, null);

            return (Double)value;
        }

        /// <summary>
        /// Rebuilds SectionViews from scratch and does nothing while Result or Sections is null.
        /// </summary>
        void PopulateSectionViews() 
        {
            Double loc;
            AnalysisResult result = Result;
            if (result == null)
                return;

            if (Sections == null)
                return;

            var member = Project.Member;
            
            ObservableCollection<SectionViewProperties> sectionViews = new ObservableCollection<SectionViewProperties> ();
            foreach (var section in Sections)
            {
                DesignParameters parameters = new DesignParameters();
                loc = section.Location;
                // Matches on exact Double equality, so a section whose Location equals no result
                // point keeps the blank DesignParameters made above; when several match, the first
                // one wins.
                foreach (var x in Result)
                {
                    if (x.Location == loc)
                    {
                        parameters = x;
                        break;
                    }
                }

                var viewProps = new SectionViewProperties();
                viewProps.Member = member;
                viewProps.Parameters = parameters;
                viewProps.Information = Project.Settings;
                // ID is the one-based position of the section in Sections, found with IndexOf, so
                // the first section is labelled 1.
                viewProps.ID = (Sections.IndexOf(section) + 1).ToString();
                sectionViews.Add(viewProps);
            }

            // Assigned only once the whole list is built, then announced by name because the
            // auto-property setter raises no change notice of its own.
            SectionViews = sectionViews;
            NotifyPropertyChanged("SectionViews");
        }
        
        /// <summary>
        /// Any change to Sections, whatever its kind, rebuilds all views; the event arguments are
        /// not inspected.
        /// </summary>
        void Sections_CollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            PopulateSectionViews();
        }

        /// <summary>
        /// Finds where moment changes sign between neighbouring points by linear interpolation. The
        /// loop runs to the last point, so every neighbouring pair is checked, and i = 0 only seeds the
        /// scan. Rounding to 10 decimals turns tiny noise into zero.
        /// </summary>
        private void SetContraflexurePoints()
        {
            // inc is the member height converted from feet to the small length unit, turning a
            // height ratio into a display distance.
            Double inc = Project.Member.Height.Convert(Length.FT, Project.Settings.LengthSmall);
            List<Double> contraflexureLocations = new List<Double>();
            for (int i = 0; i < Result.Count; i++)
            {
                Boolean test = false;
                Double loc = 0;
                Double curFx = Math.Round(Result[i].Forces.Mz.Value, 10);
                if (i != 0)
                {
                    Double preFx = Math.Round(Result[i - 1].Forces.Mz.Value, 10);
                    Double totalSI;
                    Double deltaSI;
                    Double scale;
                    // Interpolates back from the current point: a previous Mz of -30 at 0.4 and a
                    // current Mz of 10 at 0.5 give deltaSI 0.1, totalSI 40 and scale 0.25, so the
                    // crossing is at 0.5 - 0.025 = 0.475, times inc.
                    deltaSI = Result[i].Location - Result[i - 1].Location;
                    totalSI = Math.Abs(curFx) + Math.Abs(preFx);
                    scale = Math.Abs(curFx)/ totalSI;
                    deltaSI *= scale;
                    loc = inc * (Result[i].Location - deltaSI);
                    // A pair counts when the signs differ or exactly one value is zero. When both
                    // are zero, totalSI is 0 and loc is NaN, but nothing is added. A zero current
                    // value gives scale 0, placing the crossing at the current point, and a zero
                    // previous value gives scale 1, placing it at the previous point.
                    if (curFx * preFx <= 0)
                    {
                        if (curFx != 0)
                            test = true;
                        else if (preFx != 0)
                            test = true;
                    }
                }
                if(test)
                    contraflexureLocations.Add(loc);
            }
            // Both outputs are replaced on every call, and an empty list switches the display flag
            // off.
            ShowZeroMomentLocations = contraflexureLocations.Count > 0;
            ZeroMomentLocations = contraflexureLocations;
        }

        /// <summary>
        /// Applies the same interpolation and sign test as SetContraflexurePoints to shear Fy,
        /// collecting positions where shear crosses zero, in the small length unit.
        /// </summary>
        private void SetZeroShearPoints()
        {
            Double inc = Project.Member.Height.Convert(Length.FT, Project.Settings.LengthSmall);
            List<Double> zeroShearLocations = new List<Double>();
            for (int i = 0; i < Result.Count; i++)
            {
                Boolean test = false;
                Double loc = 0;
                Double curFx = Math.Round(Result[i].Forces.Fy.Value, 10);
                if (i != 0)
                {
                    Double preFx = Math.Round(Result[i - 1].Forces.Fy.Value, 10);
                    Double totalSI;
                    Double deltaSI;
                    Double scale;
                    deltaSI = Result[i].Location - Result[i - 1].Location;
                    totalSI = Math.Abs(curFx) + Math.Abs(preFx);
                    // For example, Fy of 4 and then -12 across points 0.2 apart gives scale 0.75,
                    // placing the zero 0.15 back from the current point, which is 0.05 past the
                    // previous one.
                    scale = Math.Abs(curFx) / totalSI;
                    deltaSI *= scale;
                    loc = inc * (Result[i].Location - deltaSI);
                    if (curFx * preFx <= 0)
                    {
                        if (curFx != 0)
                            test = true;
                        else if (preFx != 0)
                            test = true;
                    }
                }
                if (test)
                    zeroShearLocations.Add(loc);
            }
            ShowZeroShearLocations = zeroShearLocations.Count > 0;
            ZeroShearLocations = zeroShearLocations;
        }

        #endregion //Methods
    }
}
