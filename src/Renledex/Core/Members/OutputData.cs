/*
 * Builds and holds the result sets shown for one compression member after analysis: unfactored
 * load cases, factored load combinations, service combinations, their controlling envelopes, and
 * the stripping, handling and erection checks. Each Create method reads the analysis results
 * stored on the project's member, picks stations by comparing utilization, force or stress values,
 * wraps them in a properties object, calls Update on it and stores it through a property.
 * AdditionalSections is shared: the stripping, handling, erection, controlling and factored steps
 * copy the current sections into their set, and later adds or removes are mirrored into the sets
 * that exist by the collection handler. SetCriticalSections reads the controlling results, so
 * CreateControlSectionResults must run before it.
 */
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Interface.Compression;
using Renledex.Utilities;
using Renledex.Utilities.RangeValidation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Renledex.Core.Members
{
    using Math = System.Math;
    /// <summary>
    /// Serializable, but only fields without NonSerialized are written: the additional sections,
    /// errors, restraint loads and the horizontal drawing scale. After deserialization every result
    /// set, the member reference and the combination label lists hold their default null and must
    /// be rebuilt by the Create and Set methods.
    /// </summary>
    [Serializable]
    public class OutputData : StaticEntity
    {
        /// <summary>
        /// Gets or sets the analysis results.
        /// </summary>
        /// <value>
        /// The analysis results.
        /// </value>
        [NonSerialized]
        public List<AnalysisPoint> analysisResults;

        /// <summary>
        /// An empty result set for the member: the collections that the Create steps add to, and
        /// the controlling results that the caller sets up first.
        /// </summary>
        public OutputData(CompressionMember member)
        {
            // The member is kept only so AddCriticalSection can pass it to each new OutputSection.
            this.member = member;
            // Assigning through the properties rather than the fields hands each collection to
            // SetField together with its change handler, so the handlers are in place before the
            // first section or result is added.
            AdditionalSections = new ObservableCollection<OutputSection>();
            CriticalSections = new ObservableCollection<OutputSection>();
            // Starts as an empty controlling result, so the AdditionalSections handler has a
            // Sections list to add to before CreateControlSectionResults replaces it; the
            // stripping, handling, erection and controlling service results stay null until their
            // Create step runs.
            ControllingResults = new ControllingLoadCombinationResultProperties();
            FactoredResults = new ObservableCollection<LoadCombinationResultProperties>();
            ServiceComboResults = new ObservableCollection<ServiceCombinationResultProperties>();
            UnfactoredResults = new ObservableCollection<LoadCaseResultProperties>();
        }

        /// <summary>
        /// One station along the member, identified by Location, holding the minimum and maximum
        /// deflection, moment and shear found there.
        /// </summary>
        [Serializable]
        public class AnalysisPoint
        {
            /// <summary>
            /// Gets or sets the deflection maximum.
            /// </summary>
            /// <value>
            /// The deflection maximum.
            /// </value>
            public double DeflectionMax { get; set; }
            /// <summary>
            /// Gets or sets the deflection minimum.
            /// </summary>
            /// <value>
            /// The deflection minimum.
            /// </value>
            public double DeflectionMin { get; set; }
            /// <summary>
            /// Gets or sets the location.
            /// </summary>
            /// <value>
            /// The location.
            /// </value>
            public double Location { get; set; }
            /// <summary>
            /// Gets or sets the moment maximum.
            /// </summary>
            /// <value>
            /// The moment maximum.
            /// </value>
            public double MomentMax { get; set; }
            /// <summary>
            /// Gets or sets the moment minimum.
            /// </summary>
            /// <value>
            /// The moment minimum.
            /// </value>
            public double MomentMin { get; set; }
            /// <summary>
            /// Gets or sets the shear maximum.
            /// </summary>
            /// <value>
            /// The shear maximum.
            /// </value>
            public double ShearMax { get; set; }
            /// <summary>
            /// Gets or sets the shear minimum.
            /// </summary>
            /// <value>
            /// The shear minimum.
            /// </value>
            public double ShearMin { get; set; }
        }

        /// <summary>
        /// Gets or sets the controlling service results.
        /// </summary>
        /// <value>
        /// The controlling service results.
        /// </value>
        [NonSerialized]
        ControllingServiceCombinationResultProperties _ControllingServiceResults;

        /// <summary>
        /// Gets or sets the horizontal panel drawing scale.
        /// </summary>
        /// <value>
        /// The horizontal panel drawing scale.
        /// </value>
        double _HorizontalPanelDrawingScale;

        /// <summary>
        /// Gets or sets the load combinations strings.
        /// </summary>
        /// <value>
        /// The load combinations.
        /// </value>
        [NonSerialized]
        ObservableCollection<string> _LoadCombinations;

        /// <summary>
        /// Gets or sets the service combinations strings.
        /// </summary>
        /// <value>
        /// The service combinations.
        /// </value>
        [NonSerialized]
        ObservableCollection<string> _ServiceCombinations;

        /// <summary>
        /// Gets or sets the additional sections.
        /// </summary>
        /// <value>
        /// The additional sections.
        /// </value>
        ObservableCollection<OutputSection> additionalSections;

        /// <summary>
        /// Gets or sets the controlling results.
        /// </summary>
        /// <value>
        /// The controlling results.
        /// </value>
        [NonSerialized]
        ControllingLoadCombinationResultProperties controlResults;

        /// <summary>
        /// Gets or sets the critical sections.
        /// </summary>
        /// <value>
        /// The critical sections.
        /// </value>
        [NonSerialized]
        ObservableCollection<OutputSection> criticalSections;

        /// <summary>
        /// Gets or sets the erection results.
        /// </summary>
        /// <value>
        /// The erection results.
        /// </value>
        [NonSerialized]
        ErectionResultsProperties erectionResults;

        /// <summary>
        /// Gets or sets the errors.
        /// </summary>
        /// <value>
        /// The errors.
        /// </value>
        List<string> errors;

        /// <summary>
        /// Gets or sets the factored results.
        /// </summary>
        /// <value>
        /// The factored results.
        /// </value>
        [NonSerialized]
        ObservableCollection<LoadCombinationResultProperties> factoredResults;

        /// <summary>
        /// Gets or sets the handling results.
        /// </summary>
        /// <value>
        /// The handling results.
        /// </value>
        [NonSerialized]
        HandlingResultsProperties handlingResults;

        /// <summary>
        /// Gets or sets the member.
        /// </summary>
        /// <value>
        /// The member.
        /// </value>
        [NonSerialized]
        CompressionMember member;

        /// <summary>
        /// Gets or sets the restraint loads.
        /// </summary>
        /// <value>
        /// The restraint loads.
        /// </value>
        List<double[]> restraintLoads;

        /// <summary>
        /// Gets or sets the service combo results.
        /// </summary>
        /// <value>
        /// The service combo results.
        /// </value>
        [NonSerialized]
        ObservableCollection<ServiceCombinationResultProperties> serviceComboResults;

        /// <summary>
        /// Gets or sets the stripping results.
        /// </summary>
        /// <value>
        /// The stripping results.
        /// </value>
        [NonSerialized]
        StrippingResultsProperties strippingResults;

        /// <summary>
        /// Gets or sets the unfactored results.
        /// </summary>
        /// <value>
        /// The unfactored results.
        /// </value>
        [NonSerialized]
        ObservableCollection<LoadCaseResultProperties> unfactoredResults;

        /// <summary>
        /// Gets or sets the additional sections.
        /// </summary>
        /// <value>
        /// The additional sections.
        /// </value>
        public ObservableCollection<OutputSection> AdditionalSections
        {
            get { return additionalSections; }
            // Passes AdditionalSections_CollectionChanged to SetField; that handler copies section
            // adds and removes into the stripping, handling, erection, controlling and factored
            // result sets.
            set { SetField(ref additionalSections, value, AdditionalSections_CollectionChanged); }
        }

        /// <summary>
        /// Gets or sets the results of the analysis.
        /// </summary>
        /// <value>
        /// The results of the analysis.
        /// </value>
        public List<AnalysisPoint> AnalysisResults
        {
            get { return analysisResults; }
            // Set by SetAnalysisResults from GetAnalysisResults, which returns a new empty list
            // each time.
            set { SetField(ref analysisResults, value); }
        }

        /// <summary>
        /// Gets or sets the controlling results.
        /// </summary>
        /// <value>
        /// The controlling results.
        /// </value>
        public ControllingLoadCombinationResultProperties ControllingResults
        {
            get { return controlResults; }
            // Replaced as a whole by CreateControlSectionResults; SetCriticalSections reads its
            // ShearSection and FlexureSection.
            set { SetField(ref controlResults, value); }
        }

        /// <summary>
        /// Gets or sets the controlling service results.
        /// </summary>
        /// <value>
        /// The controlling service results.
        /// </value>
        public ControllingServiceCombinationResultProperties ControllingServiceResults
        {
            get { return _ControllingServiceResults; }
            set { SetField(ref _ControllingServiceResults, value); }
        }

        /// <summary>
        /// Gets or sets the critical sections.
        /// </summary>
        /// <value>
        /// The critical sections.
        /// </value>
        public ObservableCollection<OutputSection> CriticalSections
        {
            get { return criticalSections; }
            // Its handler only raises the CriticalSections notification; unlike
            // AdditionalSections, nothing is copied into other result sets.
            set { SetField(ref criticalSections, value, CriticalSections_CollectionChanged); }
        }

        /// <summary>
        /// Gets or sets the erection results.
        /// </summary>
        /// <value>
        /// The erection results.
        /// </value>
        public ErectionResultsProperties ErectionResults
        {
            get { return erectionResults; }
            set { SetField(ref erectionResults, value); }
        }

        /// <summary>
        /// Gets or sets the errors.
        /// </summary>
        /// <value>
        /// The errors.
        /// </value>
        public List<string> Errors
        {
            get { return errors; }
            set { SetField(ref errors, value); }
        }

        /// <summary>
        /// Gets or sets the factored results.
        /// </summary>
        /// <value>
        /// The factored results.
        /// </value>
        public ObservableCollection<LoadCombinationResultProperties> FactoredResults
        {
            get { return factoredResults; }
            // Filled by CreateLoadCombinationResults, one entry per factored combination; each
            // entry also receives later additional-section changes through the AdditionalSections
            // handler.
            set { SetField(ref factoredResults, value, FactoredResults_CollectionChanged); }
        }

        /// <summary>
        /// Gets or sets the handling results.
        /// </summary>
        /// <value>
        /// The handling results.
        /// </value>
        public HandlingResultsProperties HandlingResults
        {
            get { return handlingResults; }
            set { SetField(ref handlingResults, value); }
        }

        /// <summary>
        /// Gets or sets the horizontal panel drawing scale.
        /// </summary>
        /// <value>
        /// The horizontal panel drawing scale.
        /// </value>
        public double HorizontalPanelDrawingScale
        {
            get { return _HorizontalPanelDrawingScale; }
            set { SetField(ref _HorizontalPanelDrawingScale, value); }
        }

        /// <summary>
        /// Gets or sets the load combinations.
        /// </summary>
        /// <value>
        /// The load combinations.
        /// </value>
        public ObservableCollection<string> LoadCombinations
        {
            get { return _LoadCombinations; }
            // Filled by SetAnalysisResults with numbered labels whose numbers match the LoadCase
            // strings of the factored result sets.
            set { SetField(ref _LoadCombinations, value); }
        }

        /// <summary>
        /// Gets or sets the restraint loads.
        /// </summary>
        /// <value>
        /// The restraint loads.
        /// </value>
        public List<double[]> RestraintLoads
        {
            get { return restraintLoads; }
            // Rebuilt by SetReactions as rows of support location, largest negative reaction,
            // largest positive reaction and a trailing zero.
            set { SetField(ref restraintLoads, value); }
        }

        /// <summary>
        /// Gets or sets the service combinations.
        /// </summary>
        /// <value>
        /// The service combinations.
        /// </value>
        public ObservableCollection<string> ServiceCombinations
        {
            get { return _ServiceCombinations; }
            // Filled by SetAnalysisResults; its numbers match the LoadCase strings of the service
            // combination result sets.
            set { SetField(ref _ServiceCombinations, value); }
        }

        /// <summary>
        /// Gets or sets the service combo results.
        /// </summary>
        /// <value>
        /// The service combo results.
        /// </value>
        public ObservableCollection<ServiceCombinationResultProperties> ServiceComboResults
        {
            get { return serviceComboResults; }
            // Filled by CreateServiceCombinationResults; these sets are not touched by the
            // AdditionalSections handler.
            set { SetField(ref serviceComboResults, value, ServiceComboResults_CollectionChanged); }
        }

        /// <summary>
        /// Gets or sets the stripping results.
        /// </summary>
        /// <value>
        /// The stripping results.
        /// </value>
        public StrippingResultsProperties StrippingResults
        {
            get { return strippingResults; }
            set { SetField(ref strippingResults, value); }
        }

        /// <summary>
        /// Gets or sets the unfactored results.
        /// </summary>
        /// <value>
        /// The unfactored results.
        /// </value>
        public ObservableCollection<LoadCaseResultProperties> UnfactoredResults
        {
            get { return unfactoredResults; }
            set { SetField(ref unfactoredResults, value, UnfactoredResults_CollectionChanged); }
        }

        /// <summary>
        /// Numbers each new critical section by the count before it is added, so the first gets 0
        /// and the second 1; the pass flag and label come from SetCriticalSections.
        /// </summary>
        internal void AddCriticalSection(DesignParameters parameters, bool pass, string label)
        {
            var section = new OutputSection(parameters.Location, pass, criticalSections.Count, member, label);

            CriticalSections.Add(section);
        }

        /// <summary>
        /// Builds the envelope over all factored load combinations: for each station it keeps the
        /// combination with the lowest and the highest moment Mz and shear Fy, and across every
        /// station of every combination the single station with the highest flexure and the highest
        /// shear utilization.
        /// </summary>
        internal void CreateControlSectionResults(CompressionProject project)
        {
            // A fresh object replaces the one made in the constructor, so it is seeded with the
            // current additional sections here; later section changes reach it through the
            // AdditionalSections handler.
            ControllingLoadCombinationResultProperties controllingResults = new ControllingLoadCombinationResultProperties();

            foreach (OutputSection section in AdditionalSections)
            {
                controllingResults.Sections.Add(section);
            }

            // Per-station envelopes, created on the first combination and then updated by position
            // for every combination.
            AnalysisResult positiveMoment = new AnalysisResult();
            AnalysisResult negativeMoment = new AnalysisResult();
            AnalysisResult positiveShear = new AnalysisResult();
            AnalysisResult negativeShear = new AnalysisResult();

            // Starting candidates for the governing flexure and shear stations, set up before any
            // combination is seen; a real station replaces them when its utilization is at least
            // as high.
            DesignParameters maxMoment = new DesignParameters();
            DesignParameters maxShear = new DesignParameters();

            maxMoment.Forces.Mr.Value = -1;
            maxMoment.FlexureCapacityUltimatePositive.Value = 0;
            maxMoment.FlexureCapacityUltimateNegative.Value = 0;

            maxShear.Forces.Fy.Value = 0;
            maxShear.ShearCapacityNominal.Value = 1;

            foreach (var loadResult in project.Member.StructuralMember.factoredLoadResults)
            {
                AnalysisResult result = loadResult.Value.DeepClone();

                // Only the first combination creates the envelope entries, one per station at that
                // station's location, built from an infinite starting value. Every later
                // combination must list the same stations in the same order, because position n
                // pairs them.
                if (positiveMoment.Count == 0)
                {
                    foreach (var designParameters in result)
                    {
                        positiveShear.Add(new DesignParameters(double.PositiveInfinity, designParameters.Location));
                        negativeShear.Add(new DesignParameters(double.NegativeInfinity, designParameters.Location));

                        positiveMoment.Add(new DesignParameters(double.PositiveInfinity, designParameters.Location));

                        negativeMoment.Add(new DesignParameters(double.NegativeInfinity, designParameters.Location));
                    }
                }

                int n = 0;
                foreach (var designParameters in result)
                {
                    // negativeMoment, started from negative infinity, ends with the station
                    // holding the largest Mz; positiveMoment, started from positive infinity, ends
                    // with the smallest. For Mz values 5, -3 and 2 at one station over three
                    // combinations, negativeMoment keeps 5 and positiveMoment keeps -3.
                    if (negativeMoment[n].Forces.Mz.Value < designParameters.Forces.Mz.Value)
                        negativeMoment[n] = designParameters;

                    if (positiveMoment[n].Forces.Mz.Value > designParameters.Forces.Mz.Value)
                        positiveMoment[n] = designParameters;

                    // The >= comparison lets a later station or combination with equal utilization
                    // take over, so ties go to the last one seen.
                    if (designParameters.FlexureUtilization >= maxMoment.FlexureUtilization)
                        maxMoment = designParameters;

                    // Shear envelopes follow the same rule on Fy: negativeShear climbs to the
                    // largest value, positiveShear falls to the smallest.
                    if (negativeShear[n].Forces.Fy.Value < designParameters.Forces.Fy.Value)
                        negativeShear[n] = designParameters;

                    if (positiveShear[n].Forces.Fy.Value > designParameters.Forces.Fy.Value)
                        positiveShear[n] = designParameters;

                    if (designParameters.ShearUtilization >= maxShear.ShearUtilization)
                        maxShear = designParameters;

                    // n advances once per station so it stays aligned with the envelope entries
                    // created from the first combination.
                    n++;
                }
            }

            // Names cross over here: the positive-started lists hold the minima and become the Min
            // results, the negative-started lists hold the maxima and become the Max results, for
            // moment and for shear alike.
            controllingResults.MinMomentResults = positiveMoment;
            controllingResults.MaxMomentResults = negativeMoment;
            controllingResults.MinShearResults = positiveShear;
            controllingResults.MaxShearResults = negativeShear;
            controllingResults.Project = project;
            controllingResults.ShearSection = new SectionViewProperties
            {
                Information = project.Settings,
                Member = project.Member,
                Parameters = maxShear
            };
            controllingResults.FlexureSection = new SectionViewProperties
            {
                Information = project.Settings,
                Member = project.Member,
                Parameters = maxMoment
            };
            // Update is called only after every input above is assigned, and the finished object
            // is then stored through the property setter.
            controllingResults.Update();

            ControllingResults = controllingResults;
        }

        /// <summary>
        /// Builds the erection check from the member's erection analysis: center of lift, tilt
        /// potential, one insert load per selected lift point, and the stations governing shear and
        /// flexure. When there are no factored load results nothing is built and ErectionResults
        /// keeps its previous value.
        /// </summary>
        internal void CreateErectionResults(CompressionProject project)
        {
            if (project.Member.StructuralMember.factoredLoadResults.Count > 0)
            {
                AnalysisResult result = project.Member.ErectionResults;

                ErectionResultsProperties erectionResults = new ErectionResultsProperties();

                // Center of lift is the reaction-weighted mean location computed by CenterOfLift;
                // the tilt potential is then taken at that point.
                erectionResults.CenterOfLift = CenterOfLift(project.Member.ErectionResults);

                erectionResults.TiltPotential = project.Member.CalculateTiltPotential(erectionResults.CenterOfLift);

                List<double> liftingPoints = new List<double>();
                // Only lift points marked Selected get insert loads here, unlike stripping, which
                // uses every lift point.
                foreach (BindableDouble lifter in project.Member.LiftPoints)
                {
                    if (lifter.Selected)
                    {
                        liftingPoints.Add(lifter.Value);
                    }
                }

                // The edge lifter adds a point at Height times 12, the same length SetReactions
                // divides by to turn reaction locations into fractions of the member.
                if (project.Member.ErectionEdgeLifter)
                {
                    liftingPoints.Add(project.Member.Height * 12);
                }

                // Each lift point takes the Y-translation reaction found within 1E-06 of its
                // location; if none matches, its insert load stays zero in both directions.
                foreach (double location in liftingPoints)
                {
                    double horizontal = 0;
                    double vertical = 0;

                    foreach (Reaction reaction in result.reactions)
                    {
                        if (Math.Abs(reaction.Location - location) < 1E-06 && reaction.DoF == DegreesOfFreedom.YTranslation)
                        {
                            // The reaction is divided by 2 and by 1000, and the horizontal part
                            // also by the tangent of the minimum lifting angle. A reaction of 6000
                            // with a 60 degree angle gives vertical 3 and horizontal 6000 / 1.732
                            // / 2 / 1000, about 1.732.
                            horizontal = reaction.Magnitude / Math.Tan((project.Member.MinLifingAngle).DEG_RAD()) / 2 / 1000;
                            vertical = reaction.Magnitude / 2 / 1000;

                            // break keeps the first matching reaction if several share the
                            // location.
                            break;
                        }
                    }

                    // Point3D carries horizontal, vertical and location in that order.
                    erectionResults.InsertLoads.Add(new Point3D(horizontal, vertical, location));
                }

                foreach (OutputSection section in AdditionalSections)
                {
                    erectionResults.Sections.Add(section);
                }

                // Shear starting candidate with zero forces and a nominal capacity of 1; the scan
                // below replaces it with any station whose utilization is at least as high, ties
                // going to the last station.
                DesignParameters vShear = new DesignParameters
                {
                    Forces = new InternalForce(0),
                    ShearCapacityNominal = new Result { Value = 1 }
                };

                foreach (DesignParameters designParameters in result)
                {
                    if (designParameters.ShearUtilization >= vShear.ShearUtilization)
                        vShear = designParameters;
                }

                erectionResults.ShearSection = new SectionViewProperties
                {
                    Information = project.Settings,
                    Member = project.Member,
                    Parameters = vShear
                };

                // The flexure search starts from the first station instead of a built candidate,
                // then >= moves it to the last station sharing the highest utilization.
                DesignParameters mCapacity = null;
                if (result != null)
                    mCapacity = result[0];

                foreach (DesignParameters designParameters in result)
                {
                    if (designParameters.FlexureUtilization >= mCapacity.FlexureUtilization)
                        mCapacity = designParameters;
                }

                erectionResults.FlexureSection = new SectionViewProperties
                {
                    Information = project.Settings,
                    Member = project.Member,
                    Parameters = mCapacity
                };

                erectionResults.Project = project;
                erectionResults.Result = result;
                // A fixed label identifies this set among the result views.
                erectionResults.LoadCase = "Erection";
                erectionResults.Update();

                // Assigned to the property only after Update has run on the complete object.
                ErectionResults = erectionResults;
            }
        }

        /// <summary>
        /// Builds the transportation check the same way as erection, but with no lift points,
        /// insert loads, center of lift or check on factored results, and stores the governing
        /// stations in ShearSection2 and FlexureSection2.
        /// </summary>
        internal void CreateHandlingResults(CompressionProject project)
        {
            AnalysisResult result = project.Member.TransportationResults;
            var handling = new HandlingResultsProperties();

            foreach (var section in AdditionalSections)
            {
                handling.Sections.Add(section);
            }

            // Same shear starting candidate as erection: zero forces, nominal capacity 1, replaced
            // by any station of equal or higher utilization.
            DesignParameters vShear = new DesignParameters
            {
                Forces = new InternalForce(0),
                ShearCapacityNominal = new Result { Value = 1 }
            };

            foreach (DesignParameters designParameters in result)
            {
                if (designParameters.ShearUtilization >= vShear.ShearUtilization)
                    vShear = designParameters;
            }

            handling.ShearSection2 = new SectionViewProperties
            {
                Information = project.Settings,
                Member = project.Member,
                Parameters = vShear
            };

            // Flexure search starts from the first transportation station and keeps the last one
            // with the highest utilization.
            DesignParameters mCapacity = null;
            if (result != null)
                mCapacity = result[0];

            foreach (DesignParameters designParameters in result)
            {
                if (designParameters.FlexureUtilization >= mCapacity.FlexureUtilization)
                    mCapacity = designParameters;
            }

            handling.FlexureSection2 = new SectionViewProperties
            {
                Information = project.Settings,
                Member = project.Member,
                Parameters = mCapacity
            };

            handling.Project = project;
            handling.Result = result;
            handling.LoadCase = "Transportation";

            handling.Update();
            HandlingResults = handling;
        }

        /// <summary>
        /// Adds one unfactored result set per load case in the order the load case results
        /// enumerate. UnfactoredResults is not cleared first, so each call appends another full
        /// set.
        /// </summary>
        internal void CreateLoadCaseResults(CompressionProject project)
        {
            int i = 1;
            foreach (var loadResults in project.Member.StructuralMember.loadCaseResults)
            {
                LoadCaseResultProperties results = new LoadCaseResultProperties();
                results.Project = project;
                results.Result = loadResults.Value;
                // The label is the description of the load case enum value, looked up through an
                // EnumerationExtension built for the key's own type.
                EnumerationExtension extensions = new EnumerationExtension(loadResults.Key.GetType());
                results.LoadCase = extensions.GetDescription(loadResults.Key);

                LoadCaseResultProperties load = results;
                load.Update();

                // IDs run 8.1, 8.2 and so on in enumeration order; ID is set after Update has run.
                results.ID = "8." + i;

                UnfactoredResults.Add(results);
                i++;
            }
        }

        /// <summary>
        /// Adds one factored result set per load combination, each with a copy of the current
        /// additional sections and its own governing shear and flexure stations; like the load case
        /// step it appends without clearing.
        /// </summary>
        internal void CreateLoadCombinationResults(CompressionProject project)
        {
            foreach (var analysisResults in project.Member.StructuralMember.factoredLoadResults)
            {
                LoadCombinationResultProperties combinationResults = new LoadCombinationResultProperties();

                foreach (OutputSection section in AdditionalSections)
                {
                    combinationResults.Sections.Add(section);
                }

                // Starting shear candidate with a nominal capacity of 1; the >= scan gives ties to
                // the last station.
                DesignParameters maxShear = new DesignParameters { ShearCapacityNominal = new Result { Value = 1 } };

                foreach (DesignParameters designParameters in analysisResults.Value)
                {
                    if (designParameters.ShearUtilization >= maxShear.ShearUtilization)
                        maxShear = designParameters;
                }

                combinationResults.ShearSection = new SectionViewProperties
                {
                    Information = project.Settings,
                    Member = project.Member,
                    Parameters = maxShear
                };

                // Starting flexure candidate built from InternalForce(-1), replaced by the last
                // station with the highest flexure utilization.
                DesignParameters minFlexture = new DesignParameters { Forces = new InternalForce(-1) };

                foreach (DesignParameters designParameters in analysisResults.Value)
                {
                    if (designParameters.FlexureUtilization >= minFlexture.FlexureUtilization)
                        minFlexture = designParameters;
                }

                combinationResults.FlexureSection = new SectionViewProperties
                {
                    Information = project.Settings,
                    Member = project.Member,
                    Parameters = minFlexture
                };

                combinationResults.Project = project;
                combinationResults.Result = analysisResults.Value;
                // LoadCase is the 1-based position of the combination in FullLoadCombinations: a
                // key at index 2 gives "3", the same number SetLoadCombinations prints; a key not
                // in the collection gives "0" because IndexOf returns -1.
                combinationResults.LoadCase = "" + (project.Member.StructuralMember.FullLoadCombinations.Collection.IndexOf(analysisResults.Key) + 1);
                combinationResults.Update();

                FactoredResults.Add(combinationResults);
            }
        }

        /// <summary>
        /// Adds one service result set per service combination, labelled by 1-based position in
        /// FullServiceCombinations as factored combinations are; no sections or governing stations
        /// are attached, and the list is not cleared first.
        /// </summary>
        internal void CreateServiceCombinationResults(CompressionProject project)
        {
            foreach (var analysisResults in project.Member.StructuralMember.serviceComboResults)
            {
                var serviceResults = new ServiceCombinationResultProperties();
                serviceResults.Project = project;
                serviceResults.Result = analysisResults.Value;
                serviceResults.LoadCase = "" + (project.Member.StructuralMember.FullServiceCombinations.Collection.IndexOf(analysisResults.Key) + 1);
                serviceResults.Update();

                ServiceComboResults.Add(serviceResults);
            }
        }

        /// <summary>
        /// Builds the service envelope: for each station, the lowest and highest top stress, bottom
        /// stress and deflection Dy over all service combinations.
        /// </summary>
        internal void CreateServiceResults(CompressionProject project)
        {
            AnalysisResult maxResult = new AnalysisResult();
            AnalysisResult minResult = new AnalysisResult();
            ControllingServiceCombinationResultProperties serviceResults = new ControllingServiceCombinationResultProperties();

            foreach (var serviceResult in project.Member.StructuralMember.serviceComboResults)
            {
                AnalysisResult results = serviceResult.Value;

                // As in the moment envelope, only the first combination creates the entries, so
                // every combination must list the same stations in the same order for position i
                // to pair them.
                if (maxResult.Count == 0)
                {
                    foreach (var result in results)
                    {
                        maxResult.Add(new DesignParameters(double.PositiveInfinity, result.Location));
                        minResult.Add(new DesignParameters(double.NegativeInfinity, result.Location));
                    }
                }

                int i = 0;
                foreach (var designParameters in results)
                {
                    // Unlike the moment envelope, these entries are changed in place by value, so
                    // the stored objects stay the ones created above rather than the analysis
                    // stations.
                    var minItem = minResult[i];
                    var maxItem = maxResult[i];

                    // minItem starts from negative infinity and climbs to the largest stress;
                    // maxItem starts from positive infinity and falls to the smallest.
                    if (minItem.TopStress.Value < designParameters.TopStress.Value)
                    {
                        minItem.TopStress.Value = designParameters.TopStress.Value;
                        // Tension and compression limits are copied with each stress update, so an
                        // entry carries the limits of whichever combination last changed its top
                        // or bottom stress; deflection updates below leave the limits alone.
                        minItem.TensionLimit = designParameters.TensionLimit;
                        minItem.CompressionLimit = designParameters.CompressionLimit;
                    }

                    if (maxItem.TopStress.Value > designParameters.TopStress.Value)
                    {
                        maxItem.TopStress.Value = designParameters.TopStress.Value;
                        maxItem.TensionLimit = designParameters.TensionLimit;
                        maxItem.CompressionLimit = designParameters.CompressionLimit;
                    }

                    if (minItem.BotStress.Value < designParameters.BotStress.Value)
                    {
                        minItem.BotStress.Value = designParameters.BotStress.Value;
                        minItem.TensionLimit = designParameters.TensionLimit;
                        minItem.CompressionLimit = designParameters.CompressionLimit;
                    }

                    if (maxItem.BotStress.Value > designParameters.BotStress.Value)
                    {
                        maxItem.BotStress.Value = designParameters.BotStress.Value;
                        maxItem.TensionLimit = designParameters.TensionLimit;
                        maxItem.CompressionLimit = designParameters.CompressionLimit;
                    }

                    if (minItem.Forces.Dy.Value < designParameters.Forces.Dy.Value)
                    {
                        minItem.Forces.Dy.Value = designParameters.Forces.Dy.Value;
                    }

                    if (maxItem.Forces.Dy.Value > designParameters.Forces.Dy.Value)
                    {
                        maxItem.Forces.Dy.Value = designParameters.Forces.Dy.Value;
                    }

                    i++;
                }
            }

            // Names cross over as with moments: maxResult, which ends with the smallest values,
            // becomes MinResult, and minResult, with the largest, becomes MaxResult.
            serviceResults.MinResult = maxResult;
            serviceResults.MaxResult = minResult;
            serviceResults.Project = project;
            serviceResults.Update();

            ControllingServiceResults = serviceResults;
        }

        /// <summary>
        /// Builds the stripping check like erection, but every lift point counts and the center of
        /// lift is their plain average rather than a reaction-weighted one; nothing is built when
        /// there are no factored load results.
        /// </summary>
        internal void CreateStrippingResults(CompressionProject project)
        {
            if (project.Member.StructuralMember.factoredLoadResults.Count > 0)
            {
                AnalysisResult result = project.Member.StrippingResults;

                List<double> liftingPoints = new List<double>();
                foreach (var lifter in project.Member.LiftPoints)
                {
                    liftingPoints.Add(lifter.Value);
                }

                StrippingResultsProperties stripping = new StrippingResultsProperties();
                // Plain average of lift point locations: points at 30 and 90 give 60.
                // Enumerable.Average throws on an empty sequence, so at least one lift point must
                // exist.
                stripping.CenterOfLift = liftingPoints.Average();
                stripping.TiltPotential = project.Member.CalculateTiltPotential(stripping.CenterOfLift);

                foreach (double location in liftingPoints)
                {
                    double horizontal = 0;
                    double vertical = 0;

                    // Same matching as erection: the first Y-translation reaction within 1E-06 of
                    // the lift point, else zero loads.
                    foreach (Reaction reaction in result.reactions)
                    {
                        if (Math.Abs(reaction.Location - location) < 1E-06 && reaction.DoF == DegreesOfFreedom.YTranslation)
                        {
                            // Same split as erection: reaction halved and divided by 1000, with
                            // the horizontal part also divided by the tangent of the minimum
                            // lifting angle.
                            horizontal = reaction.Magnitude / Math.Tan((project.Member.MinLifingAngle).DEG_RAD()) / 2 / 1000;
                            vertical = reaction.Magnitude / 2 / 1000;

                            break;
                        }
                    }

                    stripping.InsertLoads.Add(new Point3D(horizontal, vertical, location));
                }

                foreach (OutputSection section in AdditionalSections)
                {
                    stripping.Sections.Add(section);
                }

                DesignParameters vShear = new DesignParameters
                {
                    Forces = new InternalForce(0),
                    ShearCapacityNominal = new Result { Value = 1 }
                };

                foreach (DesignParameters designParameters in result)
                {
                    if (designParameters.ShearUtilization >= vShear.ShearUtilization)
                        vShear = designParameters;
                }

                stripping.ShearSection = new SectionViewProperties
                {
                    Information = project.Settings,
                    Member = project.Member,
                    Parameters = vShear
                };

                // Flexure starting candidate from InternalForce(-1), unlike erection and handling,
                // which start from the first station.
                DesignParameters mCapacity = new DesignParameters { Forces = new InternalForce(-1) };

                foreach (DesignParameters designParameters in result)
                {
                    if (designParameters.FlexureUtilization >= mCapacity.FlexureUtilization)
                        mCapacity = designParameters;
                }

                stripping.FlexureSection = new SectionViewProperties
                {
                    Information = project.Settings,
                    Member = project.Member,
                    Parameters = mCapacity
                };

                stripping.Project = project;
                stripping.Result = result;
                stripping.LoadCase = "Stripping";
                stripping.Update();

                StrippingResults = stripping;
            }
        }

        /// <summary>
        /// Refreshes the analysis points and the two numbered label lists; each call replaces all
        /// three with new objects.
        /// </summary>
        internal void SetAnalysisResults(CompressionProject project)
        {
            AnalysisResults = GetAnalysisResults(project);
            ServiceCombinations = SetServiceCombinations(project);
            LoadCombinations = SetLoadCombinations(project);
        }

        /// <summary>
        /// Adds a critical section for the controlling shear station, labelled V, and one for the
        /// controlling flexure station, labelled M, each passing when utilization is at most 1:
        /// 0.85 passes and 1.2 fails. It reads what CreateControlSectionResults stored, so that
        /// must run first, and each call appends further sections.
        /// </summary>
        internal void SetCriticalSections(CompressionProject project)
        {
            DesignParameters ms = this.ControllingResults.ShearSection.Parameters;
            DesignParameters mm = this.ControllingResults.FlexureSection.Parameters;

            if (ms != null)
                AddCriticalSection(ms, (ms.ShearUtilization) <= 1, "V");

            if (mm != null)
                AddCriticalSection(mm, (mm.FlexureUtilization) <= 1, "M");
        }

        /// <summary>
        /// Collects, for each Y-restrained support, the largest negative and largest positive Y
        /// reaction over all factored combinations, with magnitudes divided by 1000, and rebuilds
        /// RestraintLoads from them.
        /// </summary>
        internal void SetReactions(CompressionProject project)
        {
            RestraintLoads = new List<double[]>();

            // Keyed by the support's X, which is a fraction of the member length; reactions are
            // matched by dividing their location by Height times 12.
            var points = new Dictionary<double, double[]>();
            foreach (var loadResult in project.Member.StructuralMember.factoredLoadResults)
            {
                foreach (var boundaryCondition in project.Member.StructuralMember.EssentialBCs)
                {
                    if (boundaryCondition.DoF == DegreesOfFreedom.YTranslation)
                    {
                        foreach (var reaction in loadResult.Value.reactions)
                        {
                            // Example: Height 10 gives a length of 120, so a reaction at 60 maps
                            // to 0.5 and matches a support at X 0.5 within 1E-09.
                            if (reaction.DoF == DegreesOfFreedom.YTranslation && Math.Abs((reaction.Location / (project.Member.Height * 12)) - boundaryCondition.Location.X) < 1E-09)
                            {
                                // A support gets an entry only when some reaction matches it, so a
                                // support with no matching reaction produces no row.
                                if (!points.ContainsKey(boundaryCondition.Location.X))
                                    points.Add(boundaryCondition.Location.X, new double[] { 0, 0 });

                                double magnitude = reaction.Magnitude / 1000;
                                // Negative magnitudes feed slot 0 and positive ones slot 1, each
                                // keeping the largest absolute value; a zero reaction changes
                                // neither, and a slot with no reaction of its sign stays 0.
                                if (magnitude < 0)
                                {
                                    if (Math.Abs(magnitude) > points[boundaryCondition.Location.X][0])
                                        points[boundaryCondition.Location.X][0] = Math.Abs(magnitude);
                                }
                                else if (magnitude > 0)
                                {
                                    if (Math.Abs(magnitude) > points[boundaryCondition.Location.X][1])
                                        points[boundaryCondition.Location.X][1] = Math.Abs(magnitude);
                                }
                            }
                        }
                    }
                }
            }

            foreach (var item in points)
            {
                // Row layout: the support location scaled back by Height times 12 (0.5 gives 60
                // for Height 10), the two maxima rounded to 3 decimals, then a trailing 0.
                RestraintLoads.Add(
                    new double[]
                    {
                           item.Key * project.Member.Height * 12,
                           Math.Round(item.Value[0],3),
                           Math.Round(item.Value[1],3),
                           0
                    });
            }
        }

        /// <summary>
        /// Raises AdditionalSections when a property inside any section changes, so observers of
        /// the collection property also see edits made within a section.
        /// </summary>
        private void AdditionalSection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("AdditionalSections");
        }

        /// <summary>
        /// Keeps the Sections of every existing result set in step with AdditionalSections: each
        /// added section is subscribed to and appended to the stripping, handling, erection,
        /// controlling and every factored result set that is not null, and each removed one is
        /// unsubscribed and removed from them. Service and unfactored results are not touched.
        /// </summary>
        private void AdditionalSections_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove have cases; Replace, Move and Reset match none, so they change
            // no result set and only raise the notification at the end.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (var section in e.NewItems)
                    {
                        (section as OutputSection).PropertyChanged += AdditionalSection_PropertyChanged;

                        if (StrippingResults != null)
                            StrippingResults.Sections.Add(section as OutputSection);

                        if (HandlingResults != null)
                            HandlingResults.Sections.Add(section as OutputSection);

                        if (ErectionResults != null)
                            ErectionResults.Sections.Add(section as OutputSection);

                        if (ControllingResults != null)
                            ControllingResults.Sections.Add(section as OutputSection);

                        if (FactoredResults != null)
                        {
                            foreach (var fr in FactoredResults)
                            {
                                fr.Sections.Add(section as OutputSection);
                            }
                        }
                    }
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (var section in e.OldItems)
                    {
                        (section as OutputSection).PropertyChanged -= AdditionalSection_PropertyChanged;

                        if (StrippingResults != null)
                            StrippingResults.Sections.Remove(section as OutputSection);

                        if (HandlingResults != null)
                            HandlingResults.Sections.Remove(section as OutputSection);

                        if (ErectionResults != null)
                            ErectionResults.Sections.Remove(section as OutputSection);

                        if (ControllingResults != null)
                            ControllingResults.Sections.Remove(section as OutputSection);

                        if (FactoredResults != null)
                        {
                            foreach (var fr in FactoredResults)
                            {
                                fr.Sections.Remove(section as OutputSection);
                            }
                        }
                    }
                    break;
            }
            // Raised for every action, including those the switch does not handle.
            NotifyPropertyChanged("AdditionalSections");
        }

        /// <summary>
        /// Reaction-weighted mean location: the sum of magnitude times location over the sum of
        /// magnitudes. Reactions 2 at 0 and 6 at 100 give 600 / 8 = 75. Signs count, and magnitudes
        /// summing to zero make the double division return infinity or NaN rather than throw.
        /// </summary>
        private double CenterOfLift(AnalysisResult results)
        {
            double sumReactions = 0;
            double sumMultipliers = 0;

            foreach (Reaction reaction in results.reactions)
            {
                sumReactions += reaction.Magnitude;
                sumMultipliers += (reaction.Magnitude * reaction.Location);
            }

            return sumMultipliers / sumReactions;
        }

        private void CriticalSections_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("CriticalSections");
        }

        private void FactoredResults_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("FactoredResults");
        }

        /// <summary>
        /// Returns a new empty list on every call, so AnalysisResults holds no stations after
        /// SetAnalysisResults.
        /// </summary>
        private List<AnalysisPoint> GetAnalysisResults(CompressionProject project)
        {
            List<AnalysisPoint> points = new List<AnalysisPoint>();
            return points;
        }

        /// <summary>
        /// Returns the first station with the strictly highest flexure utilization, or null when
        /// the result has no stations; the strict &gt; keeps the first of equal values, unlike the
        /// &gt;= scans in the Create methods.
        /// </summary>
        private DesignParameters GetControllingFlexure(AnalysisResult value)
        {
            double maxFlexureUtilization = double.NegativeInfinity;
            DesignParameters controllingFlexure = null;

            foreach (DesignParameters designParameters in value)
            {
                if (designParameters.FlexureUtilization > maxFlexureUtilization)
                {
                    controllingFlexure = designParameters;
                    maxFlexureUtilization = designParameters.FlexureUtilization;
                }
            }

            return controllingFlexure;
        }

        /// <summary>
        /// Same search as GetControllingFlexure on shear utilization: first station with the
        /// strictly highest value, or null when there are none.
        /// </summary>
        private DesignParameters GetControllingShear(AnalysisResult value)
        {
            double maxShearUtilization = double.NegativeInfinity;
            DesignParameters controllingShear = null;

            foreach (DesignParameters designParameters in value)
            {
                if (designParameters.ShearUtilization > maxShearUtilization)
                {
                    controllingShear = designParameters;
                    maxShearUtilization = designParameters.ShearUtilization;
                }
            }

            return controllingShear;
        }

        private void ServiceComboResults_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("ServiceComboResults");
        }

        /// <summary>
        /// Labels each combination with its 1-based number, a colon and its ToString text, so the
        /// second reads "2: " followed by its text; these numbers match LoadCase in
        /// CreateLoadCombinationResults.
        /// </summary>
        private ObservableCollection<string> SetLoadCombinations(CompressionProject project)
        {
            var loadCombinations = new ObservableCollection<string>();

            int i = 1;
            foreach (LoadCombination combination in project.Member.StructuralMember.FullLoadCombinations.Collection)
            {
                loadCombinations.Add(i.ToString("D") + ": " + combination.ToString());
                i++;
            }

            return loadCombinations;
        }

        /// <summary>
        /// Same labelling for service combinations, matching the LoadCase numbers set in
        /// CreateServiceCombinationResults.
        /// </summary>
        private ObservableCollection<string> SetServiceCombinations(CompressionProject project)
        {
            var serviceCombinations = new ObservableCollection<string>();

            int i = 1;
            foreach (LoadCombination combination in project.Member.StructuralMember.FullServiceCombinations.Collection)
            {
                serviceCombinations.Add(i.ToString("D") + ": " + combination.ToString());
                i++;
            }

            return serviceCombinations;
        }

        private void UnfactoredResults_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("UnfactoredResults");
        }
    }
}
