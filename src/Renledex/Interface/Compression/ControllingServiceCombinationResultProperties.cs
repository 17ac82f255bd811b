/*
 * Holds the extreme deflection and face-stress values, and where along the member they occur, for
 * a compression project's controlling service combination. Update reads the small length label
 * from the project settings. When both result sets have points, it scans MaxResult for the largest
 * value and MinResult for the smallest value of each quantity. GetMaximum and GetMinimum pick the
 * winning point, and GetValue reads the quantity from it by walking a dotted property path with
 * reflection. Project, MaxResult and MinResult must be set before Update is called.
 */
using DevExpress.Xpf.Core;
using System;
using System.Linq;
using System.Text;
using Renledex.Core.Entity;
using Renledex.Core.Members;
using System.Reflection;
using Renledex.Utilities.RangeValidation;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using Renledex.Core.Project;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Marked serializable; each stored value is a plain field backing a property below, written
    /// through the inherited SetField with its property name.
    /// </summary>
    [Serializable]
    public class ControllingServiceCombinationResultProperties : StaticEntity
    {

        /// <summary>
        /// Label of the project's small length unit, copied from settings each time Update runs.
        /// </summary>
        private string _LengthString;
        private string _LoadCase;
        private double _MaxDeflection;
        private double _MaxDeflectionLocation;
        /// <summary>
        /// Points scanned for the largest values, while MinResult holds the points scanned for the
        /// smallest; Update reads Count on both, so neither may be null when it runs.
        /// </summary>
        private AnalysisResult _MaxResult;
        private double _MaxStressInsideFace;
        private double _MaxStressLocationInsideFace;
        private double _MaxStressLocationOutsideFace;
        private double _MaxStressOutsideFace;
        private double _MinDeflection;
        private double _MinDeflectionLocation;
        private AnalysisResult _MinResult;
        private double _MinStressInsideFace;
        private double _MinStressLocationInsideFace;
        private double _MinStressLocationOutsideFace;
        private double _MinStressOutsideFace;

        private CompressionProject _Project;
        public string LengthString
        {
            get { return _LengthString; }
            set
            {
                SetField(ref _LengthString, value, "LengthString");
            }
        }
        public string LoadCase
        {
            get { return _LoadCase; }
            set { SetField(ref _LoadCase, value, "LoadCase"); }
        }
        public double MaxDeflection
        {
            get { return _MaxDeflection; }
            set { SetField(ref _MaxDeflection, value, "MaxDeflection"); }
        }
        public double MaxDeflectionLocation
        {
            get { return _MaxDeflectionLocation; }
            set
            {
                SetField(ref _MaxDeflectionLocation, value, "MaxDeflectionLocation");
            }
        }
        public AnalysisResult MaxResult
        {
            get { return _MaxResult; }
            set { SetField(ref _MaxResult, value, "MaxResult"); }
        }
        public double MaxStressInsideFace
        {
            get { return _MaxStressInsideFace; }
            set { SetField(ref _MaxStressInsideFace, value, "MaxStressInsideFace"); }
        }
        public double MaxStressLocationInsideFace
        {
            get { return _MaxStressLocationInsideFace; }
            set
            {
                SetField(ref _MaxStressLocationInsideFace, value, "MaxStressLocationInsideFace");
            }
        }
        public double MaxStressLocationOutsideFace
        {
            get { return _MaxStressLocationOutsideFace; }
            set
            {
                SetField(ref _MaxStressLocationOutsideFace, value, "MaxStressLocationOutsideFace");
            }
        }
        public double MaxStressOutsideFace
        {
            get { return _MaxStressOutsideFace; }
            set { SetField(ref _MaxStressOutsideFace, value, "MaxStressOutsideFace"); }
        }
        public double MinDeflection
        {
            get { return _MinDeflection; }
            set { SetField(ref _MinDeflection, value, "MinDeflection"); }
        }
        public double MinDeflectionLocation
        {
            get { return _MinDeflectionLocation; }
            set
            {
                SetField(ref _MinDeflectionLocation, value, "MinDeflectionLocation");
            }
        }
        public AnalysisResult MinResult
        {
            get { return _MinResult; }
            set { SetField(ref _MinResult, value, "MinResult"); }
        }
        public double MinStressInsideFace
        {
            get { return _MinStressInsideFace; }
            set { SetField(ref _MinStressInsideFace, value, "MinStressInsideFace"); }
        }
        public double MinStressLocationInsideFace
        {
            get { return _MinStressLocationInsideFace; }
            set
            {
                SetField(ref _MinStressLocationInsideFace, value, "MinStressLocationInsideFace");
            }
        }
        public double MinStressLocationOutsideFace
        {
            get { return _MinStressLocationOutsideFace; }
            set
            {
                SetField(ref _MinStressLocationOutsideFace, value, "MinStressLocationOutsideFace");
            }
        }
        public double MinStressOutsideFace
        {
            get { return _MinStressOutsideFace; }

            set
            {
                SetField(ref _MinStressOutsideFace, value, "MinStressOutsideFace");
            }
        }

        public CompressionProject Project
        {
            get { return _Project; }
            set
            {
                SetField(ref _Project, value, "Project");
            }
        }

        /// <summary>
        /// Fills every derived property from the two result sets. Project, its Settings and its
        /// Member are dereferenced without checks. If either result set is empty, only LengthString
        /// changes and the earlier extreme values stay as they were.
        /// </summary>
        public void Update()
        {
            var v = Project;
            var s = v.Settings.LengthSmall_Str;
            LengthString = s;

            // Aggregate with no seed throws on an empty sequence, so this guard is what keeps
            // GetMaximum and GetMinimum from failing.
            if (MaxResult.Count > 0 && MinResult.Count > 0)
            {

                double max, location;

                // Deflection is stored as read, with no unit conversion, while its location is
                // scaled like the stress locations.
                GetMaximum(MaxResult, "Forces.Dy.Value", out max, out location);

                MaxDeflection = max;
                // The point's Location is multiplied by the member height converted from feet to
                // the small length unit; a Location of 0.5 on a 10 ft member gives 0.5 × 120 = 60
                // when the small unit is inches.
                MaxDeflectionLocation = location * v.Member.Height.Convert(Length.FT, v.Settings.LengthSmall);

                GetMaximum(MaxResult, "TopStress.Value", out max, out location);

                // The stress is converted from psi to the project's small pressure unit.
                var maxstressOutsideFace = max.Convert(Pressure.PSI, v.Settings.PressureSmall);
                var maxstresslocationoutsideface =
                    location*v.Member.Height.Convert(Length.FT, v.Settings.LengthSmall);

                MaxStressOutsideFace = maxstressOutsideFace;
                MaxStressLocationOutsideFace = maxstresslocationoutsideface;

                // The outside face uses TopStress and the inside face uses BotStress, and the
                // minimum section below keeps the same pairing.
                GetMaximum(MaxResult, "BotStress.Value", out max, out location);

                var maxstressInsideFace = max.Convert(Pressure.PSI, v.Settings.PressureSmall);
                var maxstresslocationInsideFace =
                    location *
                    v.Member.Height.Convert(Length.FT, v.Settings.LengthSmall);

                MaxStressInsideFace = maxstressInsideFace;
                MaxStressLocationInsideFace = maxstresslocationInsideFace;

                double min, minLocation;

                // Minimums come from MinResult, not MaxResult, so the two extremes may come from
                // different point sets.
                GetMinimum(MinResult, "Forces.Dy.Value", out min, out minLocation);

                MinDeflection = min;
                MinDeflectionLocation = minLocation*v.Member.Height.Convert(Length.FT, v.Settings.LengthSmall);

                GetMinimum(MinResult, "TopStress.Value", out min, out minLocation);

                var minstressOutsideFace = min.Convert(Pressure.PSI,v.Settings.PressureSmall);
                var minstresslocationoutsideface = minLocation*
                        v.Member.Height.Convert(Length.FT, v.Settings.LengthSmall);

                MinStressOutsideFace = minstressOutsideFace;
                MinStressLocationOutsideFace = minstresslocationoutsideface;

                GetMinimum(MinResult, "BotStress.Value", out min, out minLocation);

                var minstressInsideFace = min.Convert(Pressure.PSI,v.Settings.PressureSmall);
                var minstresslocationinsideface = minLocation*
                        v.Member.Height.Convert(Length.FT, v.Settings.LengthSmall);

                MinStressInsideFace = minstressInsideFace;
                MinStressLocationInsideFace = minstresslocationinsideface;
            }
        }

        /// <summary>
        /// Finds the point with the largest value at prop and returns that value and the point's
        /// Location. Aggregate starts from the first point, and a later point replaces the current
        /// one only when strictly greater, so on ties the earliest wins; values 3, 5, 5 choose the
        /// second point. A null current point is replaced by the next one.
        /// </summary>
        private void GetMaximum(AnalysisResult result, string prop, out double max, out double location)
        {
            var parameter = result.Aggregate((curMin, x) =>
                curMin == null || (GetValue(x, prop) > GetValue(curMin, prop)) ? x : curMin);
            location = parameter.Location;
            max = GetValue(parameter, prop);
        }

        /// <summary>
        /// Mirror of GetMaximum using strict less-than, so the earliest of equal smallest values is
        /// kept; values 4, 2, 2 choose the second point.
        /// </summary>
        private void GetMinimum(AnalysisResult result, string prop, out double min, out double location)
        {
            var point = result.Aggregate((curMin, x) =>
                curMin == null || (GetValue(x, prop) < GetValue(curMin, prop)) ? x : curMin);
            location = point.Location;
            min = GetValue(point, prop);
        }

        /// <summary>
        /// Resolves a dotted path such as Forces.Dy.Value by reading Forces from the item, Dy from
        /// that, then Value, each through reflection on the runtime type of the current object.
        /// </summary>
        private double GetValue(DesignParameters item, string prop)
        {

            var tokens = prop.Split('.');
            var value = (object)item;
            for (var i = 0; i < tokens.Length; i++)
            {
                var propertyName = tokens[i];
                // GetProperty returns null for a name the type lacks, and a middle step may yield
                // a null value; either makes the next lookup throw NullReferenceException.
                value = value.GetType().GetProperty(propertyName).GetValue(value, null);
            }
            // The final value is unboxed, so the last property must be exactly double; a float or
            // int there throws InvalidCastException.
            return (double)value;
        }
    }
}
