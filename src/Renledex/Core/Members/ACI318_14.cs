/*
 * Implements ACI 318-14 checks for concrete members: strength-reduction factors, default load
 * combinations, axial capacity, cracking moment, P-M interaction diagrams, biaxial flexure and
 * shear capacity, moment magnification and a wall analysis with second-order effects.
 * CheckCompliance walks each DesignParameters entry of an AnalysisResult. For each entry,
 * SetAllDesignParameters fills in the section, losses, prestress stress, Beta1 and cracking
 * moments, then BiAxialAnalysis solves flexure and ShearCapacity computes shear. The fields
 * member, _results and _pmDiagram are set by CheckCompliance or CalculatePMDiagram and read by the
 * private helpers afterwards, so one of those entry points must run first. Insulated sandwich
 * walls follow separate branches that blend structural-wythe and full-composite results by a
 * composite percentage. WriteFile and ReadFile share one fixed field order.
 */
using Renledex.Analysis.SAC2.Methods;
using Renledex.Analysis.SAC2.Preprocessing;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.Material;
using Renledex.Core.Math;
using Renledex.Core.Reinforcement;
using Renledex.Core.Section;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using static Renledex.Analysis.SAC2.Methods.Structural;
using C = Renledex.Analysis.SAC2.Methods.CrackedSection;
using S = Renledex.Analysis.SAC2.Postprocessing.NodalResults;


namespace Renledex.Core.Members
{
    using Math = System.Math;

    /// <summary>
    /// Holds the member-level ACI 318-14 options (phi factors, second-order settings, manual beta
    /// d, tie flag) together with the member and results being processed during a check. The nested
    /// diagram classes carry the P-M curves that are produced here and used again as solver
    /// starting points.
    /// </summary>
    [Serializable()]
    public class ACI318_14 : CodeCompliance
    {
        //Fields and Properties
        #region

        public AnalysisResult _results;	//for processing results
        /// <summary>
        /// Selects the stiffness reduction returned by GetInertiaReduction; a value outside the
        /// five handled cases makes that method throw. It is written and read as an int in the
        /// binary stream.
        /// </summary>
        public InertiaReductionTypes intertiaReductionType;
        public bool IsPrestressed;
        /// <summary>
        /// Assigned by CheckCompliance and CalculatePMDiagram. SetAllDesignParameters,
        /// FlexureCapacity, PMDiagramPoints, CalculatePMDiagramSandwich and the location overload
        /// of LightweightConcreteFactor read it, so those calls need one of these entry points to
        /// have run first.
        /// </summary>
        public StructuralMember member;	//for processing results
        #region Combined Property Section

        /// <summary>
        /// Starting beta d in RunWallAnalysis whenever second-order effects are on. It is replaced
        /// by a computed ratio when the sway or non-sway totals allow one.
        /// </summary>
        private double _BetaDManual = 0;
        /// <summary>
        /// Phi for compression-controlled sections. AxialNominalStrength is computed by dividing by
        /// this value, so a zero here produces infinite or NaN nominal strengths.
        /// </summary>
        private double _CompressionControlledPhiFactor = 0.65;
        /// <summary>
        /// Chooses which load ratio RunWallAnalysis uses for beta d: NonSway divides total vertical
        /// load by total dead non-sway load, and Sway divides total horizontal load by total
        /// lateral wind.
        /// </summary>
        private BetaD _PDeltaBetaD;
        /// <summary>
        /// When false, axial capacity, flexural capacity (both in FlexureCapacity and in every P-M
        /// point) and shear capacity are each multiplied by 0.85.
        /// </summary>
        private bool columnTiesProvidedOrPrestressed = true;
        /// <summary>
        /// Indexed in parallel with the results list: entry i belongs to the i-th DesignParameters
        /// passed through CheckCompliance. When it is null, the axial strength from the diagrams
        /// and the initial guesses are skipped.
        /// </summary>
        private List<SolidPMDiagram> _pmDiagram = null;
        /// <summary>
        /// None skips the beta d calculation. MomentMagnification sends RunWallAnalysis into its
        /// iterative cracked-stiffness loop, and any other value uses CrackedSection.RunAnalysis.
        /// </summary>
        private SecondOrderEffects _SecondOrderEffect;
        private double _ShearPhiFactor = 0.75;
        private ThermalAnalysisTypes thermalAnalysisType;
        private double _TensionControlledPhiFactor = 0.9;
        /// <summary>
        /// Lower bound of the strand-based tension phi in GetTensionControlledPhi.
        /// OnDeserializing_Method resets it to 0.75.
        /// </summary>
        private double transferControlledPhiFactor = 0.75;

        public double BetaDManual
        {
            get { return _BetaDManual; }
            set { SetField(ref _BetaDManual, value); }
        }

        public bool ColumnTiesProvidedOrPrestressed
        {
            set { SetField(ref columnTiesProvidedOrPrestressed, value); }

            get { return columnTiesProvidedOrPrestressed; }
        }

        public double CompressionControlledPhiFactor
        {
            get { return _CompressionControlledPhiFactor; }
            set { SetField(ref _CompressionControlledPhiFactor, value); }
        }
        /// <summary>
        /// The enum type returned here is the one GetCm casts member load types to before it asks a
        /// combination for a factor.
        /// </summary>
        public override Type GetLoadTypes { get { return typeof(ACI318_14_LoadTypes); } }

        public BetaD PDeltaBetaD
        {
            set { SetField(ref _PDeltaBetaD, value); }
            get { return _PDeltaBetaD; }
        }

        public SecondOrderEffects SecondOrderEffect
        {
            get { return _SecondOrderEffect; }
            set { SetField(ref _SecondOrderEffect, value); }
        }

        public double ShearPhiFactor
        {
            get { return _ShearPhiFactor; }
            set { SetField(ref _ShearPhiFactor, value); }
        }

        public double TensionControlledPhiFactor
        {
            get { return _TensionControlledPhiFactor; }
            set { SetField(ref _TensionControlledPhiFactor, value); }
        }

        public ThermalAnalysisTypes ThermalAnalysisType
        {
            get { return thermalAnalysisType; }
            set { SetField(ref thermalAnalysisType, value); }
        }

        public double TransferControlledPhiFactor
        {
            set { SetField(ref transferControlledPhiFactor, value); }
            get { return transferControlledPhiFactor; }
        }

        #endregion Combined Property Section

        #endregion Fields and Properties

        //Methods
        #region

        public static double CalculateAssumedResistanceFactor(Biaxial.BiAxialParameters par, double TCPhi, double CTPhi)
        {
            // A section with no mild steel whose tension and compression areas are both positive,
            // and no strand with effective prestress area, returns TCPhi without any strain
            // analysis. Otherwise the method finds the bar or strand that reaches its limit strain
            // first, evaluates section resistance at that strain and at 0.005, and interpolates
            // phi from where P/TCPhi falls between the two.
            bool passMild = true;
            if (par.mild.Count > 0)
            {
                double maxCMild = par.mild.Sum(w => w.Object.EffectiveTensionArea);
                double maxCMildComp = 0;
                if (maxCMild > maxCMildComp && par.mild.Sum(w => w.Object.EffectiveCompressionArea) > 0)
                {
                    passMild = false;
                }
            }

            bool passStrand = true;
            if (par.strand.Count > 0)
            {
                if (par.strand.Sum(w => w.Object.EffectivePrestressArea) > 0)
                {
                    passStrand = false;
                }
            }

            if (passStrand && passMild)
            {
                return TCPhi;
            }

            // The section is turned by the angle of the moment vector (Mze, Mye) measured from the
            // x axis. A negative Mze takes 2π minus that angle, so moments on opposite sides of
            // the axis give different rotations.
            double NaDepth0 = new Vector2D(par.Mze, par.Mye).AngleBetween(new Vector2D(1, 0));
            if (par.Mze < 0)
            {
                NaDepth0 = Math.PI * 2 - NaDepth0;
            }

            BaseSection originalSection;
            List<LocatedObject<BaseMildReinforcement>> locatedMild;
            List<LocatedObject<BasePrestressedReinforcement>> locatedStrands;
            // Gives the section and reinforcement positions in the rotated frame. Depths below are
            // measured from the top of that rotated bounding box.
            Analysis.SAC2.Methods.Biaxial.RotateSection(NaDepth0, par.section, par.mild, par.strand, out originalSection, out locatedMild, out locatedStrands);

            double[] SectionProps = new double[2];
            double ecMin = double.MaxValue;
            foreach (var mild in locatedMild)
            {
                double ld = originalSection.BoundingBox.Top - mild.Y;
                double ey = mild.Object.Steel.Yield / mild.Object.Steel.ElasticModulus;
                // Strain gradient at which this bar reaches yield while the top fibre is at ecu.
                // The smallest gradient marks the bar that yields first. Example with ecu 0.003
                // and ey 0.00207: a bar at depth 10 gives 0.000507 and a bar at depth 20 gives
                // 0.000254, so the deeper bar is kept.
                double ec = (ey + par.section.Material.ecu) / ld;
                if (ec > ecMin)
                {
                    continue;
                }

                ecMin = ec;
                SectionProps[0] = ld;
                SectionProps[1] = ey;
            }

            var SectionProps2 = new double[2];
            double epsilonMin = double.MaxValue;
            foreach (var strand in locatedStrands)
            {
                // Effective prestrain: force after losses divided by total strand area, then by
                // strand modulus. The remaining strain to a total of 0.002 plays the role that
                // yield strain plays for bars, and the same smallest-gradient rule selects the
                // governing strand.
                double epsilonpu = (strand.Object.GetForceAfterLosses(par.losses) /
                                    (strand.Object.NumberStrands * strand.Object.StrandArea)) /
                                   strand.Object.Material.ElasticModulus;
                double ld = originalSection.BoundingBox.Top - strand.Y;
                double epsilonRemaining = 0.002 - epsilonpu;
                double epsilonTotalu = (epsilonRemaining + par.section.Material.ecu) / ld;
                if (epsilonTotalu > epsilonMin)
                {
                    continue;
                }

                epsilonMin = epsilonTotalu;
                SectionProps2[0] = ld;
                SectionProps2[1] = epsilonRemaining;
            }

            double ndLimit = SectionProps[0];
            double eyLimit = SectionProps[1];
            // A strand governs only when its gradient is strictly smaller than the best bar's.
            // With no strands, epsilonMin stays at MaxValue and the bar values remain. With no
            // bars, SectionProps stays zero unless a strand replaces it.
            if (epsilonMin < ecMin)
            {
                ndLimit = SectionProps2[0];
                eyLimit = SectionProps2[1];
            }

            // Two strain states for the governing steel: its limit strain and the 0.005
            // tension-controlled strain.
            double[] eySearch = { eyLimit, 0.005 };
            double[] eigenForces = new double[2];
            for (int i = 0; i < 2; i++)
            {
                // Algebraically na = ndLimit·ecu/(ecu+ey), the neutral-axis depth from similar
                // triangles. Example with ndLimit 20 and ecu 0.003: ey 0.002 gives na 12, and
                // 0.005 gives na 7.5. The third entry of each force array is summed as the section
                // resistance at that depth.
                double na = ndLimit / (-par.section.Material.ecu - eySearch[i]) * -par.section.Material.ecu;
                double[] FC = new double[3];
                double[] Fp = new double[3];
                double[] Fm = new double[3];
                Biaxial.ConcreteForce(originalSection, na, par.beta1, out FC);
                Biaxial.StrandForce(originalSection, na, locatedStrands, par.losses, out Fp);
                Biaxial.MildForce(originalSection, na, locatedMild, out Fm);
                eigenForces[i] = FC[2] + Fp[2] + Fm[2];
            }

            double resistance0 = eigenForces[0];
            double resistance1 = eigenForces[1];
            double phiLesser = 0;
            double resistanceFactor = TCPhi;

            phiLesser = resistanceFactor;
            // The factored load is turned back into a nominal value with TCPhi and then placed
            // between the two resistances. Example with resistances 100 and 300, a value of 200,
            // TCPhi 0.9 and CTPhi 0.65: 0.65 + (0.25/200)·100 = 0.775.
            double EccentricityFromPure = par.P / phiLesser;
            if (EccentricityFromPure <= resistance0)
            {
                resistanceFactor = CTPhi;
            }
            else if (EccentricityFromPure >= resistance1)
            {
                resistanceFactor = TCPhi;
            }
            else
            {
                resistanceFactor = (((TCPhi - CTPhi) / (resistance1 - resistance0)) * (EccentricityFromPure - resistance0)) + CTPhi;
            }

            return resistanceFactor;
        }

        /// <summary>
        /// For a given neutral-axis depth and angle, takes a linear strain profile with ecu at the
        /// top of the rotated section, computes each bar's and strand's strain, converts it to phi
        /// with FlexureResistanceFactor and keeps the largest. Example with eu 0.003, naDepth 5 and
        /// a bar at depth 20: strain = 0.0006·15 = 0.009, which is at least 0.005, so phiT applies.
        /// </summary>
        public static double CalculateFlexureResistanceFactor(Biaxial.BiAxialParameters par, double naDepth, double naAngle, double phiT, double phiC)
        {
            double eu = par.section.Material.ecu;
            double TotalRF = 0;
            BaseSection originalSection;
            List<LocatedObject<BaseMildReinforcement>> locatedMild;
            List<LocatedObject<BasePrestressedReinforcement>> locatedStrands;
            Analysis.SAC2.Methods.Biaxial.RotateSection(naAngle, par.section, par.mild, par.strand, out originalSection, out locatedMild, out locatedStrands);
            foreach (var reinforcement in locatedMild)
            {
                double distanceFromInnerFaceToReinforcement;
                distanceFromInnerFaceToReinforcement = originalSection.BoundingBox.Top - reinforcement.Y;
                // Bars with no area are skipped so they cannot raise the factor.
                if (reinforcement.Object.Area <= 0)
                {
                    continue;
                }

                double strainObt = (eu / naDepth) * (distanceFromInnerFaceToReinforcement - naDepth);
                double ey = reinforcement.Object.Steel.Yield / reinforcement.Object.Steel.ElasticModulus;
                TotalRF = Math.Max(FlexureResistanceFactor(strainObt, ey, phiT, phiC), TotalRF);
            }

            foreach (var strand in locatedStrands)
            {
                if (strand.Object.StrandArea <= 0)
                {
                    continue;
                }

                double epsilonpu = (strand.Object.GetForceAfterLosses(par.losses) /
                                    (strand.Object.NumberStrands * strand.Object.StrandArea)) /
                                   strand.Object.Material.ElasticModulus;
                double reinforcementEffectiveDepth = originalSection.BoundingBox.Top - strand.Y;
                double NAdepth = naDepth;
                double distanceFromInnerFaceToReinforcement = reinforcementEffectiveDepth;

                // Strand strain adds the effective prestrain to the flexural strain and is
                // compared against a fixed 0.002 yield strain instead of a material value.
                double strainObt = (eu / NAdepth) * (distanceFromInnerFaceToReinforcement - NAdepth) + epsilonpu;
                double ey = 0.002;
                TotalRF = Math.Max(FlexureResistanceFactor(strainObt, ey, phiT, phiC), TotalRF);
            }

            // With no reinforcement TotalRF stays 0, and the clamp gives phiC. The result always
            // lies in [phiC, phiT] when phiC ≤ phiT.
            return TotalRF.Max(phiC).Min(phiT);
        }

        /// <summary>
        /// A leading boolean says whether an object follows. When it is false, a new default
        /// instance is returned, not null. ReadFile may hand back an instance already present in
        /// references, which then replaces toReturn.
        /// </summary>
        public static ACI318_14 Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            bool hasValue = reader.ReadBoolean();

            var toReturn = new ACI318_14();
            if (hasValue)
            {
                toReturn = toReturn.ReadFile(ref reader, ref references, checkReferences);
            }

            return toReturn;
        }

        //sec_10_2.2 pg. 64
        public double Beta1(double fc)
        {
            // fc is compared on the 4000 and 8000 scale. Between those values beta1 drops 0.05 per
            // 1000, so fc 6000 gives 0.85 − 0.10 = 0.75. The line is continuous, reaching 0.65 at
            // 8000, where the final return takes over.
            if (fc <= 4000)
            {
                return 0.85;
            }

            if (fc < 8000)
            {
                return 0.85 - 0.05 * (fc - 4000) / 1000.0;
            }

            return 0.65;
        }

        //CH3. Equation 22.4.2.2 (From Slide 20 in the lecture notes)
        public double CalculateAxialCapacity(BaseSection sec, List<LocatedObject<BaseMildReinforcement>> bars, List<LocatedObject<BasePrestressedReinforcement>> strands, double losses)
        {
            // Nominal axial capacity is 0.85·fc on the net concrete area plus area-weighted bar
            // yield times bar area, minus strand area times the amount by which effective strand
            // stress exceeds 0.003·Ep. It is reduced by 0.85 without ties, then multiplied by 0.8
            // and the compression phi. Example with fc 5000, gross area 100 and no steel:
            // 425000·0.8·0.65 = 221000.
            double P;
            double phi_c = CompressionControlledPhiFactor, k0 = 0.8;
            double fc = sec.Material.Fc;
            double grossArea = sec.GetPolygon().Area();
            double barArea = bars.Sum(w => w.Object.Area);
            double strandArea = strands.Sum(w => w.Object.StrandArea * w.Object.NumberStrands);
            double barYield = bars.Sum(w => w.Object.Area * w.Object.Steel.Yield) / barArea;
            // With no bars the weighted average is 0/0 (NaN), so it is reset here before it can
            // reach P. The strand terms are reset the same way below.
            if (barArea == 0)
            {
                barYield = 0;
            }

            double strandModulus = strands.Sum(w => w.Object.StrandArea * w.Object.NumberStrands * w.Object.Material.ElasticModulus) / strandArea;
            // The effective strand stress is floored at 0.003·Ep, so the subtracted term in P is
            // never negative.
            double strandStress = (strands.Sum(w => w.Object.StrandArea * w.Object.NumberStrands * w.Object.Material.Ultimate * w.Object.EffectivePullRatio * (1 - losses)) / strandArea).Max(0.003 * strandModulus);
            if (strandArea == 0)
            {
                strandModulus = 0;
                strandStress = 0;
            }

            P = 0.85 * fc * (grossArea - barArea - strandArea) + barYield * barArea - (strandStress - 0.003 * strandModulus).Max(0) * strandArea;
            if (!ColumnTiesProvidedOrPrestressed)
            {
                P *= 0.85;
            }

            return P * k0 * phi_c;
        }

        /// <summary>
        /// Stores the member for later helpers. Sandwich walls are sent to the composite-blending
        /// routine. Other sections get a factored axial strength, its nominal value, and 20 points
        /// for each moment sign. PMDiagramPoints writes each swept axial load into
        /// parameters.Forces.Fx, so that value is left at the last point of the sweep.
        /// </summary>
        public override SolidPMDiagram CalculatePMDiagram(DesignParameters parameters, StructuralMember sm)
        {
            member = sm;
            if (parameters.Section is InsulatedWallSection)
            {
                return CalculatePMDiagramSandwich(ref parameters);
            }

            int pts = 20;
            var toReturn = new SolidPMDiagram();

            parameters.AxialStrength = CalculateAxialCapacity(parameters.Section, member.GetReinforcementAt(parameters.Location, member.MildReinforcement, parameters.Section), member.GetReinforcementAt(parameters.Location, member.PrestressedReinforcement, parameters.Section), parameters.PrestressLosses);
            parameters.AxialResistanceFactor = CompressionControlledPhiFactor;
            parameters.AxialNominalStrength = parameters.AxialStrength / CompressionControlledPhiFactor;
            toReturn.PositiveMoment = PMDiagramPoints(parameters, pts, true);
            toReturn.NegativeMoment = PMDiagramPoints(parameters, pts, false);
            return toReturn;
        }

        /// <summary>
        /// Order matters for each result. SetAllDesignParameters supplies section, losses and axial
        /// strength to BiAxialAnalysis, and ShearCapacity rotates by the NaAngle that
        /// BiAxialAnalysis stores. resultsIndex pairs each result with the diagram at the same
        /// position in pmDiagrams.
        /// </summary>
        public override void CheckCompliance(CompressionMember.MemberState state, StructuralMember mem, ref AnalysisResult results, List<SolidPMDiagram> pmDiagrams = null)
        {
            member = mem;
            _results = results;
            _pmDiagram = pmDiagrams;
            int resultsIndex = 0;
            foreach (DesignParameters result in results)
            {
                DesignParameters parameters = result;

                SetAllDesignParameters(state, ref parameters, resultsIndex); //set noncombined design parameters: phi

                BiAxialAnalysis(ref parameters, resultsIndex);

                ShearCapacity(ref parameters);

                resultsIndex++;
            }
        }

        public void CrackingMoment(BaseSection section, double axial, List<LocatedObject<BasePrestressedReinforcement>> strands, double losses, out double posMom, out double negMom)
        {
            // A null section gives the widest possible cracking moments, MaxValue positive and
            // MinValue negative, so no finite demand reaches them.
            BaseSection section2 = section;
            if (section2 == null)
            {
                posMom = double.MaxValue;
                negMom = double.MinValue;
                return;
            }

            InsulatedWallSection wall = section2 as InsulatedWallSection;
            if (wall != null)
            {
                // Insulated walls compute the cracking moment twice, for the full composite
                // section and for the structural wythe alone, then interpolate between them by
                // PercentComposite.
                double prestressForce = 0;
                foreach (var strand in strands)
                {
                    // This assumes all are straight n number of straands and each strand has total area regarless if it is debonded
                    double decoupledRatio = 1 - (strand.Object.StrandArea - strand.Object.EffectivePrestressArea) / strand.Object.StrandArea;
                    prestressForce += strand.Object.GetForceAfterLosses(losses, decoupledRatio);
                }

                double stress = (axial - prestressForce) / section.Area;
                double sInner = section.St, sOuter = section.Sb;
                // Cracking stress left after axial and prestress stress. Multiplying by St gives
                // the positive cracking moment and by Sb the negative one.
                double SectionCr = ModulusOfRupture(section.Material) - stress;
                double positiveMomentComposite = SectionCr * sInner;
                double negativeMomentComposite = SectionCr * sOuter;
                BaseSection Structural = (wall.TopWytheStructural) ? wall.TopWythe : wall.BotWythe;
                var poly = Structural.GetPolygon();
                // Strands outside the structural wythe polygon are removed from the caller's own
                // list. The index steps back after each removal so the element that shifts into
                // the slot is still tested.
                for (int i = 0; i < strands.Count; i++)
                {
                    if (!poly.ContainsPoint(new Point2D(strands[i].X, strands[i].Y)))
                    {
                        strands.RemoveAt(i);
                        i--;
                    }
                }

                stress = (axial - prestressForce) / Structural.Area;

                sInner = Structural.St;
                sOuter = Structural.Sb;
                SectionCr = ModulusOfRupture(Structural.Material) - stress;
                double positiveMoment = SectionCr * sInner;
                double negativeMoment = SectionCr * sOuter;
                // Linear blend from wythe-only (0) to fully composite (1). Example: wythe 10,
                // composite 30 and PercentComposite 0.25 give 15.
                negMom = Interpolation<double>.Interpolate(0, negativeMoment, 1, negativeMomentComposite, wall.PercentComposite, InterpolationTypes.Linear);
                posMom = Interpolation<double>.Interpolate(0, positiveMoment, 1, positiveMomentComposite, wall.PercentComposite, InterpolationTypes.Linear);
                return;
            }

            double eccentricity = 0;
            double decoupleSum = 0;
            // Solid sections sum bonded prestress force and its first moment about the centroid.
            // Eccentricity is strand Y minus section Cy.
            foreach (var strand in strands)
            {
                // This assumes all are straight n number of straands and each strand has total area regarless if it is debonded
                double decoupledRatio = 1 - (strand.Object.StrandArea - strand.Object.EffectivePrestressArea) / strand.Object.StrandArea;
                double Fp = strand.Object.GetForceAfterLosses(losses, decoupledRatio);
                decoupleSum += Fp;
                double ey = strand.Y - section.Cy;
                eccentricity += Fp * ey;
            }

            // Fibre stress from net axial force over area plus the prestress moment over the
            // section modulus. Cracking moment is the modulus of rupture minus that stress, times
            // the same modulus, using St for positive moment and Sb for negative.
            double C = (axial - decoupleSum) / section.Area + eccentricity / section.St;
            posMom = (ModulusOfRupture(section.Material) - C) * section.St;

            C = (axial - decoupleSum) / section.Area + eccentricity / section.Sb;
            negMom = (ModulusOfRupture(section.Material) - C) * section.Sb;
        }

        /// <summary>
        /// ACI Eq.24.2.3.5a, ACI Eq.24.2.3.6,
        /// </summary>
        public double CrackSection(BaseSection section, List<LocatedObject<BasePrestressedReinforcement>> strands, List<LocatedObject<BaseMildReinforcement>> bars, double losses, double Mz, double P, out double Ieff, out double Aeff)
        {
            // Bisection on the depth cgt. Each pass keeps the polygon pieces on one side of the
            // line at height minus cgt (the upper side for positive Mz, the lower otherwise), adds
            // all strands and bars as modular-ratio transformed areas, and forms the centroid and
            // inertia. The fibre stress k1 at that line is then checked. Ieff and Aeff report the
            // last pass, with Ieff floored at 0.35 of gross inertia. The returned value is cgt.
            Ieff = 0;
            Aeff = 0;
            Renledex.Core.Geometry.MultiPolygon section1 = section.GetPolygon();
            Point2D BoxMin = section1.BoxMin();
            Point2D BoxMax = section1.BoxMax();

            double height = section1.Height();
            double cgt = 0;
            // Search starts at mid-height with a step of half the height. Example with height 10:
            // cgt goes to 5 first, then moves by 2.5, 1.25 and so on, in the direction the stress
            // sign indicates.
            double step = height / 2;
            foreach (var pre in strands)
            {
                // Axial load is reduced by the prestress force after losses before the iteration,
                // so k1 starts from the net axial stress.
                P -= pre.Object.GetForceAfterLosses(losses);
            }

            double k1 = 0;
            for (int itterative = 1; itterative <= 20; itterative++)
            {
                cgt += step;
                double reductionRatio = (height - cgt) / height;
                List<Polygon> splitSection = PolygonSplitter.SplitVertically(section1, reductionRatio);

                List<double> sectionAreas = new List<double>();
                List<double> sectionCentroids = new List<double>();
                List<double> sectionInertia = new List<double>();

                List<double> prestressingAreas = new List<double>();
                List<double> prestressingCentroids = new List<double>();

                List<double> mildAreas = new List<double>();
                List<double> mildCentroids = new List<double>();

                double FirstMoment = 0;

                foreach (var polygon in splitSection)
                {
                    if (Mz > 0)
                    {
                        if (polygon.BoxMax().Y - BoxMin.Y <= height - cgt)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (!(polygon.BoxMax().Y - BoxMin.Y <= height - cgt))
                        {
                            continue;
                        }
                    }

                    // Section Properties
                    double area = polygon.Area();
                    double centroid = polygon.Centroid().Y - BoxMin.Y;
                    double izz = polygon.InertiaXX();
                    double iyy = polygon.InertiaYY();

                    FirstMoment += (area * centroid);

                    sectionAreas.Add(area);
                    sectionCentroids.Add(centroid);
                    sectionInertia.Add(izz);
                }

                foreach (var strand in strands)
                {
                    double ratio = strand.Object.Material.ElasticModulus / section.Material.ElasticModulus;

                    // Strands and bars are transformed by Es/Ec and included whether or not they
                    // lie in the kept concrete pieces.
                    double area = strand.Object.NumberStrands * strand.Object.StrandArea * ratio;
                    double centroid = strand.Y - BoxMin.Y;

                    prestressingAreas.Add(area);
                    prestressingCentroids.Add(centroid);

                    FirstMoment += (area * centroid);
                }

                foreach (var mild in bars)
                {
                    double ratio = mild.Object.Steel.ElasticModulus / section.Material.ElasticModulus;

                    double area = mild.Object.Area * ratio;
                    double centroid = mild.Y - BoxMin.Y;

                    mildAreas.Add(area);
                    mildCentroids.Add(centroid);

                    FirstMoment += (area * centroid);
                }

                Aeff = sectionAreas.Sum() + prestressingAreas.Sum() + mildAreas.Sum();
                double cg = FirstMoment / Aeff;

                Ieff = 0;
                for (int i = 0; i < sectionAreas.Count; i++)
                {
                    double izz = sectionInertia[i];
                    double area = sectionAreas[i];
                    double di = cg - sectionCentroids[i];

                    // Parallel-axis sum for the concrete pieces. The steel terms below add only
                    // A·d², with no own inertia.
                    Ieff = Ieff + (izz + (area * di * di));
                }

                for (int i = 0; i < prestressingAreas.Count; i++)
                {
                    double area = prestressingAreas[i];
                    double di = cg - prestressingCentroids[i];

                    Ieff = Ieff + (area * di * di);
                }

                for (int i = 0; i < mildAreas.Count; i++)
                {
                    double area = mildAreas[i];
                    double di = cg - mildCentroids[i];

                    Ieff = Ieff + (area * di * di);
                }

                k1 = P / Aeff;

                double m = 0;
                foreach (var strand in strands)
                {
                    double di = strand.Y - cg;
                    double fse = strand.Object.GetForceAfterLosses(losses);

                    m += fse * di;
                }

                // The moment carried by the section is Mz minus the prestress moment about the
                // current transformed centroid, and it changes every pass as cg moves.
                double Mr = Mz - m;

                double yt = Math.Abs(cg - (height - cgt));
                double k2 = Ieff / yt;

                // k1 becomes the net stress at the cut line: axial stress minus moment over
                // section modulus (I/yt).
                k1 = k1 - Mr / k2;

                // The step reverses direction when its sign disagrees with the stress sign, then
                // halves, which gives a bisection toward zero stress.
                if ((step * k1) < 0)
                {
                    step = -step;
                }

                step = step / 2;

                // Stops once the stress magnitude is at most 1, or after the 20th pass.
                if (!(Math.Abs(k1) > 1) || itterative >= 20)
                {
                    break;
                }
            }

            double Igross = section.GetPolygon().InertiaXX();

            // The cracked inertia is floored at 0.35 of the gross XX inertia of the section
            // polygon.
            if (Ieff < .35 * Igross)
            {
                Ieff = 0.35 * Igross;
            }

            return cgt;
        }

        /// <summary>
        /// Returns two combinations, 1.4D and 1.2D + 1.6L, keyed by the ACI318_14_LoadTypes enum.
        /// </summary>
        public override List<LoadCombination> DefaultLoadCombinations()
        {
            var toReturn = new List<LoadCombination>();

            // 1.4D
            var ltdead = new LoadCombination();
            ltdead.SetFactor(ACI318_14_LoadTypes.D, 1.4);
            toReturn.Add(ltdead);

            // 1.2D + 1.6L
            var ltlive = new LoadCombination();
            ltlive.SetFactor(ACI318_14_LoadTypes.D, 1.2);
            ltlive.SetFactor(ACI318_14_LoadTypes.L, 1.6);
            toReturn.Add(ltlive);

            return toReturn;
        }

        public Vector2D GetCm(AnalysisResult results, double location, StructuralMember member)
        {
            // Reads end moments at the member ends nearest the location and the forces at the
            // location itself. The current forces supply the combination used to test transverse
            // loads.
            member.GetNearestEnds(location, out double startIndex, out double endIndex);

            //sec 6.6.4.5.3(c), pg. 89, calculate Cm
            InternalForce start = results.GetParametersAt(startIndex).Forces;
            InternalForce end = results.GetParametersAt(endIndex).Forces;
            DesignParameters current = results.GetParametersAt(location);

            var CmResult = new Vector2D();

            double M1et = start.Mz.Value, M2et = end.Mz.Value;
            // End moment ratio for Mz. When its magnitude is above 1 it is inverted, so M1 = 200
            // and M2 = 100 give 0.5, and Cm = 0.6 − 0.4·0.5 = 0.4. Both moments zero gives NaN and
            // Cm 1.0. A zero M2 with nonzero M1 gives infinity, which inverts to 0, so Cm is 0.6.
            double ratiot = M1et / M2et;

            if (Math.Abs(ratiot) > 1.0)
            {
                ratiot = 1.0 / ratiot;
            }

            if ((double.IsNaN(ratiot)))
            {
                CmResult.X = 1.0;
            }
            else
            {
                CmResult.X = 0.6 - 0.4 * ratiot;
            }

            double magnify = 0;
            // A member load with nonzero Fy sets Cm.X to 1.0 unless the current combination gives
            // its load type a factor of zero. Without a combination the factor is taken as 1.
            foreach (var load in member.Loads)
            {
                if (load.Force.Fy != 0)
                {
                    magnify = 1;
                    if (current.Forces.Fy.Combo != null)
                    {
                        magnify = current.Forces.Fy.Combo.GetFactor((ACI318_14_LoadTypes)load.LoadType);
                    }

                    if (magnify != 0)
                    {
                        CmResult.X = 1.0;
                    }
                }
            }

            double M1bt = start.My.Value, M2bt = end.My.Value;
            ratiot = M1bt / M2bt;

            if (Math.Abs(ratiot) > 1.0)
            {
                ratiot = 1.0 / ratiot;
            }

            if ((double.IsNaN(ratiot)))
            {
                CmResult.Y = 1.0;
            }
            else
            {
                // As for the Z axis, this uses the inverted ratio ratiot.
                CmResult.Y = 0.6 - 0.4 * ratiot;
            }

            // Same transverse-load rule for the Y axis, using Fz loads and the Fz combination.
            foreach (var load in member.Loads)
            {
                if (load.Force.Fz != 0)
                {
                    magnify = 1;
                    if (current.Forces.Fz.Combo != null)
                    {
                        magnify = current.Forces.Fz.Combo.GetFactor((ACI318_14_LoadTypes)load.LoadType);
                    }

                    if (magnify != 0)
                    {
                        CmResult.Y = 1.0;
                    }
                }
            }

            return CmResult;
        }

        //sec 6.6.4.5.3(b), pg. 88, calculate EI
        public Vector2D GetEI_Buckling(BaseSection section, List<LocatedReinforcement<BaseMildReinforcement>> mildReinforcement, List<LocatedReinforcement<BasePrestressedReinforcement>> prestressing, double location, double betaD)
        {
            // Each axis takes the largest of three stiffness estimates: reduced gross EI,
            // 0.4·EcIg, and 0.2·EcIg plus steel EI. The result is then divided by 1 + betaD.
            // Example: a governing EI of 1e6 with betaD 0.25 gives 8e5.
            double Izz = 0, Iyy = 0;
            EI_Effective(section, out double Iz, out double Iy);
            Izz = Math.Max(Izz, Iz);
            Iyy = Math.Max(Iyy, Iy);
            EI_Effective_Gross(section, out Iz, out Iy);
            Izz = Math.Max(Izz, Iz);
            Iyy = Math.Max(Iyy, Iy);
            EI_Effective_Reinforcement(section, mildReinforcement, prestressing, location, out Iz, out Iy);
            Izz = Math.Max(Izz, Iz);
            Iyy = Math.Max(Iyy, Iy);
            return new Vector2D()
            {
                X = Izz = Izz / (1 + betaD),
                Y = Iyy = Iyy / (1 + betaD)
            };
        }

        public Vector2D GetP_Critical(Vector2D EI, StructuralMember member, double loc)
        {
            // For each vector component, the member supplies an effective-length factor for that
            // axis. Pc = π²·EI/(K·L)²; EI 1e6, K 1 and L 100 give about 986.96.
            var vec = new Vector2D();
            for (int i = 0; i < vec.Length(); i++)
            {
                double factorK = member.GetBucklingLength(i, loc);
                double length = factorK * member.Length;
                vec[i] = Math.Pow(Math.PI, 2) * EI[i] / Math.Pow(length, 2);
            }

            return vec;
        }

        public double LightweightConcreteFactor(double location)
        {
            // Reads the member's section at the location, so member must already be set. An
            // unhandled concrete type throws InvalidCastException.
            switch (member.GetSection(location).Material.ConcreteType)
            {
                case ConcreteTypes.AllLightweight:
                    return 0.75;
                case ConcreteTypes.SandLightweight:
                    return 0.85;
                case ConcreteTypes.Normalweight:
                    return 1.0;
                default:
                    throw new InvalidCastException();
            }
        }

        public double LightweightConcreteFactor(ConcreteTypes conc)
        {
            // Same factors as the location overload, for callers that already hold the concrete
            // type.
            switch (conc)
            {
                case ConcreteTypes.AllLightweight:
                    return 0.75;
                case ConcreteTypes.SandLightweight:
                    return 0.85;
                case ConcreteTypes.Normalweight:
                    return 1.0;
                default:
                    throw new InvalidCastException();
            }
        }

        public void ModifyLoadsForBetaD(ref List<PointLoad> PL, ref List<DistributedLoad> DL, double beta_s, double beta_ns)
        {
            // Scales the given load objects in place: Fx and Mz by 1 + beta_ns and Fy by 1 +
            // beta_s. Example: beta_ns 0.5 turns Fx 10 into 15. Distributed loads scale both ends.
            for (int i = 0; i < PL.Count(); i++)
            {
                PL[i].Fx = PL[i].Fx * (1 + beta_ns);
                PL[i].Fy = PL[i].Fy * (1 + beta_s);
                PL[i].Mz = PL[i].Mz * (1 + beta_ns);
            }

            for (int i = 0; i < DL.Count(); i++)
            {
                DL[i].StartLoad.Fx *= (1 + beta_ns);
                DL[i].EndLoad.Fx *= (1 + beta_ns);
                DL[i].StartLoad.Fy *= (1 + beta_s);
                DL[i].EndLoad.Fy *= (1 + beta_s);
                DL[i].StartLoad.Mz *= (1 + beta_ns);
                DL[i].EndLoad.Mz *= (1 + beta_ns);
            }
        }

        public Vector2D MomentMagnification(Vector2D Cm, Vector2D EI, Vector2D Pc, double Pu)
        {
            var delta = new Vector2D();
            for (int i = 0; i < delta.Length(); i++)
            {
                // With compression negative, as in the PMDiagramPoints sweep, Pu/(0.75·Pc) is
                // negative and raises delta above Cm. Example: Cm 1, Pu −300 and Pc 1000 give 1/(1
                // − 0.4) = 1.667. Results below 1 are raised to 1.
                double deltaConstant = Cm[i] / (1 + Pu / (0.75 * Pc[i]));
                if (deltaConstant < 1)
                {
                    deltaConstant = Math.Max(deltaConstant, 1);
                }

                delta[i] = deltaConstant;
            }

            return delta;
        }

        public ACI318_14 ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // The reference key is read only when checkReferences is set. A key already in
            // references returns the instance read earlier. A new key is registered before the
            // body is read, so nested references back to this object resolve to it.
            int key = -1;
            if (checkReferences)
            {
                key = reader.ReadInt32();
            }

            if ((references.ContainsKey(key)) && checkReferences)
            {
                return (ACI318_14)references[key];
            }

            if (checkReferences)
            {
                references.Add(key, this);
            }

            // Discards the type name and assembly version string that WriteFile puts ahead of the
            // body.
            reader.ReadString();
            reader.ReadString();

            base.ReadFile(ref reader, ref references, false);

            // Fields are read in the order WriteFile writes them: base data, inertia reduction
            // type, tension phi, compression phi.
            intertiaReductionType = (InertiaReductionTypes)reader.ReadInt32();
            TensionControlledPhiFactor = reader.ReadDouble();
            CompressionControlledPhiFactor = reader.ReadDouble();

            return this;
        }

        public override AnalysisResult RunWallAnalysis(StructuralMember Member, LoadCombination lc, out bool success)
        {
            success = true;
            // Options come from the member's own compliance object, cast to this class, not from
            // the instance this method runs on.
            var compliance = (ACI318_14)Member.Compliance;
            double betaD = 0;

            Member.GenerateLoadCombo(Member, lc, out List<PointLoad> PL, out List<DistributedLoad> DL, out List<TemperatureGradient> TL, out double TotalHoriz, out double TotalVert, out double TotalLateralWind, out double TotalDeadNS);

            if (compliance.SecondOrderEffect != SecondOrderEffects.None)
            {
                // BetaDManual is the default. In NonSway mode with nonzero dead non-sway load,
                // betaD = |TotalVert/TotalDeadNS| capped at 1, so 50 and 100 give 0.5. Sway mode
                // uses horizontal over lateral wind with the same cap.
                betaD = compliance.BetaDManual;
                if (compliance.PDeltaBetaD == BetaD.NonSway && TotalDeadNS != 0)
                {
                    betaD = Math.Min(Math.Abs(TotalVert / TotalDeadNS), 1);
                }
                else if (compliance.PDeltaBetaD == BetaD.Sway && TotalLateralWind != 0)
                {
                    betaD = Math.Min(Math.Abs(TotalHoriz / TotalLateralWind), 1);
                }
            }

            // The model is built with the thermal load factor from the combination, and its
            // stiffness is then adjusted for betaD before any solve.
            InputData inputData = BuildGeometry.BuildStructuralModel_PrismaticMembers(Member, lc.GetFactor(ACI318_14_LoadTypes.T));
            BuildGeometry.ModifyEIForBetaD(ref inputData, betaD);

            if (compliance.SecondOrderEffect == SecondOrderEffects.MomentMagnification)
            {
                StaticOutput OutputGross = default(StaticOutput);
                bool converge = true;
                // Repeats linear solves while ModifyMembersForIcrack reports that members still
                // need a cracked-stiffness update. Loads are rebuilt each pass from deep clones so
                // PL and DL are not altered between passes. A failed solve ends with null.
                while (converge)
                {
                    // step 2
                    AnalysisModel model = new AnalysisModel();
                    ThreeD_Frame_Build_AnalysisModel(inputData, ref model);

                    AnalysisStaticLoads load = BuildLoads.BuildLoadingArrays(Member, inputData, PL.DeepClone(), DL.DeepClone(), null, null);
                    OutputGross = ThreeD_Frame_Static_Analysis(inputData, load, model, false, true, out success);

                    if (success == false)
                    {
                        return null;
                    }

                    var forces = S.Force(OutputGross, 0);
                    var forces2 = S.Moment(OutputGross, 2);

                    converge = C.ModifyMembersForIcrack(Member, ref inputData, forces, forces2);
                }

                // Results and reactions come from the last static output, taken after the cracking
                // loop has settled.
                AnalysisResult resNew = Member.GenerateAnalysisResult(Member, inputData, OutputGross, betaD);
                resNew.SetReactions(Member, OutputGross, inputData);
                return resNew;
            }

            // Methods other than moment magnification go through CrackedSection.RunAnalysis, and a
            // failure returns null.
            AnalysisResult returnResults = C.RunAnalysis(Member, inputData, PL, DL, null, betaD, out success);
            if (!success)
            {
                return null;
            }

            return returnResults;
        }

        //CH5. pg. 90
        public void SetAllDesignParameters(CompressionMember.MemberState state, ref DesignParameters par, int i)
        {
            // Loads the section at this result's location and refreshes its properties before
            // reinforcement is located against it.
            double x = par.Location;
            BaseSection newSection = member.GetSection(x);
            par.Section = newSection;
            par.Section.UpdateSectionProperties();
            var mild = member.GetReinforcementAt(x, member.MildReinforcement, par.Section);
            var strands = member.GetReinforcementAt(x, member.PrestressedReinforcement, par.Section);
            // With diagrams present, axial strength is the last point of the curve matching the
            // sign of My, which is the full-compression end of the PMDiagramPoints sweep. It keeps
            // the sign used in that sweep.
            if (_pmDiagram != null)
            {
                if (par.Forces.My.Value >= 0)
                {
                    par.AxialStrength = _pmDiagram[i].PositiveMoment.Last().Y;
                    par.AxialResistanceFactor = CompressionControlledPhiFactor;
                    par.AxialNominalStrength = par.AxialStrength / par.AxialResistanceFactor;
                }
                else
                {
                    par.AxialStrength = _pmDiagram[i].NegativeMoment.Last().Y;
                    par.AxialResistanceFactor = CompressionControlledPhiFactor;
                    par.AxialNominalStrength = par.AxialStrength / par.AxialResistanceFactor;
                }
            }

            par.PrestressLosses = member.GetLosses(x);
            // Effective reinforcement areas are set for this location before any flexure or phi
            // method reads EffectiveTensionArea, EffectiveCompressionArea or
            // EffectivePrestressArea.
            member.SetEffectiveReinforcementAreas(member.MildReinforcement, member.PrestressedReinforcement, x);

            //prestressing stress
            double total = 0;
            double area = 0;
            foreach (var strand in strands)
            {
                // Effective force per group is area times fpu times pull ratio times (1 − losses).
                // Example: 10 strands of 0.153, fpu 270000, pull 0.75 and losses 0.2 give 247860
                // over 1.53, so fse is 162000.
                total += (strand.Object.NumberStrands * strand.Object.StrandArea * strand.Object.Material.Ultimate * strand.Object.EffectivePullRatio) * (1 - par.PrestressLosses);
                area += strand.Object.StrandArea * strand.Object.NumberStrands;
            }

            par.fse = total / area;

            par.PrestressingStress = total / newSection.GetPolygon().Area();

            // With no strands, fse is 0/0, so it is reset to 0. PrestressingStress is already 0
            // over the gross area.
            if (area == 0)
            {
                par.fse = 0;
            }

            par.Beta1 = Beta1(newSection.Material.Fc);

            double posMom = 0, negMom = 0;
            // Cracking moments use this result's axial force and the located strands. For
            // insulated walls that call also drops strands outside the structural wythe from the
            // strands list.
            double axial = par.Forces.Fx.Value;
            CrackingMoment(par.Section, axial, strands, par.PrestressLosses, out posMom, out negMom);
            par.McrNegative = negMom;
            par.McrPositive = posMom;
        }

        public override void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            // An object already written is emitted only as its reference id. A new object gets the
            // next id, written before its body so ReadFile can register it.
            if ((references.ContainsKey(this)) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }

            if (checkReferences)
            {
                int refCount = references.Count;
                references.Add(this, refCount);
                writer.Write(refCount);
            }

            //Begin writing stuff
            Type codeType = typeof(ACI318_14);   //Using GetType doesn't quite work - use explicit typing
            // Type name and assembly version precede the body. ReadFile reads and discards both
            // strings, so they must stay in this order.
            writer.Write(codeType.FullName);            // add version and keep same format as deserializing step

            //pass version string
            writer.Write(codeType.Assembly.GetName().Version.ToString());

            base.WriteFile(ref writer, ref references, false);

            // Body order must match ReadFile: base data, inertia reduction type, tension phi,
            // compression phi.
            writer.Write((int)intertiaReductionType);
            writer.Write(TensionControlledPhiFactor);
            writer.Write(CompressionControlledPhiFactor);
        }

        private static double FlexureResistanceFactor(double es, double ey, double phiT, double phiC)
        {
            // Yield strain is capped at 0.005, so the interpolation divisor 0.005 − ey is never
            // zero. At exactly 0.005 the middle branch cannot be reached. Example with es 0.0035,
            // ey 0.002, phiC 0.65 and phiT 0.9: 0.65 + (0.25/0.003)·0.0015 = 0.775.
            ey = Math.Min(ey, 0.005);
            double phi;
            if (es < ey)
            {
                phi = phiC;
            }
            else if (es >= 0.005)
            {
                phi = phiT;
            }
            else
            {
                phi = phiC + ((phiT - phiC) / (0.005 - ey)) * (es - ey);
            }

            return phi;
        }

        private void BiAxialAnalysis(ref DesignParameters param, int i)
        {
            // Both moment senses are solved, each seeded with neutral-axis depths read from the
            // stored diagram near this axial load. The sign of Mz picks which one becomes the
            // controlling result and which diagram is attached to the parameters.
            double[] input = InitialGuess(1, param.Forces.Fx.Value, i);
            var positiveMoment = FlexureCapacity(param, input, true);
            input = InitialGuess(-1, param.Forces.Fx.Value, i);
            double[] negativeMoment = FlexureCapacity(param, input, false);
            double[] results = positiveMoment;
            if (_pmDiagram != null)
            {
                param.PMDiagram = _pmDiagram[i].PositiveMoment;
            }

            if (param.Forces.Mz.Value < 0)
            {
                results = negativeMoment;
                if (_pmDiagram != null)
                {
                    param.PMDiagram = _pmDiagram[i].NegativeMoment;
                }
            }

            SetAllFlexuralStrengthResults(ref param, results, positiveMoment, negativeMoment);
        }

        private Vector2D CalculateFlexureDemand(StructuralMember member, AnalysisResult results, int locationIndex, BaseSection section, List<LocatedReinforcement<BaseMildReinforcement>> mildReinforcement, List<LocatedReinforcement<BasePrestressedReinforcement>> prestressing, bool magnifyMoments, double betaD)
        {
            // Demand is the vector (Mz, My), taken from a neighbouring location when both are zero
            // here. Magnification multiplies only these moments, never the axial force.
            Vector2D loadvector = GetLoadVector(results, locationIndex);

            // Multiply moments by magnification (if needed) -- Do Not do on axial
            if (magnifyMoments)
            {
                // Magnification chains the helpers: Cm from the end moments, buckling EI, critical
                // load from EI and effective length, then delta from Cm, Pc and the axial load.
                Vector2D Cm = GetCm(results, results[locationIndex].Location, member);
                double loadAxial = results[locationIndex].Forces.Fx.Value;
                Vector2D EI = GetEI_Buckling(section, mildReinforcement, prestressing, results[locationIndex].Location, betaD);

                Vector2D Pc = GetP_Critical(EI, member, results[locationIndex].Location);

                Vector2D delta = MomentMagnification(Cm, EI, Pc, loadAxial);

                loadvector.X = loadvector.X * delta.X;
                loadvector.Y = loadvector.Y * delta.Y;
            }

            return loadvector;
        }

        private double CalculateFlexureResistanceFactor(Biaxial biax)
        {
            DesignParameters param = biax._designParameters;
            double eu = param.Section.Material.ecu;
            var naDepth = param.NaDepth;
            double TotalRF = 0;
            // With no rotated polygon the factor is 0. Otherwise it follows the same strain rules
            // as the static overload, measuring depth from biax.boxMax. Bars are not skipped for
            // zero area, and the result is not clamped to the phi range.
            if (biax.rotatedPolygon == null)
            {
                return 0;
            }

            foreach (var reinforcement in biax.localMild)
            {
                double distanceFromInnerFaceToReinforcement;
                distanceFromInnerFaceToReinforcement = biax.boxMax.Y - reinforcement.Y;

                double strainObt = (eu / naDepth) * (distanceFromInnerFaceToReinforcement - naDepth);
                double ey = reinforcement.Object.Steel.Yield / reinforcement.Object.Steel.ElasticModulus;
                TotalRF = Math.Max(FlexureResistanceFactor(strainObt, ey, TensionControlledPhiFactor, CompressionControlledPhiFactor), TotalRF);
            }

            foreach (var strand in biax.localStrand)
            {
                double epsilonpu = (strand.Object.GetForceAfterLosses(param.PrestressLosses) /
                                    (strand.Object.NumberStrands * strand.Object.StrandArea)) /
                                   strand.Object.Material.ElasticModulus;
                double reinforcementEffectiveDepth = biax.boxMax.Y - strand.Y;
                double NAdepth = naDepth;
                double distanceFromInnerFaceToReinforcement = reinforcementEffectiveDepth;

                double strainObt = (eu / NAdepth) * (distanceFromInnerFaceToReinforcement - NAdepth) + epsilonpu;
                double ey = 0.002;
                TotalRF = Math.Max(FlexureResistanceFactor(strainObt, ey, TensionControlledPhiFactor, CompressionControlledPhiFactor), TotalRF);
            }

            return TotalRF;
        }

        private SolidPMDiagram CalculatePMDiagramSandwich(ref DesignParameters parameters)
        {
            int pts = 20;
            // The full composite section is swept first, with the composite state set to Ultimate,
            // to give the 100% curves.
            double AxialStrength = CalculateAxialCapacity(parameters.Section,
                member.GetReinforcementAt(parameters.Location, member.MildReinforcement, parameters.Section),
                member.GetReinforcementAt(parameters.Location, member.PrestressedReinforcement, parameters.Section),
                parameters.PrestressLosses);
            var wall = parameters.Section as InsulatedWallSection;
            wall.SetPercentComposite(InsulatedWallSection.CompositeStates.Ultimate);
            parameters.AxialStrength = AxialStrength;
            parameters.AxialResistanceFactor = CompressionControlledPhiFactor;
            double dAxialStrength = parameters.AxialStrength / CompressionControlledPhiFactor;
            List<Point3D> PosMomentSolid = PMDiagramPoints(parameters, pts, true);
            List<Point3D> NegMomentSolid = PMDiagramPoints(parameters, pts, false);

            // From here on parameters.Section is the structural wythe, and it remains so after
            // return because parameters is passed by ref.
            if (wall.TopWytheStructural)
            {
                parameters.Section = wall.TopWythe;
            }
            else
            {
                parameters.Section = wall.BotWythe;
            }

            double cAxialStrength = CalculateAxialCapacity(parameters.Section,
                member.GetReinforcementAt(parameters.Location, member.MildReinforcement, parameters.Section),
                member.GetReinforcementAt(parameters.Location, member.PrestressedReinforcement, parameters.Section),
                parameters.PrestressLosses);
            parameters.AxialStrength = cAxialStrength;
            parameters.AxialResistanceFactor = CompressionControlledPhiFactor;
            double cNominalStrength = parameters.AxialStrength / CompressionControlledPhiFactor;
            var PosMomentSolid_0Percent = PMDiagramPoints(parameters, pts, true);
            var NegMomentSolid_0Percent = PMDiagramPoints(parameters, pts, false);
            // Axial strengths are blended by _compUltimate. Example: wythe 100, full 300 and 0.4
            // give 180.
            parameters.AxialStrength = cAxialStrength + wall._compUltimate * (AxialStrength - cAxialStrength);
            parameters.AxialNominalStrength = cNominalStrength + wall._compUltimate * (dAxialStrength - cNominalStrength);

            // Keeps both curve sets. UpdatePMDiagram fills PositiveMoment and NegativeMoment with
            // curves interpolated at the same composite ratio.
            var toReturnInsulatedDiagram = new InsulatedPMDiagram();
            toReturnInsulatedDiagram.NegativeMoment_0Percent = NegMomentSolid_0Percent;
            toReturnInsulatedDiagram.NegativeMoment_100Percent = NegMomentSolid;
            toReturnInsulatedDiagram.PositiveMoment_0Percent = PosMomentSolid_0Percent;
            toReturnInsulatedDiagram.PositiveMoment_100Percent = PosMomentSolid;
            toReturnInsulatedDiagram.UpdatePMDiagram(wall._compUltimate);
            return toReturnInsulatedDiagram;
        }

        private void CalculateShearCapacities(ref bool pass)
        {
            // Requires _results from CheckCompliance. Each entry gets resultant shear √(Fy²+Fz²)
            // and resultant moment √(My²+Mz²) before the ACI318_14_ShearChecks object computes
            // strength.
            for (int i = 0; i < _results.Count; i++)
            {
                DesignParameters parameters = _results[i];
                parameters.Forces.Fr.Value = Math.Sqrt(Math.Pow(parameters.Forces.Fy.Value, 2) + Math.Pow(parameters.Forces.Fz.Value, 2));
                parameters.Forces.Mr.Value = Math.Sqrt(Math.Pow(parameters.Forces.My.Value, 2) + Math.Pow(parameters.Forces.Mz.Value, 2));

                ACI318_14_ShearChecks checks = new ACI318_14_ShearChecks(member, parameters.Location, ref parameters, this);
                parameters.ShearCapacityUltimate.Value = checks.ShearStrength();

                parameters.ShearResistanceFactor = ShearResistanceFactor();
                // ShearCapacityNominal holds phi times ShearCapacityUltimate here. pass is only
                // ever set to false, so the caller's starting value stands when every entry
                // passes.
                parameters.ShearCapacityNominal.Value = parameters.ShearResistanceFactor * parameters.ShearCapacityUltimate.Value;

                if (Math.Abs(parameters.Forces.Fr.Value) > Math.Abs(parameters.ShearCapacityNominal.Value))
                {
                    pass = false;
                }
            }
        }

        /// <summary>
        /// pg. 544 Precast Prestressed Concrete Bridges
        /// </summary>
        private void EI_Effective(BaseSection section, out double Izz, out double Iyy)
        {
            // EI is the reduction factor from GetInertiaReduction times Ec times each gross
            // inertia.
            double eModulus = section.Material.ElasticModulus;
            double inertiaReductionFactor = GetInertiaReduction();
            double localIzz = section.Izz;
            double localIyy = section.Iyy;
            Izz = inertiaReductionFactor * eModulus * localIzz;
            Iyy = inertiaReductionFactor * eModulus * localIyy;
        }

        private void EI_Effective_Gross(BaseSection section, out double Izz, out double Iyy)
        {
            // Fixed 0.4·Ec·Ig estimate on both axes, one of the three candidates compared in
            // GetEI_Buckling.
            double eModulus = section.Material.ElasticModulus;
            double inertiaReductionFactor = .4;
            double localIzz = section.Izz;
            double localIyy = section.Iyy;
            Izz = inertiaReductionFactor * eModulus * localIzz;
            Iyy = 0.4 * eModulus * localIyy;
        }

        /// <summary>
        /// Uses Parallel Axis Theorem to adjust moment of inertia for steel
        /// </summary>
        private void EI_Effective_Reinforcement(BaseSection section, List<LocatedReinforcement<BaseMildReinforcement>> mildReinforcement, List<LocatedReinforcement<BasePrestressedReinforcement>> prestressing, double location, out double Izz, out double Iyy)
        {
            // Steel stiffness about the polygon centroid: each bar adds Es·(πr⁴/4 + A·d²), and
            // strand groups scale both terms by strand count. The Z and Y of each 3D centroid
            // become X and Y of the 2D point. Reinforcement with no centroid at the location is
            // skipped. Concrete adds 0.2·Ec·Ig.
            Point2D CENTROID = section.GetPolygon().Centroid();
            Izz = 0;
            Iyy = 0;

            foreach (var reinforcement in mildReinforcement)
            {
                double eModulus = reinforcement.Reinforcement.Steel.ElasticModulus;

                if (!reinforcement.GetCentroid(location, out Point3D centroid2))
                {
                    continue;
                }

                var centroid = new Point2D(centroid2.Z, centroid2.Y);
                // Example: a bar of diameter 1 has own inertia π/4·0.5⁴ ≈ 0.0491, the same about
                // both axes.
                double Izz0 = Math.PI / 4 * Math.Pow(reinforcement.Reinforcement.Diameter / 2, 4);
                double Iyy0 = Izz0;
                double Izz1 = reinforcement.Reinforcement.Area;
                double Iyy1 = reinforcement.Reinforcement.Area;
                double DiyyCGssqrd = centroid.X - CENTROID.X;
                double DizzCGssqrd = centroid.Y - CENTROID.Y;

                double IzzTop = Izz0 + Izz1 * DizzCGssqrd * DizzCGssqrd;
                double IyyTop = Iyy0 + Iyy1 * DiyyCGssqrd * DiyyCGssqrd;

                Izz = Izz + (eModulus * IzzTop);
                Iyy = Iyy + (eModulus * IyyTop);
            }

            foreach (var strand in prestressing)
            {
                double eModulus = strand.Reinforcement.Material.ElasticModulus;

                if (!strand.GetCentroid(location, out Point3D centroid2))
                {
                    continue;
                }

                var centroid = new Point2D(centroid2.Z, centroid2.Y);

                double Izz0 = Math.PI / 4 * Math.Pow(strand.Reinforcement.NominalStrandDiameter / 2, 4) * strand.Reinforcement.NumberStrands;
                double Iyy0 = Izz0;
                double Izz1 = strand.Reinforcement.StrandArea * strand.Reinforcement.NumberStrands;
                double Iyy1 = strand.Reinforcement.StrandArea * strand.Reinforcement.NumberStrands;
                double DiyyCGssqrd = centroid.X - CENTROID.X;
                double DizzCGssqrd = centroid.Y - CENTROID.Y;

                double IzzTop = Izz0 + Izz1 * DizzCGssqrd * DizzCGssqrd;
                double IyyTop = Iyy0 + Iyy1 * DiyyCGssqrd * DiyyCGssqrd;

                Izz = Izz + (eModulus * IzzTop);
                Iyy = Iyy + (eModulus * IyyTop);
            }

            double eModulus2 = section.Material.ElasticModulus;

            Izz = (0.2 * eModulus2 * section.Izz) + Izz;
            Iyy = (0.2 * eModulus2 * section.Iyy) + Iyy;
        }

        private double[] FlexureCapacity(DesignParameters parameters, double[] cGuess, bool positiveMoment)
        {
            // Negative bending flips the sign of Mze before solving. Tension phi comes from the
            // strand and bar mix in GetTensionControlledPhi.
            Biaxial.BiAxialParameters par = Biaxial.GetParameters(parameters, member);

            if (!positiveMoment)
            {
                par.Mze *= -1;
            }

            double cPhi = CompressionControlledPhiFactor;
            double tPhi = GetTensionControlledPhi(parameters, par); //Take from 22.4.2.3

            // Fallback values are a near-zero capacity, a neutral axis at mid-height, angle 0 or
            // π, and compression phi. They are returned when the axial load lies outside the
            // compression limit or above the tension capacity.
            double maxCap = 0.000001;
            double naDepth1 = par.section.BoundingBox.Height / 2;
            double NAAngle = positiveMoment ? 0 : Math.PI;
            double resistance = CompressionControlledPhiFactor;
            double nominalcap;

            double tensionAxialCap = MaximumTension(par.mild, par.strand, parameters.PrestressLosses);

            // The solver runs only when |P| does not exceed |AxialStrength| and P does not exceed
            // the maximum tension. Sandwich walls use the composite solver, which takes both seed
            // depths.
            if (Math.Abs(par.P) <= Math.Abs(parameters.AxialStrength) && par.P <= tensionAxialCap)
            {
                // For Post Tensioned Sections with Insulation Composite Action
                double[] moments;
                if (par.section is InsulatedWallSection)
                {
                    moments = Biaxial.FlexureStrength_SandwwichPanel(parameters, member, tPhi, cPhi, positiveMoment, cGuess[0], cGuess[1], double.NaN);
                }
                else
                {
                    moments = Biaxial.FlexureStrength(par, tPhi, cPhi, cGuess[0], double.NaN);
                }

                // Solver output order: capacity, neutral-axis depth, neutral-axis angle,
                // resistance factor.
                maxCap = moments[0];

                naDepth1 = moments[1];

                NAAngle = moments[2];
                resistance = moments[3];
            }

            if (ColumnTiesProvidedOrPrestressed == false)
            {
                maxCap *= 0.85;
            }

            // Results use an 11-entry layout that SetAllFlexuralStrengthResults reads by index:
            // capacity, phi, capacity·phi, NA depth, NA angle, As tension, As compression, Ap, ds
            // tension, ds compression, dp.
            nominalcap = maxCap * resistance;
            FlexureParameters(par, naDepth1, NAAngle, out double As_Tension, out double As_Compression, out double Ap, out double ds_Tension, out double ds_Compression, out double dp);
            return new double[]
            {
                maxCap, resistance, nominalcap, naDepth1, NAAngle, As_Tension, As_Compression,
                Ap,
                ds_Tension, ds_Compression, dp
            };
        }

        private void FlexureParameters(Biaxial.BiAxialParameters par, double naDepth, double naAngle, out double as_T, out double as_C, out double ap, out double ds_T, out double ds_C, out double dp)
        {
            // Splits bars about the neutral axis in the rotated frame and returns area-weighted
            // depths. Strands are all counted regardless of side. Example with na 6 and unit bars
            // at depths 18, 18 and 22: as_T = 3 and ds_T = 58/3 ≈ 19.33.
            double d = 0;
            double dsum = 0;
            Biaxial.RotateSection(naAngle, par.section, par.mild, par.strand, out BaseSection originalSection, out List<LocatedObject<BaseMildReinforcement>> locatedMild, out List<LocatedObject<BasePrestressedReinforcement>> locatedStrands);
            originalSection.UpdateSectionProperties();

            d = 0;
            as_T = 0;
            dsum = 0;
            as_C = 0;

            foreach (var mild in locatedMild)
            {
                if (mild.Object.Area <= 0)
                {
                    continue;
                }

                double hi = originalSection.BoundingBox.Top - mild.Y;
                if (hi > naDepth)
                {
                    as_T = as_T + mild.Object.EffectiveTensionArea;
                    d += mild.Object.EffectiveTensionArea * hi;
                    continue;
                }

                // A bar lying exactly on the neutral axis counts as neither tension nor
                // compression steel.
                if (hi >= naDepth)
                {
                    continue;
                }

                as_C = as_C + mild.Object.EffectiveCompressionArea;
                dsum += mild.Object.EffectiveCompressionArea * hi;
            }

            ds_T = 0;
            if (as_T != 0)
            {
                ds_T = d / as_T;
            }

            ds_C = 0;
            if (as_C != 0)
            {
                ds_C = dsum / as_C;
            }

            ap = 0;
            double apsum = 0;
            d = 0;

            foreach (var strand in locatedStrands)
            {
                if (!(strand.Object.StrandArea > 0))
                {
                    continue;
                }

                double hi = originalSection.BoundingBox.Top - strand.Y;
                ap = ap + strand.Object.EffectivePrestressArea;
                apsum += strand.Object.EffectivePrestressArea * hi;
            }

            // With no effective strand area dp stays 0 instead of dividing by zero. The same guard
            // applies to ds_T and ds_C above.
            dp = 0;
            if (ap == 0)
            {
                return;
            }

            dp = apsum / ap;
        }

        private double GetInertiaReduction()
        {
            // Column and uncracked walls use 0.7, cracked walls and beams 0.35, plates and slabs
            // 0.25. Any other value throws InvalidOperationException.
            switch (intertiaReductionType)
            {
                case InertiaReductionTypes.Column: return .7;
                case InertiaReductionTypes.Wall_Cracked: return .35;
                case InertiaReductionTypes.Wall_Uncracked: return 0.7;
                case InertiaReductionTypes.Beams: return .35;
                case InertiaReductionTypes.PlateSlab: return .25;
                default: throw new InvalidOperationException();
            }
        }

        private Vector2D GetLoadVector(AnalysisResult results, int locationIndex)
        {
            var loadvector = new Vector2D();
            loadvector.X = results[locationIndex].Forces.Mz.Value;

            loadvector.Y = results[locationIndex].Forces.My.Value;

            // When both moments are zero here, the next location is tried. At the last index the
            // previous location is used instead, so a neighbour can supply a direction for the
            // demand vector.
            if (loadvector.L2Norm() == 0 && locationIndex < results.Count - 1)
            {
                loadvector.X = results[locationIndex + 1].Forces.Mz.Value;

                loadvector.Y = results[locationIndex + 1].Forces.My.Value;
            }
            else if (loadvector.L2Norm() == 0 && locationIndex > 0)
            {
                loadvector.X = results[locationIndex - 1].Forces.Mz.Value;

                loadvector.Y = results[locationIndex - 1].Forces.My.Value;
            }

            return loadvector;
        }

        private double GetTensionControlledPhi(DesignParameters parameters, Biaxial.BiAxialParameters par)
        {
            // Sections with tension-area mild steel and no effective prestress area use the full
            // tension phi. Otherwise each strand group earns a phi from its bonded fraction, and
            // the area-weighted mean is clamped between the transfer and tension phis.
            double G10Area = 0;
            double mildArea = 0;
            if (par.strand.Count > 0)
            {
                G10Area = par.strand.Sum(w => w.Object.EffectivePrestressArea);
            }

            if (par.mild.Count > 0)
            {
                mildArea = par.mild.Sum(w => w.Object.EffectiveTensionArea);
            }

            if (mildArea > 0 && G10Area == 0)
            {
                return TensionControlledPhiFactor;
            }

            double ratio = 0;
            foreach (var strand in par.strand)
            {
                double ratio2 = 0;
                double ratio1 = strand.Object.EffectivePrestressArea / strand.Object.StrandArea;
                // Ultimate cancels, leaving pull ratio times (1 − losses). Example: 0.75 and
                // losses 0.2 give 0.6. A bonded fraction of 0.8 then gives (0.2/0.4)·(0.9 − 0.75)
                // + 0.75 = 0.825.
                double ratioStress = strand.Object.EffectivePullRatio * strand.Object.Material.Ultimate * (1 - parameters.PrestressLosses) / strand.Object.Material.Ultimate;
                if (ratio1 < ratioStress)
                {
                    ratio2 = TransferControlledPhiFactor;
                }
                else if (ratio1 < 1)
                {
                    ratio2 = (ratio1 - ratioStress) / (1 - ratioStress) * (TensionControlledPhiFactor - TransferControlledPhiFactor) + TransferControlledPhiFactor;
                }
                else
                {
                    ratio2 = TensionControlledPhiFactor;
                }

                ratio += strand.Object.EffectivePrestressArea * ratio2;
            }

            // With no effective prestress area, including sections without reinforcement, the
            // transfer-controlled phi is returned.
            if (G10Area == 0)
            {
                return TransferControlledPhiFactor;
            }

            return Math.Max(Math.Min(TensionControlledPhiFactor, ratio / G10Area), TransferControlledPhiFactor);
        }

        private double[] InitialGuess(double M, double P, int i)
        {
            // Without diagrams the seed depths are 1. Otherwise the point whose axial value Y is
            // closest to P supplies its Z, the neutral-axis depth stored by PMDiagramPoints. On a
            // tie the later point wins.
            if (_pmDiagram == null)
            {
                return new double[] { 1, 1 };
            }

            if (M >= 0)
            {
                if ((_pmDiagram[i] is InsulatedPMDiagram))
                {
                    var diagram = (_pmDiagram[i] as InsulatedPMDiagram);
                    if ((diagram.PositiveMoment != null) && (diagram.PositiveMoment.Count > 0))
                    {
                        // For sandwich walls both seeds are returned with the 0% curve first and
                        // the 100% curve second. The negative branch keeps the same order,
                        // matching cGuess[0] and cGuess[1] in FlexureCapacity.
                        Point3D start = diagram.PositiveMoment_100Percent.Aggregate((x, y) => Math.Abs(x.Y - P) < Math.Abs(y.Y - P) ? x : y);
                        Point3D end = diagram.PositiveMoment_0Percent.Aggregate((x, y) => Math.Abs(x.Y - P) < Math.Abs(y.Y - P) ? x : y);
                        return new double[] { end.Z, start.Z };
                    }
                    else
                    {
                        return new double[] { 1, 1 };
                    }
                }
                else
                {
                    if ((_pmDiagram[i].PositiveMoment != null) && (_pmDiagram[i].PositiveMoment.Count > 0))
                    {
                        Point3D end = _pmDiagram[i].PositiveMoment.Aggregate((x, y) => Math.Abs(x.Y - P) < Math.Abs(y.Y - P) ? x : y);
                        return new double[] { end.Z };
                    }
                    else
                    {
                        return new double[] { 1 };
                    }
                }
            }

            if ((_pmDiagram[i] is InsulatedPMDiagram))
            {
                var diagram = (_pmDiagram[i] as InsulatedPMDiagram);
                if ((diagram.NegativeMoment != null) && (diagram.NegativeMoment.Count > 0))
                {
                    Point3D start = diagram.NegativeMoment_0Percent.Aggregate((x, y) => Math.Abs(x.Y - P) < Math.Abs(y.Y - P) ? x : y);
                    Point3D end = diagram.NegativeMoment_100Percent.Aggregate((x, y) => Math.Abs(x.Y - P) < Math.Abs(y.Y - P) ? x : y);
                    return new double[] { start.Z, end.Z };
                }
                else
                {
                    return new double[] { 1, 1 };
                }
            }
            else
            {
                if ((_pmDiagram[i].NegativeMoment != null) && (_pmDiagram[i].NegativeMoment.Count > 0))
                {
                    Point3D end = _pmDiagram[i].NegativeMoment.Aggregate((x, y) => Math.Abs(x.Y - P) < Math.Abs(y.Y - P) ? x : y);
                    return new double[] { end.Z };
                }
                else
                {
                    return new double[] { 1 };
                }
            }
        }

        //centroidal yield of the bars, min of yield and fse (reduced by losses) for strands below and above
        private double MaximumTension(List<LocatedObject<BaseMildReinforcement>> mild, List<LocatedObject<BasePrestressedReinforcement>> strands, double losses)
        {
            // Tension capacity is bar tension area times yield, plus strand effective area times
            // the smaller of 0.9·fpu and fse. Example: fpu 270000, pull 0.75 and losses 0.1 give
            // fse 182250, below 243000, so fse is used.
            double MaximumTension = 0;
            foreach (var bar in mild)
            {
                MaximumTension += bar.Object.EffectiveTensionArea * bar.Object.Steel.Yield;
            }

            foreach (var strand in strands)
            {
                double FSULow = 0.9 * strand.Object.Material.Ultimate;
                double FSE = strand.Object.Material.Ultimate * strand.Object.EffectivePullRatio * (1 - losses);
                double FSE2 = FSULow.Min(FSE);
                MaximumTension += strand.Object.EffectivePrestressArea * FSE2;
            }

            return MaximumTension;
        }

        /// <summary>
        /// Adjust Section for slenderness
        /// </summary>
        private void ModifyModelForBetaD(ref InputData inputData, double BetaD)
        {
            // Divides the first column of every MatProp row by 1 + BetaD. UnModifyModelForBetaD
            // multiplies by the same factor, so a pair restores the values only when both use the
            // same BetaD.
            for (int i = 0; i < inputData.MatProp.GetLength(0); i++)
            {
                inputData.MatProp[i, 0] = inputData.MatProp[i, 0] / (1 + BetaD);
            }
        }

        /// <summary>
        /// Gets Modulus of Rupture
        /// </summary>
        private double ModulusOfRupture(Concrete material)
        {
            // Modulus of rupture is the inherited multiplier times the lightweight factor times
            // √fc. Example: a multiplier of 7.5, normalweight concrete and fc 4000 give about
            // 474.3.
            double fr = ModulusOfRuptureMultiplier;
            double lamda = LightweightConcreteFactor(material.ConcreteType);
            double fc = material.Fc;
            return fr * lamda * Math.Sqrt(fc);
        }

        /// <summary>
        /// Runs before the formatter restores fields. Field initializers do not run during this
        /// kind of deserialization, so the transfer phi would otherwise start at 0 when the stream
        /// lacks it.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing_Method(StreamingContext context)
        {
            TransferControlledPhiFactor = 0.75;
        }

        private List<Point3D> PMDiagramPoints(DesignParameters parameters, int pts, bool positiveMoment)
        {
            var toReturn = new List<Point3D>();
            Biaxial.BiAxialParameters par = Biaxial.GetParameters(parameters, member);

            // The sweep runs from factored pure tension down to full compression. Example with
            // AxialStrength 1000, tension 100 and phi 0.9: maxTension is −90, maxCompression 1090,
            // and Fx goes from +90 at i = 0 to −1000 at i = 19.
            var tensionPhi = GetTensionControlledPhi(parameters, par);
            double maxTension = -tensionPhi * MaximumTension(par.mild, par.strand, parameters.PrestressLosses);
            double maxCompression = parameters.AxialStrength - maxTension;
            double epsilon = 0;
            for (int i = 0; i < pts; i++)
            {
                double[] capacities;
                double node;
                parameters.Forces.Fx.Value = (-maxCompression * i / (pts - 1)) - maxTension;

                par.P = parameters.Forces.Fx.Value;
                if (!positiveMoment)
                {
                    // Negative curves set Mze to −1 on every point, so only its sign carries
                    // meaning for the solver.
                    par.Mze = -1;
                }

                capacities = Biaxial.FlexureStrength(par, tensionPhi, CompressionControlledPhiFactor, epsilon, double.NaN);
                if (ColumnTiesProvidedOrPrestressed == false)
                {
                    capacities[0] *= 0.85;
                }

                // Each point stores factored moment (entry 3, the resistance factor, times entry
                // 0) as X, axial load as Y, and neutral-axis depth (entry 1) as Z. That depth
                // seeds the next point's solve.
                node = capacities[3];
                toReturn.Add(new Point3D(node * capacities[0], parameters.Forces.Fx.Value, capacities[1]));
                epsilon = capacities[1];
            }

            return toReturn;
        }

        private void SetAllFlexuralStrengthResults(ref DesignParameters parameters, double[] control, double[] Positive, double[] Negative)
        {
            // Minimum capacity is the smaller of 5λ√fc·Izz/(Cy − bottom) and 0.85·fc·Izz/(top −
            // Cy). It is raised into the control, positive and negative arrays. Control is the
            // same array object as one of the other two, so that array is raised twice to the same
            // value.
            double effectiveModulus = 5 * LightweightConcreteFactor(parameters.Section.Material.ConcreteType) * Math.Sqrt(parameters.Section.Material.Fc) * parameters.Section.Izz / (parameters.Section.Cy - parameters.Section.BoundingBox.Bottom);
            double elasticModulus = 0.85 * parameters.Section.Material.Fc * parameters.Section.Izz / (parameters.Section.BoundingBox.Top - parameters.Section.Cy);

            double minMr = Math.Min(effectiveModulus, elasticModulus);
            control[0] = Math.Max(control[0], minMr);
            Positive[0] = Math.Max(Positive[0], minMr);
            Negative[0] = Math.Max(Negative[0], minMr);

            parameters.AsTension = control[5];
            parameters.AsCompression = control[6];
            parameters.Ap = control[7];
            parameters.dsTension = control[8];
            parameters.dsCompression = control[9];
            parameters.dp = control[10];

            // Negative capacity is stored with a minus sign. Reinforcement data, NA depth and NA
            // angle come from the controlling array only.
            parameters.FlexureCapacityUltimatePositive.Value = Positive[0];
            parameters.FlexureCapacityUltimateNegative.Value = -Negative[0];
            parameters.FlexureResistanceFactorPositive = Positive[1];
            parameters.FlexureResistanceFactorNegative = Negative[1];
            parameters.NaDepth = control[3];
            parameters.NaAngle = control[4];
        }

        //sec 8.3.2, pg. 105, concrete only shear, and sec 8.5.10.5.3, pg. 119-122 for web reinforcement
        private void ShearCapacity(ref DesignParameters param)
        {
            // Concrete shear is 2·λ·√fc·Av, with Av from the section rotated by −NaAngle at dv =
            // 0.8·height. Example: λ 1, fc 4000 and Av 100 give about 12649. NaAngle must already
            // be set by BiAxialAnalysis.
            double L = LightweightConcreteFactor(param.Section.Material.ConcreteType);
            double sqrtFc = Math.Sqrt(param.Section.Material.Fc);

            if (param.Section is InsulatedWallSection wall)
            {
                BaseSection fullSection = param.Section.Rotate(-param.NaAngle);

                double dvEff = .8 * fullSection.Height;
                double AvEff = fullSection.GetShearArea(dvEff);
                double allowableAGeneric = 2 * L * sqrtFc * AvEff;

                BaseSection wythe = wall.GetStructuralWythe().Rotate(-param.NaAngle);
                dvEff = .8 * wythe.Height;
                AvEff = wythe.GetShearArea(dvEff);

                double allowableA = 2 * L * sqrtFc * AvEff;
                // Sandwich walls blend wythe-only and full-section capacity by _compUltimate.
                param.ShearCapacityUltimate.Value = allowableA + (allowableAGeneric - allowableA) * wall._compUltimate;

                param.ShearResistanceFactor = ShearResistanceFactor();

                param.ShearCapacityNominal.Value = param.ShearResistanceFactor * param.ShearCapacityUltimate.Value;
            }
            else
            {
                BaseSection wythe = param.Section.Rotate(-param.NaAngle);

                double dvEff = .8 * wythe.Height;
                double AvEff = wythe.GetShearArea(dvEff);

                double allowable = 2 * L * sqrtFc * AvEff;

                param.ShearCapacityUltimate.Value = allowable;
                param.ShearResistanceFactor = ShearResistanceFactor();
                param.ShearCapacityNominal.Value = param.ShearResistanceFactor * param.ShearCapacityUltimate.Value;
            }

            // Without ties both the unfactored and factored shear values are cut to 85%.
            if (!ColumnTiesProvidedOrPrestressed)
            {
                param.ShearCapacityUltimate.Value *= 0.85;
                param.ShearCapacityNominal.Value *= 0.85;
            }
        }

        //sec. 5.5.4.3(factors beyond 1.0 enter the equation), pg. 76-77, strength reduction factors
        private double ShearResistanceFactor()
        {
            // Returns ShearPhiFactor, so changing that property changes every shear phi computed
            // here.
            return ShearPhiFactor;
        }

        private void SortLoadsSwayNonSway(double Length, List<PointLoad> PL, List<DistributedLoad> DL, out List<PointLoad> PLs, out List<DistributedLoad> DLs, out List<PointLoad> PLns, out List<DistributedLoad> DLns, out double totHoriz, out double totVert)
        {
            // Clones loads into non-sway parts (Fx only) and sway parts (Fy and Mz), so one load
            // can appear in both lists. Totals add point forces directly. Distributed loads add
            // their trapezoid area, with the location span scaled by Length; for example Fx 2 to 4
            // over 0 to 0.5 with Length 10 gives 15.
            PLs = new List<PointLoad>();
            PLns = new List<PointLoad>();
            DLs = new List<DistributedLoad>();
            DLns = new List<DistributedLoad>();
            totVert = 0;
            totHoriz = 0;

            for (int i = 0; i < PL.Count(); i++)
            {
                if (PL[i].Fx != 0)
                {
                    PointLoad p = PL[i].DeepClone();
                    p.Fy = 0;
                    p.Mz = 0;
                    PLns.Add(p);

                    totVert += p.Fx;
                }

                if (PL[i].Fy != 0 || PL[i].Mz != 0)
                {
                    PointLoad p = PL[i].DeepClone();
                    p.Fx = 0;
                    PLs.Add(p);

                    totHoriz += p.Fy;
                }
            }

            for (int i = 0; i < DL.Count(); i++)
            {
                if (DL[i].EndLoad.Fx != 0 || DL[i].StartLoad.Fx != 0)
                {
                    DistributedLoad d = DL[i].DeepClone();
                    d.StartLoad.Mz = 0;
                    d.EndLoad.Fy = 0;
                    d.StartLoad.Fy = 0;
                    d.EndLoad.Mz = 0;
                    DLns.Add(d);

                    totVert += (0.5 * (d.StartLoad.Fx + d.EndLoad.Fx) * (d.EndLoad.Location.X - d.StartLoad.Location.X)) * Length;
                }

                if (DL[i].EndLoad.Fy != 0 || DL[i].StartLoad.Fy != 0 || DL[i].EndLoad.Mz != 0 || DL[i].StartLoad.Mz != 0)
                {
                    DistributedLoad d = DL[i].DeepClone();
                    d.StartLoad.Fx = 0;
                    d.EndLoad.Fx = 0;
                    DLs.Add(d);

                    totHoriz += (0.5 * (d.StartLoad.Fy + d.EndLoad.Fy) * (d.EndLoad.Location.X - d.StartLoad.Location.X)) * Length;
                }
            }
        }

        /// <summary>
        /// Resets Modified Model
        /// </summary>
        private void UnModifyModelForBetaD(ref InputData inputData, double BetaD)
        {
            // Reverses ModifyModelForBetaD by multiplying the first MatProp column back by 1 +
            // BetaD.
            for (int i = 0; i < inputData.MatProp.GetLength(0); i++)
            {
                inputData.MatProp[i, 0] = inputData.MatProp[i, 0] * (1 + BetaD);
            }
        }

        /// <summary>
        /// Keeps the wythe-only (0%) and fully composite (100%) curves for each moment sign. The
        /// inherited PositiveMoment and NegativeMoment hold curves blended between them.
        /// </summary>
        [Serializable()]
        public class InsulatedPMDiagram : SolidPMDiagram
        {
            public List<Point3D> NegativeMoment_0Percent = new List<Point3D>();

            public List<Point3D> NegativeMoment_100Percent = new List<Point3D>();

            public List<Point3D> PositiveMoment_0Percent = new List<Point3D>();

            public List<Point3D> PositiveMoment_100Percent = new List<Point3D>();

            /// <summary>
            /// Both blended curves use the same composite ratio, 0 for wythe-only and 1 for fully
            /// composite.
            /// </summary>
            public void UpdatePMDiagram(double percentComposite)
            {
                PositiveMoment = InterpolateCurve(PositiveMoment_0Percent, PositiveMoment_100Percent, percentComposite);
                NegativeMoment = InterpolateCurve(NegativeMoment_0Percent, NegativeMoment_100Percent, percentComposite);
            }

            private Point3D GetNearestPoint(List<Point3D> Moment, double p)
            {
                // a tracks the point with the smallest Y at or above p, and b the point with the
                // largest Y at or below p. If both exist, the result is interpolated at p. If only
                // one exists it is returned, and an empty list gives a default point.
                var a = new Point3D(0, double.PositiveInfinity, 0);
                var b = new Point3D(0, double.NegativeInfinity, 0);

                foreach (var data in Moment)
                {
                    // Above Diagram
                    if (-data.Y <= -p)
                    {
                        double dif = p - data.Y;
                        double dif2 = p - a.Y;
                        if (dif > dif2)
                        {
                            a = data;
                        }
                    }

                    // Below Diagram
                    if (-data.Y >= -p)
                    {
                        if (p - data.Y < p - b.Y)
                        {
                            b = data;
                        }
                    }
                }

                if (double.IsInfinity(a.Y) == false && double.IsInfinity(b.Y) == false)
                {
                    return a.Interpolate(a.Y, b, b.Y, p, InterpolationTypes.Linear);
                }

                if (double.IsInfinity(b.Y) == false)
                {
                    return b;
                }

                if (double.IsInfinity(a.Y) == false)
                {
                    return a;
                }

                return new Point3D();
            }

            private List<Point3D> InterpolateCurve(List<Point3D> Moment_0Percent, List<Point3D> Moment_100Percent, double percentComposite)
            {
                var output = new List<Point3D>();
                // The blended axial range runs linearly between the two curves' ranges. Example:
                // −500..50 and −1000..100 at 0.5 give −750..75. That range is sampled at as many
                // evenly spaced levels as the 0% curve has points, from max down to min.
                double min0 = Moment_0Percent.Min(x => x.Y);
                double min1 = Moment_100Percent.Min(x => x.Y);
                double max0 = Moment_0Percent.Max(x => x.Y);
                double max1 = Moment_100Percent.Max(x => x.Y);
                double minInterpolate = min0 + percentComposite * (min1 - min0);
                double maxInterpolate = max0 + percentComposite * (max1 - max0);
                double increment = maxInterpolate - minInterpolate;
                int terms = Moment_0Percent.Count;
                double interpolateAlpha;
                for (int i = 0; i < terms; i++)
                {
                    interpolateAlpha = maxInterpolate - (increment * i / (terms - 1));

                    Point3D f = GetNearestPoint(Moment_0Percent, interpolateAlpha);

                    Point3D m = GetNearestPoint(Moment_100Percent, interpolateAlpha);
                    // At each axial level the nearest points of both curves are blended by
                    // percentComposite, and Y is then forced back to the sampled level.
                    Point3D p3d = f.Interpolate(0, m, 1, percentComposite, InterpolationTypes.Linear);
                    p3d.Y = interpolateAlpha;
                    output.Add(p3d);
                }

                return output;
            }
        }

        /// <summary>
        /// Curves produced by PMDiagramPoints: X is factored moment, Y is axial load (compression
        /// negative) and Z is neutral-axis depth, ordered from tension to full compression.
        /// </summary>
        [Serializable()]
        public class SolidPMDiagram
        {
            public List<Point3D> NegativeMoment = new List<Point3D>();

            public List<Point3D> PositiveMoment = new List<Point3D>();
        }
        #endregion Methods
    }
}
