/*
 * Summarises one service combination's analysis as extreme stresses on the inside and outside
 * faces and extreme deflections, each with the location where it occurs. Update reads the Project
 * and Result properties, so both must be set before it is called. It asks GetMinimum and
 * GetMaximum for the extreme entry of Result along a dotted property path. GetValue resolves that
 * path on each entry by reflection. Stresses are converted from PSI into the project's small
 * pressure unit, and each location is scaled by the member height in the small length unit. Every
 * result is then stored through SetField.
 */
using System;
using System.Linq;
using System.Text;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Utilities;
using Renledex.Utilities.Enums;

namespace Renledex.Interface.Compression
{
    [Serializable]
    public class ServiceCombinationResultProperties : Core.Entity.StaticEntity
    {
        /// <summary>
        /// Unit label for the location values, copied from the project settings at the start of
        /// Update.
        /// </summary>
        private string _LengthString;

        /// <summary>
        /// Update never assigns this, so it keeps whatever the caller sets.
        /// </summary>
        private string _LoadCase;

        /// <summary>
        /// Stored exactly as read from the results, with no unit conversion, unlike the stress
        /// fields.
        /// </summary>
        private double _MaxDeflection;

        private double _MaxDeflectionLocation;

        private double _MaxStressInsideFace;

        private double _MaxStressLocationInsideFace;

        private double _MaxStressLocationOutsideFace;

        private double _MaxStressOutsideFace;

        private double _MinDeflection;

        private double _MinDeflectionLocation;

        private double _MinStressInsideFace;

        private double _MinStressLocationInsideFace;

        private double _MinStressLocationOutsideFace;

        private double _MinStressOutsideFace;

        private CompressionProject _Project;

        private AnalysisResult _Result;

        /// <summary>
        /// Leaves Project and Result null, and Update dereferences both, so they must be assigned
        /// before it is called.
        /// </summary>
        public ServiceCombinationResultProperties()
        {
        }

        public string LengthString
        {
            get
            {
                return _LengthString;
            }
            set
            {
                SetField(ref _LengthString, value, "LengthString");
            }
        }

        public string LoadCase
        {
            get
            {
                return _LoadCase;
            }
            set
            {
                SetField(ref _LoadCase, value, "LoadCase");
            }
        }

        public double MaxDeflection
        {
            get
            {
                return _MaxDeflection;
            }
            set
            {
                SetField(ref _MaxDeflection, value, "MaxDeflection");
            }

        }

        public double MaxDeflectionLocation
        {
            get
            {
                return _MaxDeflectionLocation;
            }
            set
            {
                SetField(ref _MaxDeflectionLocation, value, "MaxDeflectionLocation");
            }
        }

        public double MaxStressInsideFace
        {
            get
            {
                return _MaxStressInsideFace;
            }
            set
            {
                SetField(ref _MaxStressInsideFace, value, "MaxStressInsideFace");
            }
        }

        public double MaxStressLocationInsideFace
        {
            get
            {
                return _MaxStressLocationInsideFace;
            }
            set
            {
                SetField(ref _MaxStressLocationInsideFace, value, "MaxStressLocationInsideFace");
            }
        }

        public double MaxStressLocationOutsideFace
        {
            get
            {
                return _MaxStressLocationOutsideFace;
            }
            set
            {
                SetField(ref _MaxStressLocationOutsideFace, value, "MaxStressLocationOutsideFace");
            }
        }

        public double MaxStressOutsideFace
        {
            get
            {
                return _MaxStressOutsideFace;
            }
            set
            {
                SetField(ref _MaxStressOutsideFace, value, "MaxStressOutsideFace");
            }
        }

        public double MinDeflection
        {
            get
            {
                return _MinDeflection;
            }
            set
            {
                SetField(ref _MinDeflection, value, "MinDeflection");
            }

        }

        public double MinDeflectionLocation
        {
            get
            {
                return _MinDeflectionLocation;
            }
            set
            {
                SetField(ref _MinDeflectionLocation, value, "MinDeflectionLocation");
            }
        }

        public double MinStressInsideFace
        {
            get
            {
                return _MinStressInsideFace;
            }
            set
            {
                SetField(ref _MinStressInsideFace, value, "MinStressInsideFace");
            }
        }

        public double MinStressLocationInsideFace
        {
            get
            {
                return _MinStressLocationInsideFace;
            }
            set
            {
                SetField(ref _MinStressLocationInsideFace, value, "MinStressLocationInsideFace");
            }
        }

        public double MinStressLocationOutsideFace
        {
            get
            {
                return _MinStressLocationOutsideFace;
            }
            set
            {
                SetField(ref _MinStressLocationOutsideFace, value, "MinStressLocationOutsideFace");
            }
        }

        public double MinStressOutsideFace
        {
            get
            {
                return _MinStressOutsideFace;
            }
            set
            {
                SetField(ref _MinStressOutsideFace, value, "MinStressOutsideFace");
            }
        }


        /// <summary>
        /// Gives Update the unit settings and the member height that scales every location.
        /// </summary>
        public CompressionProject Project
        {
            get
            {
                return _Project;
            }
            set
            {
                SetField(ref _Project, value, "Project");
            }
        }

        /// <summary>
        /// The sequence of DesignParameters entries that GetMinimum and GetMaximum scan with
        /// Aggregate.
        /// </summary>
        public AnalysisResult Result
        {
            get
            {
                return _Result;
            }
            set
            {
                SetField(ref _Result, value, "Result");
            }
        }

        public void Update()
        {
            var project = Project;
            AnalysisResult result = Result;
            // Set first so the label always matches the unit the locations below are converted
            // into.
            LengthString = project.Settings.LengthSmall_Str;
            double value;
            double location;

            // Bottom stress is reported as the inside face; the top stress block further down is
            // reported as the outside face.
            GetMinimum(result, "BotStress.Value", out value, out location);
            // For example, a value of 1.5 PSI becomes 1.5 in the small pressure unit if that unit
            // is PSI, or the converted amount otherwise.
            double minStressInsideFace = DoubleExtensionMethods.Convert(value, Pressure.PSI, project.Settings.PressureSmall);
            // The entry's Location is multiplied by the member height converted from feet. With
            // Location 0.25 and a 10 ft height, a small unit of inches gives 0.25 × 120 = 30.
            double minStressLocationInsideFace = location * DoubleExtensionMethods.Convert(project.Member.Height, Length.FT, project.Settings.LengthSmall);
            GetMaximum(result, "BotStress.Value", out value, out location);
            double maxStressInsideFace = DoubleExtensionMethods.Convert(value, Pressure.PSI, project.Settings.PressureSmall);
            double maxStressLocationInsideFace = location * DoubleExtensionMethods.Convert(project.Member.Height, Length.FT, project.Settings.LengthSmall);

            GetMinimum(result, "TopStress.Value", out value, out location);
            double minStressOutsideFace = DoubleExtensionMethods.Convert(value, Pressure.PSI, project.Settings.PressureSmall);
            double minStressLocationOutsideFace = location * DoubleExtensionMethods.Convert(project.Member.Height, Length.FT, project.Settings.LengthSmall);
            GetMaximum(result, "TopStress.Value", out value, out location);
            double maxStressOutsideFace = DoubleExtensionMethods.Convert(value, Pressure.PSI, project.Settings.PressureSmall);
            double maxStressLocationOutsideFace = location * DoubleExtensionMethods.Convert(project.Member.Height, Length.FT, project.Settings.LengthSmall);

            // All eight stress values are computed before any is stored, so the fields are only
            // written once every lookup has succeeded.
            this.MaxStressOutsideFace = maxStressOutsideFace;
            this.MaxStressLocationOutsideFace = maxStressLocationOutsideFace;
            this.MinStressOutsideFace = minStressOutsideFace;
            this.MinStressLocationOutsideFace = minStressLocationOutsideFace;

            this.MaxStressInsideFace = maxStressInsideFace;
            this.MaxStressLocationInsideFace = maxStressLocationInsideFace;
            this.MinStressInsideFace = minStressInsideFace;
            this.MinStressLocationInsideFace = minStressLocationInsideFace;

            // Deflection uses the Dy force path and keeps its raw value, while its location is
            // scaled the same way as the stress locations.
            GetMaximum(result, "Forces.Dy.Value", out value, out location);
            MaxDeflection = value;
            MaxDeflectionLocation = location * DoubleExtensionMethods.Convert(project.Member.Height, Length.FT, project.Settings.LengthSmall);
            GetMinimum(result, "Forces.Dy.Value", out value, out location);
            MinDeflection = value;
            this.MinDeflectionLocation = location * DoubleExtensionMethods.Convert(project.Member.Height, Length.FT, project.Settings.LengthSmall);
        }

        private void GetMaximum(AnalysisResult result, string prop, out double max, out double location)
        {
            // Aggregate without a seed starts with the first entry as curMax, so an empty Result
            // throws InvalidOperationException. The strict comparison keeps the earlier entry on
            // ties: for values 3, 7, 7 the first 7 wins. Each comparison resolves the path twice
            // through reflection.
            DesignParameters item = result.Aggregate((curMax, x) => (curMax == null || (GetValue(x, prop) > GetValue(curMax, prop))) ? x : curMax);
            max = GetValue(item, prop);
            location = item.Location;
        }

        private void GetMinimum(AnalysisResult result, string prop, out double min, out double location)
        {
            // Mirrors GetMaximum with a strict less-than. The first entry holding the smallest
            // value is kept, and an empty sequence throws the same way.
            DesignParameters item = result.Aggregate((curMin, x) => (curMin == null || (GetValue(x, prop) < GetValue(curMin, prop))) ? x : curMin);
            min = GetValue(item, prop);
            location = item.Location;
        }

        /// <summary>
        /// Reads a dotted path such as "Forces.Dy.Value" by following item.Forces, then .Dy, then
        /// .Value. A segment that names no public property, or a null along the way, ends in a
        /// NullReferenceException.
        /// </summary>
        private double GetValue(DesignParameters item, string prop)
        {
            //Split the property to recurse the chain of the property.
            string[] propertyChain = prop.Split('.');
            // Starts from the entry itself, so the first path segment must be a property of
            // DesignParameters.
            object value = item;
            //Loop throug the properties and get the value.
            for (int i = 0; i < propertyChain.Length; i++)
            {
                //Get the next property and it's value.
                string propName = propertyChain[i];
                // Each step replaces value with the named property of the previous object, so the
                // path is read from left to right.
                value = value.GetType().GetProperty(propName).GetValue(value, null);
                //If it's last property in the chain then break;
                if (i == propertyChain.Length - 1)
                {
                    break;
                }
            }
            //We've traveresed the entire chain so cast the value to double and return.
            return (double) value;
        }
    }
}
