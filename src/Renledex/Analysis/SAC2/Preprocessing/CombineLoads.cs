/*
 * Merges the static load data of two models into one load set for a combined model whose member
 * table is newInputs.CON. The first model's members keep their indices and the second model's
 * members follow them, so combined member i reads Loads2 entry i minus the first model's member
 * count. CombineSACloadData builds the pointer tables and then calls per-table copy helpers, each
 * filling its own part of the shared result through ref. Nodal load rows are stacked end to end,
 * and local and temperature tables are merged only when both inputs carry them.
 */
using static Renledex.Analysis.SAC2.Methods.Structural;

namespace Renledex.Analysis.SAC2.Preprocessing
{
    public class CombineLoads
    {
        /// <summary>
        /// Returns a new load set whose member count is the row count of newInputs.CON. If that
        /// count is below the first model's member count, the first copy loops write past the new
        /// arrays. If it exceeds the sum of both models' member counts, the second copy loops read
        /// past Loads2's arrays. Either case throws IndexOutOfRangeException.
        /// </summary>
        public static AnalysisStaticLoads CombineSACloadData(AnalysisStaticLoads Loads1, AnalysisStaticLoads Loads2, InputData newInputs)
        {
            AnalysisStaticLoads loads = new AnalysisStaticLoads();
            int nElems = newInputs.CON.GetLength(0);
            // The first model's pointer row count is the split point. With 3 rows there and 5
            // combined members, members 0 to 2 come from Loads1 and members 3 and 4 from Loads2
            // entries 0 and 1.
            int nMemfix1 = Loads1.Pointer.GetLength(0);

            //Construct The  pointer matrix
            StaticLoadsPointer(newInputs, out loads.Pointer);

            //Add The Nodal Loads, does not need anything but the added static loads matrix
            AddNodalLoads(Loads1.NodalLoads, Loads2.NodalLoads, out loads.NodalLoads);

            //Concatinate the Matlab "vertcat" For the member loads
            MemberLoadsPointer(nElems, out loads.mem.Pointer);
            // The global pointer and the global point, moment and trapezoidal tables are built
            // with no null check on the inputs, unlike the local and temperature tables below.
            LoadsPointer(nElems, out loads.mem.global.Pointer);

            AddGlobalPointLoadsAndMoments(nElems, nMemfix1, Loads1, Loads2, ref loads);
            AddGlobalTrapezoidalLoads(nElems, nMemfix1, Loads1, Loads2, ref loads);

            // The local tables and the temperature loads are merged the same way when both models
            // carry them, and each member's pointer then points at its own rows.
            if (Loads1.mem.local.Pointer != null && Loads2.mem.local.Pointer != null)
            {
                LoadsPointer(nElems, out loads.mem.local.Pointer);
                AddLocalPointLoadsAndMoments(nElems, nMemfix1, Loads1, Loads2, ref loads);
                AddLocalTrapezoidalLoads(nElems, nMemfix1, Loads1, Loads2, ref loads);
                // Column 0 of the member pointer starts at -1 and is switched to the member's own
                // index only here, once local tables exist in the result.
                for (int iMem = 0; iMem < nElems; iMem++)
                    loads.mem.Pointer[iMem, 0] = iMem;
            }
            if (Loads1.mem.others.Temp != null && Loads2.mem.others.Temp != null)
            {
                OtherLoadsPointer(nElems, out loads.mem.others.Pointer);
                TemperatureLoads(nElems, nMemfix1, Loads1.mem.others.Temp, Loads2.mem.others.Temp, out loads.mem.others.Temp);
                // Column 3 of the member pointer gets the member's own index only when temperature
                // loads were merged; otherwise it stays -1.
                for (int iMem = 0; iMem < nElems; iMem++)
                    loads.mem.Pointer[iMem, 3] = iMem;
            }
            return loads;
        }

        /// <summary>
        /// Copies the first two columns of each CON row and stores the row's own index in the
        /// third. For a CON row (4, 7, ...) at index 2, the pointer row becomes (4, 7, 2).
        /// </summary>
        private static void StaticLoadsPointer(InputData inputData, out int[,] pointer)
        {
            int nElems = inputData.CON.GetLength(0);
            pointer = new int[nElems, 3];
            for (int iElem = 0; iElem < nElems; iElem++)
            {
                pointer[iElem, 0] = inputData.CON[iElem, 0];
                pointer[iElem, 1] = inputData.CON[iElem, 1];
                pointer[iElem, 2] = iElem;
            }
        }

        /// <summary>
        /// Stacks the two nodal tables rather than offsetting by member: the result has the sum of
        /// both row counts. Only the first six columns of each input row are copied, so each input
        /// must have at least six.
        /// </summary>
        private static void AddNodalLoads(double[,] nodalLoads1, double[,] nodalLoads2, out double[,] newLoad)
        {
            int nElems1 = nodalLoads1.GetLength(0);
            int nElems2 = nodalLoads2.GetLength(0);

            // With 4 rows in the first table and 2 in the second, the result has 6 rows, and
            // second-table row 0 lands at row 4.
            newLoad = new double[nElems1 + nElems2, 6];

            for (int iElem = 0; iElem < nElems1; iElem++)
            {
                for (int iMem = 0; iMem < 6; iMem++)
                {
                    newLoad[iElem, iMem] = nodalLoads1[iElem, iMem];
                }
            }
            for (int iElem = 0; iElem < nElems2; iElem++)
            {
                for (int iMem = 0; iMem < 6; iMem++)
                {
                    newLoad[iElem + nElems1, iMem] = nodalLoads2[iElem, iMem];
                }
            }
        }

        /// <summary>
        /// Every member gets its own index in column 1 and -1 in columns 0, 2 and 3. The optional
        /// merges in CombineSACloadData overwrite columns 0 and 3. Column 2 stays -1 for every
        /// member.
        /// </summary>
        private static void MemberLoadsPointer(int nElems, out int[,] loads)
        {
            loads = new int[nElems, 4];
            for (int iMem = 0; iMem < nElems; iMem++)
            {
                // Pointer[*,1]
                loads[iMem, 0] = -1;
                // Pointer[*,2]
                loads[iMem, 1] = iMem;
                // Pointer[*,3]
                loads[iMem, 2] = -1;
                // Pointer[*,4]
                loads[iMem, 3] = -1;
            }
        }

        /// <summary>
        /// Column 0 is -1 and columns 1 to 3 hold the member's own index. The same layout serves
        /// both the global and the local pointer.
        /// </summary>
        private static void LoadsPointer(int nElems, out int[,] loads)
        {
            loads = new int[nElems, 4];
            for (int iMem = 0; iMem < nElems; iMem++)
            {
                // Pointer[*,1]
                loads[iMem, 0] = -1;
                // Pointer[*,2]
                loads[iMem, 1] = iMem;
                // Pointer[*,3]
                loads[iMem, 2] = iMem;
                // Pointer[*,4]
                loads[iMem, 3] = iMem;
            }
        }

        /// <summary>
        /// Each member's three point and three moment pointer entries are set to its own index.
        /// Each member slot then takes the six component lists from whichever model owns that
        /// member.
        /// </summary>
        private static void AddLocalPointLoadsAndMoments(int nElems, int ElemOffset, AnalysisStaticLoads Loads1, AnalysisStaticLoads Loads2, ref AnalysisStaticLoads newLoads)
        {
            newLoads.mem.local.Point.Pointer = new int[nElems, 3];
            newLoads.mem.local.Moment.Pointer = new int[nElems, 3];
            for (int iMem = 0; iMem < nElems; iMem++)
                for (int ij = 0; ij < 3; ij++)
                {
                    newLoads.mem.local.Point.Pointer[iMem, ij] = iMem;
                    newLoads.mem.local.Moment.Pointer[iMem, ij] = iMem;
                }

            newLoads.mem.local.Point.X = new System.Collections.Generic.List<double>[nElems];
            newLoads.mem.local.Moment.Y = new System.Collections.Generic.List<double>[nElems];
            newLoads.mem.local.Point.Z = new System.Collections.Generic.List<double>[nElems];
            newLoads.mem.local.Point.Y = new System.Collections.Generic.List<double>[nElems];
            newLoads.mem.local.Moment.X = new System.Collections.Generic.List<double>[nElems];
            newLoads.mem.local.Moment.Z = new System.Collections.Generic.List<double>[nElems];

            // Only list references are copied into the new arrays. The combined load set and
            // Loads1 therefore share the same List objects, and adding to one shows in the other.
            for (int iMem = 0; iMem < ElemOffset; iMem++)
            {
                newLoads.mem.local.Point.X[iMem] = Loads1.mem.local.Point.X[iMem];
                newLoads.mem.local.Point.Z[iMem] = Loads1.mem.local.Point.Z[iMem];
                newLoads.mem.local.Point.Y[iMem] = Loads1.mem.local.Point.Y[iMem];
                newLoads.mem.local.Moment.Y[iMem] = Loads1.mem.local.Moment.Y[iMem];
                newLoads.mem.local.Moment.X[iMem] = Loads1.mem.local.Moment.X[iMem];
                newLoads.mem.local.Moment.Z[iMem] = Loads1.mem.local.Moment.Z[iMem];
            }
            // Shifts back by the first model's member count. With an offset of 3, combined member
            // 4 takes Loads2 entry 1.
            for (int iMem = ElemOffset; iMem < nElems; iMem++)
            {
                newLoads.mem.local.Point.X[iMem] = Loads2.mem.local.Point.X[iMem - ElemOffset];
                newLoads.mem.local.Point.Z[iMem] = Loads2.mem.local.Point.Z[iMem - ElemOffset];
                newLoads.mem.local.Point.Y[iMem] = Loads2.mem.local.Point.Y[iMem - ElemOffset];
                newLoads.mem.local.Moment.Y[iMem] = Loads2.mem.local.Moment.Y[iMem - ElemOffset];
                newLoads.mem.local.Moment.X[iMem] = Loads2.mem.local.Moment.X[iMem - ElemOffset];
                newLoads.mem.local.Moment.Z[iMem] = Loads2.mem.local.Moment.Z[iMem - ElemOffset];
            }
        }

        /// <summary>
        /// Same layout and copy rule as the local version, applied to the global point and moment
        /// tables. The combined lists are again shared with the inputs rather than duplicated.
        /// </summary>
        private static void AddGlobalPointLoadsAndMoments(int nElems, int ElemOffset, AnalysisStaticLoads Loads1, AnalysisStaticLoads Loads2, ref AnalysisStaticLoads newLoads)
        {
            newLoads.mem.global.Point.Pointer = new int[nElems, 3];
            newLoads.mem.global.Moment.Pointer = new int[nElems, 3];
            for (int iMem = 0; iMem < nElems; iMem++)
                for (int ij = 0; ij < 3; ij++)
                {
                    newLoads.mem.global.Point.Pointer[iMem, ij] = iMem;
                    newLoads.mem.global.Moment.Pointer[iMem, ij] = iMem;
                }

            newLoads.mem.global.Point.X = new System.Collections.Generic.List<double>[nElems];
            newLoads.mem.global.Moment.Y = new System.Collections.Generic.List<double>[nElems];
            newLoads.mem.global.Point.Z = new System.Collections.Generic.List<double>[nElems];
            newLoads.mem.global.Point.Y = new System.Collections.Generic.List<double>[nElems];
            newLoads.mem.global.Moment.X = new System.Collections.Generic.List<double>[nElems];
            newLoads.mem.global.Moment.Z = new System.Collections.Generic.List<double>[nElems];

            for (int iMem = 0; iMem < ElemOffset; iMem++)
            {
                newLoads.mem.global.Point.X[iMem] = Loads1.mem.global.Point.X[iMem];
                newLoads.mem.global.Point.Z[iMem] = Loads1.mem.global.Point.Z[iMem];
                newLoads.mem.global.Point.Y[iMem] = Loads1.mem.global.Point.Y[iMem];
                newLoads.mem.global.Moment.Y[iMem] = Loads1.mem.global.Moment.Y[iMem];
                newLoads.mem.global.Moment.X[iMem] = Loads1.mem.global.Moment.X[iMem];
                newLoads.mem.global.Moment.Z[iMem] = Loads1.mem.global.Moment.Z[iMem];
            }
            for (int iMem = ElemOffset; iMem < nElems; iMem++)
            {
                newLoads.mem.global.Point.X[iMem] = Loads2.mem.global.Point.X[iMem - ElemOffset];
                newLoads.mem.global.Point.Z[iMem] = Loads2.mem.global.Point.Z[iMem - ElemOffset];
                newLoads.mem.global.Point.Y[iMem] = Loads2.mem.global.Point.Y[iMem - ElemOffset];
                newLoads.mem.global.Moment.Y[iMem] = Loads2.mem.global.Moment.Y[iMem - ElemOffset];
                newLoads.mem.global.Moment.X[iMem] = Loads2.mem.global.Moment.X[iMem - ElemOffset];
                newLoads.mem.global.Moment.Z[iMem] = Loads2.mem.global.Moment.Z[iMem - ElemOffset];
            }
        }

        /// <summary>
        /// Builds three trapezoidal component arrays and a three-column pointer that holds each
        /// member's own index. The first model fills the leading slots and the second model fills
        /// the rest.
        /// </summary>
        private static void AddLocalTrapezoidalLoads(int nElems, int ElemOffset, AnalysisStaticLoads Loads1, AnalysisStaticLoads Loads2, ref AnalysisStaticLoads newLoads)
        {
            newLoads.mem.local.Trapezoidal.X = new System.Collections.Generic.List<double>[nElems];
            newLoads.mem.local.Trapezoidal.Y = new System.Collections.Generic.List<double>[nElems];
            newLoads.mem.local.Trapezoidal.Pointer = new int[nElems, 3];

            for (int iMem = 0; iMem < nElems; iMem++)
                for (int ij = 0; ij < 3; ij++)
                {
                    newLoads.mem.local.Trapezoidal.Pointer[iMem, ij] = iMem;
                }

            // Z is allocated after the pointer loop but before the copy loops that write into it.
            // Moving it below them would throw NullReferenceException.
            newLoads.mem.local.Trapezoidal.Z = new System.Collections.Generic.List<double>[nElems];

            for (int iMem = 0; iMem < ElemOffset; iMem++)
            {
                newLoads.mem.local.Trapezoidal.X[iMem] = Loads1.mem.local.Trapezoidal.X[iMem];
                newLoads.mem.local.Trapezoidal.Z[iMem] = Loads1.mem.local.Trapezoidal.Z[iMem];
                newLoads.mem.local.Trapezoidal.Y[iMem] = Loads1.mem.local.Trapezoidal.Y[iMem];
            }
            // Combined slots from the offset onward read Loads2 entries starting at 0. Loads2's
            // arrays therefore need at least nElems minus the offset entries.
            for (int iMem = ElemOffset; iMem < nElems; iMem++)
            {
                newLoads.mem.local.Trapezoidal.X[iMem] = Loads2.mem.local.Trapezoidal.X[iMem - ElemOffset];
                newLoads.mem.local.Trapezoidal.Z[iMem] = Loads2.mem.local.Trapezoidal.Z[iMem - ElemOffset];
                newLoads.mem.local.Trapezoidal.Y[iMem] = Loads2.mem.local.Trapezoidal.Y[iMem - ElemOffset];
            }
        }

        /// <summary>
        /// Mirrors the local trapezoidal merge for the global tables. It runs for every combination
        /// of inputs, because CombineSACloadData calls it unconditionally.
        /// </summary>
        private static void AddGlobalTrapezoidalLoads(int nElems, int ElemOffset, AnalysisStaticLoads Loads1, AnalysisStaticLoads Loads2, ref AnalysisStaticLoads newLoads)
        {
            newLoads.mem.global.Trapezoidal.X = new System.Collections.Generic.List<double>[nElems];
            newLoads.mem.global.Trapezoidal.Y = new System.Collections.Generic.List<double>[nElems];
            newLoads.mem.global.Trapezoidal.Pointer = new int[nElems, 3];

            for (int iMem = 0; iMem < nElems; iMem++)
                for (int ij = 0; ij < 3; ij++)
                {
                    newLoads.mem.global.Trapezoidal.Pointer[iMem, ij] = iMem;
                }

            newLoads.mem.global.Trapezoidal.Z = new System.Collections.Generic.List<double>[nElems];

            for (int iMem = 0; iMem < ElemOffset; iMem++)
            {
                newLoads.mem.global.Trapezoidal.X[iMem] = Loads1.mem.global.Trapezoidal.X[iMem];
                newLoads.mem.global.Trapezoidal.Z[iMem] = Loads1.mem.global.Trapezoidal.Z[iMem];
                newLoads.mem.global.Trapezoidal.Y[iMem] = Loads1.mem.global.Trapezoidal.Y[iMem];
            }
            for (int iMem = ElemOffset; iMem < nElems; iMem++)
            {
                newLoads.mem.global.Trapezoidal.X[iMem] = Loads2.mem.global.Trapezoidal.X[iMem - ElemOffset];
                newLoads.mem.global.Trapezoidal.Z[iMem] = Loads2.mem.global.Trapezoidal.Z[iMem - ElemOffset];
                newLoads.mem.global.Trapezoidal.Y[iMem] = Loads2.mem.global.Trapezoidal.Y[iMem - ElemOffset];
            }
        }

        /// <summary>
        /// Uses three columns: the member's own index in column 1 and -1 in columns 0 and 2.
        /// </summary>
        private static void OtherLoadsPointer(int nElems, out int[,] otherLoadPointer)
        {
            otherLoadPointer = new int[nElems, 3];
            for (int iMem = 0; iMem < nElems; iMem++)
            {
                // Pointer[*,1]
                otherLoadPointer[iMem, 0] = -1;
                // Pointer[*,2]
                otherLoadPointer[iMem, 1] = iMem;
                // Pointer[*,3]
                otherLoadPointer[iMem, 2] = -1;
            }
        }

        /// <summary>
        /// Copies the three temperature values of each member one by one. Unlike the list tables,
        /// the result shares no storage with TempLoad1 or TempLoad2.
        /// </summary>
        private static void TemperatureLoads(int nElems, int ElemOffset, double[,] TempLoad1, double[,] TempLoad2, out double[,] TempLoads)
        {
            TempLoads = new double[nElems, 3];

            for (int iMem = 0; iMem < nElems; iMem++)
            {
                // Members below the offset read their own row in the first table; later members
                // read the second table at the shifted row. With an offset of 2, member 3 takes
                // TempLoad2 row 1.
                if (iMem < ElemOffset)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        TempLoads[iMem, j] = TempLoad1[iMem, j];
                    }
                }
                else
                {
                    for (int j = 0; j < 3; j++)
                    {
                        TempLoads[iMem, j] = TempLoad2[iMem - ElemOffset, j];
                    }
                }
            }
        }
    }
}
