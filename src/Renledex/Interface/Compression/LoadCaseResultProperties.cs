/*
 * Turns one load case's analysis results into display values. Update reads Project and Result,
 * finds the extreme moment, shear and axial values and where they occur, and converts them to the
 * project's units. It also finds the points where moment and shear cross zero, using straight-line
 * interpolation between neighboring result points. Every public property is written through
 * SetField, so the UI reads the values from these properties after Update has run.
 */
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Holds the summary for one load case; Project and Result must both be set before Update is
    /// called, since it dereferences both without checks.
    /// </summary>
    [Serializable]
    public class LoadCaseResultProperties : Renledex.Core.Entity.StaticEntity
    {
        /// <summary>
        /// Backing fields for the properties below; each one is written only through SetField with
        /// its property's name.
        /// </summary>
        private AnalysisResult _Result;
        private CompressionProject _Project;
        private String _LoadCase;
        private bool _ShowZeroShearLocations;
        private List<double> _ZeroShearLocations;
        private bool _ShowZeroMomentLocations;
        private List<double> _ZeroMomentLocations;
        private bool _ShowAxial;
        private bool _ShowShear;
        private bool _ShowFlexure;
        private double _MaxAxial;
        private double _MaxAxialLocation;
        private double _MinAxial;
        private double _MinAxialLocation;
        private double _MaxShear;
        private double _MaxShearLocation;
        private double _MinShear;
        private double _MinShearLocation;
        private double _MaxMoment;
        private double _MaxMomentLocation;
        private double _MinMoment;
        private double _MinMomentLocation;
        private String _ForceString;
        private String _LengthString;
        private String _MomentString;

        public AnalysisResult Result
        {
            get { return _Result; }
            set { SetField(ref _Result, value, "Result"); }
        }
        public CompressionProject Project
        {
            get { return _Project; }
            set { SetField(ref _Project, value, "Project"); }
        }
        public String LoadCase
        {
            get { return _LoadCase; }
            set { SetField(ref _LoadCase, value, "LoadCase"); }
        }

        /// <summary>
        /// Fills every display property in a fixed order: moment, then contraflexure points, then
        /// shear, then zero-shear points, then axial. Moments are converted from LBIN and forces
        /// from LB into the project's large units.
        /// </summary>
        public void Update()
        {
            CompressionProject project = this.Project;
            AnalysisResult result = this.Result;
            double extreme;
            double loc;
            // A result location is multiplied by the member height, converted from feet to the
            // small length unit. For example, if that unit is inches, a 10 ft member gives 120, so
            // a location of 0.5 becomes 60.
            double lengthMultiplier = project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);

            // The unit labels are set first so they match the units used for the values below.
            this.ForceString = project.Settings.ForceLarge_Str;
            this.LengthString = project.Settings.LengthSmall_Str;
            this.MomentString = project.Settings.MomentLarge_Str;

            // The same extreme variable takes the maximum and then the minimum of each search.
            GetMaximum(result, "Forces.Mz.Value", out extreme, out loc);
            this.MaxMoment = extreme.Convert(Moment.LBIN, project.Settings.MomentLarge);
            this.MaxMomentLocation = loc * lengthMultiplier;

            GetMinimum(result, "Forces.Mz.Value", out extreme, out loc);
            this.MinMoment = extreme.Convert(Moment.LBIN, project.Settings.MomentLarge);
            // Recomputes the same factor as lengthMultiplier, so the result is the same.
            this.MinMomentLocation = loc * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);

            this.ShowFlexure = true;
            // Flexure is hidden only when both extremes are within 1e-6 of zero together. For
            // example, max 0 and min -0.0000005 hides it, and max 0.001 shows it.
            if (Math.Abs(this.MinMoment) + Math.Abs(this.MaxMoment) < 0.000001)
                this.ShowFlexure = false;

            // Runs after the moment extremes but does not use them; it rescans Result on its own.
            this.SetContraflexurePoints();

            GetMaximum(result, "Forces.Fy.Value", out extreme, out loc);
            this.MaxShear = extreme.Convert(Force.LB, project.Settings.ForceLarge);
            this.MaxShearLocation = loc * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);

            GetMinimum(result, "Forces.Fy.Value", out extreme, out loc);
            this.MinShear = extreme.Convert(Force.LB, project.Settings.ForceLarge);
            this.MinShearLocation = loc * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);

            this.ShowShear = true;
            // Uses the same near-zero rule as flexure, applied to the converted shear extremes.
            if (Math.Abs(this.MinShear) + Math.Abs(this.MaxShear) < 0.000001) this.ShowShear = false;

            SetZeroShearPoints();

            GetMaximum(result, "Forces.Fx.Value", out extreme, out loc);
            this.MaxAxial = extreme.Convert(Force.LB, project.Settings.ForceLarge);
            this.MaxAxialLocation = loc * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);

            GetMinimum(result, "Forces.Fx.Value", out extreme, out loc);
            this.MinAxial = extreme.Convert(Force.LB, project.Settings.ForceLarge);
            this.MinAxialLocation = loc * project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);

            this.ShowAxial = true;
            if (Math.Abs(this.MinAxial) + Math.Abs(this.MaxAxial) < 0.000001) this.ShowAxial = false;
        }

        /// <summary>
        /// Walks each pair of neighboring result points and records a location wherever shear
        /// changes sign or touches zero. The list is replaced rather than changed in place, so the
        /// property setter runs.
        /// </summary>
        private void SetZeroShearPoints()
        {
            double zeroShearLocation = 0;
            bool isZeroShearLocation = false;

            List<double> zeroShearPoints = new List<double>();
            double lengthMultiplier = Project.Member.Height.Convert(Length.FT, Project.Settings.LengthSmall);

            for (int i = 0; i < Result.Count; i++)
            {
                // Rounding to 10 decimals turns tiny values such as 1e-12 into exactly zero, so
                // they count as zero in the sign test.
                var f1 = Math.Round(Result[i].Forces.Fy.Value, 10);

                zeroShearLocation = 0;
                isZeroShearLocation = false;

                if (i != 0)
                {
                    var f2 = Math.Round(Result[i - 1].Forces.Fy.Value, 10);
                    var l1 = Result[i].Location;
                    var l2 = Result[i - 1].Location;

                    double dx, ratio, indicator;

                    dx = l1 - l2;
                    // If both values are zero, indicator is 0 and ratio is NaN. That location is
                    // never added, because the test below rejects a pair where both values are
                    // zero.
                    indicator = Math.Abs(f1) + Math.Abs(f2);
                    ratio = Math.Abs(f1) / indicator;
                    dx *= ratio;

                    // Linear interpolation back from l1 by |f1|/(|f1|+|f2|) of the gap. For
                    // example, f2 = -4 at 0.2 and f1 = 6 at 0.3 gives dx = 0.1 * 0.6 = 0.06, so
                    // the zero falls at 0.24 before scaling.
                    zeroShearLocation = lengthMultiplier * (l1 - dx);

                    // A sign change between the two points, unless both are zero
                    if (f1 * f2 <= 0 && (f1 != 0 || f2 != 0))
                        isZeroShearLocation = true;
                }

                if (isZeroShearLocation)
                    zeroShearPoints.Add(zeroShearLocation);
            }

            // The flag is true only when at least one crossing was found, so an empty list always
            // comes with a false flag.
            this.ShowZeroShearLocations = zeroShearPoints.Count > 0;
            this.ZeroShearLocations = zeroShearPoints;
        }

        /// <summary>
        /// Same interpolation as SetZeroShearPoints, applied to the moment values. A crossing is a
        /// point where moment changes sign between neighboring results.
        /// </summary>
        private void SetContraflexurePoints()
        {
            double zeroMomentLocation = 0;
            bool iszeroMomentLocation = false;

            List<double> zeroMomentPoints = new List<double>();
            double lengthMultiplier = Project.Member.Height.Convert(Length.FT, Project.Settings.LengthSmall);

            for (int i = 0; i < Result.Count; i++)
            {
                var f1 = Math.Round(Result[i].Forces.Mz.Value, 10);

                zeroMomentLocation = 0;
                iszeroMomentLocation = false;

                if (i != 0)
                {
                    var f2 = Math.Round(Result[i - 1].Forces.Mz.Value, 10);
                    var l1 = Result[i].Location;
                    var l2 = Result[i - 1].Location;

                    double dx, ratio, indicator;

                    dx = l1 - l2;
                    indicator = Math.Abs(f1) + Math.Abs(f2);
                    ratio = Math.Abs(f1) / indicator;
                    dx *= ratio;

                    // If f1 is exactly zero, ratio is 0 and the point lands on l1. If only f2 is
                    // zero, it lands on l2.
                    zeroMomentLocation = lengthMultiplier * (l1 - dx);

                    // A sign change between the two points, unless both are zero
                    if (f1 * f2 <= 0 && (f1 != 0 || f2 != 0))
                        iszeroMomentLocation = true;
                }

                if (iszeroMomentLocation)
                    zeroMomentPoints.Add(zeroMomentLocation);
            }

            this.ShowZeroMomentLocations = zeroMomentPoints.Count > 0;
            this.ZeroMomentLocations = zeroMomentPoints;
        }

        /// <summary>
        /// Aggregate has no seed, so it starts from the first element and throws
        /// InvalidOperationException when Result is empty. The strict less-than keeps the earliest
        /// point among equal minima, so the reported location is the first one found.
        /// </summary>
        private void GetMinimum(AnalysisResult result, string prop, out double min, out double location)
        {
            // GetValue is evaluated twice per comparison, so each element's property path is
            // resolved by reflection repeatedly.
            var point = result.Aggregate((curMin, x) => (curMin == null || GetValue(x, prop) < GetValue(curMin, prop)) ? x : curMin);
            min = GetValue(point, prop);
            location = point.Location;
            return;
        }

        /// <summary>
        /// Mirrors GetMinimum with a strict greater-than. The accumulator keeps the name curMin but
        /// holds the current maximum, and ties also keep the earliest point.
        /// </summary>
        private void GetMaximum(AnalysisResult result, string prop, out double max, out double location)
        {
            var point = result.Aggregate((curMin, x) => (curMin == null || GetValue(x, prop) > GetValue(curMin, prop)) ? x : curMin);
            max = GetValue(point, prop);
            location = point.Location;
            return;
        }

        /// <summary>
        /// Follows a dot-separated property path by reflection. For "Forces.Mz.Value", it reads
        /// item.Forces, then .Mz, then .Value.
        /// </summary>
        private double GetValue(DesignParameters item, string prop)
        {
            object result = item;
            var tokens = prop.Split('.');

            for (var i = 0; i < tokens.Length; i++)
            {
                String propertyName = tokens[i];
                // GetProperty returns null for a name that does not exist, so a misspelled path
                // throws NullReferenceException here.
                result = result.GetType().GetProperty(propertyName).GetValue(result, null);
            }

            // This is an unboxing cast, so the last property in the path must be exactly double;
            // an int or float property would throw InvalidCastException.
            return (double)result;
        }

        #region UI Properties
        /// <summary>
        /// Set by SetZeroShearPoints to tell whether ZeroShearLocations has any entries.
        /// </summary>
        public bool ShowZeroShearLocations
        {
            get { return _ShowZeroShearLocations; }
            set { SetField(ref _ShowZeroShearLocations, value, "ShowZeroShearLocations"); }
        }
        /// <summary>
        /// Locations already scaled into the small length unit, in the order the result points were
        /// scanned.
        /// </summary>
        public List<double> ZeroShearLocations
        {
            get { return _ZeroShearLocations; }
            set { SetField(ref _ZeroShearLocations, value, "ZeroShearLocations"); }
        }
        public bool ShowZeroMomentLocations
        {
            get { return _ShowZeroMomentLocations; }
            set { SetField(ref _ShowZeroMomentLocations, value, "ShowZeroMomentLocations"); }
        }
        /// <summary>
        /// Contraflexure locations, scaled and ordered the same way as ZeroShearLocations.
        /// </summary>
        public List<double> ZeroMomentLocations
        {
            get { return _ZeroMomentLocations; }
            set { SetField(ref _ZeroMomentLocations, value, "ZeroMomentLocations"); }
        }
        public bool ShowAxial
        {
            get { return _ShowAxial; }
            set { SetField(ref _ShowAxial, value, "ShowAxial"); }
        }
        public bool ShowShear
        {
            get { return _ShowShear; }
            set { SetField(ref _ShowShear, value, "ShowShear"); }
        }
        public bool ShowFlexure
        {
            get { return _ShowFlexure; }
            set { SetField(ref _ShowFlexure, value, "ShowFlexure"); }
        }
        /// <summary>
        /// The axial extremes and the shear and moment extremes below hold converted values, and
        /// their *Location partners are in the small length unit.
        /// </summary>
        public double MaxAxial
        {
            get { return this._MaxAxial; }
            set { SetField(ref _MaxAxial, value, "MaxAxial"); }
        }
        public double MaxAxialLocation
        {
            get { return this._MaxAxialLocation; }
            set { SetField(ref _MaxAxialLocation, value, "MaxAxialLocation"); }
        }
        public double MinAxial
        {
            get { return this._MinAxial; }
            set { SetField(ref _MinAxial, value, "MinAxial"); }
        }
        public double MinAxialLocation
        {
            get { return this._MinAxialLocation; }
            set { SetField(ref _MinAxialLocation, value, "MinAxialLocation"); }
        }
        public double MaxShear
        {
            get { return this._MaxShear; }
            set { SetField(ref _MaxShear, value, "MaxShear"); }
        }
        public double MaxShearLocation
        {
            get { return this._MaxShearLocation; }
            set { SetField(ref _MaxShearLocation, value, "MaxShearLocation"); }
        }
        public double MinShear
        {
            get { return this._MinShear; }
            set { SetField(ref _MinShear, value, "MinShear"); }
        }
        public double MinShearLocation
        {
            get { return this._MinShearLocation; }
            set { SetField(ref _MinShearLocation, value, "MinShearLocation"); }
        }
        public double MaxMoment
        {
            get { return this._MaxMoment; }
            set { SetField(ref _MaxMoment, value, "MaxMoment"); }
        }
        public double MaxMomentLocation
        {
            get { return this._MaxMomentLocation; }
            set { SetField(ref _MaxMomentLocation, value, "MaxMomentLocation"); }
        }
        public double MinMoment
        {
            get { return this._MinMoment; }
            set { SetField(ref _MinMoment, value, "MinMoment"); }
        }
        public double MinMomentLocation
        {
            get { return this._MinMomentLocation; }
            set { SetField(ref _MinMomentLocation, value, "MinMomentLocation"); }
        }
        /// <summary>
        /// These labels name the units of the values above and are refreshed on each Update.
        /// </summary>
        public String ForceString
        {
            get { return this._ForceString; }
            set { SetField(ref _ForceString, value, "ForceString"); }
        }
        public String LengthString
        {
            get { return this._LengthString; }
            set { SetField(ref _LengthString, value, "LengthString"); }
        }
        public String MomentString
        {
            get { return this._MomentString; }
            set { SetField(ref _MomentString, value, "MomentString"); }
        }
        #endregion  
    }
}
