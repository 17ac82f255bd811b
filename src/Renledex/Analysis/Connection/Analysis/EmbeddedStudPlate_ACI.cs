/*
 * Computes and draws the anchorage capacities of a stud plate cast into concrete. In tension it
 * covers stud steel, pullout, side-face blowout and concrete breakout; in shear it covers stud
 * steel, pryout and front and side edge breakout. TensionAnalysis and ShearAnalysis read an
 * EmbeddedStudPlate, multiply each nominal strength by the resistance factor passed in, and store
 * results in properties that the ratio properties then divide by the stored demands. The helpers
 * pass intermediate values to each other through those properties, so the order of assignments
 * matters, and pryout reuses the tension breakout terms, so TensionAnalysis must run before
 * ShearAnalysis. The sign of each shear demand selects the loaded concrete edge, and three drawing
 * methods rebuild a WPF Canvas showing the concrete outline, plate, studs, breakout outline and
 * dimensions.
 */
using Renledex.Core;
using Renledex.Core.Connection;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Controls;
using Renledex.Core.Entity;
using Renledex.Graphics.Dimension;
using System.Collections.Specialized;
using Renledex.Core.Geometry;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using Renledex.Utilities.Enums;
using Line = System.Windows.Shapes.Line;

namespace Renledex.Analysis.Connection.Analysis { 
    /// <summary>
    /// Holds one plate's intermediate factors and factored capacities as public properties.
    /// Capacities that have not been computed start at positive infinity, so they never win a Min
    /// chain and their ratios come out infinite.
    /// </summary>
    [Serializable]
    public class EmbeddedStudPlate_ACI : StaticEntity {
        /// <summary>
        /// Factored tension capacities. Each one is already multiplied by the tension resistance
        /// factor inside TensionAnalysis, so it can be compared directly with TensionDemand.
        /// </summary>
        private double phi_Nsa;
        private double phi_Ncbg;
        private double phi_Npng;
        /// <summary>
        /// Basic single-stud tension breakout strength. NominalConcreteBreakoutStrength_Tension
        /// scales it by the area ratio a_nc / a_nco and the psi factors.
        /// </summary>
        private double n_b;
        /// <summary>
        /// Projected tension failure areas: a_nc for the stud group and a_nco for one stud, in
        /// square units of the plate geometry. Only their ratio enters the breakout strength.
        /// </summary>
        private double a_nc;
        private double a_nco;
        /// <summary>
        /// Tension modification factors, each recomputed by TensionAnalysis from Hef and the edge
        /// distances before the breakout product is formed.
        /// </summary>
        private double psi_ecn;
        private double psi_edn;
        private double psi_cn;
        private double n_p;
        /// <summary>
        /// Starts at 1.4 and no method in this class assigns it, so the tension breakout product
        /// (and pryout through it) carries this 1.4 unless a caller sets Psi_cp.
        /// </summary>
        private double psi_cp = 1.4;
        private double plateTensionCapacity;

        /// <summary>
        /// Factored shear capacities: stud steel, side breakout and pryout. Front and side breakout
        /// perpendicular values are held in the fields further down.
        /// </summary>
        private double phi_Vsa;
        private double phi_Vcbg_side;
        /// <summary>
        /// Pryout capacity: the resistance factor times Kcp times the nominal tension breakout
        /// strength computed by ConcretePryoutStrength_Shear.
        /// </summary>
        private double phi_Vcpg;
        private double a_ncv;
        /// <summary>
        /// Pryout multiplier: 1 for embedments under 2.5 and 2 from 2.5 up, assigned each time
        /// ConcretePryoutStrength_Shear runs.
        /// </summary>
        private double k_cp;
        private double plateShearCapacity;

        /// <summary>
        /// Demands supplied by the caller. The signs of the two shear components decide which
        /// concrete edge the breakout methods treat as loaded, so set them before running any
        /// analysis or drawing.
        /// </summary>
        private double tensionDemand;
        private double perpendicularShear;
        private double parallelShear;

        //========================tension breakout
        private double ca1_FrontTension;
        /// <summary>
        /// Tension edge distances. TensionAnalysis stores the smaller of the front ca1 and ca2
        /// distances as ca1 and the larger as ca2, so ca1 is always the nearer edge.
        /// </summary>
        private double ca2_FrontTension;
        private double ca1_SideTension;
        //======================shear breakout
        private double ca1_Front;
        /// <summary>
        /// Shear edge distances. ca1 is measured from the stud row or column farthest from the
        /// loaded edge to that edge; ca2 is the nearer lateral cover plus the stud inset.
        /// </summary>
        private double ca2_Front;
        private double ca1_Side;
        private double ca2_Side;

        //======================concrete breakout
        private double psi_cvFront = 1.4;
        /// <summary>
        /// Both cracking factors start at 1.4, and each breakout analysis writes 1.4 again before
        /// using its own.
        /// </summary>
        private double psi_cvSide = 1.4;

        //========================projected area
        private double avcFront;
        /// <summary>
        /// Projected shear failure areas for the group and for a single stud, front and side. The
        /// group-to-single ratio scales the basic shear breakout strength.
        /// </summary>
        private double avcoFront;
        private double avcSide;
        private double avcoSide;

        //========================eccentricity of stud group
        private double evFront;
        /// <summary>
        /// Eccentricities of the load on the stud group. The analyses read them through the
        /// eccentricity factors but never assign them, so they stay 0 (factor 1) unless a caller
        /// sets them.
        /// </summary>
        private double evSide;
        private double evTension;

        /// <summary>
        /// Effective embedment depth, rewritten by every analysis as stud length minus head length.
        /// Most tension factors read it, so it must be set before them.
        /// </summary>
        private double hef;
        /// <summary>
        /// Nominal tension breakout strength stored by ConcretePryoutStrength_Shear so the pryout
        /// value can be reported.
        /// </summary>
        private double nominalConcreteBreakoutStrength;
        /// <summary>
        /// Stud steel stress used for steel strength in both tension and shear: the least of the
        /// ultimate strength, 1.9 times yield and 125.
        /// </summary>
        private double effectiveStudYield;
        
        /// <summary>
        /// Factored side-face blowout capacity for the group and the single-stud nominal value it
        /// was built from.
        /// </summary>
        private double phi_NsgbFront;
        private double nsbFront;

        /// <summary>
        /// Net bearing area of a stud head, head area minus shank area, used by pullout and
        /// side-face blowout.
        /// </summary>
        private double abrg;
        /// <summary>
        /// Factored front and side breakout capacities for shear acting perpendicular to the edge.
        /// The parallel values are half of these.
        /// </summary>
        private double phi_Vcbg_FrontPerp;
        private double phi_Vcbg_SidePerp;
        /// <summary>
        /// Front-edge shear breakout terms. FrontBreakoutStrength_Shear multiplies them together
        /// with the area ratio.
        /// </summary>
        private double v_bFront;
        private double psi_ecvFront;
        private double psi_edvFront;
        private double psi_hvFront;

        /// <summary>
        /// Side-edge shear breakout terms, used by SideBreakoutStrength_Shear in the same way as
        /// the front terms.
        /// </summary>
        private double v_bSide;
        private double psi_ecvSide;
        private double psi_edvSide;
        private double psi_hvSide;

        /// <summary>
        /// Seeds the capacities and intermediate values listed here with positive infinity. Before
        /// an analysis runs, each one is then non-governing in a Min and gives an infinite ratio.
        /// Fields not listed keep their default of 0 until an analysis assigns them.
        /// </summary>
        public EmbeddedStudPlate_ACI() {
            Phi_Nsa = double.PositiveInfinity;
            Psi_ecn = double.PositiveInfinity;
            Psi_edn = double.PositiveInfinity;
            Phi_Vcpg = double.PositiveInfinity;
            TensionCapacity = double.PositiveInfinity;
            Phi_Npng = double.PositiveInfinity;
            Psi_cn = double.PositiveInfinity;
            Np = double.PositiveInfinity;
            Kcp = double.PositiveInfinity;
            Phi_Vcbg_Side = double.PositiveInfinity;
            Phi_Vsa = double.PositiveInfinity;
            Nb = double.PositiveInfinity;
            Phi_Ncbg = double.PositiveInfinity;
            Anc = double.PositiveInfinity;
            Anco = double.PositiveInfinity;
            Phi_NsbgFront = double.PositiveInfinity;
            VbFront = double.PositiveInfinity;
            phi_Vcbg_FrontPerp = double.PositiveInfinity;
            plateShearCapacity = double.PositiveInfinity;
        }

        #region Properties

        /// <summary>
        /// Each setter hands the new value and its property name to SetField from the base class.
        /// The name string is what the DependsOn attributes below refer to.
        /// </summary>
        public double Ca1_FrontTension {
            get { return ca1_FrontTension; }
            set { SetField(ref ca1_FrontTension, value, "Ca1_FrontTension"); }
        }
        public double Ca2_FrontTension {
            get { return ca2_FrontTension; }
            set { SetField(ref ca2_FrontTension, value, "Ca2_FrontTension"); }
        }
        public double Ca1_SideTension {
            get { return ca1_SideTension; }
            set { SetField(ref ca1_SideTension, value, "Ca1_SideTension"); }
        }
        /// <summary>
        /// Front shear ca1 depends on the sign of PerpendicularShearDemand at the moment
        /// FrontBreakoutAnalysis runs, because that sign selects bottom or top cover.
        /// </summary>
        public double Ca1_Front {
            get { return ca1_Front; }
            set { SetField(ref ca1_Front, value, "Ca1_Front"); }
        }
        public double Ca2_Front {
            get { return ca2_Front; }
            set { SetField(ref ca2_Front, value, "Ca2_Front"); }
        }
        public double Ca1_Side {
            get { return ca1_Side; }
            set { SetField(ref ca1_Side, value, "Ca1_Side"); }
        }
        public double Ca2_Side {
            get { return ca2_Side; }
            set { SetField(ref ca2_Side, value, "Ca2_Side"); }
        }
        /// <summary>
        /// Group and single-stud projected shear areas. For example, ca1 = 10 gives AvcoFront = 4.5
        /// × 100 = 450.
        /// </summary>
        public double AvcFront {
            get { return avcFront; }
            set { SetField(ref avcFront, value, "AvcFront"); }
        }
        public double AvcoFront {
            get { return avcoFront; }
            set { SetField(ref avcoFront, value, "AvcoFront"); }
        }
        public double AvcSide {
            get { return avcSide; }
            set { SetField(ref avcSide, value, "AvcSide"); }
        }
        public double AvcoSide {
            get { return avcoSide; }
            set { SetField(ref avcoSide, value, "AvcoSide"); }
        }
        /// <summary>
        /// Eccentricities feed 1 / (1 + 2e / (3·ca1 or 3·hef)), capped at 1. For example, EvFront =
        /// 3 with Ca1_Front = 10 gives 1 / 1.2 ≈ 0.833.
        /// </summary>
        public double EvFront {
            get { return evFront; }
            set { SetField(ref evFront, value, "EvFront"); }
        }
        public double EvSide {
            get { return evSide; }
            set { SetField(ref evSide, value, "EvSide"); }
        }
        public double EvTension {
            get { return evTension; }
            set { SetField(ref evTension, value, "EvTension"); }
        }
        /// <summary>
        /// Hef is assigned by TensionAnalysis, FrontBreakoutAnalysis and SideBreakoutAnalysis
        /// alike, always from the same stud, so the last assignment wins but the value is the same.
        /// </summary>
        public double Hef { get { return hef; } set { SetField(ref hef, value, "Hef"); } }
        public double NominalConcreteBreakoutStrength { get { return nominalConcreteBreakoutStrength; } set { SetField(ref nominalConcreteBreakoutStrength, value, "NominalConcreteBreakoutStrength"); } }
        /// <summary>
        /// For example, ultimate 65 and yield 51 give 1.9 × 51 = 96.9, so the result is min(65,
        /// 96.9, 125) = 65.
        /// </summary>
        public double EffectiveStudYield { get { return effectiveStudYield; } set { SetField(ref effectiveStudYield, value, "EffectiveStudYield"); } }
        
        /// <summary>
        /// Tension demand divides every tension capacity below. At 0, a positive capacity gives an
        /// infinite ratio and a zero capacity gives NaN.
        /// </summary>
        public double TensionDemand { get { return tensionDemand; } set { SetField(ref tensionDemand, value, "TensionDemand"); } }

        /// <summary>
        /// Vector sum of the two shear components. For example, 3 and 4 give 5. Only the stud steel
        /// ratio uses it; the breakout ratios use single components.
        /// </summary>
        [DependsOn("PerpendicularShearDemand", "ParallelShearDemand")]
        public double ResultantShearDemand { get { return (PerpendicularShearDemand.Power(2) + ParallelShearDemand.Power(2)).Sqrt(); } }
        /// <summary>
        /// Ratios are capacity over demand, so a value of 1 or more means the capacity covers the
        /// demand. A negative demand gives a negative ratio.
        /// </summary>
        [DependsOn("Phi_Vsa", "ResultantShearDemand")]
        public double ShearStudRatio { get { return Phi_Vsa / ResultantShearDemand; } } 
        [DependsOn("Phi_Nsa", "TensionDemand")]
        public double TensionStudRatio { get { return Phi_Nsa / TensionDemand; } }
        [DependsOn("Phi_Ncbg", "TensionDemand")]
        public double TensionBreakoutRatio { get { return Phi_Ncbg / TensionDemand; } }
        [DependsOn("Phi_Npng", "TensionDemand")]
        public double PulloutRatio { get { return Phi_Npng / TensionDemand; } }
        [DependsOn("Phi_NsbgFront", "TensionDemand")]
        public double SideFaceBlowoutRatio { get { return Phi_NsbgFront / TensionDemand; } }

        /// <summary>
        /// Front breakout is checked twice: the perpendicular capacity against perpendicular
        /// demand, and the halved parallel capacity against parallel demand.
        /// </summary>
        [DependsOn("Phi_Vcbg_FrontPerp", "PerpendicularShearDemand")]
        public double FrontEdgeBreakoutRatioPerp { get { return Phi_VcbgFrontPerp / PerpendicularShearDemand; } }
        [DependsOn("Phi_Vcbg_FrontPar", "ParallelShearDemand")]
        public double FrontEdgeBreakoutRatioPar { get { return Phi_VcbgFrontPar / ParallelShearDemand; } }

        /// <summary>
        /// Side breakout swaps the roles. Its perpendicular capacity faces the parallel demand, and
        /// its halved value faces the perpendicular demand.
        /// </summary>
        [DependsOn("Phi_VcbgFrontPerp", "ParallelShearDemand")]
        public double SideEdgeBreakoutRatioPerp { get { return Phi_VcbgSidePerp / ParallelShearDemand; } }
        [DependsOn("Phi_VcbgFrontPar", "PerpendicularShearDemand")]
        public double SideEdgeBreakoutRatioPar { get { return Phi_VcbgSidePar / PerpendicularShearDemand; } }
        /// <summary>
        /// Pryout is compared with Math.Max of the two signed components, not with the resultant.
        /// For example, perpendicular 5 and parallel 3 divide by 5.
        /// </summary>
        [DependsOn("Phi_Vcpg", "PerpendicularShearDemand", "ParallelShearDemand")]
        public double PryoutRatio { get { return Phi_Vcpg / Math.Max(PerpendicularShearDemand, ParallelShearDemand); } }

        [DependsOn("Phi_Vcbg_Front", "ParallelShearDemand")]
        public double SideEdgeBreakoutRatio { get { return Phi_Vcbg_Side / ParallelShearDemand; } }

        /// <summary>
        /// Setting a negative value here flips the loaded edge in FrontBreakoutCa1, and in the
        /// front drawing, from bottom cover to top cover.
        /// </summary>
        public double PerpendicularShearDemand { get { return perpendicularShear; } set { SetField(ref perpendicularShear, value, "PerpendicularShearDemand"); } }
        public double ParallelShearDemand { get { return parallelShear; } set { SetField(ref parallelShear, value, "ParallelShearDemand"); } }

        /// <summary>
        /// Each shear capacity is the least of stud steel, pryout and the breakout capacity for
        /// that direction. For example, Vsa 40, Vcpg 30 and side breakout 25 give 25.
        /// </summary>
        public double ParallelShearCapacity { get { return Phi_Vsa.Min(Phi_Vcpg).Min(Phi_VcbgSidePerp); } }
        public double PerpendicularShearCapacity { get { return Phi_Vsa.Min(Phi_Vcpg).Min(Phi_VcbgFrontPerp); } }

        /// <summary>
        /// The factored tension capacities, each written once per TensionAnalysis call.
        /// </summary>
        public double Phi_Nsa { get { return phi_Nsa; } set { SetField(ref phi_Nsa, value, "Phi_Nsa"); } }
        public double Phi_Ncbg { get { return phi_Ncbg; } set { SetField(ref phi_Ncbg, value, "Phi_Ncbg"); } }
        public double Phi_Npng { get { return phi_Npng; } set { SetField(ref phi_Npng, value, "Phi_Npng"); } }
        /// <summary>
        /// The property name differs in letter order from its backing field phi_NsgbFront, but both
        /// refer to the same value.
        /// </summary>
        public double Phi_NsbgFront { get { return phi_NsgbFront; } set { SetField(ref phi_NsgbFront, value, "Phi_NsbgFront"); } }

        public double NsbFront { get { return nsbFront; } set { SetField(ref nsbFront, value, "NsbFront"); } }
        /// <summary>
        /// Intermediate tension terms exposed so they can be reported next to the capacities they
        /// produce.
        /// </summary>
        public double Abrg { get { return abrg; } set { SetField(ref abrg, value, "Abrg"); } }
        public double Nb { get { return n_b; } set { SetField(ref n_b, value, "Nb"); } }
        public double Anc { get { return a_nc; } set { SetField(ref a_nc, value, "Anc"); } }
        public double Anco { get { return a_nco; } set { SetField(ref a_nco, value, "Anco"); } }
        public double Psi_ecn { get { return psi_ecn; } set { SetField(ref psi_ecn, value, "Psi_ecn"); } }
        public double Psi_edn { get { return psi_edn; } set { SetField(ref psi_edn, value, "Psi_edn"); } }
        public double Psi_cn { get { return psi_cn; } set { SetField(ref psi_cn, value, "Psi_cn"); } }
        public double Np { get { return n_p; } set { SetField(ref n_p, value, "Np"); } }
        public double Psi_cp { get { return psi_cp; } set { SetField(ref psi_cp, value, "Psi_cp"); } }
        public double TensionCapacity { get { return plateTensionCapacity; } set { SetField(ref plateTensionCapacity, value, "TensionCapacity"); } }

        /// <summary>
        /// Factored shear capacities. Phi_VcbgFrontPerp and Phi_VcbgSidePerp are set by the
        /// breakout analyses; the parallel variants are derived from them.
        /// </summary>
        public double Phi_Vsa { get { return phi_Vsa; } set { SetField(ref phi_Vsa, value, "Phi_Vsa"); } }
        public double Phi_VcbgFrontPerp { get { return phi_Vcbg_FrontPerp; } set { SetField(ref phi_Vcbg_FrontPerp, value, "Phi_VcbgFrontPerp"); } }
        /// <summary>
        /// Parallel front breakout is half the perpendicular value. For example, 20 gives 10.
        /// </summary>
        [DependsOn("Phi_VcbgFrontPerp")]
        public double Phi_VcbgFrontPar { get { return Phi_VcbgFrontPerp / 2; } }
        public double Phi_VcbgSidePerp { get { return phi_Vcbg_SidePerp; } set { SetField(ref phi_Vcbg_SidePerp, value, "Phi_VcbgSidePerp"); } }
        [DependsOn("Phi_VcbgSidePerp")]
        public double Phi_VcbgSidePar { get { return Phi_VcbgSidePerp / 2; } }
        public double Phi_Vcbg_Side { get { return phi_Vcbg_side; } set { SetField(ref phi_Vcbg_side, value, "Phi_Vcbg_Side"); } }
        public double Phi_Vcpg { get { return phi_Vcpg; } set { SetField(ref phi_Vcpg, value, "Phi_Vcpg"); } }

        public double VbFront { get { return v_bFront; } set { SetField(ref v_bFront, value, "VbFront"); } }
        public double Psi_ecvFront { get { return psi_ecvFront; } set { SetField(ref psi_ecvFront, value, "Psi_ecvFront"); } }
        public double Psi_edvFront { get { return psi_edvFront; } set { SetField(ref psi_edvFront, value, "Psi_edvFront"); } }
        public double Psi_cvFront { get { return psi_cvFront; } set { SetField(ref psi_cvFront, value, "Psi_cvFront"); } }
        public double Psi_hvFront { get { return psi_hvFront; } set { SetField(ref psi_hvFront, value, "Psi_hvFront"); } }

        public double VbSide { get { return v_bSide; } set { SetField(ref v_bSide, value, "VbSide"); } }
        public double Psi_ecvSide { get { return psi_ecvSide; } set { SetField(ref psi_ecvSide, value, "Psi_ecvSide"); } }
        public double Psi_edvSide { get { return psi_edvSide; } set { SetField(ref psi_edvSide, value, "Psi_edvSide"); } }
        public double Psi_cvSide { get { return psi_cvSide; } set { SetField(ref psi_cvSide, value, "Psi_cvSide"); } }
        public double Psi_hvSide { get { return psi_hvSide; } set { SetField(ref psi_hvSide, value, "Psi_hvSide"); } }

        /// <summary>
        /// Pryout multiplier exposed for reporting; ConcretePryoutStrength_Shear sets it before
        /// using it.
        /// </summary>
        public double Kcp { get { return k_cp; } set { SetField(ref k_cp, value, "Kcp"); } }

        /// <summary>
        /// Minimum of front perpendicular breakout, pryout and stud steel, the same combination as
        /// PerpendicularShearCapacity.
        /// </summary>
        [DependsOn("Phi_Vcbg", "Phi_Vcpg", "Phi_Vsa")]
        public double ShearCapacity { get { return Phi_VcbgFrontPerp.Min(Phi_Vcpg).Min(Phi_Vsa); } }

        #endregion

        #region Public Methods

        #region Tension Analysis

        /// <summary>
        /// Fills every tension property for the plate. The order is needed because later steps read
        /// earlier results: Hef feeds blowout, areas and factors; EffectiveStudYield feeds Phi_Nsa;
        /// Abrg feeds pullout and blowout; Anc, Nb, Psi_edn, Psi_cn and Anco feed Phi_Ncbg. Call it
        /// after setting PerpendicularShearDemand, because the front ca1 distance depends on its
        /// sign.
        /// </summary>
        public void TensionAnalysis(EmbeddedStudPlate plate, double TensionResistanceFactor) {
            // The two front distances are sorted so ca1 is the nearer edge. For example, side
            // distance 6 and bottom distance 18 give Ca1 = 6 and Ca2 = 18.
            Ca2_FrontTension = Math.Max(FrontBreakoutCa2(plate), FrontBreakoutCa1(plate));
            Ca1_FrontTension = Math.Min(FrontBreakoutCa2(plate), FrontBreakoutCa1(plate));
            // Hef must be set before the blowout, area and factor calls below, all of which read
            // the property.
            Hef = EffectiveEmbedmentDepth(plate.Studs);
            // The steel stress is capped three ways, at the ultimate strength, 1.9 times yield and
            // 125, and the lowest cap applies.
            EffectiveStudYield = Math.Min(plate.Studs.SteelProps.Ultimate, Math.Min(1.9 * plate.Studs.SteelProps.Yield, 125));
            Phi_Nsa = TensionResistanceFactor * NominalStrengthInTension(plate);
            // Bearing area must be set before pullout and side-face blowout, which both read Abrg.
            Abrg = plate.Studs.HeadArea - plate.Studs.Area;
            Phi_Npng = TensionResistanceFactor * ConcretePulloutStrength_Tension(plate);
            // The smallest row spacing is passed to the blowout check, or 0 when the pattern has
            // no row spacings. Spacing 0 makes the group factor exactly 1.
            Phi_NsbgFront = TensionResistanceFactor * SideFaceBlowout(plate, Ca1_FrontTension, Ca2_FrontTension, plate.Pattern.RowSpacing.Count > 0 ? plate.Pattern.RowSpacing.Min(w => w.Space) : 0);
            // The group area, Nb, the three factors and the single-stud area are all computed
            // before the breakout product that combines them.
            Anc = ProjectedConcreteFailureAreaGroup_Tension(plate);
            Nb = BasicConcreteBreakoutStrength_Tension(plate);
            Psi_ecn = ModificationFactor_Eccentricity_Tension(plate);
            Psi_edn = ModificationFactor_EdgeEffects_Tension(plate, Ca1_FrontTension);
            Psi_cn = ModificationFactor_TensileStrength();
            Anco = ProjectedConcreteFailureAreaStud_Tension(plate);
            // This product also feeds pryout, because ConcretePryoutStrength_Shear reads the same
            // stored Anc, Anco, psi factors and Nb.
            Phi_Ncbg = TensionResistanceFactor * NominalConcreteBreakoutStrength_Tension(plate);
        }

        /// <summary>
        /// Group blowout is the single-stud value times 1 + s / (6·ca1). For example, s = 6 and ca1
        /// = 6 give a factor of about 1.167. The single-stud value is stored in NsbFront.
        /// </summary>
        private double SideFaceBlowout(EmbeddedStudPlate plate, double ca1, double ca2, double Spacing) {
            double minSpacing = 1 + Spacing / (6 * ca1);
            NsbFront = SingleStudSideFaceBlowout(ca1, ca2, plate);
            return minSpacing * NsbFront;
        }

        /// <summary>
        /// Returns the single-stud blowout strength, converted from pounds to kips like the
        /// breakout methods.
        /// </summary>
        private double SingleStudSideFaceBlowout(double ca1, double ca2, EmbeddedStudPlate plate) {
            // d is the corner ratio ca2 / ca1 and n is the smallest stud spacing in either
            // direction. When there are no row spacings, n starts at 0 and the column minimum
            // cannot raise it.
            double d = 0;
            double n = 0;
            if (plate.Pattern.RowSpacing.Count > 0) {
                n = plate.Pattern.RowSpacing.Min(w => w.Space);
            }
            if (plate.Pattern.ColSpacing.Count > 0) {
                n = n.Min(plate.Pattern.ColSpacing.Min(w => w.Space));
            }
            // Blowout is checked only for a deep stud close to the edge with closely spaced studs:
            // Hef above 2.5·ca1 and n below 6·ca1. Otherwise infinity is returned so blowout never
            // governs.
            if (Hef > 2.5 * ca1 && n < 6 * ca1) {
                double fc = plate.Concrete.Fc;
                // Strengths below 1000 are treated as given in thousands and scaled up. For
                // example, 4 becomes 4000 before the square root.
                if (fc < 1000)
                    fc = fc * 1000;
                double nsb = (160 * ca1 * Math.Sqrt(Abrg) * 1 * Math.Sqrt(fc)).LB_KIP();
                // Near a corner the strength is reduced by (1 + d) / 4, with d clamped to 1..3.
                // For example, ca2 = 6 and ca1 = 4 give d = 1.5 and a factor of 0.625.
                if (ca2 < 3 * ca1) {
                    d = ca2 / ca1;
                    d = (d.Min(3)).Max(1);
                    nsb *= (1 + d) / 4;
                }
                return nsb;
            }
            return double.PositiveInfinity;
        }
        #endregion

        #region Shear Analysis

        /// <summary>
        /// Runs front breakout, pryout, side breakout and stud steel in that order. Pryout reads
        /// the tension breakout terms left by TensionAnalysis, so that method must have run on the
        /// same plate first. Until then Anc and Anco are both infinite and their quotient is NaN.
        /// Phi_Vsa comes last because it reads EffectiveStudYield, which the breakout analyses set.
        /// </summary>
        public void ShearAnalysis(EmbeddedStudPlate plate, double ShearResistanceFactor) {
            FrontBreakoutAnalysis(plate, ShearResistanceFactor);
            // The pryout strength is Kcp times the unfactored tension breakout strength, then
            // multiplied by the shear resistance factor here.
            Phi_Vcpg = ShearResistanceFactor * ConcretePryoutStrength_Shear(plate);
            SideBreakoutAnalysis(plate, ShearResistanceFactor);
            // Steel shear strength uses the same stress × area × stud count as steel tension
            // strength.
            Phi_Vsa = ShearResistanceFactor * SingleStudNominalStrength_Shear(plate);
        }

        /// <summary>
        /// Builds the front-edge shear breakout capacity from ca1 (distance to the loaded bottom or
        /// top edge), ca2 (nearer side cover) and the group and single-stud areas. The factors are
        /// computed before the final product that multiplies them.
        /// </summary>
        public void FrontBreakoutAnalysis(EmbeddedStudPlate plate, double ShearResistanceFactor) {
            // Unlike TensionAnalysis, this does not sort the two distances; ca1 is always the
            // across-plate distance to the loaded edge.
            Ca2_Front = FrontBreakoutCa2(plate);
            Ca1_Front = FrontBreakoutCa1(plate);
            Hef = EffectiveEmbedmentDepth(plate.Studs);
            EffectiveStudYield = Math.Min(plate.Studs.SteelProps.Ultimate, Math.Min(1.9 * plate.Studs.SteelProps.Yield, 125));
            // The lateral covers are measured from the outer stud column. That is the plate cover
            // plus the stud inset.
            AvcFront = ProjectedConcreteFailureAreaGroup_Shear(plate, Ca1_Front, plate.LeftCover + plate.WidthStudCover, plate.RightCover + plate.WidthStudCover, plate.Pattern.TotalWidth());
            // For example, ca1 = 10 gives AvcoFront = 450. The ratio AvcFront / AvcoFront scales
            // VbFront.
            AvcoFront = ProjectedConcreteFailureAreaStud_Shear(plate, Ca1_Front);
            // With ca1 = 10 and ca2 = 6, ca2 is below 15, so the factor is 0.7 + 0.3 × 6 / 15 =
            // 0.82.
            Psi_edvFront = ModificationFactor_EdgeEffects_Shear(plate, Ca1_Front, Ca2_Front);
            Psi_cvFront = 1.4;
            // EvFront is not assigned here, so at its default of 0 this factor is 1.
            Psi_ecvFront = ModificationFactor_Eccentricity_Shear(plate, Ca1_Front, EvFront);
            // The lightweight factor is passed as 1.
            VbFront = BasicConcreteBreakoutStrength_Shear(plate, 1, Ca1_Front);
            // For example, ca1 = 10 in a 12-thick slab gives sqrt(15 / 12) ≈ 1.118. Values below 1
            // are raised to 1.
            Psi_hvFront = ModificationFactor_Thickness(plate, Ca1_Front);
            // The unfactored product is computed first, then multiplied by the resistance factor.
            double vAnc = FrontBreakoutStrength_Shear();
            Phi_VcbgFrontPerp = ShearResistanceFactor * vAnc;
        }

        /// <summary>
        /// Mirror of FrontBreakoutAnalysis for the side edges. ca1 runs across the plate width to
        /// the right edge, or to the left edge when ParallelShearDemand is negative, and ca2 is the
        /// nearer of top and bottom cover plus the length inset.
        /// </summary>
        public void SideBreakoutAnalysis(EmbeddedStudPlate plate, double ShearResistanceFactor) {
            // ca2 takes the nearer of top and bottom cover plus the stud inset along the length.
            Ca2_Side = SideBreakoutCa2(plate);
            Ca1_Side = SideBreakoutCa1(plate);
            Hef = EffectiveEmbedmentDepth(plate.Studs);
            EffectiveStudYield = Math.Min(plate.Studs.SteelProps.Ultimate, Math.Min(1.9 * plate.Studs.SteelProps.Yield, 125));
            // Here the top and bottom covers are used, plus the stud inset along the length, with
            // the total height of the stud pattern as the central width.
            AvcSide = ProjectedConcreteFailureAreaGroup_Shear(plate, Ca1_Side, plate.TopCover + plate.LengthStudCover, plate.BottomCover + plate.LengthStudCover, plate.Pattern.TotalHeight());
            AvcoSide = ProjectedConcreteFailureAreaStud_Shear(plate, Ca1_Side);
            Psi_edvSide = ModificationFactor_EdgeEffects_Shear(plate, Ca1_Side, Ca2_Side);
            Psi_cvSide = 1.4;
            // EvSide, like EvFront, is only read here, so it is 0 unless a caller sets it.
            Psi_ecvSide = ModificationFactor_Eccentricity_Shear(plate, Ca1_Side, EvSide);
            VbSide = BasicConcreteBreakoutStrength_Shear(plate, 1, Ca1_Side);
            Psi_hvSide = ModificationFactor_Thickness(plate, Ca1_Side);
            double vAnc = SideBreakoutStrength_Shear();
            Phi_VcbgSidePerp = ShearResistanceFactor * vAnc;
        }

        #endregion

        #region Tension
        /// <summary>
        /// Returns true only when the pattern that plate.EffectiveStudPattern builds for a spacing
        /// of 3·hef keeps at least two rows and two columns. For example, hef = 4 uses 12. The
        /// reduced pattern is handed back through newPattern in every case.
        /// </summary>
        public bool ConsiderConcreteBreakoutInTension(EmbeddedStudPlate plate, out StudPattern newPattern) {
            double ss = 3 * EffectiveEmbedmentDepth(plate.Studs);
            newPattern = plate.EffectiveStudPattern(ss);
            if (newPattern.NumRows <= 1) {
                return false;
            }
            else if (newPattern.NumCols <= 1) {
                return false;
            }
            return true;
        }
        public double ConcreteBreakoutStrength_Tension(EmbeddedStudPlate plate, double fc, double lambda_a) {
            return 0;
        }
        /// <summary>
        /// Pullout for the group is the stud count times the single-stud value. For example, 4
        /// studs at 10 each give 40.
        /// </summary>
        public double ConcretePulloutStrength_Tension(EmbeddedStudPlate plate) {
            return plate.Pattern.NumberOfStuds * SingleStudPulloutStrength(plate.Studs, plate.Concrete.Fc);
        }
        /// <summary>
        /// Follows the same fc scaling rule as blowout. For example, fc = 4000 and Hef = 4 give 24
        /// × 63.25 × 8 ≈ 12,143 lb before conversion.
        /// </summary>
        public double BasicConcreteBreakoutStrength_Tension(EmbeddedStudPlate plate) {
            double fc = plate.Concrete.Fc;
            if (fc < 1000)
                fc *= 1000;
            double N_b = 24 * (1) * Math.Sqrt(fc) * Hef.Power(1.5);
            // For embedments from 11 to 25 inclusive, the value is additionally capped by
            // 16·√fc·hef to the power 5/3. Outside that range only
            // the first form applies.
            if (11 <= Hef && Hef <= 25) {
                N_b = N_b.Min(16 * Math.Sqrt(fc) * Math.Pow(hef, 5.0 / 3.0));
            }
            // The result is converted from pounds to kips, so Nb is stored in kips.
            return N_b.LB_KIP();
        }
        /// <summary>
        /// Takes the lesser of the two shear breakout forms. le is the embedment limited to 8 stud
        /// diameters, and ca1 enters to the power 1.5. The pound-based value is scaled with PSI_KSI
        /// before it is returned.
        /// </summary>
        public double BasicConcreteBreakoutStrength_Shear(EmbeddedStudPlate plate, double lambda_a, double ca1) {
            double fc = plate.Concrete.Fc;
            if (fc < 1000)
                fc *= 1000;
            double da = plate.Studs.Diameter;
            // The load-bearing length cannot exceed eight diameters. For example, diameter 0.75
            // caps le at 6 even for a deeper stud.
            double le = Math.Min(EffectiveEmbedmentDepth(plate.Studs), 8 * da);
            double min1 = 7 * Math.Pow(le / da, .2) * Math.Sqrt(da) * lambda_a * Math.Sqrt(fc) * Math.Pow(ca1, 1.5);
            double min2 = 9 * (lambda_a) * Math.Sqrt(fc) * Math.Pow(ca1, 1.5);
            return (Math.Min(min1, min2)).PSI_KSI();
        }
        /// <summary>
        /// Multiplies the area ratio and the psi factors by Nb. For example, ratio 0.8, Psi_edn
        /// 0.85, Psi_cn 1.25, Psi_cp 1.4 and Nb 10 give about 11.9. Every term must already be set
        /// by TensionAnalysis.
        /// </summary>
        public double NominalConcreteBreakoutStrength_Tension(EmbeddedStudPlate plate) {
            return (Anc / Anco * Psi_edn * Psi_cn * Psi_cp * Nb);
        }
        //---------------------
        public bool ConsiderFrontBreakoutInShear(EmbeddedStudPlate plate, out StudPattern newPattern) {
            // Same row and column test as for tension, with the spacing limit set by three times
            // the smaller of bottom and top cover.
            double ss = 3 * Math.Min(plate.BottomCover, plate.TopCover); ;
            newPattern = plate.EffectiveStudPattern(ss);
            if (newPattern.NumRows <= 1) {
                return false;
            }
            else if (newPattern.NumCols <= 1) {
                return false;
            }
            return true;
        }
        #endregion
        #region Shear
        public bool ConsiderSideBreakoutInShear(EmbeddedStudPlate plate, out StudPattern newPattern) {
            // Same test with the limit taken from three times the smaller of left and right cover.
            double ss = 3 * Math.Min(plate.LeftCover, plate.RightCover);
            newPattern = plate.EffectiveStudPattern(ss);
            if (newPattern.NumRows <= 1) {
                return false;
            }
            else if (newPattern.NumCols <= 1) {
                return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Capped at 1. For example, EvTension = 2 and Hef = 4 give 1 / (1 + 4/12) = 0.75, and zero
        /// eccentricity gives exactly 1.
        /// </summary>
        public double ModificationFactor_Eccentricity_Tension(EmbeddedStudPlate plate) {
            return Math.Min(1 / (1 + 2 * EvTension / (3 * Hef)), 1);
        }
        /// <summary>
        /// Shear version of the same formula, with ca1 in place of hef. A negative ev would push
        /// the result above 1, but the cap keeps it at 1.
        /// </summary>
        public double ModificationFactor_Eccentricity_Shear(EmbeddedStudPlate plate, double ca1, double ev) {
            return Math.Min((1 / (1 + 2 * ev / (3 * ca1))), 1);
        }
        /// <summary>
        /// Edges at 1.5·hef or farther give 1. For example, hef = 4 and ca1 = 3 give 0.7 + 0.3 ×
        /// 3/6 = 0.85, so the factor stays within 0.7..1 for distances from 0 to 1.5·hef.
        /// </summary>
        public double ModificationFactor_EdgeEffects_Tension(EmbeddedStudPlate plate, double ca1) {
            if (ca1 >= 1.5 * Hef) {
                return 1;
            }
            return 0.7 + 0.3 * (ca1 / (1.5 * Hef));
        }
        /// <summary>
        /// Same form for shear, comparing the side distance c2 with 1.5 times the loaded-edge
        /// distance c1.
        /// </summary>
        public double ModificationFactor_EdgeEffects_Shear(EmbeddedStudPlate plate, double c1, double c2) {
            if (c2 >= 1.5 * c1) {
                return 1;
            }
            return 0.7 + 0.3 * (c2 / (1.5 * c1));
        }
        /// <summary>
        /// Constant 1.25, used for Psi_cn on every tension breakout.
        /// </summary>
        public double ModificationFactor_TensileStrength() {
            return 1.25;
        }
        /// <summary>
        /// The result is at least 1, so thin slabs raise the breakout strength and thick slabs
        /// leave it unchanged.
        /// </summary>
        public double ModificationFactor_Thickness(EmbeddedStudPlate plate, double ca1) {
            return Math.Max(Math.Sqrt(1.5 * ca1 / (plate.SlabThickness)), 1);
        }

        /// <summary>
        /// Front breakout product that omits the eccentricity factor Psi_ecvFront.
        /// </summary>
        public double ParallelConcreteBreakoutStrength_Shear() {
            return (AvcFront / AvcoFront) * Psi_edvFront * Psi_cvFront *
                Psi_hvFront * VbFront;
        }
        /// <summary>
        /// An infinite VbFront comes from an infinite ca1, that is, no concrete edge in the loaded
        /// direction. It is returned directly because the area ratio would then be infinity over
        /// infinity, giving NaN.
        /// </summary>
        public double FrontBreakoutStrength_Shear() {
            if (double.IsInfinity(VbFront))
                return VbFront;

            return (AvcFront / AvcoFront) * Psi_ecvFront * Psi_edvFront * Psi_cvFront *
                Psi_hvFront * VbFront;
        }
        /// <summary>
        /// Side counterpart, with the same infinity short-cut for a side that has no concrete edge.
        /// </summary>
        public double SideBreakoutStrength_Shear() {
            if (double.IsInfinity(VbSide))
                return VbSide;

            return (AvcSide / AvcoSide) * Psi_ecvSide * Psi_edvSide * Psi_cvSide *
                Psi_hvSide * VbSide;
        }
        /// <summary>
        /// Stress × shank area × number of studs. For example, 65 × 0.44 × 4 = 114.4.
        /// </summary>
        public double SingleStudNominalStrength_Shear(EmbeddedStudPlate plate) {
            return EffectiveStudYield * plate.Studs.Area * plate.Pattern.NumberOfStuds;
        }
        /// <summary>
        /// Kcp is reset to 1 on each call, so a shallower stud after a deeper one does not keep the
        /// old 2.
        /// </summary>
        public double ConcretePryoutStrength_Shear(EmbeddedStudPlate plate) {
            Kcp = 1;
            double hef = EffectiveEmbedmentDepth(plate.Studs);
            double limit = 2.5;
            // The step is at exactly 2.5: Hef = 2.5 uses 2, and 2.49 uses 1.
            if (hef >= limit) {
                Kcp = 2;
            }
            // Reads the tension breakout terms stored by TensionAnalysis rather than recomputing
            // them.
            NominalConcreteBreakoutStrength = NominalConcreteBreakoutStrength_Tension(plate); ;
            return Kcp * NominalConcreteBreakoutStrength;
        }
        /// <summary>
        /// For example, a stud of length 6 with head length 0.375 gives hef = 5.625.
        /// </summary>
        public double EffectiveEmbedmentDepth(Stud stud) {
            return (stud.Length - stud.HeadLength);
        }
        /// <summary>
        /// Per-stud pullout is 8 × fc × Abrg, with Fc used as given and no scaling to thousands.
        /// The stud argument is not read; Abrg must already be set.
        /// </summary>
        public double SingleStudPulloutStrength(Stud stud, double fc) {
            return 8 * fc * Abrg; 
        }
        /// <summary>
        /// Same product as the steel shear strength. TensionAnalysis multiplies it by the
        /// resistance factor.
        /// </summary>
        public double NominalStrengthInTension(EmbeddedStudPlate plate) {
            return EffectiveStudYield * plate.Studs.Area * plate.Pattern.NumberOfStuds;
        }
        /// <summary>
        /// Applies only the 1.9 × yield and 125 caps, without the ultimate-strength cap that the
        /// analyses add inline.
        /// </summary>
        public double TensileStrengthOfAnchorSteel(double studYield) {
            return Math.Min(1.9 * studYield, 125);
        }
        /// <summary>
        /// Square of side 3·hef. For example, hef = 4 gives 144.
        /// </summary>
        public double ProjectedConcreteFailureAreaStud_Tension(EmbeddedStudPlate plate) {
            return 9 * Hef * Hef;
        }
        /// <summary>
        /// Projected tension area of the studs that are in tension. Its width adds the pattern
        /// width to edge projections on each side, each capped at 1.5·hef. Its height spans from
        /// the first row up to row RowsInTension, plus projections on both ends. RowSpacing must
        /// hold at least RowsInTension − 1 entries.
        /// </summary>
        public double ProjectedConcreteFailureAreaGroup_Tension(EmbeddedStudPlate plate) {
            // The pattern is centred on the plate, so half the leftover length is the plate edge
            // to first row distance. Adding spacings reaches the last row in tension.
            double topDist = (plate.Length - plate.Pattern.TotalHeight()) / 2.0;
            for (int i = 1; i < plate.RowsInTension; i++) {
                topDist += plate.Pattern.RowSpacing[i - 1].Space;
            }
            // botDist is what remains of the pattern height beyond that last tension row.
            double botDist = plate.Pattern.TotalHeight() - topDist;

            // Centring also gives the same side offset on the left and right, so leftDist serves
            // both sides.
            double leftDist = (plate.Width - plate.Pattern.TotalWidth()) / 2.0;

            // Each projection is the lesser of 1.5·hef and the real distance to the concrete edge.
            // An infinite cover gives the full 1.5·hef.
            double cna1 = Math.Min(1.5 * Hef, plate.LeftCover + leftDist);
            double cna2 = Math.Min(1.5 * Hef, plate.RightCover + leftDist);
            double cna3 = Math.Min(1.5 * Hef, plate.TopCover + botDist);
            double cna4 = Math.Min(1.5 * Hef, plate.BottomCover + topDist);
            // Worked case: Length 12, pattern height 8, Width 10, pattern width 6, RowsInTension
            // 2, spacings 4 and 4, hef 4, large covers. Then topDist = 6, botDist = 2, every
            // projection is 6, width = 18 and height = 6 + 6 + 6 − 2 = 16, for an area of 288.
            double width = (cna1 + cna2 + plate.Pattern.TotalWidth());
            // topDist minus the centring offset is the sum of the tension row spacings, so the
            // height is the two projections plus that span.
            double height = (cna3 + cna4 + topDist - (plate.Length - plate.Pattern.TotalHeight()) / 2.0);
            return width * height;
        }
        /// <summary>
        /// Half of a 1.5·ca1 by 2 × 1.5·ca1 rectangle. For example, ca1 = 10 gives 450.
        /// </summary>
        public double ProjectedConcreteFailureAreaStud_Shear(EmbeddedStudPlate plate, double ca1) {
            return 4.5 * ca1.Power(2.0);
        }
        /// <summary>
        /// The depth is 1.5·ca1 limited by the slab thickness, and the width is the pattern span
        /// plus each lateral cover, each capped at 1.5·ca1. For example, ca1 10, slab 12, covers 6
        /// and 20 and span 8 give 12 × (6 + 15 + 8) = 348.
        /// </summary>
        public double ProjectedConcreteFailureAreaGroup_Shear(EmbeddedStudPlate plate, double ca1, double cover1, double cover2, double center) {
            // The local name h_ef is the failure depth, not the stud embedment depth.
            double h_ef = Math.Min(ca1 * 1.5, plate.SlabThickness);
            double ianc = 1.5 * ca1;
            double cna1 = Math.Min(ianc, cover1);
            double cna2 = Math.Min(ianc, cover2);
            return h_ef * (cna1 + cna2 + center);
        }

        /// <summary>
        /// Redraws the front shear breakout on the canvas from scratch. It draws the concrete
        /// boundary, plate and studs, the breakout outline spreading from the stud row farthest
        /// from the loaded edge at a 1.5 to 1 slope, and dimension chains. Infinite covers are
        /// drawn as 6 so the picture stays finite.
        /// </summary>
        public void DrawFrontBreakoutCone(ref Canvas printCanvas, double fontSize, EmbeddedStudPlate plate, string xAxis, string yAxis) {
            printCanvas.Children.Clear();
            // The infinite-cover overload keeps ca1 finite for drawing. ca2 and ca3 are the left
            // and right spreads, limited by 1.5·ca1 and the real cover.
            double ca1 = FrontBreakoutCa1(plate, 6);
            // An infinite cover makes the Min return 1.5·ca1, so the outline spreads fully on that
            // side.
            double ca2 = Math.Min(1.5 * ca1, plate.LeftCover + plate.WidthStudCover);
            double ca3 = Math.Min(1.5 * ca1, plate.RightCover + plate.WidthStudCover);
            //=================================
            double w = ca2 - (plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) - plate.WidthStudCover;
            double x = ca3 - (plate.RightCover == double.PositiveInfinity ? 6 : plate.RightCover) - plate.WidthStudCover;
            double y = plate.Pattern.TotalWidth();
            // Everything drawn below is shifted right by z, so the outline on the left stays
            // inside the canvas.
            double z = Math.Max(w, 0);
            double x2 = Math.Max(x, 0);
            // B and H are the drawn concrete extents: plate size plus each cover, or plus 6 where
            // the cover is infinite.
            double B = plate.Width;
            if (plate.LeftCover != double.PositiveInfinity)
                B += plate.LeftCover;
            else
                B += 6;
            if (plate.RightCover != double.PositiveInfinity)
                B += plate.RightCover;
            else
                B += 6;
            double H = plate.Length;
            if (plate.BottomCover != double.PositiveInfinity)
                H += plate.BottomCover;
            else
                H += 6;
            if (plate.TopCover != double.PositiveInfinity)
                H += plate.TopCover;
            else
                H += 6;
            double VoOffset = 15;
            // The mapped width takes whichever is larger, the concrete or the breakout outline, so
            // neither is clipped.
            CanvasMapper mapper = new CanvasMapper(Math.Max(B, ca2 + ca3 + y), H, VoOffset * 4.5, VoOffset * 4.5, printCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);
            if (mapper.Scale == double.NaN)
                return;
            Line l = new Line() {
                X2 = B * mapper.Scale,
            };
            Canvas.SetLeft(l, mapper.MapX(z));
            Canvas.SetBottom(l, mapper.MapY(0));
            l.StrokeThickness = 1;
            // Each of the four concrete edges is black when the cover is finite. An infinite cover
            // is drawn as a blue dash-dot line to show the edge is only a drawing limit.
            if (plate.BottomCover == double.PositiveInfinity) {
                l.Stroke = Brushes.Blue;
                l.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 6, 4 });
            }
            else {
                l.Stroke = Brushes.Black;
            }
            printCanvas.Children.Add(l);
            l = new Line() {
                Y2 = H * mapper.Scale,
            };
            Canvas.SetLeft(l, mapper.MapX(z + B));
            Canvas.SetBottom(l, mapper.MapY(0));
            l.StrokeThickness = 1;
            if (plate.RightCover == double.PositiveInfinity) {
                l.Stroke = Brushes.Blue;
                l.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 6, 4 });
            }
            else {
                l.Stroke = Brushes.Black;
            }
            printCanvas.Children.Add(l);
            l = new Line() {
                X1 = B * mapper.Scale,
            };
            Canvas.SetLeft(l, mapper.MapX(z));
            Canvas.SetBottom(l, mapper.MapY(H));
            l.StrokeThickness = 1;
            if (plate.TopCover == double.PositiveInfinity) {
                l.Stroke = Brushes.Blue;
                l.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 6, 4 });
            }
            else {
                l.Stroke = Brushes.Black;
            }
            printCanvas.Children.Add(l);
            l = new Line() {
                Y1 = H * mapper.Scale,
            };
            Canvas.SetLeft(l, mapper.MapX(z));
            Canvas.SetBottom(l, mapper.MapY(0));
            l.StrokeThickness = 1;
            if (plate.LeftCover == double.PositiveInfinity) {
                l.Stroke = Brushes.Blue;
                l.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 6, 4 });
            }
            else {
                l.Stroke = Brushes.Black;
            }
            printCanvas.Children.Add(l);
            // The plate sits above the boundary lines through its z-index, and the studs above the
            // plate.
            Rectangle r = new Rectangle() {
                Width = mapper.Scale * plate.Width,
                Height = mapper.Scale * plate.Length,
            };
            r.StrokeThickness = 1;
            r.Stroke = Brushes.Black;
            Panel.SetZIndex(r, 1);
            // The plate is offset by the left and bottom cover, using 6 for infinite ones, and by
            // z.
            Canvas.SetLeft(r, mapper.MapX(z + (plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover)));
            Canvas.SetBottom(r, mapper.MapY((plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover)));
            printCanvas.Children.Add(r);
            //===========================
            double B2 = plate.Pattern.TotalWidth();
            double H2 = plate.Pattern.TotalHeight();
            // dX and dY are how much the pattern exceeds the plate. Subtracting half of each
            // recentres the pattern locations on the plate, and subtracting half a diameter places
            // the ellipse's corner so its centre lands on the stud.
            double dX = B2 - plate.Width;
            double dY = H2 - plate.Length;
            foreach (Point2D hh in plate.Pattern.GetLocations()) {
                Ellipse ell = new Ellipse() {
                    Width = plate.Studs.Diameter * mapper.Scale,
                    Height = plate.Studs.Diameter * mapper.Scale,
                };
                ell.StrokeThickness = 1;
                ell.Stroke = Brushes.Black;
                Panel.SetZIndex(ell, 2);
                Canvas.SetLeft(ell, mapper.MapX(z + (plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + hh.X - (dX + plate.Studs.Diameter) / 2));
                Canvas.SetBottom(ell, mapper.MapY((plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover) - (dY + plate.Studs.Diameter) / 2 + hh.Y));
                printCanvas.Children.Add(ell);
            }
            //=============================
            if (PerpendicularShearDemand >= 0) {
                l = new Line() {
                    X2 = ca2 * mapper.Scale,
                    Y1 = (ca1 - (1.5 * ca1 - ca2) / 1.5) * mapper.Scale,
                };
                Canvas.SetLeft(l, mapper.MapX(z + (plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover + plate.Studs.Diameter / 2 - ca2));
                Canvas.SetBottom(l, mapper.MapY((1.5 * ca1 - ca2) / 1.5));
                l.StrokeThickness = 1;
                l.Stroke = Brushes.Black;
                l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                printCanvas.Children.Add(l);
                // zx runs along the stud columns. Each spacing s draws a V that dips s/3 between
                // neighbouring studs. For example, s = 6 gives two 3-wide segments dipping 2.
                double zx = 0;
                foreach (var item in plate.Pattern.ColSpacing) {
                    l = new Line() {
                        X2 = item.Space / 2 * mapper.Scale,
                        Y2 = item.Space / 2 / 1.5 * mapper.Scale,
                    };
                    Canvas.SetLeft(l, mapper.MapX(zx + z + (plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover));
                    Canvas.SetBottom(l, mapper.MapY(ca1 - item.Space / 2 / 1.5));
                    l.StrokeThickness = 1;
                    l.Stroke = Brushes.Black;
                    l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                    printCanvas.Children.Add(l);
                    l = new Line() {
                        X2 = item.Space / 2 * mapper.Scale,
                        Y2 = -item.Space / 2 / 1.5 * mapper.Scale,
                    };
                    Canvas.SetLeft(l, mapper.MapX(zx + z + item.Space / 2 + (plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover));
                    Canvas.SetBottom(l, mapper.MapY(ca1 - item.Space / 2 / 1.5));
                    l.StrokeThickness = 1;
                    l.Stroke = Brushes.Black;
                    l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                    printCanvas.Children.Add(l);
                    zx += item.Space;
                }
                // The right slope runs ca3 across and ca3/1.5 down from the last stud column.
                l = new Line() {
                    X2 = ca3 * mapper.Scale,
                    Y2 = ca3 / 1.5 * mapper.Scale,
                };
                Canvas.SetLeft(l, mapper.MapX(z + (plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.Width - plate.WidthStudCover));
                Canvas.SetBottom(l, mapper.MapY(ca1 - ca3 / 1.5));
                l.StrokeThickness = 1;
                l.Stroke = Brushes.Black;
                l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                printCanvas.Children.Add(l);
            }
            else {
                // Negative demand loads the top edge, so the outline is mirrored and drawn from
                // the stud row nearest the bottom, at bottom cover plus inset.
                l = new Line() {
                    X2 = ca2 * mapper.Scale,
                    Y1 = -(ca2 / 1.5) * mapper.Scale,
                };
                Canvas.SetLeft(l, mapper.MapX(z + (plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover - ca2));
                Canvas.SetBottom(l, mapper.MapY((plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover) + plate.LengthStudCover));
                l.StrokeThickness = 1;
                l.Stroke = Brushes.Black;
                l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                printCanvas.Children.Add(l);
                double zx = 0;
                foreach (var item in plate.Pattern.ColSpacing) {
                    l = new Line() {
                        X2 = item.Space / 2 * mapper.Scale,
                        Y2 = -item.Space / 2 / 1.5 * mapper.Scale,
                    };
                    Canvas.SetLeft(l, mapper.MapX(zx + z + (plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover));
                    Canvas.SetBottom(l, mapper.MapY((plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover) + plate.LengthStudCover) - item.Space / 2 / 1.5);
                    l.StrokeThickness = 1;
                    l.Stroke = Brushes.Black;
                    l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                    printCanvas.Children.Add(l);
                    l = new Line() {
                        X2 = item.Space / 2 * mapper.Scale,
                        Y2 = item.Space / 2 / 1.5 * mapper.Scale,
                    };
                    Canvas.SetLeft(l, mapper.MapX(zx + z + item.Space / 2 + (plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover));
                    Canvas.SetBottom(l, mapper.MapY((plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover) + plate.LengthStudCover) - item.Space / 2 / 1.5);
                    l.StrokeThickness = 1;
                    l.Stroke = Brushes.Black;
                    l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                    printCanvas.Children.Add(l);
                    zx += item.Space;
                }
                l = new Line() {
                    X2 = ca3 * mapper.Scale,
                    Y2 = -(ca3 / 1.5) * mapper.Scale,
                };
                Canvas.SetLeft(l, mapper.MapX(z + (plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.Width - plate.WidthStudCover));
                Canvas.SetBottom(l, mapper.MapY((plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover) + plate.LengthStudCover));
                l.StrokeThickness = 1;
                l.Stroke = Brushes.Black;
                l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                printCanvas.Children.Add(l);
            }
            // The dimension labels use the uncapped-cover ca1, so an infinite cover labels the
            // full 1.5·ca1 spread.
            double ang = 1.5 * FrontBreakoutCa1(plate);
            double ca1_Left = Math.Min(ang, plate.LeftCover + plate.WidthStudCover);
            double ca1_Right = Math.Min(ang, plate.RightCover + plate.WidthStudCover);
            // MapY values are used with SetBottom, so ActualHeight minus MapY gives a top-down
            // canvas Y. Positions therefore need a canvas that has been laid out.
            double botLevel = printCanvas.ActualHeight - mapper.MapY(0);
            double offSet = VoOffset;
            double botLevel2 = printCanvas.ActualHeight - mapper.MapY(0) + offSet;
            if (PerpendicularShearDemand < 0) {
                botLevel = printCanvas.ActualHeight - mapper.MapY(H);
                botLevel2 = botLevel - offSet;
            }
            //============Dimensions====
            FontFamily fontFamily = new FontFamily("Segoe UI");
            FontStyle fontStyle = FontStyles.Normal;
            FontWeight fontWeight = FontWeights.Normal;
            FontStretch fontStretch = FontStretches.Normal;
            // gd is where the outline begins horizontally, so the dimension chain starts under it.
            double gd = Math.Max((plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover - ca2, 0);
            //============
            List<Point2D> pts;

            LineSegment2D ls;
            List<double> d;
            List<LineSegment2D> ss;
            List<LeaderedDim> leaderedDims;
            List<string> txts;
            //============
            pts = new List<Point2D>();
            // Chain points: outline start, first stud column, last stud column, outline end. The
            // middle point is dropped when the pattern width is 0, so labels and points stay in
            // step.
            pts.Add(new Point2D(mapper.MapX(gd), botLevel));
            pts.Add(new Point2D(mapper.MapX(gd + ca2), botLevel));
            if (y > 0)
                pts.Add(new Point2D(mapper.MapX(gd + ca2 + y), botLevel));
            pts.Add(new Point2D(mapper.MapX(gd + ca2 + y + ca3), botLevel));
            // Only the direction of this segment matters; the two points set a horizontal
            // dimension line at botLevel2.
            ls = new LineSegment2D(new Point2D(mapper.MapX(gd), botLevel2), new Point2D(mapper.MapX(gd + 1), botLevel2));
            d = new List<double>();
            d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString(ca1_Left.IN_FT(), Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
            if (y > 0)
                d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString(y.IN_FT(), Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
            d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString(ca1_Right.IN_FT(), Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
            // The dimension is placed below the concrete when the bottom edge is loaded and above
            // it when the top edge is loaded.
            if (PerpendicularShearDemand >= 0)
                Dimension.CreateDimensions(out ss, out leaderedDims, pts, ls, d, -1, -offSet / 3, -offSet * 2 / 3, -offSet, 4);
            else
                Dimension.CreateDimensions(out ss, out leaderedDims, pts, ls, d, -1, offSet / 3, offSet * 2 / 3, offSet, 4);
            txts = new List<string>();
            txts.Add(EyeshotUltilies.FeetToString(ca1_Left.IN_FT(), Units.USCustomary, true));
            if (y > 0)
                txts.Add(EyeshotUltilies.FeetToString(y.IN_FT(), Units.USCustomary, true));
            txts.Add(EyeshotUltilies.FeetToString(ca1_Right.IN_FT(), Units.USCustomary, true));
            Dimension.DrawDimensionOnCanvas(ref printCanvas, ss, leaderedDims, d, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0, txts);
            // Vertical dimensions at each side show the outline depth, spread divided by 1.5, with
            // text rotated −90.
            if (PerpendicularShearDemand >= 0) {
                pts = new List<Point2D>();
                pts.Add(new Point2D(mapper.MapX(z), printCanvas.ActualHeight - mapper.MapY(ca1)));
                pts.Add(new Point2D(mapper.MapX(0), printCanvas.ActualHeight - mapper.MapY((1.5 * ca1 - ca2) / 1.5)));
                ls = new LineSegment2D(new Point2D(mapper.MapX(0) - offSet, 0), new Point2D(mapper.MapX(0) - offSet, 1));
                d = new List<double>();
                d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString((ca1_Left / 1.5).IN_FT(), Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                Dimension.CreateDimensions(out ss, out leaderedDims, pts, ls, d, 1, -offSet / 3, -offSet * 2 / 3, -offSet, 4);
                txts = new List<string>();
                txts.Add(EyeshotUltilies.FeetToString((ca1_Left / 1.5).IN_FT(), Units.USCustomary, true));
                Dimension.DrawDimensionOnCanvas(ref printCanvas, ss, leaderedDims, d, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, -90, txts);
                //============
                pts = new List<Point2D>();
                pts.Add(new Point2D(mapper.MapX(z + B), printCanvas.ActualHeight - mapper.MapY(ca1)));
                pts.Add(new Point2D(mapper.MapX(z + B + x2), printCanvas.ActualHeight - mapper.MapY((1.5 * ca1 - ca3) / 1.5)));
                ls = new LineSegment2D(new Point2D(mapper.MapX(z + B + x2) + offSet, 0), new Point2D(mapper.MapX(z + B + x2) + offSet, 1));
                d = new List<double>();
                d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString((ca1_Right / 1.5).IN_FT(), Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                Dimension.CreateDimensions(out ss, out leaderedDims, pts, ls, d, 1, offSet / 3, offSet * 2 / 3, offSet, 4);
                txts = new List<string>();
                txts.Add(EyeshotUltilies.FeetToString((ca1_Right / 1.5).IN_FT(), Units.USCustomary, true));
                Dimension.DrawDimensionOnCanvas(ref printCanvas, ss, leaderedDims, d, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, -90, txts);
            }
            else {
                pts = new List<Point2D>();
                pts.Add(new Point2D(mapper.MapX(0), printCanvas.ActualHeight - mapper.MapY(H - ca1)));
                pts.Add(new Point2D(mapper.MapX(z), printCanvas.ActualHeight - mapper.MapY(H - ca1 + ca2 / 1.5)));
                ls = new LineSegment2D(new Point2D(mapper.MapX(0) - offSet, 0), new Point2D(mapper.MapX(0) - offSet, 1));
                d = new List<double>();
                d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString((ca1_Left / 1.5).IN_FT(), Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                Dimension.CreateDimensions(out ss, out leaderedDims, pts, ls, d, 0, offSet / 3, offSet * 2 / 3, offSet, 2);
                txts = new List<string>();
                txts.Add(EyeshotUltilies.FeetToString((ca1_Left / 1.5).IN_FT(), Units.USCustomary, true));
                Dimension.DrawDimensionOnCanvas(ref printCanvas, ss, leaderedDims, d, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, -90, txts);
                //============
                pts = new List<Point2D>();
                pts.Add(new Point2D(mapper.MapX(B + z + x2), printCanvas.ActualHeight - mapper.MapY(H - ca1 + ca3 / 1.5)));
                pts.Add(new Point2D(mapper.MapX(B + z), printCanvas.ActualHeight - mapper.MapY(H - ca1)));
                ls = new LineSegment2D(new Point2D(mapper.MapX(z + B + x2) + offSet, 0), new Point2D(mapper.MapX(z + B + x2) + offSet, 1));
                d = new List<double>();
                d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString((ca1_Right / 1.5).IN_FT(), Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                Dimension.CreateDimensions(out ss, out leaderedDims, pts, ls, d, 0, offSet / 3, offSet * 2 / 3, offSet, 2);
                txts = new List<string>();
                txts.Add(EyeshotUltilies.FeetToString((ca1_Right / 1.5).IN_FT(), Units.USCustomary, true));
                Dimension.DrawDimensionOnCanvas(ref printCanvas, ss, leaderedDims, d, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, -90, txts);
            }
            // Axes are drawn last so they sit on top of the drawing in the canvas corner.
            CanvasDrawing.DrawAxes(ref printCanvas, VoOffset * .75, VoOffset * .75, 0, printCanvas.ActualHeight, fontSize, 6, xAxis, yAxis);
        }
        /// <summary>
        /// Side-edge counterpart of DrawFrontBreakoutCone, turned a quarter: ca1 runs horizontally
        /// to the right or left edge, the spreads ca2 and ca3 run vertically limited by bottom and
        /// top cover, and z now shifts the drawing upward.
        /// </summary>
        public void DrawSideBreakoutCone(ref Canvas printCanvas, double fontSize, EmbeddedStudPlate plate, string xAxis, string yAxis) {
            printCanvas.Children.Clear();
            // As in the front drawing, infinite covers count as 6 so the outline stays finite.
            double ca1 = SideBreakoutCa1(plate, 6);
            double ca2 = Math.Min(1.5 * ca1, plate.BottomCover + plate.LengthStudCover);
            double ca3 = Math.Min(1.5 * ca1, plate.TopCover + plate.LengthStudCover);
            //=================================
            double w = ca2 - (plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover) - plate.LengthStudCover;
            double x = ca3 - (plate.TopCover == double.PositiveInfinity ? 6 : plate.TopCover) - plate.LengthStudCover;
            double y = plate.Pattern.TotalHeight();
            double z = Math.Max(w, 0);
            double x2 = Math.Max(x, 0);
            double B = plate.Width;
            if (plate.LeftCover != double.PositiveInfinity)
                B += plate.LeftCover;
            else
                B += 6;
            if (plate.RightCover != double.PositiveInfinity)
                B += plate.RightCover;
            else
                B += 6;
            double H = plate.Length;
            if (plate.BottomCover != double.PositiveInfinity)
                H += plate.BottomCover;
            else
                H += 6;
            if (plate.TopCover != double.PositiveInfinity)
                H += plate.TopCover;
            else
                H += 6;
            double VoOffset = 15;
            // The mapped height takes the larger of the concrete and the outline, since the
            // spreads here are vertical.
            CanvasMapper mapper = new CanvasMapper(B, Math.Max(H, ca2 + ca3 + y), VoOffset * 4.5, VoOffset * 4.5, printCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);
            Line l = new Line() {
                X2 = B * mapper.Scale,
            };
            Canvas.SetLeft(l, mapper.MapX(0));
            Canvas.SetBottom(l, mapper.MapY(z));
            l.StrokeThickness = 1;
            if (plate.BottomCover == double.PositiveInfinity) {
                l.Stroke = Brushes.Blue;
                l.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 6, 4 });
            }
            else {
                l.Stroke = Brushes.Black;
            }
            printCanvas.Children.Add(l);
            l = new Line() {
                Y2 = H * mapper.Scale,
            };
            Canvas.SetLeft(l, mapper.MapX(B));
            Canvas.SetBottom(l, mapper.MapY(z));
            l.StrokeThickness = 1;
            if (plate.RightCover == double.PositiveInfinity) {
                l.Stroke = Brushes.Blue;
                l.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 6, 4 });
            }
            else {
                l.Stroke = Brushes.Black;
            }
            printCanvas.Children.Add(l);
            l = new Line() {
                X1 = B * mapper.Scale,
            };
            Canvas.SetLeft(l, mapper.MapX(0));
            Canvas.SetBottom(l, mapper.MapY(z + H));
            l.StrokeThickness = 1;
            if (plate.TopCover == double.PositiveInfinity) {
                l.Stroke = Brushes.Blue;
                l.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 6, 4 });
            }
            else {
                l.Stroke = Brushes.Black;
            }
            printCanvas.Children.Add(l);
            l = new Line() {
                Y1 = H * mapper.Scale,
            };
            Canvas.SetLeft(l, mapper.MapX(0));
            Canvas.SetBottom(l, mapper.MapY(z));
            l.StrokeThickness = 1;
            if (plate.LeftCover == double.PositiveInfinity) {
                l.Stroke = Brushes.Blue;
                l.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 6, 4 });
            }
            else {
                l.Stroke = Brushes.Black;
            }
            printCanvas.Children.Add(l);
            Rectangle r = new Rectangle() {
                Width = mapper.Scale * plate.Width,
                Height = mapper.Scale * plate.Length,
            };
            r.StrokeThickness = 1;
            r.Stroke = Brushes.Black;
            Panel.SetZIndex(r, 1);
            Canvas.SetLeft(r, mapper.MapX((plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover)));
            Canvas.SetBottom(r, mapper.MapY(z + (plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover)));
            printCanvas.Children.Add(r);
            //===========================
            double B2 = plate.Pattern.TotalWidth();
            double H2 = plate.Pattern.TotalHeight();
            double dX = B2 - plate.Width;
            double dY = H2 - plate.Length;
            // Studs are recentred on the plate as in the front drawing, with the vertical shift z
            // added.
            foreach (Point2D hh in plate.Pattern.GetLocations()) {
                Ellipse ell = new Ellipse() {
                    Width = plate.Studs.Diameter * mapper.Scale,
                    Height = plate.Studs.Diameter * mapper.Scale,
                };
                ell.StrokeThickness = 1;
                ell.Stroke = Brushes.Black;
                Panel.SetZIndex(ell, 2);
                Canvas.SetLeft(ell, mapper.MapX((plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + hh.X - (dX + plate.Studs.Diameter) / 2));
                Canvas.SetBottom(ell, mapper.MapY(z + (plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover) - (dY + plate.Studs.Diameter) / 2 + hh.Y));
                printCanvas.Children.Add(ell);
            }
            //=============================
            double botch4 = Math.Max(plate.LengthStudCover + (plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover) - ca2, 0);
            // Positive or zero parallel demand loads the right edge, so the slopes start at the
            // left stud column and run toward the right.
            if(ParallelShearDemand >= 0) {
                l = new Line() {
                    X2 = (ca1 - (1.5 * ca1 - ca2) / 1.5) * mapper.Scale,
                    Y1 = -ca2 * mapper.Scale,
                };
                Canvas.SetLeft(l, mapper.MapX((plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover));
                Canvas.SetBottom(l, mapper.MapY(botch4));
                l.StrokeThickness = 1;
                l.Stroke = Brushes.Black;
                l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                printCanvas.Children.Add(l);
                foreach(var item in plate.Pattern.RowSpacing) {
                    l = new Line() {
                        X2 = item.Space / 2 / 1.5 * mapper.Scale,
                        Y2 = -item.Space / 2 * mapper.Scale,
                    };
                    Canvas.SetLeft(l, mapper.MapX((plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover));
                    Canvas.SetBottom(l, mapper.MapY(botch4 + ca2));
                    l.StrokeThickness = 1;
                    l.Stroke = Brushes.Black;
                    l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                    printCanvas.Children.Add(l);
                    l = new Line() {
                        X2 = item.Space / 2 / 1.5 * mapper.Scale,
                        Y2 = item.Space / 2 * mapper.Scale,
                    };
                    Canvas.SetLeft(l, mapper.MapX((plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover));
                    Canvas.SetBottom(l, mapper.MapY(botch4 + ca2 + item.Space / 2 / 1.5 + plate.Studs.Diameter/2));
                    l.StrokeThickness = 1;
                    l.Stroke = Brushes.Black;
                    l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                    printCanvas.Children.Add(l);
                }
                l = new Line() {
                    X2 = ca3 / 1.5 * mapper.Scale,
                    Y2 = -ca3 * mapper.Scale,
                };
                Canvas.SetLeft(l, mapper.MapX((plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover));
                Canvas.SetBottom(l, mapper.MapY(botch4 + ca2 + y));
                l.StrokeThickness = 1;
                l.Stroke = Brushes.Black;
                l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                printCanvas.Children.Add(l);
            }
            else {
                // Negative parallel demand loads the left edge, so the outline is drawn from x =
                // ca1 back toward the left.
                l = new Line() {
                    X1 = ca2 / 1.5 * mapper.Scale,
                    Y1 = -ca2 * mapper.Scale,
                };
                Canvas.SetLeft(l, mapper.MapX(ca1 - ca2 / 1.5));
                Canvas.SetBottom(l, mapper.MapY(botch4));
                l.StrokeThickness = 1;
                l.Stroke = Brushes.Black;
                l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                printCanvas.Children.Add(l);
                double zx = 0;
                foreach(var item in plate.Pattern.RowSpacing) {
                    l = new Line() {
                        X1 = item.Space / 2 / 1.5 * mapper.Scale,
                        Y1 = item.Space / 2 * mapper.Scale,
                    };
                    Canvas.SetLeft(l, mapper.MapX(ca1 - item.Space / 2 / 1.5));
                    Canvas.SetBottom(l, mapper.MapY(botch4 + zx + (plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover) + plate.LengthStudCover + z));
                    l.StrokeThickness = 1;
                    l.Stroke = Brushes.Black;
                    l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                    printCanvas.Children.Add(l);
                    l = new Line() {
                        X2 = item.Space / 2 / 1.5 * mapper.Scale,
                        Y2 = -item.Space / 2 * mapper.Scale,
                    };
                    Canvas.SetLeft(l, mapper.MapX(ca1 - item.Space / 2 / 1.5));
                    Canvas.SetBottom(l, mapper.MapY(botch4 + zx + (plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover) + plate.LengthStudCover + z + item.Space / 2));
                    l.StrokeThickness = 1;
                    l.Stroke = Brushes.Black;
                    l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                    printCanvas.Children.Add(l);
                    zx += item.Space;
                }
                l = new Line() {
                    X1 = ca3 / 1.5 * mapper.Scale,
                    Y1 = ca3 * mapper.Scale,
                };
                Canvas.SetLeft(l, mapper.MapX(ca1 - ca3 / 1.5));
                Canvas.SetBottom(l, mapper.MapY(botch4 + z + H - (plate.TopCover == double.PositiveInfinity ? 6 : plate.TopCover) - plate.LengthStudCover));
                l.StrokeThickness = 1;
                l.Stroke = Brushes.Black;
                l.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                printCanvas.Children.Add(l);
            }
            // Labels use the uncapped-cover ca1, matching the front drawing.
            double ang = 1.5 * SideBreakoutCa1(plate);
            double ca1_Left = Math.Min(ang, plate.BottomCover + plate.LengthStudCover);
            double ca1_Right = Math.Min(ang, plate.TopCover + plate.LengthStudCover);
            // Despite its name, botLevel here is an x position: the vertical dimension chain sits
            // right of the concrete, or left of it when the left edge is loaded.
            double botLevel = mapper.MapX(B);
            double offSet = VoOffset;
            double botLevel2 = mapper.MapX(B) + offSet;
            if (ParallelShearDemand < 0) {
                botLevel = mapper.MapX(0);
                botLevel2 = mapper.MapX(0) - offSet;
            }
            //============Dimensions====
            FontFamily fontFamily = new FontFamily("Segoe UI");
            FontStyle fontStyle = FontStyles.Normal;
            FontWeight fontWeight = FontWeights.Normal;
            FontStretch fontStretch = FontStretches.Normal;
            List<Point2D> pts;
            LineSegment2D ls;
            List<double> d;
            List<LineSegment2D> ss;
            List<LeaderedDim> leaderedDims;
            List<string> txts;
            // Horizontal dimensions below and above show the outline depth, spread divided by 1.5,
            // at each end of the pattern.
            if(ParallelShearDemand >= 0) {
                pts = new List<Point2D>();
                pts.Add(new Point2D(mapper.MapX((plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover), printCanvas.ActualHeight - mapper.MapY(z)));
                pts.Add(new Point2D(mapper.MapX((plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover + ca2/1.5), printCanvas.ActualHeight - mapper.MapY(0)));
                ls = new LineSegment2D(new Point2D(0, printCanvas.ActualHeight - mapper.MapY(0) + offSet), new Point2D(1, printCanvas.ActualHeight - mapper.MapY(0) + offSet));
                d = new List<double>();
                d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString((ca1_Left / 1.5).IN_FT(), Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                Dimension.CreateDimensions(out ss, out leaderedDims, pts, ls, d, -2, -offSet / 3, -offSet * 2 / 3, -offSet, 4);
                txts = new List<string>();
                txts.Add(EyeshotUltilies.FeetToString((ca1_Left / 1.5).IN_FT(), Units.USCustomary, true));
                Dimension.DrawDimensionOnCanvas(ref printCanvas, ss, leaderedDims, d, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0, txts);
                pts = new List<Point2D>();
                pts.Add(new Point2D(mapper.MapX((plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover), printCanvas.ActualHeight - mapper.MapY(z + H)));
                pts.Add(new Point2D(mapper.MapX((plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover + ca3/1.5), printCanvas.ActualHeight - mapper.MapY(z + H + x2)));
                ls = new LineSegment2D(new Point2D(0, printCanvas.ActualHeight - mapper.MapY(z + H + x2) - offSet), new Point2D(1, printCanvas.ActualHeight - mapper.MapY(z + H + x2) - offSet));
                d = new List<double>();
                d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString((ca1_Right / 1.5).IN_FT(), Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                Dimension.CreateDimensions(out ss, out leaderedDims, pts, ls, d, -2, offSet / 3, offSet * 2 / 3, offSet, 4);
                txts = new List<string>();
                txts.Add(EyeshotUltilies.FeetToString((ca1_Right / 1.5).IN_FT(), Units.USCustomary, true));
                Dimension.DrawDimensionOnCanvas(ref printCanvas, ss, leaderedDims, d, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0, txts);
            }
            else {                
                pts = new List<Point2D>();
                pts.Add(new Point2D(mapper.MapX(ca1 - ca2 / 1.5), printCanvas.ActualHeight - mapper.MapY(0)));
                pts.Add(new Point2D(mapper.MapX(ca1), printCanvas.ActualHeight - mapper.MapY(z)));
                ls = new LineSegment2D(new Point2D(0, printCanvas.ActualHeight - mapper.MapY(0) + offSet), new Point2D(1, printCanvas.ActualHeight - mapper.MapY(0) + offSet));
                d = new List<double>();
                d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString((ca1_Left / 1.5).IN_FT(), Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                Dimension.CreateDimensions(out ss, out leaderedDims, pts, ls, d, 1, -offSet / 3, -offSet * 2 / 3, -offSet, 4);
                txts = new List<string>();
                txts.Add(EyeshotUltilies.FeetToString((ca1_Left / 1.5).IN_FT(), Units.USCustomary, true));
                Dimension.DrawDimensionOnCanvas(ref printCanvas, ss, leaderedDims, d, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0, txts);
                pts = new List<Point2D>();
                pts.Add(new Point2D(mapper.MapX(ca1 - ca3 / 1.5), printCanvas.ActualHeight - mapper.MapY(z + H + x2)));
                pts.Add(new Point2D(mapper.MapX(ca1), printCanvas.ActualHeight - mapper.MapY(z + H)));
                ls = new LineSegment2D(new Point2D(0, printCanvas.ActualHeight - mapper.MapY(z + H + x2) - offSet), new Point2D(1, printCanvas.ActualHeight - mapper.MapY(z + H + x2) - offSet));
                d = new List<double>();
                d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString((ca1_Right / 1.5).IN_FT(), Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                Dimension.CreateDimensions(out ss, out leaderedDims, pts, ls, d, 1, offSet / 3, offSet * 2 / 3, offSet, 4);
                txts = new List<string>();
                txts.Add(EyeshotUltilies.FeetToString((ca1_Right / 1.5).IN_FT(), Units.USCustomary, true));
                Dimension.DrawDimensionOnCanvas(ref printCanvas, ss, leaderedDims, d, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0, txts);
            }
            // Vertical chain points: lower slope, first row, last row, upper slope. The middle
            // point is dropped when the pattern height is 0.
            pts = new List<Point2D>();
            pts.Add(new Point2D(botLevel, printCanvas.ActualHeight - mapper.MapY(botch4)));
            pts.Add(new Point2D(botLevel, printCanvas.ActualHeight - mapper.MapY(botch4 + ca2)));
            if (y > 0)
                pts.Add(new Point2D(botLevel, printCanvas.ActualHeight - mapper.MapY(botch4 + ca2 + y)));
            pts.Add(new Point2D(botLevel, printCanvas.ActualHeight - mapper.MapY(botch4 + ca2 + y + ca3)));
            ls = new LineSegment2D(new Point2D(botLevel2, 0), new Point2D(botLevel2, 1));
            d = new List<double>();
            d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString(ca1_Left.IN_FT(), Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
            if (y > 0)
                d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString(y.IN_FT(), Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
            d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString(ca1_Right.IN_FT(), Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
            if (ParallelShearDemand < 0)
                Dimension.CreateDimensions(out ss, out leaderedDims, pts, ls, d, 1, -offSet / 3, -offSet * 2 / 3, -offSet, 4);
            else
                Dimension.CreateDimensions(out ss, out leaderedDims, pts, ls, d, 1, offSet / 3, offSet * 2 / 3, offSet, 4);
            txts = new List<string>();
            txts.Add(EyeshotUltilies.FeetToString(ca1_Left.IN_FT(), Units.USCustomary, true));
            if (y > 0)
                txts.Add(EyeshotUltilies.FeetToString(y.IN_FT(), Units.USCustomary, true));
            txts.Add(EyeshotUltilies.FeetToString(ca1_Right.IN_FT(), Units.USCustomary, true));
            Dimension.DrawDimensionOnCanvas(ref printCanvas, ss, leaderedDims, d, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, -90, txts);
            CanvasDrawing.DrawAxes(ref printCanvas, VoOffset * .75, VoOffset * .75, 0, printCanvas.ActualHeight, fontSize, 6, xAxis, yAxis);
        }
        /// <summary>
        /// Draws the concrete, plate and studs, then the projected tension area as a dashed
        /// rectangle, with its overall width and height dimensioned. Each side extends 1.5·hef from
        /// the outer studs, limited by the real cover.
        /// </summary>
        public void DrawTensionBreakoutCone(ref Canvas printCanvas, double fontSize, EmbeddedStudPlate plate, string xAxis, string yAxis) {
            printCanvas.Children.Clear();
            double B = plate.Width;
            if (plate.LeftCover != double.PositiveInfinity)
                B += plate.LeftCover;
            else
                B += 6;
            if (plate.RightCover != double.PositiveInfinity)
                B += plate.RightCover;
            else
                B += 6;
            double H = plate.Length;
            if (plate.BottomCover != double.PositiveInfinity)
                H += plate.BottomCover;
            else
                H += 6;
            if (plate.TopCover != double.PositiveInfinity)
                H += plate.TopCover;
            else
                H += 6;
            double VoOffset = 15;
            // Top alignment and a smaller vertical margin are used, unlike the shear drawings.
            CanvasMapper mapper = new CanvasMapper(B, H, VoOffset * 4.5, 2.5 * VoOffset, printCanvas, HorizontalAlignment.Center, VerticalAlignment.Top);
            Line l = new Line() {
                X2 = B * mapper.Scale,
            };
            Canvas.SetLeft(l, mapper.MapX(0));
            Canvas.SetBottom(l, mapper.MapY(0));
            l.StrokeThickness = 1;
            if (plate.BottomCover == double.PositiveInfinity) {
                l.Stroke = Brushes.Blue;
                l.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 6, 4 });
            }
            else {
                l.Stroke = Brushes.Black;
            }
            printCanvas.Children.Add(l);
            l = new Line() {
                Y2 = H * mapper.Scale,
            };
            Canvas.SetLeft(l, mapper.MapX(B));
            Canvas.SetBottom(l, mapper.MapY(0));
            l.StrokeThickness = 1;
            if (plate.RightCover == double.PositiveInfinity) {
                l.Stroke = Brushes.Blue;
                l.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 6, 4 });
            }
            else {
                l.Stroke = Brushes.Black;
            }
            printCanvas.Children.Add(l);
            l = new Line() {
                X1 = B * mapper.Scale,
            };
            Canvas.SetLeft(l, mapper.MapX(0));
            Canvas.SetBottom(l, mapper.MapY(H));
            l.StrokeThickness = 1;
            if (plate.TopCover == double.PositiveInfinity) {
                l.Stroke = Brushes.Blue;
                l.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 6, 4 });
            }
            else {
                l.Stroke = Brushes.Black;
            }
            printCanvas.Children.Add(l);
            l = new Line() {
                Y1 = H * mapper.Scale,
            };
            Canvas.SetLeft(l, mapper.MapX(0));
            Canvas.SetBottom(l, mapper.MapY(0));
            l.StrokeThickness = 1;
            if (plate.LeftCover == double.PositiveInfinity) {
                l.Stroke = Brushes.Blue;
                l.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 6, 4 });
            }
            else {
                l.Stroke = Brushes.Black;
            }
            printCanvas.Children.Add(l);
            Rectangle r = new Rectangle() {
                Width = mapper.Scale * plate.Width,
                Height = mapper.Scale * plate.Length,
            };
            r.StrokeThickness = 1;
            r.Stroke = Brushes.Black;
            Panel.SetZIndex(r, 1);
            Canvas.SetLeft(r, mapper.MapX(plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover));
            Canvas.SetBottom(r, mapper.MapY(plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover));
            printCanvas.Children.Add(r);
            double B2 = plate.Pattern.TotalWidth();
            double H2 = plate.Pattern.TotalHeight();
            double dX = B2 - plate.Width;
            double dY = H2 - plate.Length;
            foreach (Point2D hh in plate.Pattern.GetLocations()) {
                Ellipse ell = new Ellipse() {
                    Width = plate.Studs.Diameter * mapper.Scale,
                    Height = plate.Studs.Diameter * mapper.Scale,
                };
                ell.StrokeThickness = 1;
                ell.Stroke = Brushes.Black;
                Panel.SetZIndex(ell, 2);
                Canvas.SetLeft(ell, mapper.MapX((plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + hh.X - (dX + plate.Studs.Diameter) / 2));
                Canvas.SetBottom(ell, mapper.MapY((plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover) - (dY + plate.Studs.Diameter) / 2 + hh.Y));
                printCanvas.Children.Add(ell);
            }
            //=============================
            FontFamily fontFamily = new FontFamily("Segoe UI");
            FontStyle fontStyle = FontStyles.Normal;
            FontWeight fontWeight = FontWeights.Normal;
            FontStretch fontStretch = FontStretches.Normal;
            // ang is the full projection 1.5·hef. An infinite cover leaves the Min at ang.
            double ang = 1.5 * Hef;
            // dBot locates the last row in tension, in the same way
            // ProjectedConcreteFailureAreaGroup_Tension finds topDist.
            double dBot = (plate.Length - plate.Pattern.TotalHeight()) / 2.0;
            for(int i = 1; i < plate.RowsInTension; i++) {
                dBot += plate.Pattern.RowSpacing[i - 1].Space;
            }
            // topLeft marks the first stud row and left column; topRight marks the last tension
            // row and right column. Together they bound the studs counted in tension.
            Point2D topLeft = new Point2D(mapper.MapX((plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.WidthStudCover), mapper.MapY((plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover) + plate.LengthStudCover));
            Point2D topRight = new Point2D(mapper.MapX((plate.LeftCover == double.PositiveInfinity ? 6 : plate.LeftCover) + plate.Width - plate.WidthStudCover), mapper.MapY((plate.BottomCover == double.PositiveInfinity ? 6 : plate.BottomCover) + dBot));
            //=====================
            l = new Line() {
                X1 = topLeft.X - mapper.Scale * Math.Min(ang, plate.LeftCover + plate.WidthStudCover),
                Y1 = printCanvas.ActualHeight - (topLeft.Y - mapper.Scale * Math.Min(ang, plate.BottomCover + plate.LengthStudCover)),
            };
            // The bottom edge of the rectangle spans from the left projection to the right
            // projection at the lower row's projection.
            l.X2 = topRight.X + mapper.Scale * Math.Min(ang, plate.RightCover + plate.WidthStudCover);
            l.Y2 = l.Y1;
            l.StrokeThickness = 1;
            l.Stroke = Brushes.Black;
            l.StrokeDashArray = new DoubleCollection(new double[] { 3, 3 });
            printCanvas.Children.Add(l);
            List<Point2D> pts = new List<Point2D>();
            pts.Add(new Point2D(l.X1, printCanvas.ActualHeight - mapper.MapY(0)));
            pts.Add(new Point2D(l.X2, printCanvas.ActualHeight - mapper.MapY(0)));
            // The width dimension sits VoOffset below the concrete.
            LineSegment2D ls = new LineSegment2D(new Point2D(0, printCanvas.ActualHeight - mapper.MapY(0) + VoOffset), new Point2D(1, printCanvas.ActualHeight - mapper.MapY(0) + VoOffset));
            List<double> d = new List<double>();
            // Canvas length divided by the scale gives the length back in model units for the
            // label.
            d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString((l.X2 - l.X1).IN_FT() / mapper.Scale, Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
            List<LineSegment2D> ss;
            List<LeaderedDim> leaderedDims;
            Dimension.CreateDimensions(out ss, out leaderedDims, pts, ls, d, -1, VoOffset / 3, VoOffset * 2 / 3, VoOffset, 4);
            List<string> txts = new List<string>();
            txts.Add(EyeshotUltilies.FeetToString((l.X2 - l.X1).IN_FT() / mapper.Scale, Units.USCustomary, true));
            Dimension.DrawDimensionOnCanvas(ref printCanvas, ss, leaderedDims, d, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0, txts);
            // Right, top and left edges close the dashed rectangle in that order. The left edge is
            // kept in l, so its endpoints feed the height dimension.
            l = new Line() {
                X1 = topRight.X + mapper.Scale * Math.Min(ang, plate.RightCover + plate.WidthStudCover),
            };
            l.Y1 = printCanvas.ActualHeight - (topLeft.Y - mapper.Scale * Math.Min(ang, plate.BottomCover + plate.LengthStudCover));
            l.X2 = l.X1;
            l.Y2 = printCanvas.ActualHeight - (topRight.Y + mapper.Scale * Math.Min(ang, plate.TopCover + plate.LengthStudCover));
            l.StrokeThickness = 1;
            l.Stroke = Brushes.Black;
            l.StrokeDashArray = new DoubleCollection(new double[] { 3, 3 });
            printCanvas.Children.Add(l);
            l = new Line() {
                X1 = topRight.X + mapper.Scale * Math.Min(ang, plate.RightCover + plate.WidthStudCover),
            };
            l.Y1 = printCanvas.ActualHeight - (topRight.Y + mapper.Scale * Math.Min(ang, plate.TopCover + plate.LengthStudCover));
            l.X2 = topLeft.X - mapper.Scale * Math.Min(ang, plate.LeftCover + plate.WidthStudCover);
            l.Y2 = l.Y1;
            l.StrokeThickness = 1;
            l.Stroke = Brushes.Black;
            l.StrokeDashArray = new DoubleCollection(new double[] { 3, 3 });
            printCanvas.Children.Add(l);
            l = new Line() {
                X1 = topLeft.X - mapper.Scale * Math.Min(ang, plate.LeftCover + plate.WidthStudCover),
            };
            l.Y1 = printCanvas.ActualHeight - (topRight.Y + mapper.Scale * Math.Min(ang, plate.TopCover + plate.LengthStudCover));
            l.X2 = l.X1;
            l.Y2 = printCanvas.ActualHeight - (topLeft.Y - mapper.Scale * Math.Min(ang, plate.BottomCover + plate.LengthStudCover));
            l.StrokeThickness = 1;
            l.Stroke = Brushes.Black;
            l.StrokeDashArray = new DoubleCollection(new double[] { 3, 3 });
            printCanvas.Children.Add(l);
            // The height dimension sits VoOffset left of the concrete, with vertical text.
            pts = new List<Point2D>();
            pts.Add(new Point2D(mapper.MapX(0), l.Y1));
            pts.Add(new Point2D(mapper.MapX(0), l.Y2));
            ls = new LineSegment2D(new Point2D(mapper.MapX(0) - VoOffset, 0), new Point2D(mapper.MapX(0) - VoOffset, 1));
            d = new List<double>();
            d.Add(Dimension.MeasureString(EyeshotUltilies.FeetToString((l.Y2 - l.Y1).IN_FT() / mapper.Scale, Units.USCustomary, true), fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
            Dimension.CreateDimensions(out ss, out leaderedDims, pts, ls, d, -1, VoOffset / 3, VoOffset * 2 / 3, VoOffset, 4);
            txts = new List<string>();
            txts.Add(EyeshotUltilies.FeetToString((l.Y2 - l.Y1).IN_FT() / mapper.Scale, Units.USCustomary, true));
            Dimension.DrawDimensionOnCanvas(ref printCanvas, ss, leaderedDims, d, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, -90, txts);
            CanvasDrawing.DrawAxes(ref printCanvas, VoOffset * .75, VoOffset * .75, 0, printCanvas.ActualHeight, fontSize, 6, xAxis, yAxis);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Drawing variant of the loaded-edge distance that treats an infinite cover as
        /// infiniteCover. For example, an infinite bottom cover with 6, length 12 and inset 2 gives
        /// 16.
        /// </summary>
        private double FrontBreakoutCa1(EmbeddedStudPlate plate, double infiniteCover) {
            double extraSpace;
            if (plate.BottomCover == double.PositiveInfinity)
                extraSpace = infiniteCover;
            else
                extraSpace = plate.BottomCover;

            // ca1 is measured from the stud row nearest the top down to the bottom concrete edge,
            // so it spans the plate length less one inset.
            double ca1 = extraSpace + plate.Length - plate.LengthStudCover;
            if (PerpendicularShearDemand < 0) {
                if (plate.TopCover == double.PositiveInfinity)
                    extraSpace = infiniteCover;
                else
                    extraSpace = plate.TopCover;

                ca1 = extraSpace + plate.Length - plate.LengthStudCover;
            }
            return ca1;
        }
        /// <summary>
        /// Analysis variant: an infinite cover gives an infinite ca1. FrontBreakoutStrength_Shear
        /// then returns infinity. For example, bottom 8, length 12 and inset 2 give 18.
        /// </summary>
        private double FrontBreakoutCa1(EmbeddedStudPlate plate) {
            double ca1 = plate.BottomCover + plate.Length - plate.LengthStudCover;
            if (PerpendicularShearDemand < 0)
                ca1 = plate.TopCover + plate.Length - plate.LengthStudCover;
            return ca1;
        }
        /// <summary>
        /// Across-width distance from the left stud column to the right edge, or from the right
        /// column to the left edge when ParallelShearDemand is negative.
        /// </summary>
        private double SideBreakoutCa1(EmbeddedStudPlate plate) {
            double ca1 = plate.RightCover + plate.Width - plate.WidthStudCover;
            if (ParallelShearDemand < 0)
                ca1 = plate.LeftCover + plate.Width - plate.WidthStudCover;
            return ca1;
        }
        /// <summary>
        /// Drawing variant of SideBreakoutCa1, substituting infiniteCover for infinite right or
        /// left cover.
        /// </summary>
        private double SideBreakoutCa1(EmbeddedStudPlate plate, double infiniteCover) {
            double extraSpace;
            if (plate.RightCover == double.PositiveInfinity)
                extraSpace = infiniteCover;
            else
                extraSpace = plate.RightCover;

            double ca1 = extraSpace + plate.Width - plate.WidthStudCover;
            if (ParallelShearDemand < 0) {
                if (plate.LeftCover == double.PositiveInfinity)
                    extraSpace = infiniteCover;
                else
                    extraSpace = plate.LeftCover;

                ca1 = extraSpace + plate.Width - plate.WidthStudCover;
            }
            return ca1;
        }
        /// <summary>
        /// Nearer side cover plus stud inset. For example, covers 4 and 10 with inset 2 give 6.
        /// </summary>
        private double FrontBreakoutCa2(EmbeddedStudPlate plate) {
            return Math.Min(plate.RightCover, plate.LeftCover) + plate.WidthStudCover;
        }
        /// <summary>
        /// Nearer of top and bottom cover plus the inset along the length.
        /// </summary>
        private double SideBreakoutCa2(EmbeddedStudPlate plate) {
            return Math.Min(plate.TopCover, plate.BottomCover) + plate.LengthStudCover;
        }
        #endregion

        #region Event Handler Methods
        /// <summary>
        /// Re-raises a change to either stud location collection as a change of the matching
        /// property name.
        /// </summary>
        private void studColumnLocations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            NotifyPropertyChanged("StudColumnLocations");
        }
        private void studRowLocations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            NotifyPropertyChanged("StudRowLocations");
        }
        #endregion
    }
}
