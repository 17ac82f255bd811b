/*
 * Computes the nominal shear strength of a member's section at one location as a concrete part
 * plus a steel part. The constructor reads everything the checks need from the member and the
 * design parameters: a section rotated by the negative neutral-axis angle, the axial force, the
 * effective prestress stress, the depths d and dp, and the shear areas at those depths. Every
 * later method only reads these fields, so the constructor must run before ShearStrength is
 * called. For prestressed compliance the concrete part is the smaller of a flexure-shear and a
 * web-shear value; otherwise it depends on the sign of the axial force. The steel part sums the
 * stirrup contributions found at the location.
 */
using Renledex.Analysis.SAC2.Methods;
using Renledex.Core.Geometry;
using Renledex.Core.Reinforcement;
using Renledex.Core.Section;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renledex.Core.Members
{
    using Math = System.Math;
    public class ACI318_14_ShearChecks
    {
        /// <summary>
        /// Shear area at the tension depth d, used by the nonprestressed formulas and by the
        /// flexure-shear lower bound.
        /// </summary>
        private double A_m;

        /// <summary>
        /// Shear area at the prestress depth dp, used by the prestressed formulas.
        /// </summary>
        private double A_p;

        private double Ag;

        private double As;
        private BaseSection baseSection;
        private ACI318_14 compliance;

        private double d;
        private double dp;

        private double fc;
        /// <summary>
        /// Sum of strand forces after losses divided by the gross area, so this holds a stress
        /// rather than a force.
        /// </summary>
        private double Fpe;

        private double h;
        private double lambda;
        private double location;
        private StructuralMember member;
        private List<LocatedReinforcement<BaseMildReinforcement>> mildReinforcement;

        private double Nu;
        private DesignParameters param;
        private DesignParameters parameters;
        private List<LocatedReinforcement<BasePrestressedReinforcement>> prestressReinforcement;

        private BaseSection rotatedSection;
        private double v;
        private double y;

        public ACI318_14_ShearChecks(StructuralMember mem, double loc, ref DesignParameters f, ACI318_14 comp)
        {
            location = loc;
            compliance = comp;
            parameters = f;
            member = mem;

            baseSection = parameters.Section;

            // The wall is set fully composite and its properties refreshed before Area, Rotate and
            // GetShearArea read them.
            if (baseSection is InsulatedWallSection)
            {
                var iws = baseSection as InsulatedWallSection;
                iws.PercentComposite = 1;
                iws.UpdateSectionProperties();
            }

            // Sb, St, Izz, Height and BoundingBox are read from this rotated copy, so they refer
            // to the bending axis.
            rotatedSection = baseSection.Rotate(-f.NaAngle);
            y = f.Forces.Mr.Value > 0 ? rotatedSection.Sb / rotatedSection.Izz : rotatedSection.St / rotatedSection.Izz;
            // Fx is negative under compression and positive under tension, and Nu keeps that sign.
            // The branching in NonprestressedConcreteShearStrength relies on this sign.
            Nu = f.Forces.Fx.Value;

            var prestressRLocal = member.GetReinforcementAt(location, mem.PrestressedReinforcement, baseSection);
            var mildRLocal = member.GetReinforcementAt(location, mem.MildReinforcement, baseSection);

            Fpe = 0;
            foreach (var r in prestressRLocal)
            {
                Fpe += r.Object.GetForceAfterLosses(f.PrestressLosses) / baseSection.Area;
            }

            lambda = compliance.LightweightConcreteFactor(location);
            fc = baseSection.Material.Fc;
            h = rotatedSection.Height;

            d = parameters.dsTension;
            if (prestressRLocal.Count > 0)
            {
                // dp is the top of the rotated box minus the strand-area-weighted mean Y, for
                // example strands of equal area at Y=2 and Y=6 under a top of 20 give 20-4=16.
                var unit = rotatedSection.BoundingBox.Top;
                dp = unit - prestressRLocal.Sum(w => w.Y * w.Object.StrandArea * w.Object.NumberStrands) / prestressRLocal.Sum(w => w.Object.StrandArea * w.Object.NumberStrands);
            }
            // With no strands dp keeps its default of 0, and zero total strand area gives NaN,
            // which is reset to 0; dp is then floored at 0.8h, e.g. h=24 gives at least 19.2.
            if (double.IsNaN(dp)) dp = 0;
            dp = Math.Max(0.8 * h, dp);

            A_p = baseSection.GetShearArea(parameters.Forces, location, dp);
            A_m = baseSection.GetShearArea(parameters.Forces, location, d);
            Ag = baseSection.Area;
            parameters.ShearArea = A_m;

            // Total mild steel area at the location, used as the numerator of rho_w.
            As = mildRLocal.Sum(w => w.Object.Area);
        }

        public double ShearStrength()
        {
            var concrete = ConcreteShearStrength();
            var steel = SteelShearStrength();

            return concrete + steel;
        }

        private double ConcreteShearStrength()
        {
            var result = compliance.IsPrestressed ? PrestressedConcreteShearStrength() : NonprestressedConcreteShearStrength() ;
            return result;
        }

        /// <summary>
        /// Computes S_min*(6*lambda*sqrt(fc) + Fpe - Mdnc/S_min) with the smaller section modulus,
        /// e.g. S_min=1000, lambda=1, fc=2500, Fpe=200 and Mdnc=100000 give
        /// 1000*(300+200-100)=400000.
        /// </summary>
        private double GetCrackMomentExternal()
        {
            var Sb = rotatedSection.Sb;
            var St = rotatedSection.St;

            var A = 6 * lambda * Math.Sqrt(fc);
            var B = Math.Min(St, Sb);
            var Mdnc = member.GetContributionsFrom(location, ACI318_14_LoadTypes.D).Mr.Value;

            var Mcre = B * (A + Fpe - Mdnc / Math.Min(St, Sb));

            return Mcre;
        }

        /// <summary>
        /// Nu is negative here, so sqrt(1 - Nu/(500Ag)) exceeds 1, e.g. Nu=-50000 and Ag=100 give
        /// sqrt(2). The check value is the moment reduced by the axial term; when it is zero or
        /// less the cap A is returned, since B would divide by it.
        /// </summary>
        private double NonprestressedCompressionConcreteShearStrength()
        {
            var check = Math.Abs(parameters.Forces.Mr.Value) + Nu * (4 * h - d) / 8;

            var A = 3.5 * lambda * Math.Sqrt(fc) * A_m * Math.Sqrt(1 - Nu / (500 * Ag));
            double B = 0;
            if (check <= B) return A;

            var rho_w = As / A_m;
            // The check value is positive here, so the denominator of the ratio term is positive.
            B = A_m * (1.9 * lambda * Math.Sqrt(fc) + 2500 * rho_w * Math.Abs(parameters.Forces.Fr.Value) * d / (Math.Abs(parameters.Forces.Mr.Value) + Nu * (4 * h - d) / 8));
            return Math.Min(A, B);
        }

        private double NonprestressedConcreteShearStrength()
        {
            double result = 0;
            if (Nu < 0)
            {
                result = NonprestressedCompressionConcreteShearStrength();
            }
            else if (Nu > 0)
            {
                result = NonprestressedTensionConcreteShearStrength();
            }
            else
            {
                result = NonprestressedZeroAxialConcreteShearStrength();
            }

            return result; ;
        }

        private double NonprestressedTensionConcreteShearStrength()
        {
            // For example Nu=25000 and Ag=100 give a factor of 0.5, so the result is
            // lambda*sqrt(fc)*A_m.
            var concrete = 2 * (1 - Nu / (500 * Ag)) * lambda * Math.Sqrt(fc) * A_m;
            // A large axial tension can make the factor (1 - Nu/(500Ag)) negative. Clamping to
            // zero stops tension from giving a negative concrete strength.
            return Math.Max(concrete, 0);
        }

        private double NonprestressedZeroAxialConcreteShearStrength()
        {
            // B1 is B with the Fr*d/Mr ratio set to 1, so taking the minimum caps that ratio at 1.
            // A zero moment makes B infinite, and any NaN term is replaced with infinity so that
            // it drops out of the minimum.
            var A = 3.5 * lambda * Math.Sqrt(fc) * A_m;
            var rho_w = As / A_m;
            var B = (1.9 * lambda * Math.Sqrt(fc) + 2500 * rho_w * Math.Abs(parameters.Forces.Fr.Value) * d / Math.Abs(parameters.Forces.Mr.Value)) * A_m;
            if (double.IsNaN(B)) B = double.PositiveInfinity;
            var B1 = (1.9 * lambda * Math.Sqrt(fc) + 2500 * rho_w) * A_m;
            if (double.IsNaN(B1)) B1 = double.PositiveInfinity;
            if (double.IsNaN(A)) A = double.PositiveInfinity;

            return Math.Min(B, Math.Min(B1, A));
        }

        private double PrestressedConcreteShearStrength()
        {
            var flexure = PrestressedFlexureShearStrength();
            var web = PrestressedWebShearStrength();

            return Math.Min(flexure, web);
        }
        
        /// <summary>
        /// Vd is the dead-load shear and Vit the rest of the factored shear. Vit is scaled by the
        /// absolute cracking moment over the factored moment. The result never goes below
        /// 1.7*lambda*sqrt(fc)*A_m, which is also returned when the moment is exactly zero and the
        /// ratio cannot be formed.
        /// </summary>
        private double PrestressedFlexureShearStrength()
        {
            InternalForce contrD = member.GetContributionsFrom(location, ACI318_14_LoadTypes.D);
            var Vd = contrD.Fr.Value;
            var Vit = parameters.Forces.Fr.Value - Vd;
            var Vci = Math.Abs(GetCrackMomentExternal());
            var Mmax = parameters.Forces.Mr.Value;

            var A = 1.7 * lambda * A_m * Math.Sqrt(fc);

            if (Mmax == 0) return A;

            return Math.Max(0.6 * lambda * Math.Sqrt(fc) * A_p + Vd + Vit * Vci / Mmax, A);
        }

        private double PrestressedWebShearStrength()
        {
            var theta = parameters.NaAngle;
            var section = parameters.Section;
            var mildReinforcement = member.GetReinforcementAt(location, member.MildReinforcement, parameters.Section);
            var prestressReinforcement = member.GetReinforcementAt(location, member.PrestressedReinforcement, parameters.Section);

            Renledex.Core.Section.BaseSection firstMoment;
            List<Renledex.Utilities.LocatedObject<Renledex.Core.Reinforcement.BaseMildReinforcement>> mild;
            List<Renledex.Utilities.LocatedObject<Renledex.Core.Reinforcement.BasePrestressedReinforcement>> prestress;
            Biaxial.RotateSection(theta, section, mildReinforcement, prestressReinforcement, out firstMoment, out mild, out prestress);

            double s, dfirstMoment, dsndMoment;
            double numerator = 0;
            double denominator = 0;
            double secondMoment = 0;
            // Each strand adds its force after losses, times its X and Y offsets from the rotated
            // section's centroid, to two sums; the plain sum of forces goes to secondMoment.
            foreach (var eff in prestress)
            {
                s = eff.Object.GetForceAfterLosses(parameters.PrestressLosses);
                dfirstMoment = firstMoment.Cx - eff.X;
                dsndMoment = firstMoment.Cy - eff.Y;

                numerator += s * dfirstMoment;
                denominator += s * dsndMoment;
                secondMoment += s;
            }

            double straightStress = parameters.Forces.Fx.Value / Ag;    // psi

            // fx is the length of the force-weighted offset vector, and xbar and ybar are that
            // vector divided by the total strand force, i.e. the force-weighted eccentricity whose
            // length is m_unit.
            var fx = Math.Sqrt(Math.Pow(numerator, 2) + Math.Pow(denominator, 2));
            var xbar = numerator / secondMoment;
            var ybar = denominator / secondMoment;
            var m_unit = Math.Sqrt(Math.Pow(xbar, 2) + Math.Pow(ybar, 2));

            var biaxialStress = fx * m_unit / rotatedSection.Izz;

            // The axial stress and the effective prestress Fpe raise the stress term and the
            // eccentricity stress lowers it; 0.3 of the net is added to 3.5*lambda*sqrt(fc) and
            // scaled by A_p.
            return (3.5 * lambda * Math.Sqrt(fc) + 0.3 * (straightStress + Fpe - biaxialStress)) * A_p;   // lb
        }

        /// <summary>
        /// Adds a*Fy*d/spacing for each shear bar that has a centroid at the location, e.g. a=0.4,
        /// Fy=60000, d=20 and spacing=10 give 48000; entries without a centroid add nothing, and
        /// with no entries the result is 0.
        /// </summary>
        private double SteelShearStrength()
        {
            var reinforcement = member.ShearReinforcement.GetReinforcement(location);

            double s = 0;
            foreach (var r in reinforcement)
            {
                Point3D centroid;
                if (!r.GetCentroid(location, out centroid)) continue;

                var a = r.Reinforcement.Area;

                double Fy = r.Reinforcement.Steel.Yield;
                double spacing = r.Reinforcement.Spacing;
                s += a * Fy * d / spacing;
            }

            return s;
        }
    }
}
