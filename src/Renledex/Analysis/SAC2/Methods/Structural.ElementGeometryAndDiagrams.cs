using System;
using System.Collections.Generic;
using System.Linq;


namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        #region Methods

        /// <summary>
        /// Scans adjacent rows of Loads.Trapezoidal, where columns 1 and 3 are start and end
        /// positions and columns 0 and 2 are intensities. Each overlapping pair becomes
        /// non-overlapping pieces whose intensities add where the spans overlap. Passes repeat
        /// until one finds no overlap. Only neighbouring rows are compared, so row order decides
        /// which overlaps a pass can see.
        /// </summary>
        public static void CombineOverlappingTrapezoidalLoads(ref Structural.MemberLoads Loads)
        {
            int overlapCount;
            do
            {
                // overlapCount counts the pairs merged in this pass, and the do-while ends after a
                // pass that merges none.
                overlapCount = 0;
                // segments collects the rebuilt rows in [start, w, end, w] order.
                List<double[]> segments = new List<double[]>();
                int rows = Loads.Trapezoidal.GetLength(0);
                // Set when the final row was used as the partner of a merge, so it is not appended
                // again after the loop.
                bool lastMerged = false;
                for (int idx = 0; idx < Loads.Trapezoidal.GetLength(0) - 1; idx++)
                {
                    int mergedBefore = overlapCount;
                    double start1 = Loads.Trapezoidal[idx, 1];
                    double end1 = Loads.Trapezoidal[idx, 3];
                    double start2 = Loads.Trapezoidal[idx + 1, 1];
                    double end2 = Loads.Trapezoidal[idx + 1, 3];
                    // A row whose start and end are both zero counts as empty and never merges.
                    // The else branch copies row idx as it is.
                    if ((start1 != 0 || end1 != 0) && (start2 != 0 || end2 != 0))
                    {
                        double[] Segment_1;
                        double[] Segment_2;
                        double[] Segment_3;
                        double[] Segment_4;
                        // Row idx starts first and ends inside row idx+1. Example: spans 0..6 at
                        // w=2 and 4..10 at w=3 give [0,2,4,2], [4,5,6,5], [6,3,10,3]. Merged
                        // pieces take column 2 as the intensity at both ends.
                        if (start1 < start2 && end1 < end2 && start2 < end1)
                        {
                            Segment_1 = new double[4]; Segment_1[0] = start1; Segment_1[1] = Loads.Trapezoidal[idx, 2]; Segment_1[2] = start2; Segment_1[3] = Loads.Trapezoidal[idx, 2];
                            segments.Add(Segment_1);
                            Segment_2 = new double[4]; Segment_2[0] = start2; Segment_2[1] = Loads.Trapezoidal[idx + 1, 2] + Loads.Trapezoidal[idx, 2]; Segment_2[2] = end1; Segment_2[3] = Loads.Trapezoidal[idx + 1, 2] + Loads.Trapezoidal[idx, 2];
                            segments.Add(Segment_2);
                            Segment_3 = new double[4]; Segment_3[0] = end1; Segment_3[1] = Loads.Trapezoidal[idx + 1, 2]; Segment_3[2] = end2; Segment_3[3] = Loads.Trapezoidal[idx + 1, 2];
                            segments.Add(Segment_3);
                            overlapCount++;
                        }
                        else if (start2 < start1 && end2 < end1 && start1 < end2)
                        {
                            Segment_1 = new double[4]; Segment_1[0] = start2; Segment_1[1] = Loads.Trapezoidal[idx + 1, 2]; Segment_1[2] = start1; Segment_1[3] = Loads.Trapezoidal[idx + 1, 2];
                            segments.Add(Segment_1);
                            Segment_2 = new double[4]; Segment_2[0] = start1; Segment_2[1] = Loads.Trapezoidal[idx, 2] + Loads.Trapezoidal[idx + 1, 2]; Segment_2[2] = end2; Segment_2[3] = Loads.Trapezoidal[idx, 2] + Loads.Trapezoidal[idx + 1, 2];
                            segments.Add(Segment_2);
                            Segment_3 = new double[4]; Segment_3[0] = end2; Segment_3[1] = Loads.Trapezoidal[idx, 2]; Segment_3[2] = end1; Segment_3[3] = Loads.Trapezoidal[idx, 2];
                            segments.Add(Segment_3);
                            overlapCount++;
                        }
                        else if (start1 < start2 && end2 < end1)
                        {
                            Segment_1 = new double[4]; Segment_1[0] = start1; Segment_1[1] = Loads.Trapezoidal[idx, 2]; Segment_1[2] = start2; Segment_1[3] = Loads.Trapezoidal[idx, 2];
                            segments.Add(Segment_1);
                            Segment_2 = new double[4]; Segment_2[0] = start2; Segment_2[1] = Loads.Trapezoidal[idx + 1, 2] + Loads.Trapezoidal[idx, 2]; Segment_2[2] = end2; Segment_2[3] = Loads.Trapezoidal[idx + 1, 2] + Loads.Trapezoidal[idx, 2];
                            segments.Add(Segment_2);
                            Segment_3 = new double[4]; Segment_3[0] = end2; Segment_3[1] = Loads.Trapezoidal[idx, 2]; Segment_3[2] = end1; Segment_3[3] = Loads.Trapezoidal[idx, 2];
                            segments.Add(Segment_3);
                            overlapCount++;
                        }
                        else if (start2 < start1 && end1 < end2)
                        {
                            Segment_4 = new double[4]; Segment_4[0] = start2; Segment_4[1] = Loads.Trapezoidal[idx + 1, 2]; Segment_4[2] = start1; Segment_4[3] = Loads.Trapezoidal[idx + 1, 2];
                            segments.Add(Segment_4);
                            Segment_3 = new double[4]; Segment_3[0] = start1; Segment_3[1] = Loads.Trapezoidal[idx + 1, 2] + Loads.Trapezoidal[idx, 2]; Segment_3[2] = end1; Segment_3[3] = Loads.Trapezoidal[idx + 1, 2] + Loads.Trapezoidal[idx, 2];
                            segments.Add(Segment_3);
                            Segment_2 = new double[4]; Segment_2[0] = end1; Segment_2[1] = Loads.Trapezoidal[idx + 1, 2]; Segment_2[2] = end2; Segment_2[3] = Loads.Trapezoidal[idx + 1, 2];
                            segments.Add(Segment_2);
                            overlapCount++;
                        }
                        else if (start1 == start2 && end1 == end2)
                        {
                            Segment_1 = new double[4]; Segment_1[0] = start1; Segment_1[1] = Loads.Trapezoidal[idx + 1, 2] + Loads.Trapezoidal[idx, 2]; Segment_1[2] = end1; Segment_1[3] = Loads.Trapezoidal[idx + 1, 2] + Loads.Trapezoidal[idx, 2];
                            segments.Add(Segment_1);
                            overlapCount++;
                        }
                        else if (start1 == start2 && end1 < end2)
                        {
                            Segment_1 = new double[4]; Segment_1[0] = start1; Segment_1[1] = Loads.Trapezoidal[idx + 1, 2] + Loads.Trapezoidal[idx, 2]; Segment_1[2] = end1; Segment_1[3] = Loads.Trapezoidal[idx + 1, 2] + Loads.Trapezoidal[idx, 2];
                            segments.Add(Segment_1);
                            Segment_2 = new double[4]; Segment_2[0] = end1; Segment_2[1] = Loads.Trapezoidal[idx + 1, 2]; Segment_2[2] = end2; Segment_2[3] = Loads.Trapezoidal[idx + 1, 2];
                            segments.Add(Segment_2);
                            overlapCount++;
                        }
                        else if (start1 == start2 && end1 > end2)
                        {
                            Segment_1 = new double[4]; Segment_1[0] = start2; Segment_1[1] = Loads.Trapezoidal[idx + 1, 2] + Loads.Trapezoidal[idx, 2]; Segment_1[2] = end2; Segment_1[3] = Loads.Trapezoidal[idx + 1, 2] + Loads.Trapezoidal[idx, 2];
                            segments.Add(Segment_1);
                            Segment_2 = new double[4]; Segment_2[0] = end2; Segment_2[1] = Loads.Trapezoidal[idx, 2]; Segment_2[2] = end1; Segment_2[3] = Loads.Trapezoidal[idx, 2];
                            segments.Add(Segment_2);
                            overlapCount++;
                        }
                        else if (start1 != start2 && end1 == end2 && Math.Max(start1, start2) < end1)
                        {
                            // lead is the intensity of whichever row starts first, used for the
                            // lone leading piece.
                            double lead = start1 < start2 ? Loads.Trapezoidal[idx, 2] : Loads.Trapezoidal[idx + 1, 2];
                            Segment_1 = new double[4]; Segment_1[0] = Math.Min(start1, start2); Segment_1[1] = lead; Segment_1[2] = Math.Max(start1, start2); Segment_1[3] = lead;
                            segments.Add(Segment_1);
                            Segment_2 = new double[4]; Segment_2[0] = Math.Max(start1, start2); Segment_2[1] = Loads.Trapezoidal[idx + 1, 2] + Loads.Trapezoidal[idx, 2]; Segment_2[2] = end1; Segment_2[3] = Loads.Trapezoidal[idx + 1, 2] + Loads.Trapezoidal[idx, 2];
                            segments.Add(Segment_2);
                            overlapCount++;
                        }
                        else
                        {
                            // No case matched, including spans that only touch (end1 == start2).
                            // Row idx is kept with column 2 as its intensity at both ends, and row
                            // idx+1 is compared with its own successor next.
                            Segment_4 = new double[4]; Segment_4[0] = start1; Segment_4[1] = Loads.Trapezoidal[idx, 2]; Segment_4[2] = end1; Segment_4[3] = Loads.Trapezoidal[idx, 2];
                            segments.Add(Segment_4);
                        }
                    }
                    else
                    {
                        // Copies the row unchanged, reordered to [start, w0, end, w2].
                        var Segment_5 = new double[4]; Segment_5[0] = start1; Segment_5[1] = Loads.Trapezoidal[idx, 0]; Segment_5[2] = end1; Segment_5[3] = Loads.Trapezoidal[idx, 2];
                        segments.Add(Segment_5);
                    }
                    // After a merge, idx++ skips the partner row, whose span is already in
                    // segments.
                    if (overlapCount > mergedBefore)
                    {
                        if (idx + 1 == rows - 1) lastMerged = true;
                        idx++;
                    }
                }
                // The loop stops before the last row, so it is added here. This also covers a
                // one-row table, where the loop never runs. An empty table adds nothing.
                if (rows > 0 && !lastMerged)
                {
                    segments.Add(new double[] { Loads.Trapezoidal[rows - 1, 1], Loads.Trapezoidal[rows - 1, 0], Loads.Trapezoidal[rows - 1, 3], Loads.Trapezoidal[rows - 1, 2] });
                }
                // The table is replaced only when this pass merged something, so the final pass
                // leaves it untouched.
                if (overlapCount > 0)
                {
                    double[,] T = new double[segments.Count, 4];
                    for (int idx = 0; idx < segments.Count; idx++)
                    {
                        // segments stores [start, w, end, w]. The table stores [w, start, w, end],
                        // so the columns are swapped back here.
                        T[idx, 1] = segments[idx][0];
                        T[idx, 0] = segments[idx][1];
                        T[idx, 3] = segments[idx][2];
                        T[idx, 2] = segments[idx][3];
                    }
                    Loads.Trapezoidal = T;
                }
            }
            while (overlapCount > 0);
        }
        
        /// <summary>
        /// Moment is read as [station, M] rows. The result keeps those stations, and column 1 holds
        /// a running trapezoidal integral of M scaled by 12. Each value is divided by |E·Iz| from
        /// the first section row covering its station and then shifted by BoundaryConditions[0][5].
        /// </summary>
        public static double[,] CurvatureDiagram(ref double[,] moment, ref double[,] MemSecs, ref double[,] SecProps, ref int[,] SecPropsPtr, ref double[,] MatProps, int RowNum, double length, double[][] BoundaryConditions)
        {
            int nDivs_Moment = moment.GetLength(0);
            // MemSecs[RowNum, 0] holds how many section rows follow RowNum. Each of those rows
            // holds [start, end, section number, material number]. Convert.ToInt16 rounds to the
            // nearest integer, with halves going to even.
            short sectionRows = Convert.ToInt16(MemSecs[RowNum, 0]);
            double[,] MomCurvature = new double[nDivs_Moment, 2];
            for (int ind = 0; ind < nDivs_Moment; ind++)
            {
                MomCurvature[ind, 0] = moment[ind, 0];
            }
            // deltaL divides the length by the number of stations, not the number of intervals.
            double deltaL = length / nDivs_Moment;
            for (int ind = 1; ind < nDivs_Moment; ind++)
            {
                double M1 = moment[ind - 1, 1];
                double M2 = moment[ind, 1];
                // Example: M1=2, M2=4, deltaL=0.5 adds 0.5·6·12·0.5 = 18. The value at station 0
                // stays 0.
                MomCurvature[ind, 1] = MomCurvature[ind - 1, 1] + 0.5 * (M2 + M1) * 12 * deltaL;
            }
            for (int indx2 = 0; indx2 < nDivs_Moment; indx2++)
            {
                for (int ii = 1; ii <= sectionRows; ii++)
                { 
                    double sectionStart = MemSecs[RowNum + ii, 0];
                    double sectionEnd = MemSecs[RowNum + ii, 1];
                    double station = moment[indx2, 0];
                    int section_no = (int)MemSecs[RowNum + ii, 2];
                    int matl_no = (int)MemSecs[RowNum + ii, 3];

                    // A station takes the first section row whose sectionStart..sectionEnd range
                    // contains it, inclusive at both ends. A station outside every range keeps its
                    // undivided value.
                    if (sectionStart > station || station > sectionEnd) continue; 

                    // SecPropsPtr[section, 0] and [section, 1] point to the SecProps rows for the
                    // two ends of the section, and column 1 of each row is read as Iz. The
                    // section's exponent, the member length and the station are passed to InertiaZ
                    // with these values.
                    double izStart = SecProps[SecPropsPtr[section_no, 0], 1];
                    double izEnd = SecProps[SecPropsPtr[section_no, 1], 1];
                    int inertiaExponent = SecPropsPtr[section_no, 3];
                    double elasticMod = MatProps[matl_no, 0];

                    // A zero inertia exponent is replaced by 1 before InertiaZ is called.
                    if (inertiaExponent == 0) inertiaExponent = 1;

                    // Math.Abs keeps the divisor positive. A zero modulus or inertia gives
                    // infinity or NaN here. break stops at the first matching section row.
                    MomCurvature[indx2, 1] = MomCurvature[indx2, 1] / Math.Abs(elasticMod * InertiaZ(izStart, izEnd, length, MomCurvature[indx2, 0], inertiaExponent));
                    break;
                }
            }

            for(int idx = 0; idx < nDivs_Moment; idx++) 
            {
                // The offset is added after the division, so it is not scaled by E·I.
                MomCurvature[idx, 1] += BoundaryConditions[0][5];
            }
            return MomCurvature;
        }
        
        /// <summary>
        /// Curvature needs at least nPts+1 rows, or the loop throws IndexOutOfRangeException. Every
        /// row gets its station copied. Rows past nPts keep a zero deflection and no offset, while
        /// rows 0..nPts get a running trapezoidal integral that starts from 0.
        /// </summary>
        public static double[,] DeflectionDiagram(int nPts, double length, double[,] Curvature, double[][] BoundaryConditions)
        {
            int n = Curvature.GetLength(0);
            double[,] d = new double[n, 2];
            double step;
            for (int ind = 0; ind < n; ind++)
                d[ind, 0] = Curvature[ind, 0];
            // step treats nPts as the number of intervals.
            step = length / nPts;
            
            for (int ind = 1; ind < nPts + 1; ind++)
            {
                double prevCurvature = Curvature[ind - 1, 1];
                double curvature = Curvature[ind, 1];
                // Example: curvatures 0.1 and 0.3 with step=2 add 0.5*0.4*2 = 0.4 to the
                // previous deflection.
                d[ind, 1] = d[ind - 1, 1] + 0.5 * (curvature + prevCurvature) * step;
            }

            //BOUNDARY CONDITIONS
            for (int indc = 0; indc < nPts + 1; indc++)
            {
                // The deflection offset from BoundaryConditions[0][1] is added to every station,
                // 0 to nPts.
                d[indc, 1] += BoundaryConditions[0][1];
            }
            
            return d;
        }

        /// <summary>
        /// Interpolates linearly from ienddepth at X=0 to jenddepth at X=len. Example: depths 10
        /// and 20, len 5, X=2 gives 14. X outside 0..len extrapolates, and len 0 gives an infinite
        /// or NaN slope.
        /// </summary>
        public static double Depth(double ienddepth, double jenddepth, double len, double X)
        {
            double m = (jenddepth - ienddepth) / len, 
                c = ienddepth;
            return m * X + c;
        }

        /// <summary>
        /// Reads element Elem from a [12, 1, nels] force array. It returns row 1 unchanged, then
        /// row 5 negated and divided by 12. Example: row 5 = -24 gives 2.
        /// </summary>
        public static double[] DiagramReactions(double[,,] ElementForces, int Elem)
        {
            double axReact, shearReact /*Reactions*/;
            /* AXIAL REACTION */
            axReact = ElementForces[1, 0, Elem];
            /* SHEAR REACTION */
            shearReact = -ElementForces[5, 0, Elem] / 12;

            return new double[] { axReact, shearReact };
        }

        /// <summary>
        /// Computes direction cosines of the element and returns DC and DS arrays respectively
        /// </summary>
        public static void DirectionCosines(double[,] XYZ, int[,] CON, int nels, ref double[,,] DC, ref double[,,] DS)
        {
            double x_diff_ = 0, y_diff_ = 0, z_diff_ = 0;
            // Only the [*, 0, ind] entries are written, for the first nels elements. DC and DS
            // need a third dimension of at least nels.
            for (int ind = 0; ind < nels; ind++)
            {
                int iNode = CON[ind, 0],
                    jNode = CON[ind, 1];
                x_diff_ = XYZ[jNode, 0] - XYZ[iNode, 0];
                y_diff_ = XYZ[jNode, 1] - XYZ[iNode, 1];
                z_diff_ = XYZ[jNode, 2] - XYZ[iNode, 2];
                // Coincident end nodes make L_ zero, so every cosine and sine becomes 0/0 = NaN.
                double L_ = Math.Sqrt(x_diff_ * x_diff_ + y_diff_ * y_diff_ + z_diff_ * z_diff_);


                /* DIRECTION COSINES */
                DC[0, 0, ind] = x_diff_ / L_;
                DC[1, 0, ind] = y_diff_ / L_;
                DC[2, 0, ind] = z_diff_ / L_;
                /* DIRECTION SINES */
                double sin1 = Math.Sqrt(x_diff_ * x_diff_ + y_diff_ * y_diff_);
                double sin2 = Math.Sqrt(x_diff_ * x_diff_ + z_diff_ * z_diff_);
                double sin3 = Math.Sqrt(y_diff_ * y_diff_ + z_diff_ * z_diff_);
                // Each sine uses the two components other than its axis, so DC[k]² + DS[k]² = 1
                // for each axis k. Example: from (0,0,0) to (3,4,0), L=5, DC=(0.6, 0.8, 0) and
                // DS=(0.8, 0.6, 1).
                DS[0, 0, ind] = sin3 / L_;
                DS[1, 0, ind] = sin2 / L_;
                DS[2, 0, ind] = sin1 / L_;
            }
        }
        
        /// <summary>
        /// Divides by the plan length √(x²+y²), not the full 3D length. Example: a difference of
        /// (3,4,12) returns 0.6, 0.8, 2.4. A vertical element has zero plan length, giving NaN for
        /// the first two entries and ±Infinity for the third, or NaN for all three if z is also 0.
        /// </summary>
        public static double[] ElementDC(int i, int j, double[,] XYZ)
        {
            double[] cosines = new double[3];
            double x = XYZ[j, 0] - XYZ[i, 0];
            double y = XYZ[j, 1] - XYZ[i, 1];
            double z = XYZ[j, 2] - XYZ[i, 2];
            
            /* DIRECTION COSINES */
            double planLength = Math.Sqrt(x * x + y * y);
            cosines[0] = x / planLength;
            cosines[1] = y / planLength;
            cosines[2] = z / planLength;
            return cosines;
        }
        
        /// <summary>
        /// For each element, end forces = khat·T·u + FEF. u holds six displacements of node i
        /// followed by six of node j, taken from displacement_out rows. The result has the [12, 1,
        /// nels] layout that DiagramReactions reads.
        /// </summary>
        public static double[,,] ElementForces(int[,] CON, double[,,] T, double[,,] khat, double[,,] FEF, double[,] displacement_out, int nels)
        {
            double[,,] ElementForces_ = new double[12, 1, nels];
            for (int ind = 0; ind < nels; ind++)
            {
                int iNode = CON[ind, 0];

				int jNode = CON[ind, 1];
                double[] u_ = new double[12];
                for (int i = 0; i < 6; i++)
                {
                    u_[i] = displacement_out[iNode, i];
                    u_[i + 6] = displacement_out[jNode, i];
                }
                // These allocations are replaced by the Slice results below.
                double[,] k_ = new double[12, 12];
                double[,] T_ = new double[12, 12];
                double[] fef_ = new double[12];

                k_ = Slice(khat, 12, 12, ind);
                T_ = Slice(T, 12, 12, ind);
                fef_ = Slice(FEF, 12, ind);
                // k·T is formed first as a 12×12 matrix and then applied to u, so the input vector
                // is overwritten by forces.
                u_ = mvMultiply(mmMultiply(k_, T_, 12, 12, 12, 12), u_);
                u_ = VectorAdd(u_, fef_, 12);
                // Stores the 12 forces into this element's slot of the output.
                SliceInsertion(ref ElementForces_, u_, 12, ind);
            }
            return ElementForces_;
        }
        
        /// <summary>
        /// Gives the straight-line distance between each element's CON end nodes, the same formula
        /// DirectionCosines uses for L_. Coincident nodes give 0.
        /// </summary>
        public static double[] ElementLength(double[,] XYZ, int[,] CON, int nels)
        {
            double[] L_ = new double[nels];
            for (int ind = 0; ind < nels; ind++)
            {
                double x = 0, y = 0, z = 0;
                int iNode = CON[ind, 0];
                int jNode = CON[ind, 1];

                x = XYZ[jNode, 0] - XYZ[iNode, 0];
                y = XYZ[jNode, 1] - XYZ[iNode, 1];
                z = XYZ[jNode, 2] - XYZ[iNode, 2];
                L_[ind] = Math.Sqrt(x * x + y * y + z * z);
            }
            return L_;
        }
        #endregion
    }
}
