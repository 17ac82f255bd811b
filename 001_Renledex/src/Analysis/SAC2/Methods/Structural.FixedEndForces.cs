using System;
using System.Collections.Generic;
using System.Linq;


namespace Renledex.Analysis.SAC2.Methods 
{

    public static partial class Structural
    {
        /// <summary>
        /// Builds the 12-term fixed-end force vector of each member from all of its member loads,
        /// and fills memberLoads[b] with the local Y-direction point, uniform, trapezoidal and
        /// moment loads for result reporting. F has shape [12, 1, nels], and memberLoads must hold
        /// at least nels entries. A member with no loads keeps a zero column in F, but it still
        /// gets a MemberLoads entry with empty arrays and a zero uniform value.
        /// </summary>
        public static double[,,] FixedEndForces(InputData inputData, AnalysisStaticLoads AnalysisStaticLoads, AnalysisModel AnalysisModel, int nels, ref MemberLoads[] memberLoads)
        {

            // -------------------------------------------------------------------- //
            // ANALYSIS : RESPONSE DUE TO STEADY INPUT                              //
            // CLASS    : STATIONARY LINEAR SYSTEMS                                 //
            // CASE     : STATIC CASE / FUNDAMENTAL SOLUTION                        //
            // OBJECT   : FIXED END FORCE (F)                                       //
            // -------------------------------------------------------------------- //

            double[,,] F = new double[12, 1, nels];

            // Each member is handled on its own. The reporting buffers and counters below are
            // re-created on every pass, so nothing recorded for one member carries over to the
            // next.
            for (int b = 0; b < nels; ++b)
            {
                // This record is built for every member, even one without loads, and it replaces
                // memberLoads[b] at the end of the pass.
                MemberLoads elementLoads = new MemberLoads();
                // The counters nelsPy, nelsLy and nelsMy give the number of rows filled in pxyz,
                // betam and memomentxyz. They decide how many rows are copied into the trimmed
                // arrays stored on the record.
                int nelsPy = 0;
                int nelsLy = 0;
                int nelsMy = 0;
                // The reporting buffers are fixed at 200 rows. If one member gathers more than 200
                // recorded point, trapezoidal or moment entries, the next write throws
                // IndexOutOfRangeException.
                var pxyz = new double[200, 2];
                // This is the sum of the local Y intensities of the local, global and projected
                // uniform loads. Reporting sees only this total, not the separate loads.
                double uniform_Y = 0.0D;
                var betam = new double[200, 4];
                var memomentxyz = new double[200, 2];
                // These are report flags: axis[0] marks recorded Y point loads, axis[1] marks Y
                // trapezoidal loads and axis[2] marks Y moments. A flag is set to 1 and is never
                // cleared within a member.
                int[] axis = new int[3];
                var len = AnalysisModel.Length[b];
                // The value -1 means this member has no member loads. In that case the whole block
                // is skipped and F keeps its zero column for b.
                int memberPointer = AnalysisStaticLoads.Pointer[b, 2];
                var fet = new double[12];
                double[,] pxyzTemp;
                double[,] mr;

                // LOAD : MEMBER

                if (memberPointer != -1)
                {
                    // Direction Cosine Matrix
                    double[,] dtilde = new double[6, 6];
                    // dtilde and T are this member's slices of the model-wide matrices. Every
                    // routine below takes dtilde, and T turns global load components into local
                    // ones.
                    dtilde = Slice(AnalysisModel.dtilde, 6, 6, b);
                    double[,] T = new double[3, 3];
                    T = Slice(AnalysisModel.T, 3, 3, b);

                    // Individual Lists                
                    int local_p = AnalysisStaticLoads.mem.Pointer[memberPointer, 0];
                    // Each pointer selects a row in its own table. -1 means the member has no
                    // loads of that kind, and the kinds are added into fet one after another.
                    int global_p = AnalysisStaticLoads.mem.Pointer[memberPointer, 1];
                    int projected_p = AnalysisStaticLoads.mem.Pointer[memberPointer, 2];
                    int others_p = AnalysisStaticLoads.mem.Pointer[memberPointer, 3];

                    // Local loads are already in member axes, so they are passed on without any
                    // rotation.
                    if (local_p != -1)
                    {

                        // Each sub-pointer is -1 when that load type is absent from the member's
                        // local set.
                        int applied_p = AnalysisStaticLoads.mem.local.Pointer[local_p, 0];
                        int trapezoidal_p = AnalysisStaticLoads.mem.local.Pointer[local_p, 1];
                        int point_p = AnalysisStaticLoads.mem.local.Pointer[local_p, 2];
                        int moment_p = AnalysisStaticLoads.mem.local.Pointer[local_p, 3];

                        if (applied_p != -1)
                        {
                            // The three intensities are the local X, Y and Z components of one
                            // uniform load.
                            double[] fet_applied = FixedEndForce_UniformLoad(AnalysisStaticLoads.mem.local.Uniform[applied_p, 0], AnalysisStaticLoads.mem.local.Uniform[applied_p, 1], AnalysisStaticLoads.mem.local.Uniform[applied_p, 2], len, dtilde, inputData, b);
                            fet = VectorAdd(fet, fet_applied, 12);
                            // Only the local Y intensity is kept for reporting.
                            uniform_Y += AnalysisStaticLoads.mem.local.Uniform[applied_p, 1];
                        }

                        if (trapezoidal_p != -1)
                        {
                            // Each axis pointer picks a flat list for that local direction, or is
                            // -1 when there is none.
                            int trapezoidal_x = AnalysisStaticLoads.mem.local.Trapezoidal.Pointer[trapezoidal_p, 0];
                            int trapezoidal_y = AnalysisStaticLoads.mem.local.Trapezoidal.Pointer[trapezoidal_p, 1];
                            int trapezoidal_z = AnalysisStaticLoads.mem.local.Trapezoidal.Pointer[trapezoidal_p, 2];

                            // Trapezoidal Load in X-Direction
                            if (trapezoidal_x != -1)
                            {
                                // The list holds groups of four: start position as a fraction of
                                // the length, start intensity, end position as a fraction, end
                                // intensity. Integer division drops an incomplete trailing group.
                                int nelsTx = AnalysisStaticLoads.mem.local.Trapezoidal.X[trapezoidal_x].Count() / 4;
                                for (int k = 0; k < nelsTx; ++k)
                                {
                                    // Positions are scaled to lengths. For example, with len = 6,
                                    // fractions 0.25 and 0.75 become 1.5 and 4.5.
                                    double value_x = AnalysisStaticLoads.mem.local.Trapezoidal.X[trapezoidal_x].ElementAt(k * 4 + 0) * len;
                                    var value_xsod = AnalysisStaticLoads.mem.local.Trapezoidal.X[trapezoidal_x].ElementAt(2 + k * 4) * len;
                                    double[] xld = new double[] { AnalysisStaticLoads.mem.local.Trapezoidal.X[trapezoidal_x].ElementAt(1 + k * 4), AnalysisStaticLoads.mem.local.Trapezoidal.X[trapezoidal_x].ElementAt(3 + k * 4) };
                                    double[] fet_tx = FixedEndForce_TrapezoidalLoad_x(value_x, value_xsod, xld, dtilde, inputData, len, b);
                                    fet = VectorAdd(fet, fet_tx, 12);
                                }
                            }

                            // Trapezoidal Load in Y-Direction
                            if (trapezoidal_y != -1)
                            {
                                // The Y list has the same four-value layout as X. The Y loads are
                                // also recorded for reporting.
                                int nelsTy = AnalysisStaticLoads.mem.local.Trapezoidal.Y[trapezoidal_y].Count() / 4;
                                for (int k = 0; k < nelsTy; ++k)
                                {
                                    double value_y = AnalysisStaticLoads.mem.local.Trapezoidal.Y[trapezoidal_y].ElementAt(k * 4 + 0) * len;
                                    var value_ysod = AnalysisStaticLoads.mem.local.Trapezoidal.Y[trapezoidal_y].ElementAt(2 + k * 4) * len;
                                    double[] yld = new double[] { AnalysisStaticLoads.mem.local.Trapezoidal.Y[trapezoidal_y].ElementAt(1 + k * 4), AnalysisStaticLoads.mem.local.Trapezoidal.Y[trapezoidal_y].ElementAt(3 + k * 4) };
                                    double[] fet_ty = FixedEndForce_TrapezoidalLoad_y(value_y, value_ysod, yld, dtilde, inputData, len, b);
                                    fet = VectorAdd(fet, fet_ty, 12);

                                    // Each recorded row is start intensity, start distance, end
                                    // intensity, end distance. The distances are already
                                    // multiplied by len.
                                    betam[nelsLy, 0] = yld[0];
                                    betam[nelsLy, 1] = value_y;
                                    betam[nelsLy, 2] = yld[1];
                                    betam[nelsLy, 3] = value_ysod;
                                    nelsLy += 1;
                                    axis[1] = 1;
                                }
                            }

                            // Trapezoidal Load in Z-Direction
                            if (trapezoidal_z != -1)
                            {
                                // The Z list has the same four-value layout. Z trapezoidal loads
                                // are not recorded for reporting.
                                int nelsTz = AnalysisStaticLoads.mem.local.Trapezoidal.Z[trapezoidal_z].Count() / 4;
                                for (int k = 0; k < nelsTz; ++k)
                                {
                                    double value_z = AnalysisStaticLoads.mem.local.Trapezoidal.Z[trapezoidal_z].ElementAt(k * 4 + 0) * len;
                                    var value_zsod = AnalysisStaticLoads.mem.local.Trapezoidal.Z[trapezoidal_z].ElementAt(2 + k * 4) * len;
                                    double[] zld = new double[] { AnalysisStaticLoads.mem.local.Trapezoidal.Z[trapezoidal_z].ElementAt(1 + k * 4), AnalysisStaticLoads.mem.local.Trapezoidal.Z[trapezoidal_z].ElementAt(3 + k * 4) };
                                    double[] fet_tz = FixedEndForce_TrapezoidalLoad_z(value_z, value_zsod, zld, dtilde, inputData, len, b);
                                    fet = VectorAdd(fet, fet_tz, 12);
                                }
                            }
                        }

                        if (point_p != -1)
                        {
                            // Each point list holds pairs: position as a fraction of the length,
                            // then magnitude.
                            int point_x = AnalysisStaticLoads.mem.local.Point.Pointer[point_p, 0];
                            int point_y = AnalysisStaticLoads.mem.local.Point.Pointer[point_p, 1];
                            int point_z = AnalysisStaticLoads.mem.local.Point.Pointer[point_p, 2];

                            // Point Load in X-Direction
                            if (point_x != -1)
                            {
                                // cstopt is the number of complete pairs. A trailing unpaired
                                // value is ignored.
                                var cstopt = AnalysisStaticLoads.mem.local.Point.X[point_x].Count() / 2;
                                double[] A = new double[cstopt];
                                double[] B = new double[cstopt];
                                double[] sod = new double[cstopt];

                                for (int k = 0; k < cstopt; ++k)
                                {
                                    A[k] = AnalysisStaticLoads.mem.local.Point.X[point_x].ElementAt(k * 2 + 1);
                                    // B is the distance from the start end and sod is the distance
                                    // from the far end. For example, with len = 5 and fraction
                                    // 0.4, B = 2 and sod = 3.
                                    B[k] = AnalysisStaticLoads.mem.local.Point.X[point_x].ElementAt(k * 2) * len;
                                    sod[k] = len - B[k];
                                }
                                var fet_xpoint = new double[12];
                                // All point loads on this axis are passed in one call, with their
                                // count given as cstopt.
                                fet_xpoint = FixedEndForce_PointLoad_X(A, B, sod, len, dtilde, inputData, b, cstopt);
                                fet = VectorAdd(fet, fet_xpoint, 12);
                            }

                            // Point Load in Y-Direction
                            if (point_y != -1)
                            {
                                // Y point loads are also recorded as magnitude and distance from
                                // the start for reporting.
                                var cstopt = AnalysisStaticLoads.mem.local.Point.Y[point_y].Count() / 2;
                                double[] A = new double[cstopt];
                                double[] B = new double[cstopt];
                                double[] sod = new double[cstopt];

                                for (int k = 0; k < cstopt; ++k)
                                {
                                    A[k] = AnalysisStaticLoads.mem.local.Point.Y[point_y].ElementAt(k * 2 + 1);
                                    B[k] = AnalysisStaticLoads.mem.local.Point.Y[point_y].ElementAt(k * 2) * len;
                                    sod[k] = len - B[k];

                                    // The reporting row is the magnitude followed by the absolute
                                    // distance from the start end.
                                    pxyz[nelsPy, 0] = A[k];

                                    pxyz[nelsPy, 1] = B[k];
                                    nelsPy += 1;
                                    axis[0] = 1;
                                }
                                var fet_ypoint = new double[12];
                                fet_ypoint = FixedEndForce_PointLoad_Y(A, B, sod, len, dtilde, inputData, b, cstopt);
                                fet = VectorAdd(fet, fet_ypoint, 12);
                            }

                            // Point Load in Z-Direction
                            if (point_z != -1)
                            {
                                // Z point loads feed only fet and are not recorded.
                                var cstopt = AnalysisStaticLoads.mem.local.Point.Z[point_z].Count() / 2;
                                double[] A = new double[cstopt];
                                double[] B = new double[cstopt];
                                double[] sod = new double[cstopt];

                                for (int k = 0; k < cstopt; ++k)
                                {
                                    A[k] = AnalysisStaticLoads.mem.local.Point.Z[point_z].ElementAt(k * 2 + 1);
                                    B[k] = AnalysisStaticLoads.mem.local.Point.Z[point_z].ElementAt(k * 2) * len;
                                    sod[k] = len - B[k];
                                }
                                var fet_zpoint = new double[12];
                                fet_zpoint = FixedEndForce_PointLoad_Z(A, B, sod, len, dtilde, inputData, b, cstopt);
                                fet = VectorAdd(fet, fet_zpoint, 12);
                            }
                        }

                        if (moment_p != -1)
                        {
                            // Each moment list holds pairs: position as a fraction, then moment
                            // value.
                            int moment_x = AnalysisStaticLoads.mem.local.Moment.Pointer[moment_p, 0];
                            int moment_y = AnalysisStaticLoads.mem.local.Moment.Pointer[moment_p, 1];
                            int moment_z = AnalysisStaticLoads.mem.local.Moment.Pointer[moment_p, 2];

                            // Moment Loading along the X-Direction
                            if (moment_x != -1)
                            {
                                var Cstop = AnalysisStaticLoads.mem.local.Moment.X[moment_x].Count() / 2;
                                double[] Ca = new double[Cstop];
                                double[] Cb = new double[Cstop];
                                for (int k = 0; k < Cstop; ++k)
                                {
                                    Ca[k] = AnalysisStaticLoads.mem.local.Moment.X[moment_x].ElementAt(k * 2 + 1);
                                    // Cb is the distance from the far end, len minus the fraction
                                    // times len. For example, with len = 8 and fraction 0.25, Cb =
                                    // 6.
                                    Cb[k] = len - (AnalysisStaticLoads.mem.local.Moment.X[moment_x].ElementAt(k * 2)) * len;
                                }

                                double[] fet_xmoment = FixedEndForce_AppliedMoments_X(Ca, Cb, len, dtilde, inputData, b, Cstop);
                                fet = VectorAdd(fet, fet_xmoment, 12);
                            }

                            // Moment Loading along the Y-Direction
                            if (moment_y != -1)
                            {
                                // Y moments go to the routine with the distance from the far end.
                                // The record keeps the distance from the start instead.
                                var Cstop = AnalysisStaticLoads.mem.local.Moment.Y[moment_y].Count() / 2;
                                double[] mey = new double[Cstop];
                                double[] meb = new double[Cstop];

                                for (int k = 0; k < Cstop; ++k)
                                {
                                    mey[k] = AnalysisStaticLoads.mem.local.Moment.Y[moment_y].ElementAt(k * 2 + 1);
                                    meb[k] = len - (AnalysisStaticLoads.mem.local.Moment.Y[moment_y].ElementAt(k * 2)) * len;

                                    memomentxyz[nelsMy, 0] = mey[k];
                                    // Reporting stores the distance from the start end, not the
                                    // far-end distance held in meb.
                                    memomentxyz[nelsMy, 1] = AnalysisStaticLoads.mem.local.Moment.Y[moment_y].ElementAt(k * 2) * len;
                                    nelsMy += 1;
                                    axis[2] = 1;
                                }
                                var fet_ymoment = new double[12];
                                fet_ymoment = FixedEndForce_AppliedMoments_Y(mey, meb, len, dtilde, inputData, b, Cstop);
                                fet = VectorAdd(fet, fet_ymoment, 12);
                            }

                            // Moment Loading along the Z-Direction
                            if (moment_z != -1)
                            {
                                // Z moments follow the same pair layout and are not recorded.
                                var Cstop = AnalysisStaticLoads.mem.local.Moment.Z[moment_z].Count() / 2;
                                double[] mejti = new double[Cstop];
                                double[] mehj = new double[Cstop];

                                for (int k = 0; k < Cstop; ++k)
                                {
                                    mejti[k] = AnalysisStaticLoads.mem.local.Moment.Z[moment_z].ElementAt(k * 2 + 1);
                                    mehj[k] = len - (AnalysisStaticLoads.mem.local.Moment.Z[moment_z].ElementAt(k * 2)) * len;
                                }
                                var fet_zmoment = new double[12];
                                fet_zmoment = FixedEndForce_AppliedMoments_Z(mejti, mehj, len, dtilde, inputData, b, Cstop);
                                fet = VectorAdd(fet, fet_zmoment, 12);
                            }
                        }
                    }

                    // Global loads are given in global axes. Each one is rotated into member axes
                    // with T before the local routines are used.
                    if (global_p != -1)
                    {
                        int global_uniform = AnalysisStaticLoads.mem.global.Pointer[global_p, 0];
                        int global_trapezoidal = AnalysisStaticLoads.mem.global.Pointer[global_p, 1];
                        int global_point = AnalysisStaticLoads.mem.global.Pointer[global_p, 2];
                        int global_moment = AnalysisStaticLoads.mem.global.Pointer[global_p, 3];

                        if (global_uniform != -1)
                        {
                            double ux = AnalysisStaticLoads.mem.global.Uniform[global_uniform, 0];
                            double uy = AnalysisStaticLoads.mem.global.Uniform[global_uniform, 1];
                            double uz = AnalysisStaticLoads.mem.global.Uniform[global_uniform, 2];
                            // The order is global X, Y, Z, to match the columns of T.
                            double[] load_matrix = new double[] { ux, uy, uz };

                            double[] fe_uniform = new double[12];

                            double[] Load_Vector_Local = new double[3];
                            {
                                // Load_Vector_Local is T times the global vector, giving the local
                                // X, Y and Z intensities used below.
                                Load_Vector_Local = mvMultiply(T, load_matrix);
                                double uniformX = Load_Vector_Local[0];
                                double uniformY = Load_Vector_Local[1];
                                double uniformZ = Load_Vector_Local[2];

                                fe_uniform = FixedEndForce_UniformLoad(uniformX, uniformY, uniformZ, len, dtilde, inputData, b);
                                fet = VectorAdd(fet, fe_uniform, 12);
                                // The rotated local Y intensity is added to the reporting total,
                                // in the same way as a local uniform load.
                                uniform_Y += uniformY;
                            }
                        }

                        if (global_trapezoidal != -1)
                        {
                            int trapezoidal_x = AnalysisStaticLoads.mem.global.Trapezoidal.Pointer[global_trapezoidal, 0];
                            int trapezoidal_y = AnalysisStaticLoads.mem.global.Trapezoidal.Pointer[global_trapezoidal, 1];
                            int trapezoidal_z = AnalysisStaticLoads.mem.global.Trapezoidal.Pointer[global_trapezoidal, 2];

                            // This uses the same four-value group layout as the local trapezoidal
                            // lists.
                            if (trapezoidal_x != -1)
                            {
                                // Index l of these arrays stands for global axis l. The X branch
                                // fills only slot 0 (and xld[0..1]). The other slots stay zero, so
                                // the passes for l = 1 and l = 2 see zero intensities.
                                var value_x = new double[3];
                                var value_x_sod = new double[3];
                                var xld = new double[6];
                                int nelsTx = AnalysisStaticLoads.mem.global.Trapezoidal.X[trapezoidal_x].Count() / 4;

                                for (int i = 0; i < nelsTx; ++i)
                                {
                                    value_x[0] = AnalysisStaticLoads.mem.global.Trapezoidal.X[trapezoidal_x].ElementAt(i * 4 + 0);
                                    value_x[0] = value_x[0] * len;
                                    xld[0] = AnalysisStaticLoads.mem.global.Trapezoidal.X[trapezoidal_x].ElementAt(1 + i * 4);
                                    value_x_sod[0] = AnalysisStaticLoads.mem.global.Trapezoidal.X[trapezoidal_x].ElementAt(2 + i * 4);
                                    value_x_sod[0] = value_x_sod[0] * len;
                                    xld[1] = AnalysisStaticLoads.mem.global.Trapezoidal.X[trapezoidal_x].ElementAt(3 + i * 4);
                                    // value_xtpz holds the start intensities per global axis and
                                    // xld1 holds the end intensities per global axis.
                                    double[] value_xtpz = { xld[0], xld[2], xld[4] };
                                    double[] xld1 = { xld[1], xld[3], xld[5] };


                                    // Column l of T scaled by an intensity gives the local
                                    // components of a load along global axis l. Each local
                                    // component that is not zero is sent to the matching local
                                    // trapezoidal routine.
                                    for (int l = 0; l < 3; ++l)
                                    {
                                        double[] T_colm = new double[]{    T[0,l],
                                                                        T[1,l],
                                                                        T[2,l]  };
                                        double[] trap_x_ld1 = new double[3];
                                        trap_x_ld1 = svMultiply(T_colm, value_xtpz[l], 3);
                                        double[] trap_x_ld2 = new double[3];
                                        trap_x_ld2 = svMultiply(T_colm, xld1[l], 3);

                                        // The values are interleaved as pairs (start, end) for
                                        // local X, Y and Z.
                                        var xx = new double[] { trap_x_ld1[0], trap_x_ld2[0], trap_x_ld1[1], trap_x_ld2[1], trap_x_ld1[2], trap_x_ld2[2] };
                                        // The start and end distances stay the same in every local
                                        // direction, because rotation changes only the
                                        // intensities.
                                        var triners = new double[] { value_x[l], value_x[l], value_x[l] };
                                        var trinerr = new double[] { value_x_sod[l], value_x_sod[l], value_x_sod[l] };

                                        // A local direction is skipped only when both its start
                                        // and end components are exactly zero.
                                        if (trap_x_ld1[0] != 0.0D || trap_x_ld2[0] != 0.0D)
                                        {
                                            var xy = new double[] { xx[0], xx[1] };
                                            var fed_x = new double[12];
                                            fed_x = FixedEndForce_TrapezoidalLoad_x(triners[0], trinerr[0], xy, dtilde, inputData, len, b);
                                            fet = VectorAdd(fet, fed_x, 12);
                                        }

                                        if (trap_x_ld1[1] != 0.0D || trap_x_ld2[1] != 0.0D)
                                        {
                                            var xy = new double[] { xx[2], xx[3] };
                                            var fed_y = new double[12];
                                            fed_y = FixedEndForce_TrapezoidalLoad_y(triners[1], trinerr[1], xy, dtilde, inputData, len, b);
                                            fet = VectorAdd(fet, fed_y, 12);
                                        }

                                        if (trap_x_ld1[2] != 0.0D || trap_x_ld2[2] != 0.0D)
                                        {
                                            var xy = new double[] { xx[4], xx[5] };
                                            var fed_z = new double[12];
                                            fed_z = FixedEndForce_TrapezoidalLoad_z(triners[2], trinerr[2], xy, dtilde, inputData, len, b);
                                            fet = VectorAdd(fet, fed_z, 12);
                                        }
                                    }

                                }
                            }

                            // In the Y branch only slot 1 and yld[2..3] are filled. The passes for
                            // l = 0 and l = 2 see zero intensities.
                            if (trapezoidal_y != -1)
                            {
                                var value_y = new double[3];
                                var value_y_sod = new double[3];
                                var yld = new double[6];
                                int nelsTy = AnalysisStaticLoads.mem.global.Trapezoidal.Y[trapezoidal_y].Count() / 4;

                                for (int i = 0; i < nelsTy; ++i)
                                {
                                    value_y[1] = AnalysisStaticLoads.mem.global.Trapezoidal.Y[trapezoidal_y].ElementAt(i * 4 + 0);
                                    value_y[1] = value_y[1] * len;
                                    yld[2] = AnalysisStaticLoads.mem.global.Trapezoidal.Y[trapezoidal_y].ElementAt(1 + i * 4);
                                    value_y_sod[1] = AnalysisStaticLoads.mem.global.Trapezoidal.Y[trapezoidal_y].ElementAt(2 + i * 4);
                                    value_y_sod[1] = value_y_sod[1] * len;
                                    yld[3] = AnalysisStaticLoads.mem.global.Trapezoidal.Y[trapezoidal_y].ElementAt(3 + i * 4);
                                    // zld_mtn holds the start intensities per global axis and ylds
                                    // holds the end intensities per global axis.
                                    double[] zld_mtn = { yld[0], yld[2], yld[4] };
                                    double[] ylds = { yld[1], yld[3], yld[5] };

                                    for (int l = 0; l < 3; ++l)
                                    {
                                        double[] T_colm = new double[]{    T[0,l],
                                                                        T[1,l],
                                                                        T[2,l]  };
                                        double[] trap_y_ld1 = new double[3];
                                        trap_y_ld1 = svMultiply(T_colm, zld_mtn[l], 3);
                                        double[] trap_y_ld2 = new double[3];
                                        trap_y_ld2 = svMultiply(T_colm, ylds[l], 3);

                                        var xx = new double[] { trap_y_ld1[0], trap_y_ld2[0], trap_y_ld1[1], trap_y_ld2[1], trap_y_ld1[2], trap_y_ld2[2] };
                                        var triners = new double[] { value_y[l], value_y[l], value_y[l] };
                                        var trinerr = new double[] { value_y_sod[l], value_y_sod[l], value_y_sod[l] };

                                        if (trap_y_ld1[0] != 0.0D || trap_y_ld2[0] != 0.0D)
                                        {
                                            var xy = new double[] { xx[0], xx[1] };
                                            var fed_x = new double[12];
                                            fed_x = FixedEndForce_TrapezoidalLoad_x(triners[0], trinerr[0], xy, dtilde, inputData, len, b);
                                            fet = VectorAdd(fet, fed_x, 12);
                                        }

                                        if (trap_y_ld1[1] != 0.0D || trap_y_ld2[1] != 0.0D)
                                        {
                                            var xy = new double[] { xx[2], xx[3] };
                                            var fed_y = new double[12];
                                            fed_y = FixedEndForce_TrapezoidalLoad_y(triners[1], trinerr[1], xy, dtilde, inputData, len, b);
                                            fet = VectorAdd(fet, fed_y, 12);
                                        }

                                        if (trap_y_ld1[2] != 0.0D || trap_y_ld2[2] != 0.0D)
                                        {
                                            var xy = new double[] { xx[4], xx[5] };
                                            var fed_z = new double[12];
                                            fed_z = FixedEndForce_TrapezoidalLoad_z(triners[2], trinerr[2], xy, dtilde, inputData, len, b);
                                            fet = VectorAdd(fet, fed_z, 12);
                                        }
                                    }

                                }
                            }

                            // In the Z branch only slot 2 and zld[4..5] are filled. The passes for
                            // l = 0 and l = 1 see zero intensities.
                            if (trapezoidal_z != -1)
                            {
                                var value_z = new double[3];
                                var value_z_sod = new double[3];
                                var zld = new double[6];
                                int nelsTz = AnalysisStaticLoads.mem.global.Trapezoidal.Z[trapezoidal_z].Count() / 4;

                                for (int i = 0; i < nelsTz; ++i)
                                {
                                    value_z[2] = AnalysisStaticLoads.mem.global.Trapezoidal.Z[trapezoidal_z].ElementAt(i * 4 + 0);
                                    value_z[2] = value_z[2] * len;
                                    zld[4] = AnalysisStaticLoads.mem.global.Trapezoidal.Z[trapezoidal_z].ElementAt(1 + i * 4);
                                    value_z_sod[2] = AnalysisStaticLoads.mem.global.Trapezoidal.Z[trapezoidal_z].ElementAt(2 + i * 4);
                                    value_z_sod[2] = value_z_sod[2] * len;
                                    zld[5] = AnalysisStaticLoads.mem.global.Trapezoidal.Z[trapezoidal_z].ElementAt(3 + i * 4);
                                    double[] zlds_x = { zld[0], zld[2], zld[4] };
                                    double[] zlds_y = { zld[1], zld[3], zld[5] };


                                    for (int l = 0; l < 3; ++l)
                                    {
                                        double[] T_colm = new double[]{    T[0,l],
                                                                        T[1,l],
                                                                        T[2,l]  };
                                        double[] trap_z_ld1 = new double[3];
                                        trap_z_ld1 = svMultiply(T_colm, zlds_x[l], 3);
                                        double[] trap_z_ld2 = new double[3];
                                        trap_z_ld2 = svMultiply(T_colm, zlds_y[l], 3);

                                        var xx = new double[] { trap_z_ld1[0], trap_z_ld2[0], trap_z_ld1[1], trap_z_ld2[1], trap_z_ld1[2], trap_z_ld2[2] };
                                        var triners = new double[] { value_z[l], value_z[l], value_z[l] };
                                        var trinerr = new double[] { value_z_sod[l], value_z_sod[l], value_z_sod[l] };

                                        if (trap_z_ld1[0] != 0.0D || trap_z_ld2[0] != 0.0D)
                                        {
                                            var xy = new double[] { xx[0], xx[1] };
                                            var fed_x = new double[12];
                                            fed_x = FixedEndForce_TrapezoidalLoad_x(triners[0], trinerr[0], xy, dtilde, inputData, len, b);
                                            fet = VectorAdd(fet, fed_x, 12);
                                        }

                                        if (trap_z_ld1[1] != 0.0D || trap_z_ld2[1] != 0.0D)
                                        {
                                            var xy = new double[] { xx[2], xx[3] };
                                            var fed_y = new double[12];
                                            fed_y = FixedEndForce_TrapezoidalLoad_y(triners[1], trinerr[1], xy, dtilde, inputData, len, b);
                                            fet = VectorAdd(fet, fed_y, 12);
                                        }

                                        if (trap_z_ld1[2] != 0.0D || trap_z_ld2[2] != 0.0D)
                                        {
                                            var xy = new double[] { xx[4], xx[5] };
                                            var fed_z = new double[12];
                                            fed_z = FixedEndForce_TrapezoidalLoad_z(triners[2], trinerr[2], xy, dtilde, inputData, len, b);
                                            fet = VectorAdd(fet, fed_z, 12);
                                        }
                                    }

                                }
                            }
                        }

                        // Global point loads are first gathered per global axis as magnitude,
                        // distance from the start and distance from the far end. They are then
                        // rotated into member axes.
                        if (global_point != -1)
                        {
                            var point_glo_x = AnalysisStaticLoads.mem.global.Point.Pointer[global_point, 0];
                            var point_glo_y = AnalysisStaticLoads.mem.global.Point.Pointer[global_point, 1];
                            var point_glo_z = AnalysisStaticLoads.mem.global.Point.Pointer[global_point, 2];

                            var xpoint = new List<double>();
                            var ypoint = new List<double>();
                            var zpoint = new List<double>();

                            // Each pair is position fraction then magnitude. This matches the
                            // local point lists.
                            if (point_glo_x != -1)
                            {
                                var cstopx = AnalysisStaticLoads.mem.global.Point.X[point_glo_x].Count() / 2;

                                for (int k = 0; k < cstopx; ++k)
                                {
                                    xpoint.Add(AnalysisStaticLoads.mem.global.Point.X[point_glo_x].ElementAt(2 * k + 1));
                                    ypoint.Add(AnalysisStaticLoads.mem.global.Point.X[point_glo_x].ElementAt(2 * k) * len);
                                    // zpoint[k] uses ypoint[k], so both lists must grow together
                                    // within this loop.
                                    zpoint.Add(len - (ypoint[k]));
                                }
                            }

                            var xpoinn = new List<double>();
                            var ypoinn = new List<double>();
                            var zpoinn = new List<double>();
                            if (point_glo_y != -1)
                            {
                                var cstopy = AnalysisStaticLoads.mem.global.Point.Y[point_glo_y].Count() / 2;

                                for (int k = 0; k < cstopy; ++k)
                                {
                                    xpoinn.Add(AnalysisStaticLoads.mem.global.Point.Y[point_glo_y].ElementAt(2 * k + 1));
                                    ypoinn.Add(AnalysisStaticLoads.mem.global.Point.Y[point_glo_y].ElementAt(2 * k) * len);
                                    zpoinn.Add(len - (ypoinn[k]));
                                }
                            }

                            var xpoinnn = new List<double>();
                            var ypoinnn = new List<double>();
                            var zpoinnn = new List<double>();
                            if (point_glo_z != -1)
                            {
                                var cstopz = AnalysisStaticLoads.mem.global.Point.Z[point_glo_z].Count() / 2;

                                for (int k = 0; k < cstopz; ++k)
                                {
                                    xpoinnn.Add(AnalysisStaticLoads.mem.global.Point.Z[point_glo_z].ElementAt(2 * k + 1));
                                    ypoinnn.Add(AnalysisStaticLoads.mem.global.Point.Z[point_glo_z].ElementAt(2 * k) * len);
                                    zpoinnn.Add(len - (ypoinnn[k]));
                                }
                            }

                            // RESOLVES: IN TO LOCAL TEMS
                            for (int i = 0; i < 3; ++i)
                            {
                                var xpo2 = new List<double>();
                                var ypo2 = new List<double>();
                                var zpo2 = new List<double>();
                                if ((i == 0) != false)
                                {
                                    Equate(ref xpo2, xpoint);
                                    Equate(ref ypo2, ypoint);
                                    Equate(ref zpo2, zpoint);

                                }
                                else
                                {
                                    if (i == 1)
                                    {
                                        Equate(ref xpo2, xpoinn);
                                        Equate(ref ypo2, ypoinn);
                                        Equate(ref zpo2, zpoinn);
                                    }
                                    else
                                    {
                                        Equate(ref xpo2, xpoinnn);
                                        Equate(ref ypo2, ypoinnn);
                                        Equate(ref zpo2, zpoinnn);
                                    }
                                }

                                // From here on the three pointer variables are reused as counters
                                // of nonzero local components. Their pointer values are no longer
                                // needed once the lists above are built.
                                point_glo_x = -1;
                                point_glo_y = -1;
                                point_glo_z = -1;

                                var new_pon = xpo2.Count();
                                var TA = new double[new_pon, 3];
                                // TA[j, k] = magnitude j times T[k, i], which is the local k
                                // component of that load. For example, magnitude 10 with T[1, i] =
                                // 0.6 gives a local Y component of 6.
                                for (int j = 0; j < new_pon; ++j)
                                    for (int k = 0; k < 3; ++k)
                                        TA[j, k] = xpo2[j] * T[k, i];
                                var FEDI = new double[new_pon];
                                var FEDy = new double[new_pon];
                                var FEDx = new double[new_pon];
                                var FEDj = new double[new_pon];
                                var FEDz = new double[new_pon];
                                var FEDn = new double[new_pon];

                                for (int j = 0; j < new_pon; ++j)
                                {
                                    // The distance arrays are filled only where the local
                                    // component is not zero. Elsewhere both distances stay 0, and
                                    // so does the magnitude in TA.
                                    if (TA[j, 0] != 0.0D)
                                    {
                                        FEDy[j] = ypo2[j];
                                        FEDx[j] = zpo2[j];
                                    }

                                    if (TA[j, 1] != 0.0D)
                                    {
                                        FEDI[j] = ypo2[j];
                                        FEDz[j] = zpo2[j];
                                    }

                                    if (TA[j, 2] != 0)
                                    {
                                        FEDj[j] = ypo2[j];
                                        FEDn[j] = zpo2[j];
                                    }
                                }

                                // A count above -1 means at least one load has a nonzero component
                                // on that local axis.
                                for (int j = 0; j < new_pon; ++j)
                                {
                                    if (TA[j, 0] != 0.0D)
                                        point_glo_x += 1;

                                    if (TA[j, 1] != 0.0D)
                                        point_glo_y += 1;

                                    if (TA[j, 2] != 0.0D)
                                        point_glo_z += 1;
                                }

                                if (point_glo_x > -1)
                                {
                                    var hkl = ExtractColumn(TA, new_pon, 0);
                                    var sdgr = new double[12];
                                    // All new_pon entries are passed. The zero-magnitude entries
                                    // are included with zero distances.
                                    sdgr = FixedEndForce_PointLoad_X(hkl, FEDy, FEDx, len, dtilde, inputData, b, new_pon);
                                    fet = VectorAdd(fet, sdgr, 12);
                                }

                                if (point_glo_y > -1)
                                {
                                    // hkl holds the local Y magnitudes. They are recorded with
                                    // their distances from the start for reporting.
                                    var hkl = ExtractColumn(TA, new_pon, 1);
                                    var sdgr = new double[12];
                                    sdgr = FixedEndForce_PointLoad_Y(hkl, FEDI, FEDz, len, dtilde, inputData, b, new_pon);
                                    fet = VectorAdd(fet, sdgr, 12);

                                    for (int j = 0; j < new_pon; ++j)
                                    {
                                        pxyz[nelsPy, 0] = hkl[j];
                                        pxyz[nelsPy, 1] = FEDI[j];
                                        nelsPy += 1;
                                        axis[0] = 1;
                                    }
                                }

                                if (point_glo_z > -1)
                                {
                                    var hkl = ExtractColumn(TA, new_pon, 2);
                                    var sdgr = new double[12];
                                    sdgr = FixedEndForce_PointLoad_Z(hkl, FEDj, FEDn, len, dtilde, inputData, b, new_pon);
                                    fet = VectorAdd(fet, sdgr, 12);
                                }

                            }
                        }

                        // Global moments are handled the same way as global point loads: gathered
                        // per global axis, then split into local components with T.
                        if (global_moment != -1)
                        {
                            var Stopmemmovx = AnalysisStaticLoads.mem.global.Moment.Pointer[global_moment, 0];
                            var Stopmemmovy = AnalysisStaticLoads.mem.global.Moment.Pointer[global_moment, 1];
                            var Stopmemmovz = AnalysisStaticLoads.mem.global.Moment.Pointer[global_moment, 2];

                            var memmovex = new List<double>();
                            var memmoveX = new List<double>();
                            var memmovex_ = new List<double>();

                            if (Stopmemmovx != -1)
                            {
                                var stopmovegain = AnalysisStaticLoads.mem.global.Moment.X[Stopmemmovx].Count() / 2;

                                for (int k = 0; k < stopmovegain; ++k)
                                {
                                    memmovex.Add(AnalysisStaticLoads.mem.global.Moment.X[Stopmemmovx].ElementAt(2 * k + 1));
                                    memmoveX.Add(AnalysisStaticLoads.mem.global.Moment.X[Stopmemmovx].ElementAt(2 * k) * len);
                                    // Each entry here is the distance from the far end, len minus
                                    // the distance from the start.
                                    memmovex_.Add(len - (memmoveX[k]));
                                }
                            }

                            var memmovey = new List<double>();
                            var memmoveY = new List<double>();
                            var memmovey_ = new List<double>();

                            if (Stopmemmovy != -1)
                            {
                                var stopmovegain = AnalysisStaticLoads.mem.global.Moment.Y[Stopmemmovy].Count() / 2;

                                for (int k = 0; k < stopmovegain; ++k)
                                {
                                    memmovey.Add(AnalysisStaticLoads.mem.global.Moment.Y[Stopmemmovy].ElementAt(2 * k + 1));
                                    memmoveY.Add(AnalysisStaticLoads.mem.global.Moment.Y[Stopmemmovy].ElementAt(2 * k) * len);
                                    memmovey_.Add(len - (memmoveY[k]));
                                }
                            }

                            var memmovez = new List<double>();
                            var memmoveZ = new List<double>();
                            var memmovez_ = new List<double>();

                            if (Stopmemmovz != -1)
                            {
                                var stopmovegain = AnalysisStaticLoads.mem.global.Moment.Z[Stopmemmovz].Count() / 2;

                                for (int k = 0; k < stopmovegain; ++k)
                                {
                                    memmovez.Add(AnalysisStaticLoads.mem.global.Moment.Z[Stopmemmovz].ElementAt(2 * k + 1));
                                    memmoveZ.Add(AnalysisStaticLoads.mem.global.Moment.Z[Stopmemmovz].ElementAt(2 * k) * len);
                                    memmovez_.Add(len - (memmoveZ[k]));
                                }
                            }

                            // Each pass takes the moments along one global axis: i = 0 for X, 1
                            // for Y, 2 for Z.
                            for (int i = 0; i < 3; ++i)
                            {
                                var memmov1 = new List<double>();
                                var memmov2 = new List<double>();
                                var memmov3 = new List<double>();

                                if ((i == 0) != false)
                                {
                                    Equate(ref memmov1, memmovex);
                                    Equate(ref memmov2, memmoveX);
                                    Equate(ref memmov3, memmovex_);

                                }
                                else
                                {
                                    if (i == 1)
                                    {
                                        Equate(ref memmov1, memmovey);
                                        Equate(ref memmov2, memmoveY);
                                        Equate(ref memmov3, memmovey_);
                                    }
                                    else
                                    {
                                        Equate(ref memmov1, memmovez);
                                        Equate(ref memmov2, memmoveZ);
                                        Equate(ref memmov3, memmovez_);
                                    }
                                }

                                // The pointer variables are reused as counters of nonzero local
                                // components. Their pointer role ends once the lists are gathered.
                                Stopmemmovx = -1;
                                Stopmemmovy = -1;
                                Stopmemmovz = -1;

                                var numbermoment = memmov1.Count();
                                var TAa = new double[numbermoment, 3];
                                for (int j = 0; j < numbermoment; ++j)
                                    for (int k = 0; k < 3; ++k)
                                        TAa[j, k] = memmov1[j] * T[k, i];
                                var TAmAT = new double[numbermoment];
                                var TABmAT = new double[numbermoment];
                                var TACmAT = new double[numbermoment];
                                var TADmAT = new double[numbermoment];

                                // Far-end distances go to the force routines. Only the local Y
                                // branch also keeps the start distance in TAmAT, for reporting.
                                for (int j = 0; j < numbermoment; ++j)
                                {
                                    if (TAa[j, 0] != 0.0D)
                                    {
                                        TABmAT[j] = memmov3[j];
                                    }

                                    if (TAa[j, 1] != 0.0D)
                                    {
                                        TAmAT[j] = memmov2[j];
                                        TACmAT[j] = memmov3[j];
                                    }

                                    if (TAa[j, 2] != 0.0D)
                                    {
                                        TADmAT[j] = memmov3[j];
                                    }
                                }

                                for (int j = 0; j < numbermoment; ++j)
                                {
                                    if (TAa[j, 0] != 0.0D)
                                    {
                                        Stopmemmovx += 1;
                                    }

                                    if (TAa[j, 1] != 0.0D)
                                    {
                                        Stopmemmovy += 1;
                                    }

                                    if (TAa[j, 2] != 0.0D)
                                    {
                                        Stopmemmovz += 1;
                                    }
                                }
                                // <<ALONG X-AXIS>>
                                if (Stopmemmovx > -1)
                                {

                                    var AtA = ExtractColumn(TAa, numbermoment, 0);
                                    var fed_mx = new double[12];
                                    // All numbermoment entries are passed. Entries with a zero
                                    // component carry zero value and zero distance.
                                    fed_mx = FixedEndForce_AppliedMoments_X(AtA, TABmAT, len, dtilde, inputData, b, numbermoment);
                                    fet = VectorAdd(fet, fed_mx, 12);
                                }

                                // <<ALONG Y-AXIS>>
                                if (Stopmemmovy > -1)
                                {
                                    var Ay = ExtractColumn(TAa, numbermoment, 1);
                                    var fed_my = new double[12];
                                    fed_my = FixedEndForce_AppliedMoments_Y(Ay, TACmAT, len, dtilde, inputData, b, numbermoment);
                                    fet = VectorAdd(fet, fed_my, 12);

                                    for (int j = 0; j < numbermoment; ++j)
                                    {
                                        // The recorded row is the local Y moment and its distance
                                        // from the start end.
                                        memomentxyz[nelsMy, 0] = Ay[j];
                                        memomentxyz[nelsMy, 1] = TAmAT[j];
                                        nelsMy += 1;
                                        axis[2] = 1;
                                    }
                                }

                                // <<ALONG Z-AXIS>>  
                                if (Stopmemmovz > -1)
                                {
                                    var Az = ExtractColumn(TAa, numbermoment, 2);
                                    var fed_mz = new double[12];
                                    fed_mz = FixedEndForce_AppliedMoments_Z(Az, TADmAT, len, dtilde, inputData, b, numbermoment);
                                    fet = VectorAdd(fet, fed_mz, 12);
                                }
                            }
                        }
                    }

                    // Projected loads are scaled per axis by this member's DS factors before they
                    // are rotated with T.
                    if (projected_p != -1)
                    {
                        // <<FIXED END FORCE : PROJECTED>>
                        int projected_uniform = AnalysisStaticLoads.mem.projected.Pointer[projected_p, 0];
                        int projected_trapezoidal = AnalysisStaticLoads.mem.projected.Pointer[projected_p, 1];

                        // DS copies this member's three factors, one per global axis.
                        var DS = new double[3];
                        {
                            for (int i = 0; i < 3; ++i)
                                DS[i] = AnalysisModel.DS[i, 0, b];
                        }
                        if (projected_uniform != -1)
                        {

                            double px = AnalysisStaticLoads.mem.projected.Uniform[projected_uniform, 0];
                            double py = AnalysisStaticLoads.mem.projected.Uniform[projected_uniform, 1];
                            double pz = AnalysisStaticLoads.mem.projected.Uniform[projected_uniform, 2];
                            var load_matrix = new double[] { px, py, pz };

                            // Each global component is multiplied by its own factor before
                            // rotation. For example, with py = 10 and DS[1] = 0.8, the value
                            // becomes 8.
                            load_matrix[0] *= DS[0];
                            load_matrix[1] *= DS[1];
                            load_matrix[2] *= DS[2];

                            {
                                var LV = mvMultiply(T, load_matrix);

                                var fe_uniform = new double[12];
                                fe_uniform = FixedEndForce_UniformLoad(LV[0], LV[1], LV[2], len, dtilde, inputData, b);
                                fet = VectorAdd(fet, fe_uniform, 12);
                                // The rotated local Y intensity joins the reporting total.
                                uniform_Y += LV[1];
                            }
                        }

                        if (projected_trapezoidal != -1)
                        {
                            // These pointers are reused as flags below. A value other than -1
                            // sends the matching local component on to its routine.
                            int nelsTx = AnalysisStaticLoads.mem.projected.Trapezoidal.Pointer[projected_trapezoidal, 0];
                            int nelsTy = AnalysisStaticLoads.mem.projected.Trapezoidal.Pointer[projected_trapezoidal, 1];
                            int nelsTz = AnalysisStaticLoads.mem.projected.Trapezoidal.Pointer[projected_trapezoidal, 2];

                            //<<STORAGE>>
                            var values = new double[3];
                            var values_sod = new double[3];
                            var lds = new double[6];

                            if (nelsTx != -1)
                            {
                                // Only the first four-value group of each projected list is read.
                                // Any further groups are not used.
                                values[0] = AnalysisStaticLoads.mem.projected.Trapezoidal.X[nelsTx].ElementAt(0);
                                values[0] = values[0] * len;
                                lds[0] = AnalysisStaticLoads.mem.projected.Trapezoidal.X[nelsTx].ElementAt(1);
                                values_sod[0] = AnalysisStaticLoads.mem.projected.Trapezoidal.X[nelsTx].ElementAt(2);
                                values_sod[0] = values_sod[0] * len;
                                lds[1] = AnalysisStaticLoads.mem.projected.Trapezoidal.X[nelsTx].ElementAt(3);
                            }

                            if (nelsTy != -1)
                            {
                                values[1] = AnalysisStaticLoads.mem.projected.Trapezoidal.Y[nelsTy].ElementAt(0);
                                values[1] = values[1] * len;
                                lds[2] = AnalysisStaticLoads.mem.projected.Trapezoidal.Y[nelsTy].ElementAt(1);
                                values_sod[1] = AnalysisStaticLoads.mem.projected.Trapezoidal.Y[nelsTy].ElementAt(2);
                                values_sod[1] = values_sod[1] * len;
                                lds[3] = AnalysisStaticLoads.mem.projected.Trapezoidal.Y[nelsTy].ElementAt(3);
                            }

                            if (nelsTz != -1)
                            {
                                values[2] = AnalysisStaticLoads.mem.projected.Trapezoidal.Z[nelsTz].ElementAt(0);
                                values[2] = values[2] * len;
                                lds[4] = AnalysisStaticLoads.mem.projected.Trapezoidal.Z[nelsTz].ElementAt(1);
                                values_sod[2] = AnalysisStaticLoads.mem.projected.Trapezoidal.Z[nelsTz].ElementAt(2);
                                values_sod[2] = values_sod[2] * len;
                                lds[5] = AnalysisStaticLoads.mem.projected.Trapezoidal.Z[nelsTz].ElementAt(3);
                            }

                            double[] zlds_x = { lds[0], lds[2], lds[4] };
                            double[] zlds_y = { lds[1], lds[3], lds[5] };

                            for (int i = 0; i < 3; ++i)
                            {
                                // Only the intensities are scaled by DS. The distances are left as
                                // they are.
                                zlds_x[i] = zlds_x[i] * DS[i];
                                zlds_y[i] = zlds_y[i] * DS[i];
                            }

                            // Each pass rotates one global axis's start and end intensities into
                            // local components using column i of T.
                            for (int i = 0; i < 3; ++i)
                            {
                                var T_colm = new double[3];
                                for (int j1 = 0; j1 < 3; ++j1)
                                    T_colm[j1] = T[j1, i] * zlds_x[i];

                                var DS_colm = new double[3];
                                for (int j1 = 0; j1 < 3; ++j1)
                                    DS_colm[j1] = T[j1, i] * zlds_y[i];

                                if (T_colm[0] != 0.0D || DS_colm[0] != 0.0D)
                                {
                                    nelsTx = 1;
                                }

                                if (T_colm[1] != 0.0D || DS_colm[1] != 0.0D)
                                {
                                    nelsTy = 1;
                                }

                                if (T_colm[2] != 0.0D || DS_colm[2] != 0.0D)
                                {
                                    nelsTz = 1;
                                }

                                // The values are interleaved as pairs (start, end) for local X, Y
                                // and Z.
                                var lv = new double[] { T_colm[0], DS_colm[0], T_colm[1], DS_colm[1], T_colm[2], DS_colm[2] };

                                var triners = new double[] { values[i], values[i], values[i] };
                                var trinerr = new double[] { values_sod[i], values_sod[i], values_sod[i] };
                                var fe_trapezoidal = new double[12];

                                if (nelsTx != -1)
                                {
                                    double[] trapress = { lv[0], lv[1] };
                                    fe_trapezoidal = FixedEndForce_TrapezoidalLoad_x(triners[0], trinerr[0], trapress, dtilde, inputData, len, b);
                                    fet = VectorAdd(fet, fe_trapezoidal, 12);
                                }

                                if (nelsTy != -1)
                                {
                                    double[] yy = { lv[2], lv[3] };
                                    fe_trapezoidal = FixedEndForce_TrapezoidalLoad_y(triners[1], trinerr[1], yy, dtilde, inputData, len, b);
                                    fet = VectorAdd(fet, fe_trapezoidal, 12);
                                }

                                if (nelsTz != -1)
                                {
                                    double[] zz = { lv[4], lv[5] };
                                    fe_trapezoidal = FixedEndForce_TrapezoidalLoad_z(triners[2], trinerr[2], zz, dtilde, inputData, len, b);
                                    fet = VectorAdd(fet, fe_trapezoidal, 12);
                                }

                                if (nelsTy != -1)
                                {
                                    // A local Y projected load is recorded as start intensity,
                                    // start distance, end intensity, end distance, the same layout
                                    // as local Y trapezoidal rows.
                                    betam[nelsLy, 0] = lv[2];
                                    betam[nelsLy, 1] = triners[1];
                                    betam[nelsLy, 2] = lv[3];
                                    betam[nelsLy, 3] = trinerr[1];
                                    nelsLy += 1;
                                    axis[1] = 1;
                                }
                            }
                        }
                    }

                    // Self-weight, temperature and strain are added last. Their pointers select
                    // rows in the others table.
                    if (others_p != -1)
                    {
                        int others_selfweight = AnalysisStaticLoads.mem.others.Pointer[others_p, 0];
                        int others_temperature = AnalysisStaticLoads.mem.others.Pointer[others_p, 1];
                        int others_strain = AnalysisStaticLoads.mem.others.Pointer[others_p, 2];

                        if (others_selfweight != -1)
                        {
                            var f_selfweight = new double[12];
                            // betam, nelsLy and axis are passed by ref, so the self-weight routine
                            // can add its own rows to the trapezoidal record and set its flag.
                            f_selfweight = FixedEndForce_SelfWeight(inputData, b, len, dtilde, T, ref betam, ref nelsLy, ref axis);
                            fet = VectorAdd(fet, f_selfweight, 12);
                        }

                        if (others_temperature != -1)
                        {
                            var value_temperature = new double[12];
                            // The temperature routine reads its data from the member-load tables
                            // using others_temperature.
                            value_temperature = FixedEndForce_Temperature(AnalysisStaticLoads.mem, others_temperature, dtilde, inputData, len, b);
                            fet = VectorAdd(fet, value_temperature, 12);
                        }

                        if (others_strain != -1)
                        {
                            var value_strain = new double[12];
                            // Strain does not take inputData or the member index.
                            value_strain = FixedEndForce_Strain(AnalysisStaticLoads.mem, others_strain, dtilde, len);
                            fet = VectorAdd(fet, value_strain, 12);
                        }
                    }

                    // The total for the member is written into F only here. Any load added after
                    // this line would not reach F.
                    SliceInsertion(ref F, fet, 12, b);
                }

                // The 200-row buffers are trimmed to the rows actually filled. A member with no
                // recorded loads gets 0-row arrays, not null.
                pxyzTemp = new double[nelsPy, 2];
                for (int i = 0; i < nelsPy; ++i)
                {
                    pxyzTemp[i, 0] = pxyz[i, 0];
                    pxyzTemp[i, 1] = pxyz[i, 1];
                }
                elementLoads.Point = pxyzTemp;

                // The uniform value is the sum of the local, global and projected local Y
                // intensities.
                elementLoads.Uniform = uniform_Y;
                // Trapezoidal
                double[,] bxnf;
                // Each row is start intensity, start distance, end intensity, end distance.
                bxnf = new double[nelsLy, 4];
                for (int i = 0; i < nelsLy; ++i)
                {
                    for (int j = 0; j < 4; ++j)
                    {
                        bxnf[i, j] = betam[i, j];
                    }
                }
                elementLoads.Trapezoidal = bxnf;

                // Moment
                mr = new double[nelsMy, 2];
                for (int i = 0; i < nelsMy; ++i)
                {
                    mr[i, 0] = memomentxyz[i, 0];
                    mr[i, 1] = memomentxyz[i, 1];
                }
                // Each row is a local Y moment and its distance from the start end.
                elementLoads.Moment = mr;

                // The flags array is stored on the record without being copied.
                elementLoads.Type = axis;

                // The caller's array slot is replaced every pass, including for members without
                // loads.
                memberLoads[b] = elementLoads;
            }
            return F;
        }

    }
}
