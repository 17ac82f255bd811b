/*
 * Converts point loads, distributed loads and imposed deflections into the per-element arrays held
 * by the SAC2 analysis model. BuildLoadingArrays is the entry point: it builds pointer tables
 * sized by the connectivity, then moves point loads lying exactly on nodes into a nodal table,
 * then splits the remaining point loads and the distributed loads among the elements. Load
 * positions are fractions of the length passed in, measured along the nodes' x coordinates. Each
 * element's share is restated in local coordinates, running from 0 at its first node to 1 at its
 * second, and stored as flat lists of location and magnitude values.
 */
#region using

using System;
using System.Collections.Generic;
using static Renledex.Analysis.SAC2.Methods.Structural;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.Members;

#endregion

namespace Renledex.Analysis.SAC2.Preprocessing
{
    public class BuildLoads
    {
        /// <summary>
        /// Writes one row per node into Model.Imposed: column 0 holds the node index and columns 1
        /// to 6 copy the six deflection components. When deflections is given, it must have at
        /// least as many rows as inputs.XYZ and at least six columns. Model is passed by ref so
        /// that its Imposed field can be replaced.
        /// </summary>
        public static void AddImposedDeflections(double[,] deflections, ref InputData Model, InputData inputs)
        {
            if (deflections != null)
            {
                Model.Imposed = new double[inputs.XYZ.GetLength(0), 7];
                int row = 0;
                while (row < inputs.XYZ.GetLength(0))
                {
                    Model.Imposed[row, 0] = row;
                    Model.Imposed[row, 1] = deflections[row, 0];
                    Model.Imposed[row, 2] = deflections[row, 1];
                    Model.Imposed[row, 3] = deflections[row, 2];
                    Model.Imposed[row, 4] = deflections[row, 3];
                    Model.Imposed[row, 5] = deflections[row, 4];
                    Model.Imposed[row, 6] = deflections[row, 5];
                    row++;
                }
            }
            else
            {
                // With no deflections, an empty 0×7 array is stored instead of null, so readers
                // can rely on the seven-column shape.
                Model.Imposed = new double[0, 7];
            }
        }

        /// <summary>
        /// Fills every part of the returned AnalysisStaticLoads from the connectivity (CON) and
        /// node coordinates (XYZ) of inputData; member.Length scales all load positions.
        /// </summary>
        public static AnalysisStaticLoads BuildLoadingArrays(StructuralMember member, InputData inputData, List<PointLoad> PtLoads, List<DistributedLoad> DistLoads, List<TemperatureGradient> TempLoads, double[,] ImposedDeflections)
        {
            var Loads = new AnalysisStaticLoads();

            StaticLoadPointer(inputData, inputData.CON.GetLength(0), out Loads.Pointer);
            // This step must run before PointLoads. NodalLoads removes node-coincident loads from
            // PtLoads, which is the caller's list, so those loads are not counted again as member
            // point loads.
            NodalLoads(ref PtLoads, inputData, inputData.XYZ.GetLength(0), member.Length, out Loads.NodalLoads);
            MemberLoadsPointer(inputData.CON.GetLength(0), out Loads.mem.Pointer);
            LoadsPointer(inputData.CON.GetLength(0), out Loads.mem.@global.Pointer);
            PointLoads(inputData, PtLoads, member.Length, inputData.CON.GetLength(0), out Loads.mem.@global.Point.Pointer, out Loads.mem.@global.Point.X, out Loads.mem.@global.Point.Y, out Loads.mem.@global.Point.Z, out Loads.mem.@global.Moment.Pointer, out Loads.mem.@global.Moment.X, out Loads.mem.@global.Moment.Y, out Loads.mem.@global.Moment.Z);
            TrapezoidalLoads(inputData, DistLoads, member.Length, out Loads.mem.@global.Trapezoidal.Pointer, out Loads.mem.@global.Trapezoidal.X, out Loads.mem.@global.Trapezoidal.Y, out Loads.mem.@global.Trapezoidal.Z);

            return Loads;
        }

        /// <summary>
        /// An element counts when the load start or end lies in the half-open range [start, end) of
        /// its scaled node coordinates, or when the load fully covers the element.
        /// </summary>
        private static bool ApplyTempLoadToMember(int member, int[,] con, double[,] xyz, double loadStart, double loadEnd, double totalHeight)
        {
            // Both node x coordinates are divided by totalHeight. For example, with totalHeight 10
            // and nodes at x = 2 and 4, the element spans 0.2 to 0.4. A load from 0.3 to 0.9
            // matches the first test, and a load ending at exactly 0.2 matches the second test.
            double startZ = xyz[con[member, 0], 0] / totalHeight;
            double endZ = xyz[con[member, 1], 0] / totalHeight;
            if (startZ <= loadStart && loadStart < endZ)
            {
                return true;
            }

            if (startZ <= loadEnd && loadEnd < endZ)
            {
                return true;
            }

            // An element lying wholly between the start and the end is loaded too.
            if (loadStart <= startZ && endZ <= loadEnd)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clips each distributed load to element ElemNumber and returns new loads whose locations
        /// run from 0 to 1 along the element; the input loads are never modified. Element ends are
        /// located as (node x − x of element 0's first node) / systemLength, the same fractional
        /// scale the load locations use.
        /// </summary>
        private static List<DistributedLoad> FindDistributedLoadsOnMember(InputData inputData, List<DistributedLoad> DistLoads, int ElemNumber, double systemLength)
        {
            var distributedLoads = new List<DistributedLoad>();
            double relCoordStart;
            double relCoordEnd;
            var memberLocStart = new Point3D { X = (inputData.XYZ[inputData.CON[ElemNumber, 0], 0] - inputData.XYZ[inputData.CON[0, 0], 0]) / systemLength, Y = 0, Z = 0 };
            var memberLocEnd = new Point3D();
            memberLocEnd.X = (inputData.XYZ[inputData.CON[ElemNumber, 1], 0] - inputData.XYZ[inputData.CON[0, 0], 0]) / systemLength;
            memberLocEnd.Y = 0;
            memberLocEnd.Z = 0;
            foreach (DistributedLoad load in DistLoads)
            {
                // Null entries in the load list are skipped rather than rejected.
                if (load == null)
                {
                    continue;
                }

                Point3D loadStart = load.StartLoad.Location;
                Point3D loadEnd = load.EndLoad.Location;
                bool startLocOnMember = loadStart.PointOnSegment(memberLocStart, memberLocEnd);
                bool endLocOnMember = loadEnd.PointOnSegment(memberLocStart, memberLocEnd);
                // Neither end of the load falls on the element. The load can still act on it only
                // if the element lies wholly inside the load span.
                if (!(startLocOnMember | endLocOnMember))
                {
                    if (!memberLocStart.PointOnSegment(loadStart, loadEnd) || !memberLocEnd.PointOnSegment(loadStart, loadEnd))
                    {
                        continue;
                    }

                    // When the load covers the whole element, the element gets a 0-to-1 piece with
                    // magnitudes interpolated by the load at the element's two ends.
                    var newLoad = new DistributedLoad();
                    newLoad.StartLoad = new PointLoad();
                    newLoad.StartLoad.Location = new Point3D { X = 0, Y = 0, Z = 0 };
                    newLoad.StartLoad.Fx = load.xMagnitudeAt(memberLocStart);
                    newLoad.StartLoad.Fy = load.yMagnitudeAt(memberLocStart);
                    newLoad.StartLoad.Fz = load.zMagnitudeAt(memberLocStart);
                    newLoad.EndLoad = new PointLoad();
                    newLoad.EndLoad.Location = new Point3D { X = 1, Y = 0, Z = 0 };
                    newLoad.EndLoad.Fx = load.xMagnitudeAt(memberLocEnd);
                    newLoad.EndLoad.Fy = load.yMagnitudeAt(memberLocEnd);
                    newLoad.EndLoad.Fz = load.zMagnitudeAt(memberLocEnd);
                    if (newLoad.StartLoad.Location.X < 1 & newLoad.EndLoad.Location.X >= 0)
                    {
                        distributedLoads.Add(newLoad);
                    }

                    continue;
                }

                if (startLocOnMember & endLocOnMember)
                {
                    // Both load ends fall on the element, so they are mapped linearly into element
                    // coordinates. For example, an element spanning 0.2 to 0.4 and a load from
                    // 0.25 to 0.35 give 0.25 and 0.75.
                    relCoordStart = (load.StartLoad.Location.X - memberLocStart.X) / (memberLocEnd.X - memberLocStart.X);
                    relCoordEnd = (load.EndLoad.Location.X - memberLocStart.X) / (memberLocEnd.X - memberLocStart.X);
                    DistributedLoad newLoad;
                    newLoad = new DistributedLoad();
                    // The load ends are deep-cloned before their Location is replaced, so the
                    // caller's load keeps its original positions.
                    newLoad.StartLoad = load.StartLoad.DeepClone();
                    newLoad.StartLoad.Location = new Point3D { X = relCoordStart, Y = 0, Z = 0 };
                    newLoad.EndLoad = load.EndLoad.DeepClone();
                    newLoad.EndLoad.Location = new Point3D { X = relCoordEnd, Y = 0, Z = 0 };
                    // A piece is kept only if it starts before the element end (1) and ends at or
                    // after its start (0).
                    if (newLoad.StartLoad.Location.X < 1 & newLoad.EndLoad.Location.X >= 0)
                    {
                        distributedLoads.Add(newLoad);
                    }

                    continue;
                }

                if (!startLocOnMember & endLocOnMember)
                {
                    // Only the load end falls on the element. The piece starts at 0, with the
                    // magnitude the load has at the element start.
                    var newLoad = new DistributedLoad();
                    newLoad.StartLoad = new PointLoad();
                    newLoad.StartLoad.Location = new Point3D { X = 0, Y = 0, Z = 0 };
                    newLoad.StartLoad.Fx = load.xMagnitudeAt(memberLocStart);
                    newLoad.StartLoad.Fy = load.yMagnitudeAt(memberLocStart);
                    newLoad.StartLoad.Fz = load.zMagnitudeAt(memberLocStart);
                    newLoad.EndLoad = load.EndLoad.DeepClone();
                    relCoordEnd = (load.EndLoad.Location.X - memberLocStart.X) / (memberLocEnd.X - memberLocStart.X);
                    // The mapped end is capped at 1 so the piece cannot extend past the element's
                    // second node.
                    newLoad.EndLoad.Location.X = Math.Min(relCoordEnd, 1);
                    if (newLoad.StartLoad.Location.X < 1 & newLoad.EndLoad.Location.X >= 0)
                    {
                        distributedLoads.Add(newLoad);
                    }

                    continue;
                }

                // The remaining case has only the load start on the element. A piece is built only
                // when != reports loadStart as different from memberLocEnd.
                if (loadStart != memberLocEnd)
                {
                    var newLoad = new DistributedLoad();
                    newLoad.EndLoad = new PointLoad();
                    // The piece runs to the element end (1), using the load's interpolated
                    // magnitude there. For example, a load from 0.3 to 0.8 on an element spanning
                    // 0.2 to 0.4 becomes a piece from 0.5 to 1.
                    newLoad.EndLoad.Location = new Point3D { X = 1, Y = 0, Z = 0 };
                    newLoad.EndLoad.Fx = load.xMagnitudeAt(memberLocEnd);
                    newLoad.EndLoad.Fy = load.yMagnitudeAt(memberLocEnd);
                    newLoad.EndLoad.Fz = load.zMagnitudeAt(memberLocEnd);
                    relCoordStart = (load.StartLoad.Location.X - memberLocStart.X) / (memberLocEnd.X - memberLocStart.X);
                    newLoad.StartLoad = load.StartLoad.DeepClone();
                    newLoad.StartLoad.Location.X = relCoordStart;
                    if (newLoad.StartLoad.Location.X < 1 & newLoad.EndLoad.Location.X >= 0)
                    {
                        distributedLoads.Add(newLoad);
                    }
                }
            }

            return distributedLoads;
        }

        /// <summary>
        /// Returns the point loads whose X lies in the half-open range (start, end] of element
        /// ElemNumber. Node positions are taken relative to min and divided by memberLength.
        /// </summary>
        private static List<PointLoad> FindPointLoadsOnMember(InputData inputData, List<PointLoad> PointLoads, double memberLength, int ElemNumber)
        {
            var pointLoadsOnMember = new List<PointLoad>();
            double relativeCoordinate;
            double lastLoadLocation, loadLocation;
            var i = 0;
            var min = double.MaxValue;
            // min is taken over node rows 0, 3, 6 and so on, that is, every third row of XYZ.
            for (i = 0; i < inputData.XYZ.GetLength(0) / 3; i++)
            {
                min = Math.Min(min, inputData.XYZ[i * 3, 0]);
            }

            relativeCoordinate = (inputData.XYZ[inputData.CON[ElemNumber, 0], 0] - min) / memberLength;
            loadLocation = (inputData.XYZ[inputData.CON[ElemNumber, 1], 0] - min) / memberLength;
            i = 0;
            while (i < PointLoads.Count)
            {
                lastLoadLocation = PointLoads[i].Location.X;
                // Because the lower bound is exclusive, a load exactly on a shared node goes to
                // the element that ends there. For example, with nodes at 0, 2 and 4 and
                // memberLength 4, a load at 0.5 goes to element 0, not element 1.
                if (relativeCoordinate < lastLoadLocation && lastLoadLocation <= loadLocation)
                {
                    pointLoadsOnMember.Add(PointLoads[i]);
                }

                i++;
            }

            return pointLoadsOnMember;
        }

        /// <summary>
        /// Each row gets -1 in column 0 and the element index in columns 1 to 3. The loop and
        /// switch give the same result as assigning those columns directly.
        /// </summary>
        private static void LoadsPointer(int nElems, out int[,] loads)
        {
            loads = new int[nElems, 4];
            for (int row = 0; row < nElems; row++)
            {
                loads[row, 0] = -1;
                for (int column = 0; column < 4; column++)
                {
                    switch (column)
                    {
                        case 1:
                            loads[row, 1] = row;
                            break;
                        case 2:
                            loads[row, 2] = row;
                            break;
                        case 3:
                            loads[row, 3] = row;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a fractional position pt.X into the local coordinate of element mem as (pt.X −
        /// start) / (end − start). It uses the same min and scaling as FindPointLoadsOnMember, so a
        /// load selected there maps into (0, 1]. For example, an element spanning 0.5 to 1 maps
        /// 0.75 to 0.5.
        /// </summary>
        private static double LocateRelativeLocation(int mem, InputData inputData, Point3D pt, double memberLength)
        {
            int j;
            double initRefPt, refStart = 0, refEnd;
            var min = double.MaxValue;
            j = 0;
            while (j < inputData.XYZ.GetLength(0) / 3)
            {
                min = Math.Min(min, inputData.XYZ[j * 3, 0]);
                j++;
            }

            refEnd = (inputData.XYZ[inputData.CON[mem, 1], 0] - min) / memberLength;
            refStart = (inputData.XYZ[inputData.CON[mem, 0], 0] - min) / memberLength;
            // For an element with zero length, double division gives infinity or NaN here rather
            // than throwing an exception.
            return (pt.X - refStart) / (refEnd - refStart);
        }

        /// <summary>
        /// Each row becomes [-1, element index, -1, -1].
        /// </summary>
        private static void MemberLoadsPointer(int nElems, out int[,] loads)
        {
            loads = new int[nElems, 4];
            for (int row = 0; row < nElems; row++)
            {
                loads[row, 0] = -1;
                for (int column = 0; column < 4; column++)
                {
                    switch (column)
                    {
                        case 1:
                            loads[row, 1] = row;
                            break;
                        case 2:
                            loads[row, 2] = -1;
                            break;
                        case 3:
                            loads[row, 3] = -1;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds point loads that sit exactly on a node into a per-node table of three forces and
        /// three moments. A match needs relLoc.X × memberLength to equal that node's x offset from
        /// node 0 exactly. For example, with memberLength 10 and a node at offset 5, a load at X =
        /// 0.5 matches. Matched loads are removed from PointLoads.
        /// </summary>
        private static void NodalLoads(ref List<PointLoad> PointLoads, InputData inputData, int nNodes, double memberLength, out double[,] loads)
        {
            loads = new double[nNodes, 6];
            for (int i = 0; i < PointLoads.Count; i++)
            {
                Point3D relLoc = PointLoads[i].Location;
                for (int node = 0; node < nNodes; node++)
                {
                    if (relLoc.X * memberLength == inputData.XYZ[node, 0] - inputData.XYZ[0, 0])
                    {
                        loads[node, 0] += PointLoads[i].Fx;
                        loads[node, 1] += PointLoads[i].Fy;
                        loads[node, 2] += PointLoads[i].Fz;
                        loads[node, 3] += PointLoads[i].Mx;
                        loads[node, 4] += PointLoads[i].My;
                        loads[node, 5] += PointLoads[i].Mz;
                        // i is decremented after RemoveAt so the load that shifts into slot i is
                        // still examined. The break stops the node search because the removed load
                        // is used up.
                        PointLoads.RemoveAt(i);
                        i--;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Each row becomes [-1, element index, -1].
        /// </summary>
        private static void OtherLoadsPointer(int nElems, out int[,] otherLoadPointer)
        {
            otherLoadPointer = new int[nElems, 3];
            for (int row = 0; row < nElems; row++)
            {
                otherLoadPointer[row, 0] = -1;
                for (int column = 0; column < 3; column++)
                {
                    switch (column)
                    {
                        case 1:
                            otherLoadPointer[row, 1] = row;
                            break;
                        case 2:
                            otherLoadPointer[row, 2] = -1;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Produces, for each element, six lists of alternating local location and value, one list
        /// each for Fx, Fy, Fz, Mx, My and Mz. For example, a load at local 0.5 with Fy = 3 adds
        /// 0.5 and 3 to Y[k]. Every entry of both pointer tables is set to its own row index.
        /// </summary>
        private static void PointLoads(InputData inputData, List<PointLoad> PointLoads, double memberLength, int nElems, out int[,] loadPointer, out List<double>[] X, out List<double>[] Y, out List<double>[] Z, out int[,] momentPointer, out List<double>[] Mx, out List<double>[] My, out List<double>[] Mz)
        {
            X = new List<double>[nElems];
            Y = new List<double>[nElems];
            Z = new List<double>[nElems];
            Mx = new List<double>[nElems];
            My = new List<double>[nElems];
            Mz = new List<double>[nElems];
            loadPointer = new int[nElems, 3];
            momentPointer = new int[nElems, 3];
            for (int row = 0; row < nElems; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    loadPointer[row, column] = row;
                    momentPointer[row, column] = row;
                }
            }

            for (int k = 0; k < nElems; k++)
            {
                X[k] = new List<double>();
                Y[k] = new List<double>();
                Z[k] = new List<double>();
                Mx[k] = new List<double>();
                My[k] = new List<double>();
                Mz[k] = new List<double>();
                List<PointLoad> ptLoads = FindPointLoadsOnMember(inputData, PointLoads, memberLength, k);
                int i = 0;
                while (i < ptLoads.Count)
                {
                    double location = LocateRelativeLocation(k, inputData, ptLoads[i].Location, memberLength);
                    // Components equal to zero are skipped, so a load can add to some lists and
                    // not others, and each list keeps an even length.
                    if (ptLoads[i].Fx != 0)
                    {
                        X[k].Add(location);
                        X[k].Add(ptLoads[i].Fx);
                    }

                    if (ptLoads[i].Fy != 0)
                    {
                        Y[k].Add(location);
                        Y[k].Add(ptLoads[i].Fy);
                    }

                    if (ptLoads[i].Fz != 0)
                    {
                        Z[k].Add(location);
                        Z[k].Add(ptLoads[i].Fz);
                    }

                    if (ptLoads[i].Mx != 0)
                    {
                        Mx[k].Add(location);
                        Mx[k].Add(ptLoads[i].Mx);
                    }

                    if (ptLoads[i].My != 0)
                    {
                        My[k].Add(location);
                        My[k].Add(ptLoads[i].My);
                    }

                    if (ptLoads[i].Mz != 0)
                    {
                        Mz[k].Add(location);
                        Mz[k].Add(ptLoads[i].Mz);
                    }

                    i++;
                }
            }
        }

        /// <summary>
        /// Each row becomes [first node, second node, element index], copied from CON.
        /// </summary>
        private static void StaticLoadPointer(InputData inputData, int nElems, out int[,] SApointer)
        {
            SApointer = new int[nElems, 3];
            for (int row = 0; row < nElems; row++)
            {
                SApointer[row, 0] = inputData.CON[row, 0];
                for (int column = 0; column < 3; column++)
                {
                    switch (column)
                    {
                        case 0:
                            break;
                        case 1:
                            SApointer[row, 1] = inputData.CON[row, 1];
                            break;
                        case 2:
                            SApointer[row, 2] = row;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds each gradient into column 1 of every element it reaches. Positions are scaled by
        /// the x coordinate of the last node in xyz. For example, with the last node at x = 10, an
        /// element from 2 to 4 is tested as 0.2 to 0.4. A null list leaves the table all zeros.
        /// </summary>
        private static void TemperatureLoads(List<TemperatureGradient> AppliedLoad, int[,] con, double[,] xyz, out double[,] TempLoads)
        {
            TempLoads = new double[con.GetLength(0), 3];
            if (AppliedLoad != null)
            {
                foreach (TemperatureGradient load in AppliedLoad)
                {
                    int elementInQuestion = 0;
                    while (elementInQuestion < con.GetLength(0))
                    {
                        if (ApplyTempLoadToMember(elementInQuestion, con, xyz, load.StartLocation, load.EndLocation, xyz[xyz.GetLength(0) - 1, 0]))
                        {
                            TempLoads[elementInQuestion, 1] += load.Gradient;
                        }

                        elementInQuestion++;
                    }
                }
            }
        }

        /// <summary>
        /// For each element, stores each clipped distributed load as four values per direction:
        /// start, start magnitude, end, end magnitude. Every pointer entry equals its own row
        /// index.
        /// </summary>
        private static void TrapezoidalLoads(
            InputData inputData,
            List<DistributedLoad> DistributedLoads, 
            double SystemLength, 
            out int[,] loadPointer, 
            out List<double>[] X, 
            out List<double>[] Y, 
            out List<double>[] Z)
        {
            // Clipping against the element uses SystemLength, so load locations must be fractions
            // of that length.
            var model = new { nElem = inputData.CON.GetLength(0) };
            X = new List<double>[model.nElem];
            Y = new List<double>[model.nElem];
            Z = new List<double>[model.nElem];
            loadPointer = new int[model.nElem, 3];
            for (int row = 0; row < model.nElem; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    loadPointer[row, column] = row;
                }
            }

            for (int mem = 0; mem < model.nElem; mem++)
            {
                X[mem] = new List<double>();
                Y[mem] = new List<double>();
                Z[mem] = new List<double>();
                List<DistributedLoad> distLoads = FindDistributedLoadsOnMember(inputData, DistributedLoads, mem, SystemLength);
                var i = 0;
                while (i < distLoads.Count)
                {
                    double start = distLoads[i].StartLoad.Location.X;
                    double end = distLoads[i].EndLoad.Location.X;
                    if (distLoads[i].StartLoad.Fx != 0 || distLoads[i].EndLoad.Fx != 0)
                    {
                        // Pieces with equal start and end are dropped. A direction is written only
                        // when at least one of its two end magnitudes is nonzero.
                        if (start != end)
                        {
                            X[mem].Add(start);
                            X[mem].Add(distLoads[i].StartLoad.Fx);
                            X[mem].Add(end);
                            X[mem].Add(distLoads[i].EndLoad.Fx);
                        }
                    }

                    if (distLoads[i].StartLoad.Fy != 0 || distLoads[i].EndLoad.Fy != 0)
                    {
                        if (start != end)
                        {
                            Y[mem].Add(start);
                            Y[mem].Add(distLoads[i].StartLoad.Fy);
                            Y[mem].Add(end);
                            Y[mem].Add(distLoads[i].EndLoad.Fy);
                        }
                    }

                    // The Z check uses an early continue but applies the same rule as the X and Y
                    // checks, so i still advances once per piece.
                    if (distLoads[i].StartLoad.Fz == 0 && distLoads[i].EndLoad.Fz == 0)
                    {
                        i++;
                        continue;
                    }

                    if (start != end)
                    {
                        Z[mem].Add(start);
                        Z[mem].Add(distLoads[i].StartLoad.Fz);
                        Z[mem].Add(end);
                        Z[mem].Add(distLoads[i].EndLoad.Fz);
                    }

                    i++;
                }
            }
        }
    }
}
