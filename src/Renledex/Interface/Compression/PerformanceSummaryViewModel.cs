/*
 * Builds a read-only summary of a compression member's analysis for display, bound through
 * property-change notifications. SetProject is the single entry point: it fills in-place results,
 * then stripping, erection and handling results, then panel properties and a text list of applied
 * loads, and returns whether every check passed. Each step reads the same project and writes
 * properties on this object, so later steps can depend on earlier ones. Stress values are signed,
 * with positive treated as compression and negative as tension, and each controlling case keeps
 * the result with the highest utilization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renledex.Core;
using Renledex.Utilities;
using System.Runtime.CompilerServices;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Holds one project's summary values; every public value is set by SetProject or its helpers
    /// rather than computed on read, except DeflectionPass.
    /// </summary>
    public class PerformanceSummaryViewModel : CompressionProjectItem
    {

        /// <summary>
        /// Backing fields for the properties below; most are written through SetField so that an
        /// unchanged value raises no notification, but SetPanelProperties writes a few directly and
        /// notifies once at the end.
        /// </summary>
        double _AllowableDeflection;
        double _CompressionSH;
        double _DeflectionMax;
        double _DeflectionMin;
        LifterValues _ErectionEdgeLifters;
        LifterValues _ErectionFaceLifters;
        double _Fc;
        double _Fci;
        PerformanceSummaryControllingCase _FlexureErection;
        PerformanceSummaryControllingCase _FlexureHandling;
        PerformanceSummaryControllingCase _FlexureInPlace;
        string _FlexureLC;
        string _FlexureLocation;
        PerformanceSummaryControllingCase _FlexureStripping;
        Core.Project.Information _Information;
        List<string> _LoadCombinations;
        List<string> _Loads;
        double _LossesFinal;
        double _LossesInitial;
        double _MinimumPrestress;
        double _PercentComposite;
        bool _PrestressVisible;
        bool _PrintInBW;
        bool _SandwichPanel;
        bool _ScaleStressToFit;
        PerformanceSummaryControllingCase _ShearErection;
        PerformanceSummaryControllingCase _ShearHandling;
        PerformanceSummaryControllingCase _ShearInPlace;
        string _ShearLC;
       
        PerformanceSummaryControllingCase _ShearStripping;
        bool _ShowCapacityCurves;
        bool _ShowEdgeInserts;
        PerformanceSummaryStresses _StressErection;
        PerformanceSummaryStresses _StressHandling;
        PerformanceSummaryStresses _StressInPlace;
        PerformanceSummaryStresses _StressStripping;
        LifterValues _StrippingLifters;
        double _TemepratureDifferential;

        public double AllowableDeflection
        {
            get { return _AllowableDeflection; }
            set { SetField(ref _AllowableDeflection, value, "AllowableDeflection"); }
        }

        public double CompressionSH
        {
            get { return _CompressionSH; }
            set { SetField(ref _CompressionSH, value, "CompressionSH"); }
        }

        public double DeflectionMax
        {
            get { return _DeflectionMax; }
            set { SetField(ref _DeflectionMax, value, "DeflectionMax"); }
        }

        public double DeflectionMin
        {
            get { return _DeflectionMin; }
            set { SetField(ref _DeflectionMin, value, "DeflectionMin"); }
        }

        /// <summary>
        /// Passes only if both extreme deflections fit within the allowable magnitude, compared by
        /// absolute value; for example max 0.5, min -0.8 and allowable 0.6 fail on the minimum. If
        /// no service results were scanned, the extremes stay at the infinities set in
        /// SetPanelProperties and this returns false.
        /// </summary>
        [DependsOn("DeflectionMax", "AllowableDeflection", "DeflectionMin")]
        public bool DeflectionPass
        {
            get
            {
                if (DeflectionMax.Abs() > AllowableDeflection.Abs())
                    return false;

                if (DeflectionMin.Abs() > AllowableDeflection.Abs())
                    return false;

                return true;
            }
        }

        public LifterValues ErectionEdgeLifters
        {
            get { return _ErectionEdgeLifters; }
            set { SetField(ref _ErectionEdgeLifters, value, "ErectionEdgeLifters"); }
        }

        public LifterValues ErectionFaceLifters
        {
            get { return _ErectionFaceLifters; }
            set { SetField(ref _ErectionFaceLifters, value, "ErectionFaceLifters"); }
        }

        public double Fc
        {
            get { return _Fc; }
            set { SetField(ref _Fc, value, "Fc"); }
        }

        public double Fci
        {
            get { return _Fci; }
            set { SetField(ref _Fci, value, "Fci"); }
        }

        public PerformanceSummaryControllingCase FlexureErection
        {
            get { return _FlexureErection; }
            set { SetField(ref _FlexureErection, value, "FlexureErection"); }
        }

        public PerformanceSummaryControllingCase FlexureHandling
        {
            get { return _FlexureHandling; }
            set { SetField(ref _FlexureHandling, value, "FlexureHandling"); }
        }

        public PerformanceSummaryControllingCase FlexureInPlace
        {
            get { return _FlexureInPlace; }
            set { SetField(ref _FlexureInPlace, value, "FlexureInPlace"); }
        }

        public string FlexureLC
        {
            get { return _FlexureLC; }
            set { SetField(ref _FlexureLC, value, "FlexureLC"); }
        }

        public string FlexureLocation
        {
            get { return _FlexureLocation; }
            set { SetField(ref _FlexureLocation, value, "FlexureLocation"); }
        }

        public PerformanceSummaryControllingCase FlexureStripping
        {
            get { return _FlexureStripping; }
            set { SetField(ref _FlexureStripping, value, "FlexureStripping"); }
        }

        public Core.Project.Information Information
        {
            get { return _Information; }
            set { SetField(ref _Information, value, "Information"); }
        }

        public List<string> Loads
        {
            get { return _Loads; }
            set { SetField(ref _Loads, value, "Loads"); }
        }

        public double LossesFinal
        {
            get { return _LossesFinal; }
            set { SetField(ref _LossesFinal, value, "LossesFinal"); }
        }

        public double LossesInitial
        {
            get { return _LossesInitial; }
            set { SetField(ref _LossesInitial, value, "LossesInitial"); }
        }

        public double MinimumPrestress
        {
            get { return _MinimumPrestress; }
            set { SetField(ref _MinimumPrestress, value, "MinimumPrestress"); }
        }

        public double PercentComposite
        {
            get { return _PercentComposite; }
            set { SetField(ref _PercentComposite, value, "PercentComposite"); }
        }

        public bool PrestressVisible
        {
            get { return _PrestressVisible; }
            set { SetField(ref _PrestressVisible, value, "PrestressVisible"); }
        }

        public bool PrintInBW
        {
            get { return _PrintInBW; }
            set { SetField(ref _PrintInBW, value, "PrintInBW"); }
        }

        public bool SandwichPanel
        {
            get { return _SandwichPanel; }
            set { SetField(ref _SandwichPanel, value, "SandwichPanel"); }
        }

        public bool ScaleStressToFit
        {
            get { return _ScaleStressToFit; }
            set { SetField(ref _ScaleStressToFit, value, "ScaleStressToFit"); }
        }

        public PerformanceSummaryControllingCase ShearErection
        {
            get { return _ShearErection; }
            set { SetField(ref _ShearErection, value, "ShearErection"); }
        }

        public PerformanceSummaryControllingCase ShearHandling
        {
            get { return _ShearHandling; }
            set { SetField(ref _ShearHandling, value, "ShearHandling"); }
        }

        public PerformanceSummaryControllingCase ShearInPlace
        {
            get { return _ShearInPlace; }
            set { SetField(ref _ShearInPlace, value, "ShearInPlace"); }
        }

        public string ShearLC
        {
            get { return _ShearLC; }
            set { SetField(ref _ShearLC, value, "ShearLC"); }
        }

        public PerformanceSummaryControllingCase ShearStripping
        {
            get { return _ShearStripping; }
            set { SetField(ref _ShearStripping, value, "ShearStripping"); }
        }

        public bool ShowCapacityCurves
        {
            get { return _ShowCapacityCurves; }
            set { SetField(ref _ShowCapacityCurves, value, "ShowCapacityCurves"); }
        }

        public bool ShowEdgeInserts
        {
            get { return _ShowEdgeInserts; }
            set { SetField(ref _ShowEdgeInserts, value, "ShowEdgeInserts"); }
        }

        public PerformanceSummaryStresses StressErection
        {
            get { return _StressErection; }
            set { SetField(ref _StressErection, value, "StressErection"); }
        }

        public PerformanceSummaryStresses StressHandling
        {
            get { return _StressHandling; }
            set { SetField(ref _StressHandling, value, "StressHandling"); }
        }

        public PerformanceSummaryStresses StressInPlace
        {
            get { return _StressInPlace; }
            set { SetField(ref _StressInPlace, value, "StressInPlace"); }
        }

        public PerformanceSummaryStresses StressStripping
        {
            get { return _StressStripping; }
            set { SetField(ref _StressStripping, value, "StressStripping"); }
        }

        public LifterValues StrippingLifters
        {
            get { return _StrippingLifters; }
            set { SetField(ref _StrippingLifters, value, "StrippingLifters"); }
        }

        /// <summary>
        /// Exterior minus interior temperature, set at the end of SetLoads.
        /// </summary>
        public double TemepratureDifferential
        {
            get { return _TemepratureDifferential; }
            set { SetField(ref _TemepratureDifferential, value, "TemepratureDifferential"); }
        }

        /// <summary>
        /// Formats with one to two decimals in the current culture, for example 3 gives "3.0" and
        /// 1.256 gives "1.26".
        /// </summary>
        public string GetMagnitude(double val)
        {
            return string.Empty + val.ToString("0.0#");
        }

        /// <summary>
        /// The overall result starts true and can only be cleared by the steps. Order matters:
        /// Project must be assigned before SetPanelProperties reads Project.Member, and SetSH must
        /// run before SetPanelProperties because it reads FlexureStripping without a null check.
        /// </summary>
        public bool SetProject(Core.Project.CompressionProject project)
        {
            bool pass = true;
            Project = project;

            Information = project.Information;
            SetInPlace(project, ref pass);
            SetSH(project, ref pass);

            SetPanelProperties(project);
            SetLoads(project);

            return pass;
        }

        /// <summary>
        /// Returns false and raises nothing when the value equals the stored one under the type's
        /// default comparer; for reference types such as lists this is usually reference equality,
        /// so mutating an existing list raises nothing. The setters pass explicit names, which
        /// override the caller-name default.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName]string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) { return false; }
            field = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Joins each load factor of at least 1e-06 as "factor letter" with " + ", so D = 1.2 and L
        /// = 1.6 give "1.2 D + 1.6 L". Zero or negative factors are left out, and a null
        /// combination gives an empty string.
        /// </summary>
        string GetLCString(Core.Force.LoadCombination item, Core.Project.CompressionProject project)
        {
            var retVal = string.Empty;

            if (item != null)
            {
                // The separator is chosen by checking whether anything has been written yet, so
                // the first term never gets a leading " + ".
                if (item.D >= 1e-06)
                {
                    retVal += string.Format("{0}{1} D", (retVal == string.Empty) ? "" : " + ", item.D.ToString("0.0#"));
                }

                if (item.L >= 1e-06)
                {
                    retVal += string.Format("{0}{1} L", (retVal == string.Empty) ? "" : " + ", item.L.ToString("0.0#"));
                }

                if (item.R >= 1e-06)
                {
                    retVal += string.Format("{0}{1} R", (retVal == string.Empty) ? "" : " + ", item.R.ToString("0.0#"));
                }

                if (item.E >= 1e-06)
                {
                    retVal += string.Format("{0}{1} E", (retVal == string.Empty) ? "" : " + ", item.E.ToString("0.0#"));
                }

                if (item.T >= 1e-06)
                {
                    retVal += string.Format("{0}{1} T", (retVal == string.Empty) ? "" : " + ", item.T.ToString("0.0#"));
                }

                if (item.W >= 1e-06)
                {
                    retVal += string.Format("{0}{1} W", (retVal == string.Empty) ? "" : " + ", item.W.ToString("0.0#"));
                }

                // Both the maximum and minimum H factors are written with the letter H, so a
                // combination with both shows two H terms.
                if (item.H_Max >= 1e-06)
                {
                    retVal += string.Format("{0}{1} H", (retVal == string.Empty) ? "" : " + ", item.H_Max.ToString("0.0#"));
                }

                if (item.H_Min >= 1e-06)
                {
                    retVal += string.Format("{0}{1} H", (retVal == string.Empty) ? "" : " + ", item.H_Min.ToString("0.0#"));
                }
            }

            return retVal;
        }

        /// <summary>
        /// Merges one result set into existing shear, flexure and stress cases, replacing a case
        /// only when a result's utilization is strictly higher. Compression takes positive stresses
        /// and tension negative ones; a null result set leaves all three untouched.
        /// </summary>
        void SetControllingResults(ref PerformanceSummaryControllingCase shear, ref PerformanceSummaryControllingCase flexure, ref PerformanceSummaryStresses stress, Core.Members.AnalysisResult result)
        {
            if (result == null)
                return;

            foreach (var compResult in result)
            {
                if (shear.Utilization < compResult.ShearUtilization)
                {
                    shear.Demand = compResult.Forces.Fy.Value / 1000;
                    shear.Capacity = compResult.ShearCapacityNominal.Value / 1000;
                    shear.Utilization = compResult.ShearUtilization;
                }

                if (flexure.Utilization < compResult.FlexureUtilization)
                {
                    flexure.Demand = (compResult.Forces.Mr.Value / 12000);
                    // Capacity is recovered by dividing the demand by the utilization, unlike
                    // SetFlexure, which reads the stored capacity.
                    flexure.Capacity = (compResult.Forces.Mr.Value / 12000 / compResult.FlexureUtilization);
                    flexure.Utilization = compResult.FlexureUtilization;
                    flexure.Parameter = compResult;
                }

                var minimum = Utilities.DoubleExtensionMethods.Min(compResult.TopStress.Value, compResult.BotStress.Value);
                var maximum = Utilities.DoubleExtensionMethods.Max(compResult.TopStress.Value, compResult.BotStress.Value);

                if (stress.CompressionDemand < maximum && maximum > 0)
                {
                    stress.CompressionDemand = maximum;
                    stress.CompressionLimit = compResult.CompressionLimit;
                }

                if (stress.TensionDemand > minimum && minimum < 0)
                {
                    stress.TensionDemand = minimum;
                    stress.TensionLimit = compResult.TensionLimit;
                }
            }
        }

        /// <summary>
        /// Lifter values are only replaced when the output erection results exist; otherwise the
        /// previous lifter values stay. The stress, flexure and shear checks always run and can
        /// clear the overall result.
        /// </summary>
        void SetErection(Core.Project.CompressionProject project, ref bool pass)
        {
            var results = project.Member.Output.ErectionResults;

            if (results != null)
            {
                // Height is multiplied by 12 before it is compared with insert Z coordinates; both
                // edge and face calls receive the same edge-lifter flag so they split the inserts
                // consistently.
                var edgeLifters = SetErectionEdgeLifters(project.Member.Output.ErectionResults.InsertLoads, project.Member.Height * 12, project.Member.ErectionEdgeLifter);
                var faceLifters = SetErectionFaceLifters(project.Member.Output.ErectionResults.InsertLoads, project.Member.Height * 12, project.Member.ErectionEdgeLifter);

                ErectionEdgeLifters = edgeLifters;
                ErectionFaceLifters = faceLifters;
            }

            StressErection = SetStress(project.Member.ErectionResults, ref pass);
            FlexureErection = SetFlexure(project.Member.ErectionResults, ref pass);
            ShearErection = SetShear(project.Member.ErectionResults, ref pass);
        }

        /// <summary>
        /// With edge lifters enabled, the quantity is fixed at 2 and Normal is the sum of every
        /// insert's Y, so inserts with Y of 2, 3 and 4 give 9. Shear is the largest X among inserts
        /// whose Z exactly equals the height. With the flag off or no inserts, the default
        /// LifterValues is returned.
        /// </summary>
        LifterValues SetErectionEdgeLifters(System.Collections.ObjectModel.ObservableCollection<Core.Geometry.Point3D> insertLoads, double height, bool EdgeLifters)
        {
            var retVal = new LifterValues();

            if (insertLoads != null && EdgeLifters)
            {
                double zSum = 0;
                retVal.Quantity = 2;

                foreach (var point in insertLoads)
                {
                    zSum += point.Y;

                    // This is an exact floating-point comparison, so an insert only counts as an
                    // edge insert when its Z matches the passed height exactly.
                    if (point.Z == height)
                    {
                        retVal.Shear = Math.Max(retVal.Shear, point.X);
                    }
                }

                retVal.Normal = Math.Max(retVal.Normal, zSum);
            }

            return retVal;
        }

        /// <summary>
        /// Quantity is twice the insert count, less one insert when edge lifters are in use and any
        /// inserts exist; three inserts with edge lifters give (3 - 1) × 2 = 4. Normal and Shear
        /// are the largest Y and X over the inserts, skipping those at the edge height when edge
        /// lifters are in use.
        /// </summary>
        LifterValues SetErectionFaceLifters(System.Collections.ObjectModel.ObservableCollection<Core.Geometry.Point3D> insertLoads, double height, bool EdgeLifters)
        {
            var retVal = new LifterValues();

            if (insertLoads != null)
            {
                retVal.Quantity = ((EdgeLifters && insertLoads.Count > 0) ? insertLoads.Count - 1 : insertLoads.Count) * 2;
                foreach (var point in insertLoads)
                {
                    if (point.Z == height && EdgeLifters)
                        continue;

                    retVal.Normal = Math.Max(retVal.Normal, point.Y);
                    retVal.Shear = Math.Max(retVal.Shear, point.X);
                }
            }

            return retVal;
        }

        /// <summary>
        /// A null result set clears the overall result and returns an empty case. Otherwise the
        /// result with the highest flexure utilization wins, and because the comparison is strict,
        /// the first of equal results is kept. Utilization above 1 clears the overall result.
        /// </summary>
        PerformanceSummaryControllingCase SetFlexure(Core.Members.AnalysisResult results, ref bool pass)
        {
            var retVal = new PerformanceSummaryControllingCase();

            if (results == null)
            {
                pass = false;
                return retVal;
            }

            foreach (var result in results)
            {
                if (retVal.Utilization < result.FlexureUtilization)
                {
                    // Both moments are divided by 12000 here, matching the scaling used for
                    // in-place flexure.
                    retVal.Capacity = result.CorrespondingFlexureCapacity / 12000;
                    retVal.Demand = result.Forces.Mr.Value / 12000;
                    retVal.Utilization = (result.FlexureUtilization);
                    retVal.Parameter = result;
                }
            }

            if (retVal.Utilization > 1)
                pass = false;

            return retVal;
        }

        /// <summary>
        /// Uses the transportation results for all three handling checks; any failure clears the
        /// overall result.
        /// </summary>
        void SetHandling(Core.Project.CompressionProject project, ref bool pass)
        {
            StressHandling = SetStress(project.Member.TransportationResults, ref pass);
            FlexureHandling = SetFlexure(project.Member.TransportationResults, ref pass);
            ShearHandling = SetShear(project.Member.TransportationResults, ref pass);
        }

        /// <summary>
        /// If the output has no controlling results this returns at once, leaving the in-place
        /// values from any earlier call and not touching the overall result.
        /// </summary>
        void SetInPlace(Core.Project.CompressionProject project, ref bool pass)
        {
            var results = project.Member.Output;

            var controllingResults = results.ControllingResults;

            if (controllingResults == null)
                return;

            // The shear and flexure sections are handled separately; a missing section only sets
            // its label to "N/A" and leaves the matching case as it was.
            var parameters = results.ControllingResults.ShearSection.Parameters;

            if (parameters != null)
            {
                ShearLC = GetLCString(parameters.ShearCapacityNominal.Combo, project);

                // Shear forces and capacities are divided by 1000 for display.
                ShearInPlace = new PerformanceSummaryControllingCase
                {
                    Demand = parameters.Forces.Fy.Value / 1000,
                    PercentComposite = project.Member.CompositeUtimate,
                    Capacity = parameters.ShearCapacityNominal.Value / 1000,
                    Utilization = parameters.ShearUtilization
                };

                if (ShearInPlace.Utilization > 1.0)
                {
                    pass = false;
                }
            }
            else
            {
                ShearLC = "N/A";
            }

            parameters = results.ControllingResults.FlexureSection.Parameters;

            if (parameters != null)
            {
                // The sign of the moment picks which ultimate capacity's combination is shown:
                // negative moments use the negative-capacity combination, all others the positive
                // one.
                if (parameters.Forces.Mz.Value < 0)
                {
                    FlexureLC = GetLCString(parameters.FlexureCapacityUltimateNegative.Combo, project);
                }
                else
                {
                    FlexureLC = GetLCString(parameters.FlexureCapacityUltimatePositive.Combo, project);
                }

                // The new case is assigned before its properties are filled, so the change
                // notification for FlexureInPlace is raised from this class only at assignment.
                FlexureInPlace = new PerformanceSummaryControllingCase();

                FlexureInPlace.Parameter = parameters;
                FlexureInPlace.Utilization = parameters.FlexureUtilization;
                FlexureInPlace.PercentComposite = project.Member.CompositeUtimate;

                if (FlexureInPlace.Utilization > 1.0)
                    pass = false;

                FlexureInPlace.Demand = (parameters.Forces.Mz.Value / 12000);

                // Location is a fraction of the member length, shown both as that fraction and
                // scaled by the height in inches; 0.5 on a 20 ft member gives "0.50L / 120 in".
                FlexureLocation = string.Format("{0:0.00}L / {1:0.###} in", parameters.Location, parameters.Location * project.Member.Height * 12);
                FlexureInPlace.Capacity = (parameters.CorrespondingFlexureCapacity / 12000);
            }
            else
            {
                FlexureLC = "N/A";
            }

            // Scans every service-combination result for the largest compression and most negative
            // tension, unlike SetStress, which reads a single result set.
            StressInPlace = new PerformanceSummaryStresses();

            foreach (var combo in project.Member.StructuralMember.serviceComboResults)
            {
                foreach (var result in combo.Value)
                {
                    var minimum = Utilities.DoubleExtensionMethods.Min(result.TopStress.Value, result.BotStress.Value);
                    var maximum = Utilities.DoubleExtensionMethods.Max(result.TopStress.Value, result.BotStress.Value);

                    // Clamping to zero and comparing with <= and >= means a result with no
                    // compression ties with a zero demand and still replaces the limit, so the
                    // limit comes from the last result at the extreme.
                    maximum = Utilities.DoubleExtensionMethods.Max(maximum, 0);
                    minimum = Utilities.DoubleExtensionMethods.Min(minimum, 0);

                    if (StressInPlace.CompressionDemand <= maximum)
                    {
                        StressInPlace.CompressionDemand = maximum;
                        StressInPlace.CompressionLimit = result.CompressionLimit;
                    }

                    if (StressInPlace.TensionDemand >= minimum)
                    {
                        StressInPlace.TensionDemand = minimum;
                        StressInPlace.TensionLimit = result.TensionLimit;
                    }
                }
            }
            // Compression fails when the largest compression exceeds its limit; for example 2.1
            // against a limit of 1.8 fails.
            if (StressInPlace.CompressionDemand > StressInPlace.CompressionLimit)
            {
                pass = false;
            }

            // With both values negative, this fails when the tension demand is more negative than
            // the limit; -0.5 against -0.4 fails because 0.5 > 0.4.
            if (-StressInPlace.TensionDemand > -StressInPlace.TensionLimit)
            {
                pass = false;
            }
        }

        /// <summary>
        /// Rebuilds Loads as a new list on each call, so the property always changes reference.
        /// Concentrated loads come first, then two entries per distributed wind load, then the
        /// external and internal earth-pressure entries.
        /// </summary>
        void SetLoads(Core.Project.CompressionProject project)
        {
            var temperatureDifferential = project.Member.TempExterior - project.Member.TempInterior;

            Loads = new List<string>();
            // The foreach casts each element to ConcentratedLoadEntity, so an element of another
            // type throws InvalidCastException.
            foreach (Core.Force.ConcentratedLoadEntity item in project.Member.ConcLoadEntities)
            {
                string name = item.ID;
                List<string> sublist = new List<string>();

                // Each component whose magnitude exceeds 1e-09 adds a tagged term such as "Dx 1.5
                // "; an entity with no such component adds no line.
                if ((item.DeadHorz).Abs() > 1e-09)
                    sublist.Add(string.Format("Dx {0} ", GetMagnitude(item.DeadHorz)));

                if ((item.DeadVert).Abs() > 1e-09)
                    sublist.Add(string.Format("Dy {0} ", GetMagnitude(item.DeadVert)));

                if ((item.LiveHorz).Abs() > 1e-09)
                    sublist.Add(string.Format("Lx {0} ", GetMagnitude(item.LiveHorz)));

                if ((item.LiveVert).Abs() > 1e-09)
                    sublist.Add(string.Format("Ly {0} ", GetMagnitude(item.LiveVert)));

                if ((item.RoofHorz).Abs() > 1e-09)
                    sublist.Add(string.Format("Rx {0} ", GetMagnitude(item.RoofHorz)));

                if ((item.RoofVert).Abs() > 1e-09)
                    sublist.Add(string.Format("Ry {0} ", GetMagnitude(item.RoofVert)));

                if ((item.PressureHorz).Abs() > 1e-09)
                    sublist.Add(string.Format("Wpx {0} ", GetMagnitude(item.PressureHorz)));

                if ((item.PressureVert).Abs() > 1e-09)
                    sublist.Add(string.Format("Wpy {0} ", GetMagnitude(item.PressureVert)));

                if ((item.SuctionHorz).Abs() > 1e-09)
                    sublist.Add(string.Format("Wsx {0} ", GetMagnitude(item.SuctionHorz)));

                if ((item.SuctionVert).Abs() > 1e-09)
                    sublist.Add(string.Format("Wsy {0} ", GetMagnitude(item.SuctionVert)));

                if ((item.SeismicHorz).Abs() > 1e-09)
                    sublist.Add(string.Format("Ex {0} ", GetMagnitude(item.SeismicHorz)));

                if ((item.SeismicVert).Abs() > 1e-09)
                    sublist.Add(string.Format("Ey {0} ", GetMagnitude(item.SeismicVert)));

                if (sublist.Count > 0)
                {
                    string load = name + " ";
                    foreach (string step in sublist)
                        load += (step);
                    // Six trailing spaces pad each entry; the last entry's padding is removed at
                    // the end of this method.
                    load += "      ";

                    Loads.Add(load);
                }
            }

            // As above, the cast to WindLoadEntity throws for any other element type.
            foreach (Core.Force.WindLoadEntity item in project.Member.DistLoadEntities)
            {
                string label, magnitude;

                // Labels come from the item's list position, so the first load gives W1 and W2 and
                // the second W3 and W4. IndexOf finds the first match, so the same object listed
                // twice reuses its first labels.
                label = "W" + (2 * project.Member.DistLoadEntities.IndexOf(item) + 1).ToString();
                magnitude = GetMagnitude(item.StartMagPressure);
                // A range is shown only when start and end differ, for example "0.5 to 1.0"; equal
                // values show one magnitude.
                if (item.StartMagPressure != item.EndMagPressure)
                {
                    magnitude += " to ";
                    magnitude += GetMagnitude(item.EndMagPressure);
                }
                Loads.Add(string.Format("{0} Wp {1}", label, magnitude));

                label = "W" + (2 * project.Member.DistLoadEntities.IndexOf(item) + 2).ToString();
                magnitude = GetMagnitude(item.StartMagSuction);
                if (item.StartMagSuction != item.EndMagSuction)
                {
                    magnitude += " to ";
                    magnitude += GetMagnitude(item.EndMagSuction);
                }
                Loads.Add(string.Format("{0} Ws {1}       ", label, magnitude));
            }

            // External earth pressure is the surcharge times the lateral earth-pressure
            // coefficient, listed only when both surcharge and grade are positive.
            if (project.Member.ExternalSurcharge > 0 && project.Member.ExternalGrade > 0)
            {
                double pt = project.Member.ExternalSurcharge * project.Member.CoeffLateralEarthPressure;
                string name, mag;

                mag = GetMagnitude(pt);
                name = "H Ext";

                string lt = "He";

                Loads.Add(string.Format("{0} ({1}): {2}       ", lt, name, mag));
            }

            // Internal earth pressure uses the same coefficient, listed only when both surcharge
            // and internal value are positive.
            if (project.Member.InternalSurcharge > 0 && project.Member.InternalFF > 0)
            {
                double pt = project.Member.InternalSurcharge * project.Member.CoeffLateralEarthPressure;
                string mag = GetMagnitude(pt);

                string name = "H Int";
                string lt = "Hi";

                Loads.Add(string.Format("{0} ({1}): {2}       ", lt, name, mag));
            }

            // Replace removes every run of six spaces in the last entry, not just the end. An
            // entry with seven trailing spaces keeps one, so "W2 Ws 0.5" followed by seven spaces
            // becomes "W2 Ws 0.5 ".
            if (Loads.Count > 0)
            {
                Loads[Loads.Count - 1] = Loads[Loads.Count - 1].Replace("      ", "");
            }

            TemepratureDifferential = temperatureDifferential;
        }

        /// <summary>
        /// Reads results that earlier steps stored: FlexureInPlace from SetInPlace and
        /// FlexureStripping from SetSH. It must run after both.
        /// </summary>
        void SetPanelProperties(Core.Project.CompressionProject project)
        {
            // More than one wythe marks the panel as a sandwich panel.
            SandwichPanel = (project.Member.NoOfWythes > 1);

            Fc = project.Member.ConcreteData.Fc.PSI_KSI();
            Fci = project.Member.ConcreteData.Fci.PSI_KSI();

            Core.Members.StructuralMember member = project.Member.StructuralMember;

            if (member != null)
            {
                // The scan runs only when load-case results exist, but it reads the factored
                // results. It keeps the largest prestressing stress starting from zero, so
                // negative values never lower it below zero.
                if (member.loadCaseResults.Count > 0)
                {
                    // Backing fields are written directly inside the loops and notified once
                    // afterward, avoiding a notification for every result.
                    _MinimumPrestress = 0;

                    foreach (var loadCombination in project.Member.StructuralMember.factoredLoadResults)
                    {
                        foreach (var item in loadCombination.Value)
                        {
                            var stress = item.PrestressingStress;

                            _MinimumPrestress = Math.Max(_MinimumPrestress, stress);
                        }
                    }

                    NotifyPropertyChanged("MinimumPrestress");
                }

                // Starting at the infinities lets the first deflection set both extremes; with no
                // service results, they stay infinite.
                _DeflectionMax = Double.NegativeInfinity;
                _DeflectionMin = Double.PositiveInfinity;

                foreach (var loadCombination in project.Member.StructuralMember.serviceComboResults)
                {
                    foreach (var item in loadCombination.Value)
                    {
                        var deflection = item.Forces.Dy.Value;

                        if (deflection > _DeflectionMax) _DeflectionMax = deflection;
                        if (deflection < _DeflectionMin) _DeflectionMin = deflection;
                    }
                }
                NotifyPropertyChanged("DeflectionMax");

                NotifyPropertyChanged("DeflectionMin");

                // Project is the same object assigned in SetProject, so this reads the same member
                // as the rest of the method.
                AllowableDeflection = Project.Member.AllowableDeflection();

                // FlexureInPlace can still be null when SetInPlace returned early, so it is
                // checked; losses are multiplied by 100.
                if (FlexureInPlace != null && FlexureInPlace.Parameter != null)
                {
                    LossesFinal = FlexureInPlace.Parameter.PrestressLosses * 100;
                }
                else
                {
                    LossesFinal = 0;
                }

                // FlexureStripping is always assigned by SetFlexure during SetSH, even for missing
                // results, so only its Parameter is checked.
                if (FlexureStripping.Parameter != null)
                {
                    LossesInitial = FlexureStripping.Parameter.PrestressLosses * 100;
                }
                else
                {
                    LossesInitial = 0;
                }
            }
        }

        /// <summary>
        /// Runs stripping, then erection, then handling; each step can only clear the shared
        /// result, so the order does not affect pass, only the values stored.
        /// </summary>
        void SetSH(Core.Project.CompressionProject project, ref bool pass)
        {
            SetStripping(project, ref pass);
            SetErection(project, ref pass);
            SetHandling(project, ref pass);
        }

        /// <summary>
        /// Same selection as SetFlexure but on shear utilization: a null result set clears the
        /// overall result, the first highest utilization wins, and utilization above 1 fails. Force
        /// and capacity are divided by 1000.
        /// </summary>
        PerformanceSummaryControllingCase SetShear(Core.Members.AnalysisResult results, ref bool pass)
        {
            var retVal = new PerformanceSummaryControllingCase();

            if (results == null)
            {
                pass = false;
                return retVal;
            }

            foreach (var result in results)
            {
                if (retVal.Utilization < result.ShearUtilization)
                {
                    retVal.Demand = result.Forces.Fy.Value / 1000;
                    retVal.Utilization = result.ShearUtilization;
                    retVal.Capacity = result.ShearCapacityNominal.Value / 1000;
                    retVal.Parameter = result;
                }
            }

            if (retVal.Utilization > 1)
                pass = false;

            return retVal;
        }

        /// <summary>
        /// A null result set clears the overall result and returns empty stresses. Compression
        /// keeps the largest positive extreme and tension the most negative one; a result with top
        /// 0.3 and bottom -0.15 offers 0.3 as compression and -0.15 as tension.
        /// </summary>
        PerformanceSummaryStresses SetStress(Core.Members.AnalysisResult results, ref bool pass)
        {
            var retVal = new PerformanceSummaryStresses();

            if (results == null)
            {
                pass = false;
                return retVal;
            }
            foreach (var result in results)
            {
                var minimum = Utilities.DoubleExtensionMethods.Min(result.TopStress.Value, result.BotStress.Value);
                var maximum = Utilities.DoubleExtensionMethods.Max(result.TopStress.Value, result.BotStress.Value);

                // Positive-only and negative-only guards keep a tensile maximum from counting as
                // compression and a compressive minimum from counting as tension.
                if (retVal.CompressionDemand < maximum && maximum > 0)
                {
                    retVal.CompressionDemand = maximum;
                    retVal.CompressionLimit = result.CompressionLimit;
                }

                if (retVal.TensionDemand > minimum && minimum < 0)
                {
                    retVal.TensionDemand = minimum;
                    retVal.TensionLimit = result.TensionLimit;
                }
            }

            bool tensionCheck = true;
            bool compressionCheck = true;

            // The checks compare magnitudes, so the sign convention of the stored limits does not
            // matter here; demand 0.5 against limit -0.4 fails.
            if (Utilities.DoubleExtensionMethods.Abs(retVal.TensionDemand) > Utilities.DoubleExtensionMethods.Abs(retVal.TensionLimit))
            {
                tensionCheck = false;
            }

            if (Utilities.DoubleExtensionMethods.Abs(retVal.CompressionDemand) > Utilities.DoubleExtensionMethods.Abs(retVal.CompressionLimit))
            {
                compressionCheck = false;
            }

            if (!tensionCheck || !compressionCheck)
                pass = false;

            return retVal;
        }

        /// <summary>
        /// Lifters come from the output stripping results and are only replaced when those exist,
        /// while the three checks read the member's stripping results and always run.
        /// </summary>
        void SetStripping(Core.Project.CompressionProject project, ref bool pass)
        {
            var stripping = project.Member.Output.StrippingResults;

            if (stripping != null)
            {
                var lifters = SetStrippingLifters(project.Member.Output.StrippingResults.InsertLoads);

                StrippingLifters = lifters;
            }

            StressStripping = SetStress(project.Member.StrippingResults, ref pass);
            ShearStripping = SetShear(project.Member.StrippingResults, ref pass);
            // FlexureStripping is always given a non-null case here, which SetPanelProperties
            // relies on.
            FlexureStripping = SetFlexure(project.Member.StrippingResults, ref pass);
        }

        /// <summary>
        /// Quantity is twice the insert count, and Normal and Shear are the largest Y and X;
        /// inserts with (X, Y) of (1, 4) and (2, 3) give quantity 4, Normal 4 and Shear 2. A null
        /// collection returns the default LifterValues.
        /// </summary>
        LifterValues SetStrippingLifters(System.Collections.ObjectModel.ObservableCollection<Core.Geometry.Point3D> insertLoads)
        {
            var retVal = new LifterValues();

            if (insertLoads != null)
            {
                retVal.Quantity = insertLoads.Count * 2;
                foreach (var point in insertLoads)
                {
                    retVal.Normal = Math.Max(retVal.Normal, point.Y);
                    retVal.Shear = Math.Max(retVal.Shear, point.X);
                }
            }

            return retVal;
        }
    }
}
