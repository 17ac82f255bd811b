/*
 * Builds one 12-term fixed-end force vector for each member by adding up the results of many
 * fixed-end helper routines, one call per load kind and axis. Loads given in local axes go to
 * those helpers directly. Global and projected loads are first split into local components through
 * the member's T matrix, and projected loads are scaled by the member's DS values before that.
 * While it does this, the code collects the local-Y point, trapezoidal and moment loads and the
 * summed local-Y uniform intensity in fixed buffers, then trims them into a MemberLoads record. At
 * every level of the pointer tables, -1 means "absent" and cuts off that branch.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Renledex.Analysis.SAC2.Methods 
{

    public static partial class Structural
    {
        /// <summary>
        /// Builds the 12-term fixed-end force vector of each member from all of its member loads,
        /// and fills memberLoads[member] with the local Y-direction point, uniform, trapezoidal and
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

            // Each member is handled on its own. Every accumulator, buffer and flag below is
            // created fresh inside this loop, so nothing carries over from one member to the next.
            // The record-building code after the large if block runs for every member, including
            // members whose pointer is -1.
            for (int member = 0; member < nels; ++member)
            {
                // This record is built for every member, even one without loads, and it replaces
                // memberLoads[member] at the end of the pass.
                MemberLoads elementLoads = new MemberLoads();
                // The counters pointRows, trapRows and momentRows give the number of rows filled
                // in pointRecord, trapRecord and momentRecord. They decide how many rows are
                // copied into the trimmed arrays stored on the record.
                int pointRows = 0;
                int trapRows = 0;
                int momentRows = 0;
                // Column 0 of pointRecord holds a local-Y magnitude and column 1 its distance from
                // the start end, in length units. The buffer has a fixed 200 rows, so if local and
                // global Y point loads on one member add up to more than 200 rows, the indexing
                // throws IndexOutOfRangeException.
                var pointRecord = new double[200, 2];
                // uniform_Y adds up the local-Y intensity of the local, global and projected
                // uniform loads. For example, a local uniform Y of 2 plus a global uniform whose
                // transformed local Y is 1.5 gives 3.5, and that sum is what the report shows.
                double uniform_Y = 0.0D;
                // Each row of trapRecord is start intensity, start position, end intensity, end
                // position, with positions already multiplied by len. Local Y trapezoids,
                // projected local-Y pairs and any rows the self-weight routine adds all share this
                // buffer and the trapRows counter.
                var trapRecord = new double[200, 4];
                // Each row of momentRecord is a moment value and its distance from the start end.
                // Only local Y moments and the local-Y parts of global moments are written here.
                var momentRecord = new double[200, 2];
                // These are report flags: loadTypeFlags[0] marks recorded Y point loads,
                // loadTypeFlags[1] marks Y trapezoidal loads and loadTypeFlags[2] marks Y moments.
                // A flag is set to 1 and is never cleared within a member.
                int[] loadTypeFlags = new int[3];
                // Every position in the load tables is stored as a fraction of the member length,
                // and it is multiplied by len before use. For example, with len = 6 a fraction of
                // 0.5 becomes a distance of 3.
                var len = AnalysisModel.Length[member];
                // The value -1 means this member has no member loads. In that case the whole block
                // is skipped and F keeps its zero column for member.
                int memberPointer = AnalysisStaticLoads.Pointer[member, 2];
                // totalFef starts at zero, and each helper result is added into it through
                // VectorAdd. After all blocks have run, this single vector is what goes into F for
                // the member.
                var totalFef = new double[12];
                double[,] points;
                double[,] moments;

                // LOAD : MEMBER

                if (memberPointer != -1)
                {
                    // Direction Cosine Matrix
                    double[,] dtilde = new double[6, 6];
                    // This member's 6x6 dtilde slice is passed unchanged to every fixed-end helper
                    // below.
                    dtilde = Slice(AnalysisModel.dtilde, 6, 6, member);
                    double[,] T = new double[3, 3];
                    // T is this member's 3x3 matrix. Throughout this method, the local component k
                    // of a global quantity along axis i is taken as T[k, i] times that quantity,
                    // so column i of T turns global axis i into local X, Y and Z parts.
                    T = Slice(AnalysisModel.T, 3, 3, member);

                    // Individual Lists                
                    int local_p = AnalysisStaticLoads.mem.Pointer[memberPointer, 0];
                    // Each pointer selects a row in its own table. -1 means the member has no
                    // loads of that kind, and the kinds are added into totalFef one after another.
                    int global_p = AnalysisStaticLoads.mem.Pointer[memberPointer, 1];
                    // projected_p points into mem.projected. Loads there are scaled by DS before
                    // they are turned into local parts.
                    int projected_p = AnalysisStaticLoads.mem.Pointer[memberPointer, 2];
                    // others_p points into mem.others, which holds the self-weight, temperature
                    // and strain entries.
                    int others_p = AnalysisStaticLoads.mem.Pointer[memberPointer, 3];

                    // Each row of the local table holds four sub-pointers: uniform, trapezoidal,
                    // point and moment. Each one is checked on its own against -1.
                    if (local_p != -1)
                    {

                        // applied_p selects a row of mem.local.Uniform, whose columns 0, 1 and 2
                        // are the local X, Y and Z intensities.
                        int applied_p = AnalysisStaticLoads.mem.local.Pointer[local_p, 0];
                        int trapezoidal_p = AnalysisStaticLoads.mem.local.Pointer[local_p, 1];
                        int point_p = AnalysisStaticLoads.mem.local.Pointer[local_p, 2];
                        int moment_p = AnalysisStaticLoads.mem.local.Pointer[local_p, 3];

                        if (applied_p != -1)
                        {
                            // One call handles all three local intensities at once. Only column 1,
                            // the local Y value, is also added to uniform_Y for reporting.
                            double[] fet_applied = FixedEndForce_UniformLoad(AnalysisStaticLoads.mem.local.Uniform[applied_p, 0], AnalysisStaticLoads.mem.local.Uniform[applied_p, 1], AnalysisStaticLoads.mem.local.Uniform[applied_p, 2], len, dtilde, inputData, member);
                            totalFef = VectorAdd(totalFef, fet_applied, 12);
                            uniform_Y += AnalysisStaticLoads.mem.local.Uniform[applied_p, 1];
                        }

                        // Each trapezoidal row has three sub-pointers, one per local axis, and
                        // each selects a flat sequence of values in the X, Y or Z table.
                        if (trapezoidal_p != -1)
                        {
                            int trapezoidal_x = AnalysisStaticLoads.mem.local.Trapezoidal.Pointer[trapezoidal_p, 0];
                            int trapezoidal_y = AnalysisStaticLoads.mem.local.Trapezoidal.Pointer[trapezoidal_p, 1];
                            int trapezoidal_z = AnalysisStaticLoads.mem.local.Trapezoidal.Pointer[trapezoidal_p, 2];

                            // Trapezoidal Load in X-Direction
                            if (trapezoidal_x != -1)
                            {
                                // The sequence is read in groups of four: start fraction, start
                                // intensity, end fraction, end intensity. Integer division drops a
                                // trailing partial group. For example, 9 values give nelsTx = 2,
                                // and the ninth value is ignored.
                                int nelsTx = AnalysisStaticLoads.mem.local.Trapezoidal.X[trapezoidal_x].Count() / 4;
                                for (int k = 0; k < nelsTx; ++k)
                                {
                                    double startPos = AnalysisStaticLoads.mem.local.Trapezoidal.X[trapezoidal_x].ElementAt(k * 4 + 0) * len;
                                    var endPos = AnalysisStaticLoads.mem.local.Trapezoidal.X[trapezoidal_x].ElementAt(2 + k * 4) * len;
                                    double[] intensities = new double[] { AnalysisStaticLoads.mem.local.Trapezoidal.X[trapezoidal_x].ElementAt(1 + k * 4), AnalysisStaticLoads.mem.local.Trapezoidal.X[trapezoidal_x].ElementAt(3 + k * 4) };
                                    // Each X segment is sent to the helper with its own span and
                                    // intensity pair. X trapezoids change totalFef but are not
                                    // recorded.
                                    double[] fet_tx = FixedEndForce_TrapezoidalLoad_x(startPos, endPos, intensities, dtilde, inputData, len, member);
                                    totalFef = VectorAdd(totalFef, fet_tx, 12);
                                }
                            }

                            // Trapezoidal Load in Y-Direction
                            if (trapezoidal_y != -1)
                            {
                                // Y segments use the same four-value layout. For example, with len
                                // = 6 the group [0.0, 3, 0.5, 5] gives startPos = 0, endPos = 3
                                // and intensities {3, 5}.
                                int nelsTy = AnalysisStaticLoads.mem.local.Trapezoidal.Y[trapezoidal_y].Count() / 4;
                                for (int k = 0; k < nelsTy; ++k)
                                {
                                    double startPos = AnalysisStaticLoads.mem.local.Trapezoidal.Y[trapezoidal_y].ElementAt(k * 4 + 0) * len;
                                    var endPos = AnalysisStaticLoads.mem.local.Trapezoidal.Y[trapezoidal_y].ElementAt(2 + k * 4) * len;
                                    double[] intensities = new double[] { AnalysisStaticLoads.mem.local.Trapezoidal.Y[trapezoidal_y].ElementAt(1 + k * 4), AnalysisStaticLoads.mem.local.Trapezoidal.Y[trapezoidal_y].ElementAt(3 + k * 4) };
                                    double[] fet_ty = FixedEndForce_TrapezoidalLoad_y(startPos, endPos, intensities, dtilde, inputData, len, member);
                                    totalFef = VectorAdd(totalFef, fet_ty, 12);

                                    // The recorded row keeps the intensities and the positions
                                    // already converted to length units, in the column order that
                                    // trapRecord expects.
                                    trapRecord[trapRows, 0] = intensities[0];
                                    trapRecord[trapRows, 1] = startPos;
                                    trapRecord[trapRows, 2] = intensities[1];
                                    trapRecord[trapRows, 3] = endPos;
                                    trapRows += 1;
                                    loadTypeFlags[1] = 1;
                                }
                            }

                            // Trapezoidal Load in Z-Direction
                            if (trapezoidal_z != -1)
                            {
                                // Z segments use the same four-value layout as X and Y. Like X,
                                // they go only into totalFef.
                                int nelsTz = AnalysisStaticLoads.mem.local.Trapezoidal.Z[trapezoidal_z].Count() / 4;
                                for (int k = 0; k < nelsTz; ++k)
                                {
                                    double startPos = AnalysisStaticLoads.mem.local.Trapezoidal.Z[trapezoidal_z].ElementAt(k * 4 + 0) * len;
                                    var endPos = AnalysisStaticLoads.mem.local.Trapezoidal.Z[trapezoidal_z].ElementAt(2 + k * 4) * len;
                                    double[] intensities = new double[] { AnalysisStaticLoads.mem.local.Trapezoidal.Z[trapezoidal_z].ElementAt(1 + k * 4), AnalysisStaticLoads.mem.local.Trapezoidal.Z[trapezoidal_z].ElementAt(3 + k * 4) };
                                    double[] fet_tz = FixedEndForce_TrapezoidalLoad_z(startPos, endPos, intensities, dtilde, inputData, len, member);
                                    totalFef = VectorAdd(totalFef, fet_tz, 12);
                                }
                            }
                        }

                        // Point loads have one sub-pointer per local axis. Each selects a flat
                        // sequence of (fraction, magnitude) pairs.
                        if (point_p != -1)
                        {
                            int point_x = AnalysisStaticLoads.mem.local.Point.Pointer[point_p, 0];
                            int point_y = AnalysisStaticLoads.mem.local.Point.Pointer[point_p, 1];
                            int point_z = AnalysisStaticLoads.mem.local.Point.Pointer[point_p, 2];

                            // Point Load in X-Direction
                            if (point_x != -1)
                            {
                                // nPoints is the number of complete pairs. A trailing unpaired
                                // value is ignored.
                                var nPoints = AnalysisStaticLoads.mem.local.Point.X[point_x].Count() / 2;
                                // These three arrays are sized to the exact pair count, so the
                                // helper receives arrays whose length equals nPoints.
                                double[] values = new double[nPoints];
                                double[] fromStart = new double[nPoints];
                                double[] fromFarEnd = new double[nPoints];

                                for (int k = 0; k < nPoints; ++k)
                                {
                                    values[k] = AnalysisStaticLoads.mem.local.Point.X[point_x].ElementAt(k * 2 + 1);
                                    // fromStart is the distance from the start end and fromFarEnd
                                    // the distance from the far end. For example, with len = 5 and
                                    // fraction 0.4, fromStart = 2 and fromFarEnd = 3.
                                    fromStart[k] = AnalysisStaticLoads.mem.local.Point.X[point_x].ElementAt(k * 2) * len;
                                    fromFarEnd[k] = len - fromStart[k];
                                }
                                var fet_xpoint = new double[12];
                                // All point loads on this axis are passed in one call, with their
                                // count given as nPoints.
                                fet_xpoint = FixedEndForce_PointLoad_X(values, fromStart, fromFarEnd, len, dtilde, inputData, member, nPoints);
                                totalFef = VectorAdd(totalFef, fet_xpoint, 12);
                            }

                            // Point Load in Y-Direction
                            if (point_y != -1)
                            {
                                // Y point loads use the same pair layout as X. They differ only in
                                // that each pair is also written to pointRecord.
                                var nPoints = AnalysisStaticLoads.mem.local.Point.Y[point_y].Count() / 2;
                                double[] values = new double[nPoints];
                                double[] fromStart = new double[nPoints];
                                double[] fromFarEnd = new double[nPoints];

                                for (int k = 0; k < nPoints; ++k)
                                {
                                    values[k] = AnalysisStaticLoads.mem.local.Point.Y[point_y].ElementAt(k * 2 + 1);
                                    fromStart[k] = AnalysisStaticLoads.mem.local.Point.Y[point_y].ElementAt(k * 2) * len;
                                    fromFarEnd[k] = len - fromStart[k];

                                    // The magnitude and its start-end distance go into the next
                                    // free pointRecord row, and the counter moves forward once per
                                    // load.
                                    pointRecord[pointRows, 0] = values[k];

                                    pointRecord[pointRows, 1] = fromStart[k];
                                    pointRows += 1;
                                    loadTypeFlags[0] = 1;
                                }
                                var fet_ypoint = new double[12];
                                // All Y point loads of this member go to the helper in one call,
                                // with their count given as nPoints.
                                fet_ypoint = FixedEndForce_PointLoad_Y(values, fromStart, fromFarEnd, len, dtilde, inputData, member, nPoints);
                                totalFef = VectorAdd(totalFef, fet_ypoint, 12);
                            }

                            // Point Load in Z-Direction
                            if (point_z != -1)
                            {
                                // Z point loads feed only totalFef and are not recorded.
                                var nPoints = AnalysisStaticLoads.mem.local.Point.Z[point_z].Count() / 2;
                                double[] values = new double[nPoints];
                                double[] fromStart = new double[nPoints];
                                double[] fromFarEnd = new double[nPoints];

                                for (int k = 0; k < nPoints; ++k)
                                {
                                    // Magnitude comes from the odd positions and the fraction from
                                    // the even positions of the Z sequence, the same layout as the
                                    // X and Y sequences.
                                    values[k] = AnalysisStaticLoads.mem.local.Point.Z[point_z].ElementAt(k * 2 + 1);
                                    fromStart[k] = AnalysisStaticLoads.mem.local.Point.Z[point_z].ElementAt(k * 2) * len;
                                    fromFarEnd[k] = len - fromStart[k];
                                }
                                var fet_zpoint = new double[12];
                                fet_zpoint = FixedEndForce_PointLoad_Z(values, fromStart, fromFarEnd, len, dtilde, inputData, member, nPoints);
                                totalFef = VectorAdd(totalFef, fet_zpoint, 12);
                            }
                        }

                        // Moments have one sub-pointer per local axis. Each selects a flat
                        // sequence of (fraction, value) pairs.
                        if (moment_p != -1)
                        {
                            int moment_x = AnalysisStaticLoads.mem.local.Moment.Pointer[moment_p, 0];
                            int moment_y = AnalysisStaticLoads.mem.local.Moment.Pointer[moment_p, 1];
                            int moment_z = AnalysisStaticLoads.mem.local.Moment.Pointer[moment_p, 2];

                            // Moment Loading along the X-Direction
                            if (moment_x != -1)
                            {
                                // nMoments counts complete pairs, and a trailing unpaired value is
                                // dropped by the integer division.
                                var nMoments = AnalysisStaticLoads.mem.local.Moment.X[moment_x].Count() / 2;
                                double[] values = new double[nMoments];
                                double[] fromFarEnd = new double[nMoments];
                                for (int k = 0; k < nMoments; ++k)
                                {
                                    values[k] = AnalysisStaticLoads.mem.local.Moment.X[moment_x].ElementAt(k * 2 + 1);
                                    // fromFarEnd is the distance from the far end, len minus the
                                    // fraction times len. For example, with len = 8 and fraction
                                    // 0.25, fromFarEnd = 6.
                                    fromFarEnd[k] = len - (AnalysisStaticLoads.mem.local.Moment.X[moment_x].ElementAt(k * 2)) * len;
                                }

                                // The moment helpers take only the far-end distances. No start-end
                                // distance is passed for moments.
                                double[] fet_xmoment = FixedEndForce_AppliedMoments_X(values, fromFarEnd, len, dtilde, inputData, member, nMoments);
                                totalFef = VectorAdd(totalFef, fet_xmoment, 12);
                            }

                            // Moment Loading along the Y-Direction
                            if (moment_y != -1)
                            {
                                // Y moments are handled like X moments, except that each one is
                                // also written to momentRecord.
                                var nMoments = AnalysisStaticLoads.mem.local.Moment.Y[moment_y].Count() / 2;
                                double[] values = new double[nMoments];
                                double[] fromFarEnd = new double[nMoments];

                                for (int k = 0; k < nMoments; ++k)
                                {
                                    values[k] = AnalysisStaticLoads.mem.local.Moment.Y[moment_y].ElementAt(k * 2 + 1);
                                    fromFarEnd[k] = len - (AnalysisStaticLoads.mem.local.Moment.Y[moment_y].ElementAt(k * 2)) * len;

                                    momentRecord[momentRows, 0] = values[k];
                                    // Reporting stores the distance from the start end, not the
                                    // far-end distance held in fromFarEnd.
                                    momentRecord[momentRows, 1] = AnalysisStaticLoads.mem.local.Moment.Y[moment_y].ElementAt(k * 2) * len;
                                    momentRows += 1;
                                    loadTypeFlags[2] = 1;
                                }
                                var fet_ymoment = new double[12];
                                // All Y moments of this member go to the helper in one call,
                                // together with the far-end distances in fromFarEnd.
                                fet_ymoment = FixedEndForce_AppliedMoments_Y(values, fromFarEnd, len, dtilde, inputData, member, nMoments);
                                totalFef = VectorAdd(totalFef, fet_ymoment, 12);
                            }

                            // Moment Loading along the Z-Direction
                            if (moment_z != -1)
                            {
                                var nMoments = AnalysisStaticLoads.mem.local.Moment.Z[moment_z].Count() / 2;
                                double[] values = new double[nMoments];
                                double[] fromFarEnd = new double[nMoments];

                                for (int k = 0; k < nMoments; ++k)
                                {
                                    values[k] = AnalysisStaticLoads.mem.local.Moment.Z[moment_z].ElementAt(k * 2 + 1);
                                    // Z moments use the same far-end distance as X and Y: len
                                    // minus fraction times len. They are not recorded.
                                    fromFarEnd[k] = len - (AnalysisStaticLoads.mem.local.Moment.Z[moment_z].ElementAt(k * 2)) * len;
                                }
                                var fet_zmoment = new double[12];
                                fet_zmoment = FixedEndForce_AppliedMoments_Z(values, fromFarEnd, len, dtilde, inputData, member, nMoments);
                                totalFef = VectorAdd(totalFef, fet_zmoment, 12);
                            }
                        }
                    }

                    // The global block uses the same four sub-pointer layout as the local block.
                    // Every load here is given in global axes and must be resolved into local axes
                    // before a helper can use it.
                    if (global_p != -1)
                    {
                        int global_uniform = AnalysisStaticLoads.mem.global.Pointer[global_p, 0];
                        int global_trapezoidal = AnalysisStaticLoads.mem.global.Pointer[global_p, 1];
                        int global_point = AnalysisStaticLoads.mem.global.Pointer[global_p, 2];
                        int global_moment = AnalysisStaticLoads.mem.global.Pointer[global_p, 3];

                        if (global_uniform != -1)
                        {
                            // ux, uy and uz are the global X, Y and Z intensities from one row of
                            // the global uniform table.
                            double ux = AnalysisStaticLoads.mem.global.Uniform[global_uniform, 0];
                            double uy = AnalysisStaticLoads.mem.global.Uniform[global_uniform, 1];
                            double uz = AnalysisStaticLoads.mem.global.Uniform[global_uniform, 2];
                            double[] load_matrix = new double[] { ux, uy, uz };

                            double[] fe_uniform = new double[12];

                            double[] Load_Vector_Local = new double[3];
                            {
                                // mvMultiply receives T and the global intensities, and its three
                                // outputs are used as the local X, Y and Z intensities. For
                                // example, with T row 1 equal to (0.6, 0.8, 0) and global (0, -10,
                                // 0), the local Y value is -8.
                                Load_Vector_Local = mvMultiply(T, load_matrix);
                                double uniformX = Load_Vector_Local[0];
                                double uniformY = Load_Vector_Local[1];
                                double uniformZ = Load_Vector_Local[2];

                                fe_uniform = FixedEndForce_UniformLoad(uniformX, uniformY, uniformZ, len, dtilde, inputData, member);
                                totalFef = VectorAdd(totalFef, fe_uniform, 12);
                                // Only the local-Y part counts toward the reported uniform value.
                                // The X and Z parts affect only totalFef.
                                uniform_Y += uniformY;
                            }
                        }

                        // Global trapezoids keep one sub-pointer per global axis. Each axis is
                        // expanded into local X, Y and Z pairs separately.
                        if (global_trapezoidal != -1)
                        {
                            int trapezoidal_x = AnalysisStaticLoads.mem.global.Trapezoidal.Pointer[global_trapezoidal, 0];
                            int trapezoidal_y = AnalysisStaticLoads.mem.global.Trapezoidal.Pointer[global_trapezoidal, 1];
                            int trapezoidal_z = AnalysisStaticLoads.mem.global.Trapezoidal.Pointer[global_trapezoidal, 2];

                            if (trapezoidal_x != -1)
                            {
                                // Index l of these arrays stands for global axis l. The X branch
                                // fills only slot 0 (and intensities[0..1]). The other slots stay
                                // zero, so the passes for l = 1 and l = 2 see zero intensities.
                                var startPos = new double[3];
                                var endPos = new double[3];
                                var intensities = new double[6];
                                // Global trapezoid sequences use the same four-value groups as
                                // local ones. nelsTx counts the complete groups.
                                int nelsTx = AnalysisStaticLoads.mem.global.Trapezoidal.X[trapezoidal_x].Count() / 4;

                                // Each segment overwrites slot 0 of startPos, endPos and
                                // intensities, and then resolves that slot before the next segment
                                // is read.
                                for (int i = 0; i < nelsTx; ++i)
                                {
                                    startPos[0] = AnalysisStaticLoads.mem.global.Trapezoidal.X[trapezoidal_x].ElementAt(i * 4 + 0);
                                    startPos[0] = startPos[0] * len;
                                    intensities[0] = AnalysisStaticLoads.mem.global.Trapezoidal.X[trapezoidal_x].ElementAt(1 + i * 4);
                                    endPos[0] = AnalysisStaticLoads.mem.global.Trapezoidal.X[trapezoidal_x].ElementAt(2 + i * 4);
                                    endPos[0] = endPos[0] * len;
                                    intensities[1] = AnalysisStaticLoads.mem.global.Trapezoidal.X[trapezoidal_x].ElementAt(3 + i * 4);
                                    // startByAxis holds the start intensities per global axis and
                                    // endByAxis holds the end intensities per global axis.
                                    double[] startByAxis = { intensities[0], intensities[2], intensities[4] };
                                    double[] endByAxis = { intensities[1], intensities[3], intensities[5] };


                                    // l runs over the three global axes. In this branch only l = 0
                                    // has a nonzero intensity, so the passes for l = 1 and l = 2
                                    // produce zero local pairs and make no helper calls.
                                    for (int l = 0; l < 3; ++l)
                                    {
                                        double[] T_colm = new double[]{    T[0,l],
                                                                        T[1,l],
                                                                        T[2,l]  };
                                        double[] localStart = new double[3];
                                        // svMultiply is given column l of T and a global
                                        // intensity, and its result is used as the local X, Y and
                                        // Z parts. For example, an intensity of 2 with T column
                                        // (0.8, 0.6, 0) gives local parts 1.6, 1.2 and 0.
                                        localStart = svMultiply(T_colm, startByAxis[l], 3);
                                        double[] localEnd = new double[3];
                                        localEnd = svMultiply(T_colm, endByAxis[l], 3);

                                        // pairs holds start and end values for local X, Y and Z
                                        // side by side, so pairs[2k] and pairs[2k+1] belong to
                                        // local axis k.
                                        var pairs = new double[] { localStart[0], localEnd[0], localStart[1], localEnd[1], localStart[2], localEnd[2] };
                                        // All three local components share the span of the global
                                        // segment, so each local axis receives the same start and
                                        // end positions.
                                        var startPositions = new double[] { startPos[l], startPos[l], startPos[l] };
                                        var endPositions = new double[] { endPos[l], endPos[l], endPos[l] };

                                        // A local axis is sent to its helper only if at least one
                                        // end value is nonzero. In the example above, T[2, 0] = 0
                                        // gives no local Z call.
                                        if (localStart[0] != 0.0D || localEnd[0] != 0.0D)
                                        {
                                            var pair = new double[] { pairs[0], pairs[1] };
                                            var fed_x = new double[12];
                                            fed_x = FixedEndForce_TrapezoidalLoad_x(startPositions[0], endPositions[0], pair, dtilde, inputData, len, member);
                                            totalFef = VectorAdd(totalFef, fed_x, 12);
                                        }

                                        if (localStart[1] != 0.0D || localEnd[1] != 0.0D)
                                        {
                                            var pair = new double[] { pairs[2], pairs[3] };
                                            var fed_y = new double[12];
                                            fed_y = FixedEndForce_TrapezoidalLoad_y(startPositions[1], endPositions[1], pair, dtilde, inputData, len, member);
                                            totalFef = VectorAdd(totalFef, fed_y, 12);
                                        }

                                        if (localStart[2] != 0.0D || localEnd[2] != 0.0D)
                                        {
                                            var pair = new double[] { pairs[4], pairs[5] };
                                            var fed_z = new double[12];
                                            fed_z = FixedEndForce_TrapezoidalLoad_z(startPositions[2], endPositions[2], pair, dtilde, inputData, len, member);
                                            totalFef = VectorAdd(totalFef, fed_z, 12);
                                        }
                                    }

                                }
                            }

                            // In the Y branch only slot 1 and intensities[2..3] are filled. The
                            // passes for l = 0 and l = 2 see zero intensities.
                            if (trapezoidal_y != -1)
                            {
                                var startPos = new double[3];
                                var endPos = new double[3];
                                var intensities = new double[6];
                                // The Y branch reads its sequence in the same four-value groups,
                                // writing into slot 1 and intensities[2..3].
                                int nelsTy = AnalysisStaticLoads.mem.global.Trapezoidal.Y[trapezoidal_y].Count() / 4;

                                for (int i = 0; i < nelsTy; ++i)
                                {
                                    startPos[1] = AnalysisStaticLoads.mem.global.Trapezoidal.Y[trapezoidal_y].ElementAt(i * 4 + 0);
                                    startPos[1] = startPos[1] * len;
                                    intensities[2] = AnalysisStaticLoads.mem.global.Trapezoidal.Y[trapezoidal_y].ElementAt(1 + i * 4);
                                    endPos[1] = AnalysisStaticLoads.mem.global.Trapezoidal.Y[trapezoidal_y].ElementAt(2 + i * 4);
                                    endPos[1] = endPos[1] * len;
                                    intensities[3] = AnalysisStaticLoads.mem.global.Trapezoidal.Y[trapezoidal_y].ElementAt(3 + i * 4);
                                    // startByAxis holds the start intensities per global axis and
                                    // endByAxis holds the end intensities per global axis.
                                    double[] startByAxis = { intensities[0], intensities[2], intensities[4] };
                                    double[] endByAxis = { intensities[1], intensities[3], intensities[5] };

                                    // Here only l = 1 yields nonzero local parts, which come from
                                    // column 1 of T scaled by the global Y intensities.
                                    for (int l = 0; l < 3; ++l)
                                    {
                                        double[] T_colm = new double[]{    T[0,l],
                                                                        T[1,l],
                                                                        T[2,l]  };
                                        double[] localStart = new double[3];
                                        localStart = svMultiply(T_colm, startByAxis[l], 3);
                                        double[] localEnd = new double[3];
                                        localEnd = svMultiply(T_colm, endByAxis[l], 3);

                                        var pairs = new double[] { localStart[0], localEnd[0], localStart[1], localEnd[1], localStart[2], localEnd[2] };
                                        var startPositions = new double[] { startPos[l], startPos[l], startPos[l] };
                                        var endPositions = new double[] { endPos[l], endPos[l], endPos[l] };

                                        if (localStart[0] != 0.0D || localEnd[0] != 0.0D)
                                        {
                                            var pair = new double[] { pairs[0], pairs[1] };
                                            var fed_x = new double[12];
                                            fed_x = FixedEndForce_TrapezoidalLoad_x(startPositions[0], endPositions[0], pair, dtilde, inputData, len, member);
                                            totalFef = VectorAdd(totalFef, fed_x, 12);
                                        }

                                        if (localStart[1] != 0.0D || localEnd[1] != 0.0D)
                                        {
                                            var pair = new double[] { pairs[2], pairs[3] };
                                            var fed_y = new double[12];
                                            fed_y = FixedEndForce_TrapezoidalLoad_y(startPositions[1], endPositions[1], pair, dtilde, inputData, len, member);
                                            totalFef = VectorAdd(totalFef, fed_y, 12);
                                        }

                                        if (localStart[2] != 0.0D || localEnd[2] != 0.0D)
                                        {
                                            var pair = new double[] { pairs[4], pairs[5] };
                                            var fed_z = new double[12];
                                            fed_z = FixedEndForce_TrapezoidalLoad_z(startPositions[2], endPositions[2], pair, dtilde, inputData, len, member);
                                            totalFef = VectorAdd(totalFef, fed_z, 12);
                                        }
                                    }

                                }
                            }

                            // In the Z branch only slot 2 and intensities[4..5] are filled. The
                            // passes for l = 0 and l = 1 see zero intensities.
                            if (trapezoidal_z != -1)
                            {
                                var startPos = new double[3];
                                var endPos = new double[3];
                                var intensities = new double[6];
                                // The Z branch reads groups of four into slot 2 and
                                // intensities[4..5], and handles them in the same way as the X and
                                // Y branches.
                                int nelsTz = AnalysisStaticLoads.mem.global.Trapezoidal.Z[trapezoidal_z].Count() / 4;

                                for (int i = 0; i < nelsTz; ++i)
                                {
                                    startPos[2] = AnalysisStaticLoads.mem.global.Trapezoidal.Z[trapezoidal_z].ElementAt(i * 4 + 0);
                                    startPos[2] = startPos[2] * len;
                                    intensities[4] = AnalysisStaticLoads.mem.global.Trapezoidal.Z[trapezoidal_z].ElementAt(1 + i * 4);
                                    endPos[2] = AnalysisStaticLoads.mem.global.Trapezoidal.Z[trapezoidal_z].ElementAt(2 + i * 4);
                                    endPos[2] = endPos[2] * len;
                                    intensities[5] = AnalysisStaticLoads.mem.global.Trapezoidal.Z[trapezoidal_z].ElementAt(3 + i * 4);
                                    // startByAxis and endByAxis place the Z intensities at index
                                    // 2, so only the pass with l = 2 gives nonzero local pairs.
                                    double[] startByAxis = { intensities[0], intensities[2], intensities[4] };
                                    double[] endByAxis = { intensities[1], intensities[3], intensities[5] };


                                    // Column 2 of T turns the global Z intensities into local X, Y
                                    // and Z pairs. Each pair goes to its helper only if it is
                                    // nonzero.
                                    for (int l = 0; l < 3; ++l)
                                    {
                                        double[] T_colm = new double[]{    T[0,l],
                                                                        T[1,l],
                                                                        T[2,l]  };
                                        double[] localStart = new double[3];
                                        localStart = svMultiply(T_colm, startByAxis[l], 3);
                                        double[] localEnd = new double[3];
                                        localEnd = svMultiply(T_colm, endByAxis[l], 3);

                                        var pairs = new double[] { localStart[0], localEnd[0], localStart[1], localEnd[1], localStart[2], localEnd[2] };
                                        var startPositions = new double[] { startPos[l], startPos[l], startPos[l] };
                                        var endPositions = new double[] { endPos[l], endPos[l], endPos[l] };

                                        if (localStart[0] != 0.0D || localEnd[0] != 0.0D)
                                        {
                                            var pair = new double[] { pairs[0], pairs[1] };
                                            var fed_x = new double[12];
                                            fed_x = FixedEndForce_TrapezoidalLoad_x(startPositions[0], endPositions[0], pair, dtilde, inputData, len, member);
                                            totalFef = VectorAdd(totalFef, fed_x, 12);
                                        }

                                        if (localStart[1] != 0.0D || localEnd[1] != 0.0D)
                                        {
                                            var pair = new double[] { pairs[2], pairs[3] };
                                            var fed_y = new double[12];
                                            fed_y = FixedEndForce_TrapezoidalLoad_y(startPositions[1], endPositions[1], pair, dtilde, inputData, len, member);
                                            totalFef = VectorAdd(totalFef, fed_y, 12);
                                        }

                                        if (localStart[2] != 0.0D || localEnd[2] != 0.0D)
                                        {
                                            var pair = new double[] { pairs[4], pairs[5] };
                                            var fed_z = new double[12];
                                            fed_z = FixedEndForce_TrapezoidalLoad_z(startPositions[2], endPositions[2], pair, dtilde, inputData, len, member);
                                            totalFef = VectorAdd(totalFef, fed_z, 12);
                                        }
                                    }

                                }
                            }
                        }

                        // Global point loads are collected per global axis first and then
                        // resolved. The three axis pointers are read here before being reused as
                        // counters further down.
                        if (global_point != -1)
                        {
                            var point_glo_x = AnalysisStaticLoads.mem.global.Point.Pointer[global_point, 0];
                            var point_glo_y = AnalysisStaticLoads.mem.global.Point.Pointer[global_point, 1];
                            var point_glo_z = AnalysisStaticLoads.mem.global.Point.Pointer[global_point, 2];

                            // These lists stay empty when point_glo_x is -1. An empty list leads
                            // to nPoints = 0 and no helper call in the resolving loop.
                            var globalXValues = new List<double>();
                            var globalXFromStart = new List<double>();
                            var globalXFromFarEnd = new List<double>();

                            if (point_glo_x != -1)
                            {
                                // Each pair is (fraction, magnitude). The fraction becomes a
                                // start-end distance and a far-end distance, just as for local
                                // point loads.
                                var nPoints = AnalysisStaticLoads.mem.global.Point.X[point_glo_x].Count() / 2;

                                for (int k = 0; k < nPoints; ++k)
                                {
                                    globalXValues.Add(AnalysisStaticLoads.mem.global.Point.X[point_glo_x].ElementAt(2 * k + 1));
                                    globalXFromStart.Add(AnalysisStaticLoads.mem.global.Point.X[point_glo_x].ElementAt(2 * k) * len);
                                    // globalXFromFarEnd[k] uses globalXFromStart[k], so both lists
                                    // must grow together within this loop.
                                    globalXFromFarEnd.Add(len - (globalXFromStart[k]));
                                }
                            }

                            var globalYValues = new List<double>();
                            var globalYFromStart = new List<double>();
                            var globalYFromFarEnd = new List<double>();
                            if (point_glo_y != -1)
                            {
                                // The Y lists follow the same pair layout and fill order as the X
                                // lists.
                                var nPoints = AnalysisStaticLoads.mem.global.Point.Y[point_glo_y].Count() / 2;

                                for (int k = 0; k < nPoints; ++k)
                                {
                                    globalYValues.Add(AnalysisStaticLoads.mem.global.Point.Y[point_glo_y].ElementAt(2 * k + 1));
                                    globalYFromStart.Add(AnalysisStaticLoads.mem.global.Point.Y[point_glo_y].ElementAt(2 * k) * len);
                                    globalYFromFarEnd.Add(len - (globalYFromStart[k]));
                                }
                            }

                            var globalZValues = new List<double>();
                            var globalZFromStart = new List<double>();
                            var globalZFromFarEnd = new List<double>();
                            if (point_glo_z != -1)
                            {
                                // The Z lists follow the same layout. A missing Z pointer leaves
                                // all three lists empty.
                                var nPoints = AnalysisStaticLoads.mem.global.Point.Z[point_glo_z].Count() / 2;

                                for (int k = 0; k < nPoints; ++k)
                                {
                                    globalZValues.Add(AnalysisStaticLoads.mem.global.Point.Z[point_glo_z].ElementAt(2 * k + 1));
                                    globalZFromStart.Add(AnalysisStaticLoads.mem.global.Point.Z[point_glo_z].ElementAt(2 * k) * len);
                                    globalZFromFarEnd.Add(len - (globalZFromStart[k]));
                                }
                            }

                            // RESOLVES: IN TO LOCAL TEMS
                            for (int i = 0; i < 3; ++i)
                            {
                                var values = new List<double>();
                                var fromStart = new List<double>();
                                var fromFarEnd = new List<double>();
                                // i = 0 selects the X lists, i = 1 the Y lists and i = 2 the Z
                                // lists, each through three calls to Equate.
                                if ((i == 0) != false)
                                {
                                    Equate(ref values, globalXValues);
                                    Equate(ref fromStart, globalXFromStart);
                                    Equate(ref fromFarEnd, globalXFromFarEnd);

                                }
                                else
                                {
                                    if (i == 1)
                                    {
                                        Equate(ref values, globalYValues);
                                        Equate(ref fromStart, globalYFromStart);
                                        Equate(ref fromFarEnd, globalYFromFarEnd);
                                    }
                                    else
                                    {
                                        Equate(ref values, globalZValues);
                                        Equate(ref fromStart, globalZFromStart);
                                        Equate(ref fromFarEnd, globalZFromFarEnd);
                                    }
                                }

                                // From this point the three pointer variables are used as
                                // counters. Each starts at -1 and is raised once for every load
                                // with a nonzero part on that local axis.
                                point_glo_x = -1;
                                point_glo_y = -1;
                                point_glo_z = -1;

                                // nPoints is the number of loads on global axis i. When it is 0,
                                // every loop below is skipped, the counters stay -1 and no helper
                                // is called.
                                var nPoints = values.Count();
                                var components = new double[nPoints, 3];
                                // components[j, k] = magnitude j times T[k, i], which is the local
                                // k component of that load. For example, magnitude 10 with
                                // T[1, i] = 0.6 gives a local Y component of 6.
                                for (int j = 0; j < nPoints; ++j)
                                    for (int k = 0; k < 3; ++k)
                                        components[j, k] = values[j] * T[k, i];
                                // One set of start-end and far-end distances is kept for each
                                // local axis, so each helper receives distances only for loads
                                // that have a part on its axis.
                                var yFromStart = new double[nPoints];
                                var xFromStart = new double[nPoints];
                                var xFromFarEnd = new double[nPoints];
                                var zFromStart = new double[nPoints];
                                var yFromFarEnd = new double[nPoints];
                                var zFromFarEnd = new double[nPoints];

                                for (int j = 0; j < nPoints; ++j)
                                {
                                    // The distance arrays are filled only where the local
                                    // component is not zero. Elsewhere both distances stay 0, and
                                    // so does the magnitude in components.
                                    if (components[j, 0] != 0.0D)
                                    {
                                        xFromStart[j] = fromStart[j];
                                        xFromFarEnd[j] = fromFarEnd[j];
                                    }

                                    if (components[j, 1] != 0.0D)
                                    {
                                        yFromStart[j] = fromStart[j];
                                        yFromFarEnd[j] = fromFarEnd[j];
                                    }

                                    if (components[j, 2] != 0)
                                    {
                                        zFromStart[j] = fromStart[j];
                                        zFromFarEnd[j] = fromFarEnd[j];
                                    }
                                }

                                // Counting example: with three loads of which two have a nonzero
                                // local X part, point_glo_x goes from -1 to 1. The test below then
                                // passes and the helper is called.
                                for (int j = 0; j < nPoints; ++j)
                                {
                                    if (components[j, 0] != 0.0D)
                                        point_glo_x += 1;

                                    if (components[j, 1] != 0.0D)
                                        point_glo_y += 1;

                                    if (components[j, 2] != 0.0D)
                                        point_glo_z += 1;
                                }

                                if (point_glo_x > -1)
                                {
                                    // ExtractColumn is called for column 0 of components, and the
                                    // result is passed as the local X magnitudes together with
                                    // xFromStart and xFromFarEnd.
                                    var axisValues = ExtractColumn(components, nPoints, 0);
                                    var fedPoint = new double[12];
                                    // All nPoints entries are passed. The zero-magnitude entries
                                    // are included with zero distances.
                                    fedPoint = FixedEndForce_PointLoad_X(axisValues, xFromStart, xFromFarEnd, len, dtilde, inputData, member, nPoints);
                                    totalFef = VectorAdd(totalFef, fedPoint, 12);
                                }

                                if (point_glo_y > -1)
                                {
                                    // axisValues holds the local Y magnitudes. They are recorded with
                                    // their distances from the start for reporting.
                                    var axisValues = ExtractColumn(components, nPoints, 1);
                                    var fedPoint = new double[12];
                                    fedPoint = FixedEndForce_PointLoad_Y(axisValues, yFromStart, yFromFarEnd, len, dtilde, inputData, member, nPoints);
                                    totalFef = VectorAdd(totalFef, fedPoint, 12);

                                    // Every entry is recorded, one row per load on global axis i,
                                    // whether or not its local Y part is zero. Entries with a zero
                                    // part are written as a zero magnitude at distance 0.
                                    for (int j = 0; j < nPoints; ++j)
                                    {
                                        pointRecord[pointRows, 0] = axisValues[j];
                                        pointRecord[pointRows, 1] = yFromStart[j];
                                        pointRows += 1;
                                        loadTypeFlags[0] = 1;
                                    }
                                }

                                if (point_glo_z > -1)
                                {
                                    // Column 2 of components gives the local Z magnitudes. These
                                    // affect only totalFef.
                                    var axisValues = ExtractColumn(components, nPoints, 2);
                                    var fedPoint = new double[12];
                                    fedPoint = FixedEndForce_PointLoad_Z(axisValues, zFromStart, zFromFarEnd, len, dtilde, inputData, member, nPoints);
                                    totalFef = VectorAdd(totalFef, fedPoint, 12);
                                }

                            }
                        }

                        // Global moments follow the same pattern as global point loads: collect
                        // per global axis, then split each axis into local parts through T.
                        if (global_moment != -1)
                        {
                            var moment_glo_x = AnalysisStaticLoads.mem.global.Moment.Pointer[global_moment, 0];
                            var moment_glo_y = AnalysisStaticLoads.mem.global.Moment.Pointer[global_moment, 1];
                            var moment_glo_z = AnalysisStaticLoads.mem.global.Moment.Pointer[global_moment, 2];

                            var globalXValues = new List<double>();
                            var globalXFromStart = new List<double>();
                            var globalXFromFarEnd = new List<double>();

                            if (moment_glo_x != -1)
                            {
                                // Each pair is (fraction, value). Both distances are computed, but
                                // only far-end distances reach the moment helpers.
                                var nMoments = AnalysisStaticLoads.mem.global.Moment.X[moment_glo_x].Count() / 2;

                                for (int k = 0; k < nMoments; ++k)
                                {
                                    globalXValues.Add(AnalysisStaticLoads.mem.global.Moment.X[moment_glo_x].ElementAt(2 * k + 1));
                                    globalXFromStart.Add(AnalysisStaticLoads.mem.global.Moment.X[moment_glo_x].ElementAt(2 * k) * len);
                                    globalXFromFarEnd.Add(len - (globalXFromStart[k]));
                                }
                            }

                            var globalYValues = new List<double>();
                            var globalYFromStart = new List<double>();
                            var globalYFromFarEnd = new List<double>();

                            if (moment_glo_y != -1)
                            {
                                // Global Y moments fill their three lists in the same order as the
                                // X lists, so every index stays paired across values and
                                // distances.
                                var nMoments = AnalysisStaticLoads.mem.global.Moment.Y[moment_glo_y].Count() / 2;

                                for (int k = 0; k < nMoments; ++k)
                                {
                                    globalYValues.Add(AnalysisStaticLoads.mem.global.Moment.Y[moment_glo_y].ElementAt(2 * k + 1));
                                    globalYFromStart.Add(AnalysisStaticLoads.mem.global.Moment.Y[moment_glo_y].ElementAt(2 * k) * len);
                                    globalYFromFarEnd.Add(len - (globalYFromStart[k]));
                                }
                            }

                            var globalZValues = new List<double>();
                            var globalZFromStart = new List<double>();
                            var globalZFromFarEnd = new List<double>();

                            if (moment_glo_z != -1)
                            {
                                // Global Z moments are collected in the same way. A missing
                                // pointer leaves these lists empty.
                                var nMoments = AnalysisStaticLoads.mem.global.Moment.Z[moment_glo_z].Count() / 2;

                                for (int k = 0; k < nMoments; ++k)
                                {
                                    globalZValues.Add(AnalysisStaticLoads.mem.global.Moment.Z[moment_glo_z].ElementAt(2 * k + 1));
                                    globalZFromStart.Add(AnalysisStaticLoads.mem.global.Moment.Z[moment_glo_z].ElementAt(2 * k) * len);
                                    globalZFromFarEnd.Add(len - (globalZFromStart[k]));
                                }
                            }

                            // i runs over the global axes, and each pass resolves the moments on
                            // axis i through column i of T.
                            for (int i = 0; i < 3; ++i)
                            {
                                var values = new List<double>();
                                var fromStart = new List<double>();
                                var fromFarEnd = new List<double>();

                                if ((i == 0) != false)
                                {
                                    Equate(ref values, globalXValues);
                                    Equate(ref fromStart, globalXFromStart);
                                    Equate(ref fromFarEnd, globalXFromFarEnd);

                                }
                                else
                                {
                                    if (i == 1)
                                    {
                                        Equate(ref values, globalYValues);
                                        Equate(ref fromStart, globalYFromStart);
                                        Equate(ref fromFarEnd, globalYFromFarEnd);
                                    }
                                    else
                                    {
                                        Equate(ref values, globalZValues);
                                        Equate(ref fromStart, globalZFromStart);
                                        Equate(ref fromFarEnd, globalZFromFarEnd);
                                    }
                                }

                                // The moment pointers are reused as per-axis counters, starting at
                                // -1, in the same way as the point counters above.
                                moment_glo_x = -1;
                                moment_glo_y = -1;
                                moment_glo_z = -1;

                                // nMoments is the number of moments on global axis i. When it is
                                // zero, no counter rises above -1 and no helper is called in this
                                // pass.
                                var nMoments = values.Count();
                                var components = new double[nMoments, 3];
                                for (int j = 0; j < nMoments; ++j)
                                    for (int k = 0; k < 3; ++k)
                                        components[j, k] = values[j] * T[k, i];
                                var yFromStart = new double[nMoments];
                                var xFromFarEnd = new double[nMoments];
                                var yFromFarEnd = new double[nMoments];
                                var zFromFarEnd = new double[nMoments];

                                // Far-end distances go to the force routines. Only the local Y
                                // branch also keeps the start distance in yFromStart, for reporting.
                                for (int j = 0; j < nMoments; ++j)
                                {
                                    if (components[j, 0] != 0.0D)
                                    {
                                        xFromFarEnd[j] = fromFarEnd[j];
                                    }

                                    if (components[j, 1] != 0.0D)
                                    {
                                        yFromStart[j] = fromStart[j];
                                        yFromFarEnd[j] = fromFarEnd[j];
                                    }

                                    if (components[j, 2] != 0.0D)
                                    {
                                        zFromFarEnd[j] = fromFarEnd[j];
                                    }
                                }

                                // Each nonzero local part raises its axis counter by one. A
                                // counter above -1 means at least one moment in this pass has a
                                // part on that axis.
                                for (int j = 0; j < nMoments; ++j)
                                {
                                    if (components[j, 0] != 0.0D)
                                    {
                                        moment_glo_x += 1;
                                    }

                                    if (components[j, 1] != 0.0D)
                                    {
                                        moment_glo_y += 1;
                                    }

                                    if (components[j, 2] != 0.0D)
                                    {
                                        moment_glo_z += 1;
                                    }
                                }
                                // <<ALONG X-AXIS>>
                                if (moment_glo_x > -1)
                                {

                                    var axisValues = ExtractColumn(components, nMoments, 0);
                                    var fed_mx = new double[12];
                                    // All nMoments entries are passed. Entries with a zero
                                    // component carry zero value and zero distance.
                                    fed_mx = FixedEndForce_AppliedMoments_X(axisValues, xFromFarEnd, len, dtilde, inputData, member, nMoments);
                                    totalFef = VectorAdd(totalFef, fed_mx, 12);
                                }

                                // <<ALONG Y-AXIS>>
                                if (moment_glo_y > -1)
                                {
                                    // Column 1 of components holds the local Y parts of the
                                    // moments. They go to the helper with yFromFarEnd.
                                    var axisValues = ExtractColumn(components, nMoments, 1);
                                    var fed_my = new double[12];
                                    fed_my = FixedEndForce_AppliedMoments_Y(axisValues, yFromFarEnd, len, dtilde, inputData, member, nMoments);
                                    totalFef = VectorAdd(totalFef, fed_my, 12);

                                    // All nMoments entries are recorded with their start-end
                                    // distance. Entries whose local Y part is zero are written as
                                    // zero at distance 0.
                                    for (int j = 0; j < nMoments; ++j)
                                    {
                                        momentRecord[momentRows, 0] = axisValues[j];
                                        momentRecord[momentRows, 1] = yFromStart[j];
                                        momentRows += 1;
                                        loadTypeFlags[2] = 1;
                                    }
                                }

                                // <<ALONG Z-AXIS>>  
                                if (moment_glo_z > -1)
                                {
                                    // Column 2 of components supplies the local Z moments. These
                                    // affect only totalFef.
                                    var axisValues = ExtractColumn(components, nMoments, 2);
                                    var fed_mz = new double[12];
                                    fed_mz = FixedEndForce_AppliedMoments_Z(axisValues, zFromFarEnd, len, dtilde, inputData, member, nMoments);
                                    totalFef = VectorAdd(totalFef, fed_mz, 12);
                                }
                            }
                        }
                    }

                    // The projected table has only uniform and trapezoidal sub-pointers. Both
                    // kinds are scaled by DS before being resolved into local parts.
                    if (projected_p != -1)
                    {
                        // <<FIXED END FORCE : PROJECTED>>
                        int projected_uniform = AnalysisStaticLoads.mem.projected.Pointer[projected_p, 0];
                        int projected_trapezoidal = AnalysisStaticLoads.mem.projected.Pointer[projected_p, 1];

                        // DS holds three values for this member, taken from AnalysisModel.DS[i, 0,
                        // member]. Each global component of a projected load is multiplied by the
                        // DS value at the same index.
                        var DS = new double[3];
                        {
                            for (int i = 0; i < 3; ++i)
                                DS[i] = AnalysisModel.DS[i, 0, member];
                        }
                        if (projected_uniform != -1)
                        {

                            double px = AnalysisStaticLoads.mem.projected.Uniform[projected_uniform, 0];
                            double py = AnalysisStaticLoads.mem.projected.Uniform[projected_uniform, 1];
                            double pz = AnalysisStaticLoads.mem.projected.Uniform[projected_uniform, 2];
                            var load_matrix = new double[] { px, py, pz };

                            // Scaling example: a projected value py of -5 with DS[1] = 0.8 becomes
                            // -4 before it is turned into local parts.
                            load_matrix[0] *= DS[0];
                            load_matrix[1] *= DS[1];
                            load_matrix[2] *= DS[2];

                            {
                                // mvMultiply with T gives the local X, Y and Z intensities of the
                                // scaled load, and these are passed to the uniform helper.
                                var LV = mvMultiply(T, load_matrix);

                                var fe_uniform = new double[12];
                                fe_uniform = FixedEndForce_UniformLoad(LV[0], LV[1], LV[2], len, dtilde, inputData, member);
                                totalFef = VectorAdd(totalFef, fe_uniform, 12);
                                // As with local and global uniforms, only the local Y value is
                                // added to the reported uniform_Y.
                                uniform_Y += LV[1];
                            }
                        }

                        if (projected_trapezoidal != -1)
                        {
                            int trapezoidal_x = AnalysisStaticLoads.mem.projected.Trapezoidal.Pointer[projected_trapezoidal, 0];
                            int trapezoidal_y = AnalysisStaticLoads.mem.projected.Trapezoidal.Pointer[projected_trapezoidal, 1];
                            int trapezoidal_z = AnalysisStaticLoads.mem.projected.Trapezoidal.Pointer[projected_trapezoidal, 2];

                            //<<STORAGE>>
                            var startPos = new double[3];
                            var endPos = new double[3];
                            var intensities = new double[6];

                            if (trapezoidal_x != -1)
                            {
                                // Only the first four values of each projected axis sequence are
                                // read, so each axis provides one segment: start fraction, start
                                // intensity, end fraction, end intensity.
                                startPos[0] = AnalysisStaticLoads.mem.projected.Trapezoidal.X[trapezoidal_x].ElementAt(0);
                                startPos[0] = startPos[0] * len;
                                intensities[0] = AnalysisStaticLoads.mem.projected.Trapezoidal.X[trapezoidal_x].ElementAt(1);
                                endPos[0] = AnalysisStaticLoads.mem.projected.Trapezoidal.X[trapezoidal_x].ElementAt(2);
                                endPos[0] = endPos[0] * len;
                                intensities[1] = AnalysisStaticLoads.mem.projected.Trapezoidal.X[trapezoidal_x].ElementAt(3);
                            }

                            if (trapezoidal_y != -1)
                            {
                                startPos[1] = AnalysisStaticLoads.mem.projected.Trapezoidal.Y[trapezoidal_y].ElementAt(0);
                                startPos[1] = startPos[1] * len;
                                intensities[2] = AnalysisStaticLoads.mem.projected.Trapezoidal.Y[trapezoidal_y].ElementAt(1);
                                endPos[1] = AnalysisStaticLoads.mem.projected.Trapezoidal.Y[trapezoidal_y].ElementAt(2);
                                endPos[1] = endPos[1] * len;
                                intensities[3] = AnalysisStaticLoads.mem.projected.Trapezoidal.Y[trapezoidal_y].ElementAt(3);
                            }

                            if (trapezoidal_z != -1)
                            {
                                startPos[2] = AnalysisStaticLoads.mem.projected.Trapezoidal.Z[trapezoidal_z].ElementAt(0);
                                startPos[2] = startPos[2] * len;
                                intensities[4] = AnalysisStaticLoads.mem.projected.Trapezoidal.Z[trapezoidal_z].ElementAt(1);
                                endPos[2] = AnalysisStaticLoads.mem.projected.Trapezoidal.Z[trapezoidal_z].ElementAt(2);
                                endPos[2] = endPos[2] * len;
                                intensities[5] = AnalysisStaticLoads.mem.projected.Trapezoidal.Z[trapezoidal_z].ElementAt(3);
                            }

                            // startByAxis and endByAxis gather the start and end intensities by
                            // global axis, and these are then scaled by DS.
                            double[] startByAxis = { intensities[0], intensities[2], intensities[4] };
                            double[] endByAxis = { intensities[1], intensities[3], intensities[5] };

                            // Every global axis is scaled by its own DS value, at both its start
                            // and its end.
                            for (int i = 0; i < 3; ++i)
                            {
                                startByAxis[i] = startByAxis[i] * DS[i];
                                endByAxis[i] = endByAxis[i] * DS[i];
                            }

                            // Pass i builds the local parts of global axis i by multiplying column
                            // i of T with the scaled intensities of that axis.
                            for (int i = 0; i < 3; ++i)
                            {
                                var localStart = new double[3];
                                for (int j1 = 0; j1 < 3; ++j1)
                                    localStart[j1] = T[j1, i] * startByAxis[i];

                                var localEnd = new double[3];
                                for (int j1 = 0; j1 < 3; ++j1)
                                    localEnd[j1] = T[j1, i] * endByAxis[i];

                                // trapezoidal_x, trapezoidal_y and trapezoidal_z also act as call
                                // markers here: they start as the table pointers, a pass sets one
                                // to 1 when its local pair is nonzero, and any value other than -1
                                // leads to a helper call below.
                                if (localStart[0] != 0.0D || localEnd[0] != 0.0D)
                                {
                                    trapezoidal_x = 1;
                                }

                                if (localStart[1] != 0.0D || localEnd[1] != 0.0D)
                                {
                                    trapezoidal_y = 1;
                                }

                                if (localStart[2] != 0.0D || localEnd[2] != 0.0D)
                                {
                                    trapezoidal_z = 1;
                                }

                                var pairs = new double[] { localStart[0], localEnd[0], localStart[1], localEnd[1], localStart[2], localEnd[2] };

                                // All three local axes use the span of global axis i, so the same
                                // start and end positions are repeated for each of them.
                                var startPositions = new double[] { startPos[i], startPos[i], startPos[i] };
                                var endPositions = new double[] { endPos[i], endPos[i], endPos[i] };
                                var fe_trapezoidal = new double[12];

                                // The local X pair is passed with the span of global axis i to the
                                // trapezoidal X helper, and the result goes into totalFef.
                                if (trapezoidal_x != -1)
                                {
                                    double[] pair = { pairs[0], pairs[1] };
                                    fe_trapezoidal = FixedEndForce_TrapezoidalLoad_x(startPositions[0], endPositions[0], pair, dtilde, inputData, len, member);
                                    totalFef = VectorAdd(totalFef, fe_trapezoidal, 12);
                                }

                                if (trapezoidal_y != -1)
                                {
                                    double[] pair = { pairs[2], pairs[3] };
                                    fe_trapezoidal = FixedEndForce_TrapezoidalLoad_y(startPositions[1], endPositions[1], pair, dtilde, inputData, len, member);
                                    totalFef = VectorAdd(totalFef, fe_trapezoidal, 12);
                                }

                                if (trapezoidal_z != -1)
                                {
                                    double[] pair = { pairs[4], pairs[5] };
                                    fe_trapezoidal = FixedEndForce_TrapezoidalLoad_z(startPositions[2], endPositions[2], pair, dtilde, inputData, len, member);
                                    totalFef = VectorAdd(totalFef, fe_trapezoidal, 12);
                                }

                                // The local Y pair and its span are written to trapRecord under
                                // the same marker test that controls the Y helper call.
                                if (trapezoidal_y != -1)
                                {
                                    trapRecord[trapRows, 0] = pairs[2];
                                    trapRecord[trapRows, 1] = startPositions[1];
                                    trapRecord[trapRows, 2] = pairs[3];
                                    trapRecord[trapRows, 3] = endPositions[1];
                                    trapRows += 1;
                                    loadTypeFlags[1] = 1;
                                }
                            }
                        }
                    }

                    // The others table has three sub-pointers: self-weight, temperature and
                    // strain. Each one, if present, adds one 12-term vector.
                    if (others_p != -1)
                    {
                        int others_selfweight = AnalysisStaticLoads.mem.others.Pointer[others_p, 0];
                        int others_temperature = AnalysisStaticLoads.mem.others.Pointer[others_p, 1];
                        int others_strain = AnalysisStaticLoads.mem.others.Pointer[others_p, 2];

                        if (others_selfweight != -1)
                        {
                            var f_selfweight = new double[12];
                            // trapRecord, trapRows and loadTypeFlags are passed by ref, so the
                            // self-weight routine can add its own rows to the trapezoidal record and
                            // set its flag.
                            f_selfweight = FixedEndForce_SelfWeight(inputData, member, len, dtilde, T, ref trapRecord, ref trapRows, ref loadTypeFlags);
                            totalFef = VectorAdd(totalFef, f_selfweight, 12);
                        }

                        if (others_temperature != -1)
                        {
                            var value_temperature = new double[12];
                            // The temperature helper receives the whole mem object together with
                            // the row index, member data, dtilde and len.
                            value_temperature = FixedEndForce_Temperature(AnalysisStaticLoads.mem, others_temperature, dtilde, inputData, len, member);
                            totalFef = VectorAdd(totalFef, value_temperature, 12);
                        }

                        if (others_strain != -1)
                        {
                            var value_strain = new double[12];
                            // The strain helper receives mem, its row index, dtilde and len, with
                            // no inputData or member index.
                            value_strain = FixedEndForce_Strain(AnalysisStaticLoads.mem, others_strain, dtilde, len);
                            totalFef = VectorAdd(totalFef, value_strain, 12);
                        }
                    }

                    // SliceInsertion puts the summed vector into F for this member. This line runs
                    // only when the member has loads, so F otherwise keeps the zero column it was
                    // created with.
                    SliceInsertion(ref F, totalFef, 12, member);
                }

                // The point buffer is trimmed to exactly pointRows rows. A member with no recorded
                // Y point loads gets an array with zero rows.
                points = new double[pointRows, 2];
                for (int i = 0; i < pointRows; ++i)
                {
                    points[i, 0] = pointRecord[i, 0];
                    points[i, 1] = pointRecord[i, 1];
                }
                elementLoads.Point = points;

                // The summed local-Y uniform intensity is stored as one number. It is 0 when the
                // member has no uniform loads of any kind.
                elementLoads.Uniform = uniform_Y;
                // Trapezoidal
                double[,] trapezoids;
                // The trapezoidal buffer is trimmed to trapRows rows, and all four columns of each
                // filled row are copied.
                trapezoids = new double[trapRows, 4];
                for (int i = 0; i < trapRows; ++i)
                {
                    for (int j = 0; j < 4; ++j)
                    {
                        trapezoids[i, j] = trapRecord[i, j];
                    }
                }
                elementLoads.Trapezoidal = trapezoids;

                // Moment
                moments = new double[momentRows, 2];
                // Only the first momentRows rows are copied, in recording order: local Y moments
                // first, then the local-Y parts of global moments.
                for (int i = 0; i < momentRows; ++i)
                {
                    moments[i, 0] = momentRecord[i, 0];
                    moments[i, 1] = momentRecord[i, 1];
                }
                elementLoads.Moment = moments;

                // Type receives the flag array itself, so each entry is 1 only if at least one row
                // of that kind was recorded for this member.
                elementLoads.Type = loadTypeFlags;

                // The record replaces whatever memberLoads held at this index. It is built for
                // every member index from 0 to nels - 1.
                memberLoads[member] = elementLoads;
            }
            // F holds one 12-term column for each member. Members without loads keep a zero
            // column.
            return F;
        }

    }
}
