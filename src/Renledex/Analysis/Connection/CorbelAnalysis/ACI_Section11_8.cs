 /*
  * Checks a reinforced-concrete corbel: RunAnalysis reads loads, geometry and materials from a
  * CorbelProject, then sizes axial, flexural and shear-friction steel, computes dimension-limit
  * ratios and a capacity figure. Each result goes into a change-notifying property through
  * SetField, and later steps read what earlier ones stored. So the call order in RunAnalysis
  * matters: Avf needs Vu from SetLoads, and flexure needs Asc and An from the axial step.
  * PassChecks then combines the reinforcement and capacity checks into one verdict.
  */
 using Renledex.Core;
using Renledex.Core.Interfaces;
using Renledex.Utilities;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Renledex.Analysis.Connection.CorbelAnalysis
{
    /// <summary>
    /// Holds both inputs copied from the project and every computed quantity, so a single instance
    /// reflects one RunAnalysis call at a time.
    /// </summary>
    [Serializable]
    public class ACI_Section11_8 : Core.Entity.StaticEntity, IAnalysis<Core.Connection.CorbelProject>
    {
        /// <summary>
        /// Shear span over effective depth; it is Infinity or NaN while d is still zero.
        /// </summary>
        [DependsOn("av", "d")]
        public double av_d
        {
            get { return av / d; }
        }

        private double _asMinimum;

        public double av
        {
            get { return _av; }
            set { SetField(ref _av, value); }
        }

        private double _av;

        private double _bw;
        private double _d;
        private double _DimensionLimitA;
        private double _DimensionLimitB;
        private double _DimensionLimitC;
        private double _fpc;
        private double _h;

        private Visibility _LightWeightConcrete;

        private double af;
        private double ah;

        private double ah_min;

        private double an;

        private double asc;

        private double asc_minA, asc_minB, asc_minC;
        private double avf;
        public double Af
        {
            get { return af; }
            set { SetField(ref af, value); }
        }

        public double Ah
        {
            get { return ah; }
            set { SetField(ref ah, value); }
        }

        public double Ah_Min
        {
            get { return ah_min; }
            set { SetField(ref ah_min, value); }
        }

        public double An
        {
            get { return an; }
            set { SetField(ref an, value); }
        }

        public double Asc
        {
            get { return asc; }
            set { SetField(ref asc, value); }
        }

        public double Asc_MinA
        {
            get { return asc_minA; }
            set { SetField(ref asc_minA, value); }
        }

        public double Asc_MinB
        {
            get { return asc_minB; }
            set { SetField(ref asc_minB, value); }
        }

        public double Asc_MinC
        {
            get { return asc_minC; }
            set { SetField(ref asc_minC, value); }
        }

        public double AscMinimum
        {
            get { return _asMinimum; }
            set { SetField(ref _asMinimum, value); }
        }

        public double Avf
        {
            get { return avf; }
            set { SetField(ref avf, value); }
        }

        public double bw
        {
            get { return _bw; }
            set { SetField(ref _bw, value); }
        }

        public double d
        {
            get { return _d; }
            set { SetField(ref _d, value); }
        }

        public double DimensionLimitA
        {
            get { return _DimensionLimitA; }
            set { SetField(ref _DimensionLimitA, value); }
        }

        public double DimensionLimitB
        {
            get { return _DimensionLimitB; }
            set { SetField(ref _DimensionLimitB, value); }
        }

        public double DimensionLimitC
        {
            get { return _DimensionLimitC; }
            set { SetField(ref _DimensionLimitC, value); }
        }

        /// <summary>
        /// Inverse of LightWeightConcrete, with Hidden treated like Collapsed; it returns Collapsed
        /// for any value outside the enum.
        /// </summary>
        public Visibility NormalWeightConrete
        {
            get 
            {
                switch (LightWeightConcrete)
                {
                    case Visibility.Visible:
                        return Visibility.Collapsed;
                    case Visibility.Hidden:
                    case Visibility.Collapsed:
                        return Visibility.Visible;
                    default:
                        return Visibility.Collapsed;
                }
            }
        }

        public double fpc
        {
            get { return _fpc; }
            set { SetField(ref _fpc, value); }
        }

        public double h
        {
            get { return _h; }
            set { SetField(ref _h, value); }
        }

        public Visibility LightWeightConcrete
        {
            get { return _LightWeightConcrete; }
            set { SetField(ref _LightWeightConcrete, value); }
        }

        public double Mn
        {
            get { return mn; }
            set { SetField(ref mn, value); }
        }

        public double Mu
        {
            get { return mu; }
            set { SetField(ref mu, value); }
        }

        /// <summary>
        /// Demand-to-capacity ratio for moment, where values above 1 mean Mu exceeds PhiMn.
        /// </summary>
        [DependsOn("Mu", "PhiMn")]
        public double Mu_PhiMn
        {
            get { return Mu / PhiMn; }
        }

        public double Nn
        {
            get { return nn; }
            set { SetField(ref nn, value); }
        }
        public double Nuc
        {
            get { return nuc; }
            set { SetField(ref nuc, value); }
        }

        [DependsOn("Nuc", "PhiNn")]
        public double Nuc_PhiNn
        {
            get { return Nuc / PhiNn; }
        }
        /// <summary>
        /// Because SetLoads makes Nuc equal NuPercent times Vu, this ratio reproduces NuPercent
        /// whenever Vu is not zero.
        /// </summary>
        [DependsOn("Nuc", "Vu")]
        public double Nuc_Vu
        {
            get { return Nuc / Vu; }
        }

        public double Pc
        {
            get { return pc; }
            set { SetField(ref pc, value); }
        }

        /// <summary>
        /// Shared by the required-area formula Avf and the strength Vn, and as a plain field it
        /// raises no change notification when edited.
        /// </summary>
        public Double friction = 1.4;

        public double Phi
        {
            get { return phi; }
            set { SetField(ref phi, value); }
        }

        [DependsOn("Phi", "Mn")]
        public double PhiMn
        {
            get { return Phi * Mn; }
        }

        [DependsOn("Phi", "Nn")]
        public double PhiNn
        {
            get { return Phi * Nn; }
        }

        [DependsOn("Phi", "Vn")]
        public double PhiVn
        {
            get { return Phi * Vn; }
        }

        public double Vn
        {
            get { return vn; }
            set { SetField(ref vn, value); }
        }

        public double Vu
        {
            get { return vu; }
            set { SetField(ref vu, value); }
        }

        [DependsOn("Vu", "PhiVn")]
        public double Vu_PhiVn
        {
            get { return Vu / PhiVn; }
        }

        /// <summary>
        /// Returns only true or false, and a value exactly equal to its demand still passes because
        /// the test is strict less-than.
        /// </summary>
        public bool? CapacityPass()
        {
            if (PhiMn < Mu) { return false; }
            if (PhiVn < Vu) { return false; }
            return true;
        }

        /// <summary>
        /// Reinforcement is checked first, and capacity only matters when it passes, so a null from
        /// either check counts as a failure.
        /// </summary>
        public bool PassChecks()
        {
            var reinforcementpass = ReinforcementPass();
            if (reinforcementpass == false)
            {
                return false;
            }
            if (reinforcementpass == true)
            {
                var capacity = CapacityPass();
                if (capacity != null && capacity == true)
                {
                    return true;
                }
            }
            return false;
        }

        public bool? ReinforcementPass()
        {
            // A check fails when a provided quantity falls short of its computed counterpart.
            if (Asc < AscMinimum) { return false; }
            // Ah is the doubled stirrup area from DesignForShear, and Avf is the required area
            // from SetParameters.
            if (Ah < Avf) { return false; }
            return true;
        }

        /// <summary>
        /// SetLoads must run first, because SetParameters derives Avf from Vu, and the flexure and
        /// shear steps read Asc and An stored by DesignForAxial.
        /// </summary>
        public void RunAnalysis(Core.Connection.CorbelProject project)
        {
            this.SetLoads(project);
            this.SetParameters(project);
            this.DesignForAxial(project);
            this.DesignForFlexure(project);
            this.DesignForShear(project);
            this.CheckDimensionLimits(project);
            this.CalculateCapacity(project);
        }

        private void CalculateCapacity(Core.Connection.CorbelProject project)
        {
            // Pc is the shear that would bring the governing ratio to exactly 1, since Mu and Vn
            // scale linearly with Vu. For example, with Vu 100, Vu_PhiVn 0.5 and Mu_PhiMn 0.8, Pc
            // is 125.
            double max = DoubleExtensionMethods.Max(Vu_PhiVn, Mu_PhiMn);
            Pc = Vu / max;
        }

        private void CheckDimensionLimits(Core.Connection.CorbelProject project)
        {
            // Each limit is stored as Num divided by an allowed value, so a result above 1 means
            // the required nominal shear exceeds that limit.
            var Num = this.Vu / this.Phi;
            var fc = project.Corbel.Concrete.Fc;
            if (project.Corbel.Concrete.ConcreteType == Core.Material.ConcreteTypes.Normalweight)
            {
                this.LightWeightConcrete = Visibility.Collapsed;
                this.DimensionLimitA = Num / (0.2 * fc * bw * d);
                this.DimensionLimitB = Num / ((480 + 0.08 * fc) * bw * d);
                this.DimensionLimitC = Num / (1600 * bw * d);
            }
            else
            {
                //Lightweight concrete
                this.LightWeightConcrete = Visibility.Visible;
                // The factor shrinks as av/d grows; for instance, with av/d of 0.5 it becomes 0.2
                // minus 0.035, which is 0.165.
                this.DimensionLimitA = Num / ((0.2 - 0.07 * (this.av / this.d)) * fc * this.bw * this.d);
                this.DimensionLimitB = Num / ((800 - 280 * (this.av / this.d)) * this.bw * this.d);
                // Only two limits apply to lightweight concrete, and zero keeps the third from
                // ever reading as exceeded.
                this.DimensionLimitC = 0;
            }
        }

        private void DesignForAxial(Core.Connection.CorbelProject project)
        {
            this.Asc = project.Corbel.TensileReinforcement.Area;
            double tns = project.Corbel.TensileReinforcement.Steel.Yield;
            // The axial steel is capped at the area actually provided. For example, Nuc 20, phi
            // 0.75 and yield 60 give 0.444, which is used because it is below an Asc of 1.2.
            this.An = DoubleExtensionMethods.Min((Nuc / (phi * tns)), this.Asc);
            this.Nn = this.An * tns;
        }

        private void DesignForFlexure(Core.Connection.CorbelProject project)
        {
            double fc = project.Corbel.Concrete.Fc;
            //************Calculate Flexure Moment
            this.Mu = (Vu * av + Nuc * (h - d)).Abs();
            //**********Calculate Required Area
            double tns = project.Corbel.TensileReinforcement.Steel.Yield;
            // Area required for Mu, using the full effective depth d as the lever arm.
            this.Af = this.Mu / (phi * tns * this.d);
            // Only the tensile steel left over after the axial share An counts toward moment
            // capacity.
            this.Mn = (this.Asc - this.An) * tns * d;
            // The three minimum-area candidates are stored as ratios of the provided Asc, so a
            // value above 1 means Asc is short; a zero Asc yields Infinity or NaN.
            this.Asc_MinA = (this.Af + this.An) / this.Asc;
            this.Asc_MinB = ((2.0 / 3) * Avf + An) / Asc;
            //**********determine required minimim steel area
            this.Asc_MinC = (0.04 * (fc / tns) * bw * d) / Asc;
            var list = new DoubleList(Asc_MinC, Asc_MinB, Asc_MinA);
            // Multiplying by Asc turns the ratio from list.Max back into an area. For example, Af
            // 0.8, An 0.4, Avf 0.9 and Asc 1.5 give ratios 0.8 and 0.667, so with a third ratio of
            // 0.5 the minimum is 1.2.
            AscMinimum = list.Max * Asc;
        }

        private void DesignForShear(Core.Connection.CorbelProject project)
        {
            double tns = project.Corbel.Stirrup.Steel.Yield;
            // This local shadows the Asc property, so the this.Asc in the Ah_Min line still means
            // the tensile steel area.
            var Asc = project.Corbel.Stirrup.Area * 2;
            Ah = Asc;
            Vn = this.friction * Ah * tns;
            // Stored as a ratio of required to provided horizontal steel, where values above 1
            // indicate too little stirrup area.
            Ah_Min = 0.5 * (this.Asc - this.An) / this.Ah;
        }

        private void SetLoads(Core.Connection.CorbelProject project)
        {
            this.Vu = project.Corbel.Vu.Abs();
            // The axial tension is a fixed fraction of the absolute shear, so it is never negative
            // when NuPercent is not.
            this.Nuc = project.Corbel.NuPercent * this.Vu;
        }

        private void SetParameters(Core.Connection.CorbelProject project)
        {
            var fy = project.Corbel.Stirrup.Steel.Yield;
            h = project.Corbel.Height;
            // Effective depth runs to the centre of the tensile bar; for example, h 24, cover 2
            // and diameter 1 give d = 21.5.
            double v = h - project.Corbel.TopCover - project.Corbel.TensileReinforcement.Diameter / 2;
            d = v;
            av = project.Corbel.LoadLocation;
            bw = project.Corbel.Width;
            // Uses the stirrup yield, not the tensile-bar yield, and relies on Vu already set by
            // SetLoads.
            this.Avf = this.Vu / (phi * fy * friction);
        }

        private double mn;

        private double mu;

        private double nn;

        private double nuc;

        private double pc;

        /// <summary>
        /// Default strength-reduction factor, read by Avf, An, Af, the dimension limits and every
        /// Phi-scaled capacity.
        /// </summary>
        private double phi = 0.75;

        private double vn;

        private double vu;
    }
}
