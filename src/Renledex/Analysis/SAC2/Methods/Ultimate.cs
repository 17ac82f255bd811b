/*
 * Computes section quantities for prestressed tendons. One helper takes the strand-area-weighted
 * mean X of the tendon centroids at a location. The other scales a tendon's strand area by how far
 * it has developed at a fraction of the member length, measures its offset from the section
 * centroid, and derives a force from that reduced area.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Renledex.Analysis;
using Renledex.Core;
using Renledex.Core.Geometry;
using Renledex.Core.Members;
using Renledex.Core.Reinforcement;
using Renledex.Utilities;
using System.Linq;

namespace Renledex.Analysis.SAC2.Methods
{
    public static class Ultimate
    {
        private static double StrandGroupEccentricity(List<LocatedReinforcement<BasePrestressedReinforcement>> pre, double loc)
        {
            double sum = 0.0, eccsum = 0.0;
            foreach (var tendon in pre)
            {
                Point3D tendPoint;
                // Tendons with no centroid at loc add neither area nor moment to the average.
                if (!tendon.GetCentroid(loc, out tendPoint))
                    continue;
                sum += tendon.Reinforcement.StrandArea;
                eccsum += tendPoint.X * tendon.Reinforcement.StrandArea;
            }

            return Math.Abs(eccsum / sum);
        }
        
        /// <summary>
        ///     Returns the area of the prestressed tendons and the eccentricities in global directions
        /// </summary>
        /// <param name="member"></param>
        /// <param name="tendon"></param>
        /// <param name="x"></param>
        /// <param name="Aps"></param>
        /// <param name="y_ecc"></param>
        /// <param name="z_ecc"></param>
        private static void Strand_CG_Losses(StructuralMember member, LocatedReinforcement<BasePrestressedReinforcement> tendon, double x, out double Aps, out double y_ecc, out double z_ecc,out double pi)
        {
            Aps = 0.0;
            y_ecc = 0.0;
            z_ecc = 0.0;
            // x is a fraction of the member length, so Lx is a distance; l1 and l2 mark where the
            // transfer zones at the tendon's first and last centroids end, e.g. length 100, first
            // X 0.1 and transfer length 30 give l1 = 40.
            double fbt = 0.0, Lx = x*member.Length, l1 = tendon.Centroids[0].X*member.Length + tendon.Reinforcement.TransferLength, l2 = tendon.Centroids[tendon.Centroids.Count - 1].X*member.Length - tendon.Reinforcement.TransferLength;
            if (Lx > l1 && Lx < l2)
            {
                fbt = tendon.Reinforcement.TransferStrength;
            }
            else
            {
                double db = tendon.Reinforcement.NominalStrandDiameter;
                // Inside a transfer zone fbt grows by 36/db per unit of distance from the nearer
                // tendon end and stops at zero, e.g. db 0.5 at 5 from the end gives 360.
                fbt = Math.Max(0.0, Math.Min((x*member.Length-tendon.Centroids[0].X*member.Length)*36.0/db, (tendon.Centroids[tendon.Centroids.Count - 1].X * member.Length-x * member.Length) * 36.0 / db));
            }

            Aps = tendon.Reinforcement.StrandArea*tendon.Reinforcement.NumberStrands*fbt/
                           tendon.Reinforcement.TransferStrength;
            var strand_cg = member.GetSection(x).GetPolygon().Centroid();

            Renledex.Core.Geometry.Point3D tendpoint;
            if (tendon.GetCentroid(x, out tendpoint))
            {
                // The Z offset is taken against the polygon centroid's X, and both offsets stay
                // zero when the tendon has no centroid at x.
                z_ecc = z_ecc + (tendpoint.Z - strand_cg.X);
                y_ecc = y_ecc + (tendpoint.Y - strand_cg.Y);
            }

            // The force uses the reduced Aps, so it falls off inside transfer zones.
            pi=tendon.Reinforcement.EffectivePullRatio*tendon.Reinforcement.Material.Ultimate*Aps;
        }
    }
}
