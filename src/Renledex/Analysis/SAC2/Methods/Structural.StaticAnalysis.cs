/*
 * Runs a linear static analysis of 3D frames and supplies helpers that evaluate quantities along a
 * single member. ThreeD_Frame_Build_AnalysisModel turns input geometry, sections and restraints
 * into direction cosines, lengths, an equation-number matrix and local and global stiffness. It
 * also keeps the local stiffness as it was before the release and rigid-end changes.
 * ThreeD_Frame_Static_Analysis then assembles nodal and fixed-end loads, adjusts the fixed-end
 * forces with that earlier stiffness, and can add geometric stiffness from a gravity-only solve.
 * It solves for displacements and derives element forces and reactions; the RunAnalysis overloads
 * build the model first and then run this analysis.
 */
using Renledex.Utilities.RangeValidation;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;




namespace Renledex.Analysis.SAC2.Methods
{
    /// <summary>
    /// A Static class containing methods for restraint types
    /// </summary>
    /// <remarks>Class included in Engineering Portfolio</remarks>

    public static partial class Structural
    {
        /// <summary>
        /// Releases, RigidEnds and FEF.
        /// </summary>
        /// <remarks>Class included in Engineering Portfolio</remarks>

        public static void Release_RigidEnd_Modification_FEF(int[,] CON, int[,] Releases, double[,] RigidEnd,
            double[,,] KHAT, int nels, ref double[,,] Modify_FEF)
        {
            

            // Each element i owns slice i of the 12-entry fixed-end force array and of the 12 by
            // 12 stiffness array. Only elements with a release type in CON column 2 or a rigid-end
            // item in CON column 3 are read, changed and written back.
            for (int i = 0; i < nels; i++)
            {
                int ElementSectionReleaseType = CON[i, 2];
                int ItemNum = CON[i, 3];

               
                if (ElementSectionReleaseType == 0 && ItemNum == 0) continue;

                double[] F = new double[12];
              
                F = Slice(Modify_FEF, 12, i);

                double[,] K = new double[12, 12];
                K = Slice(KHAT, 12, 12, i);

                // With only a rigid-end item, the forces are adjusted for the rigid zones. With
                // only a release type, they are adjusted for the released ends using the element
                // stiffness K and the Releases table.
                if ((ElementSectionReleaseType == 0) && (ItemNum != 0))
                {
                    Modify_RigidEndZone_FEF(ref F, ItemNum, RigidEnd);
                }
                else if((ElementSectionReleaseType != 0) && ItemNum == 0)
                {
                    Modify_Release_FEF(ref F, K, ElementSectionReleaseType, Releases);
                }
                else if((ElementSectionReleaseType == 0) && ItemNum == 0)
                {
                    continue;
                }
                else 
                {
                    // When both apply, the rigid-end adjustment runs before the release
                    // adjustment. A negative release type is turned positive first, so
                    // Modify_Release_FEF receives its magnitude; for example, -3 is passed as 3.
                    if (ElementSectionReleaseType < 0)
                    {
                        ElementSectionReleaseType = -(ElementSectionReleaseType);
                        Modify_RigidEndZone_FEF(ref F, ItemNum, RigidEnd);
                        Modify_Release_FEF(ref F, K, ElementSectionReleaseType, Releases);
                    }
                    else
                    {
                        Modify_RigidEndZone_FEF(ref F, ItemNum, RigidEnd);
                        Modify_Release_FEF(ref F, K, ElementSectionReleaseType, Releases);
                    }
                    
                }

                // Writes the adjusted vector back into slice i, so the later transformation to
                // global loads uses the modified fixed-end forces.
                SliceInsertion(ref Modify_FEF, F, 12, i);
            }
        }

        /// <summary>
        /// This modifies the local stiffness matrix "k" for any releases
        /// </summary>
        /// <remarks>Class included in Engineering Portfolio</remarks>

        public static void Release_RigidEnd_Modification_K(int[,] Releases, double[,] RigidEnd, int[,] CON, int nels,
            ref double[,,] KHAT)
        {

            // This buffer is reassigned from Slice for each element before any change is made to
            // it.
            double[,] K = new double[12, 12];

            for (int i = 0; i < nels; i++)
            {
                int ElementReleaseType = CON[i, 2];
                int ItemNum = CON[i, 3];

                // Elements with no release and no rigid end keep their KHAT slab untouched, so
                // global assembly uses their plain local stiffness.
                if (ElementReleaseType == 0 && ItemNum == 0) continue;

                K = Slice(KHAT, 12, 12, i);

                if ((ElementReleaseType == 0) && (ItemNum != 0))
                {
                    Modify_RigidEndZone_K(ref K, ItemNum, RigidEnd);
                }
                else if((ElementReleaseType != 0) && (ItemNum == 0))
                {
                    Modify_Release_K(ref K, ElementReleaseType, Releases);
                }
                else if((ElementReleaseType == 0) && (ItemNum == 0))
                {
                    continue;
                }
                else
                {
                    // As in the fixed-end force method, rigid ends are applied before releases,
                    // and a negative release type is used by its magnitude.
                    if (ElementReleaseType < 0)
                    {
                        ElementReleaseType = -(ElementReleaseType);
                        Modify_RigidEndZone_K(ref K, ItemNum, RigidEnd);
                        Modify_Release_K(ref K, ElementReleaseType, Releases);
                    }
                    else
                    {
                        Modify_RigidEndZone_K(ref K, ItemNum, RigidEnd);
                        Modify_Release_K(ref K, ElementReleaseType, Releases);
                    }
                    
                }
                
                // Overwrites slab i of KHAT in place, so the unmodified stiffness is no longer
                // available from this array afterwards.
                SliceInsertion(ref KHAT, K, 12, 12, i);

            }
        }

        /// <summary>
        /// The 3 dimensional frame static analysis
        /// </summary>
        /// <remarks>Class included in Engineering Portfolio</remarks>

        public static void RunAnalysis(ref Structural.StaticOutput Results, out Boolean success)
        {
            // Builds the model from inputData and then analyses it with AnalysisStaticLoads, with
            // the deflection flag true and P-delta off; the result is returned through Results.
            Structural.InputData inputData = new Structural.InputData();

            Structural.AnalysisStaticLoads AnalysisStaticLoads = new Structural.AnalysisStaticLoads();
           

            Structural.AnalysisModel AnalysisModel = new Structural.AnalysisModel();
           

            ThreeD_Frame_Build_AnalysisModel(inputData, ref AnalysisModel);

            Results = Structural.ThreeD_Frame_Static_Analysis(inputData, AnalysisStaticLoads, AnalysisModel, true, false, out success);
        }

        /// <summary>
        /// The 3 dimensional frame static analysis
        /// </summary>
        /// <remarks>Class included in Engineering Portfolio</remarks>

        public static Structural.StaticOutput RunAnalysis(Structural.InputData inputs, Structural.AnalysisStaticLoads loads, out bool success)
        {
            // Each call builds a fresh model from inputs, so stiffness changes made during an
            // analysis, such as imposed deflections or geometric stiffness, start from the plain
            // model every time.
            Structural.AnalysisModel AnalysisModel = new Structural.AnalysisModel();

            ThreeD_Frame_Build_AnalysisModel(inputs, ref AnalysisModel);

            return ThreeD_Frame_Static_Analysis(inputs, loads, AnalysisModel, true, false, out success);

            

        }

        /// <summary>
        /// Linear function for shear area in Y plane
        /// </summary>
        /// <remarks>Class included in Engineering Portfolio</remarks>

        public static double ShearAreaY(double iendShearAreaY, double jendShearAreaY, double len, double X)
        {
            // Linear interpolation measured from the j end: X = 0 returns the j-end value and X =
            // len returns the i-end value. For i = 2, j = 4, len = 10 and X = 5, the result is 4 -
            // 0.2 * 5 = 3. A zero len divides by zero.
            return jendShearAreaY - ((jendShearAreaY - iendShearAreaY) / len) * X;
        }

        /// <summary>
        /// Linear function for shear area in Z plane
        /// </summary>
        /// <remarks>Class included in Engineering Portfolio</remarks>

        public static double ShearAreaZ(double iendShearAreaZ, double jendShearAreaZ, double len, double X)
        {
            // Same form as ShearAreaY, applied to the Z-plane end values.
            return jendShearAreaZ - ((jendShearAreaZ - iendShearAreaZ) / len) * X;
        }

        

        /// <summary>
        /// The shear diagram results for frame/column elements
        /// </summary>
        /// <remarks>Class included in Engineering Portfolio</remarks>

        public static double[,] ShearDiagram(int nPts, double length, double[] Reaction, MemberLoads Loads)
        /*
        * This subroutine calculates the member shear diagram.
        */
        {
            double Uniform, prevStart;
            double[,] V;
            int[] iLIndex;
            double dx, wStart, slope, intercept, dV, wHere, wPrev;
            int n, i, iL;
            int np;
            int iTrap, iFirst, iLast, i4, iBeyond, iStation, iStart, nSwaps;

            // Stations are evenly spaced and include both ends, so V has nPts + 1 rows: column 0
            // holds the position and column 1 the shear. For length 10 and nPts 4, dx is 2.5 and
            // the positions are 0, 2.5, 5, 7.5 and 10.
            dx = length / nPts;
            V = new double[nPts + 1, 2];
            
            for (n = 0; n <= nPts; n++)
            {
                V[n, 0] = dx * n;
            }

            // Overlapping trapezoidal rows are merged first, and nTrap below counts the rows left
            // after the merge.
            if (Loads.Trapezoidal.GetLength(0) > 1)
            {          // Combine overlapping trapezoidal loads.
                CombineOverlappingTrapezoidalLoads(ref Loads);
            }

            int nPoint = 0;
            int nTrap = 0;
            // Loads.Type flags which load kinds are present: entry 0 equal to 1 enables point
            // loads and entry 1 equal to 1 enables trapezoidal loads. Otherwise their counts stay
            // zero and those loops do nothing.
            if (Loads.Type[0] == 1)
            {
                nPoint = Loads.Point.GetLength(0);                           // Number of concentrated loads.
            }
            if (Loads.Type[1] == 1)
            {
                nTrap = Loads.Trapezoidal.GetLength(0);                       // Number of trapezoidal loads.
            }
            iLIndex = new int[nTrap];

            // iLIndex is ordered by start position (column 1) with a bubble sort that repeats
            // until a pass makes no swap; the load rows themselves are not moved. nSwaps is set to
            // 10 before the loop so the body runs at least once.
            if (nTrap > 1)
            {
                for (i = 0; i < nTrap; i++)
                {
                    iLIndex[i] = i;
                }
                nSwaps = 10;
                while (nSwaps > 0)
                {
                    nSwaps = 0;
                    prevStart = Loads.Trapezoidal[iLIndex[0], 1];
                    for (i = 1; i < nTrap; i++)
                    {
                        prevStart = Loads.Trapezoidal[iLIndex[i - 1], 1];
                        if (Loads.Trapezoidal[iLIndex[i], 1] < prevStart)
                        {              // Reorder list.
                            i4 = iLIndex[i - 1];
                            iLIndex[i - 1] = iLIndex[i];
                            iLIndex[i] = i4;
                            nSwaps++;
                        }
                    }
                }
            }

            // Shear starts at the first reaction value at every station, and load effects are then
            // added on top.
            for (n = 0; n <= nPts; n++)
            {
                V[n, 1] = Reaction[0];
            }

            for (iTrap = 0; iTrap < nTrap; iTrap++)
            {
                iL = iLIndex[iTrap];
                // Rows with both end intensities zero are skipped. iFirst is the first station at
                // or past the load start, and iLast the first at or past its end. If no station
                // reaches the end, iLast stays nPts; if none reaches the start, iFirst stays 0.
                if (Loads.Trapezoidal[iL, 0] != 0 || Loads.Trapezoidal[iL, 2] != 0)
                {
                    iFirst = 0;
                    for (i = 0; i <= nPts; i++)
                    {
                        if (V[i, 0] >= Loads.Trapezoidal[iL, 1])
                        {
                            iFirst = i;
                            break;
                        }
                    }
                    iLast = nPts;
                    for (i = 0; i <= nPts; i++)
                    {
                        if (V[i, 0] >= Loads.Trapezoidal[iL, 3])
                        {
                            iLast = i;
                            break;
                        }
                    }
                    // Column 0 and column 2 are the start and end intensities, negated, and
                    // columns 1 and 3 are the start and end positions. slope and intercept
                    // describe the straight line of intensity along x. If the start and end
                    // positions are equal, slope divides by zero.
                    wStart = -Loads.Trapezoidal[iL, 0];
                    double wEnd = -Loads.Trapezoidal[iL, 2];
                    double xStart = Loads.Trapezoidal[iL, 1];
                    double xEnd = Loads.Trapezoidal[iL, 3];
                    slope = (wEnd - wStart) / (xEnd - xStart);
                    intercept = wStart - (slope * xStart);
                    wPrev = (slope * V[iFirst, 0]) + intercept;
                    // Shear is accumulated station by station from iFirst + 1 as the trapezoid
                    // area between two stations, using magnitudes. With wPrev 2, wHere 4 and dx 1,
                    // dV is 2 * 1 + (4 - 2) * 1 * 0.5 = 3. A positive stored start intensity adds
                    // dV; zero or negative subtracts it. Each step builds on V[i4 - 1], so the
                    // effects of earlier loads carry forward.
                    for (i4 = iFirst + 1; i4 <= nPts; i4++)
                    {
                        wHere = (slope * V[i4, 0]) + intercept;
                        if (Math.Abs(wHere) > Math.Abs(wPrev))
                        {
                            dV = (Math.Abs(wPrev) * dx) + ((Math.Abs(wHere) - Math.Abs(wPrev)) * dx * 0.5);
                        }
                        else
                        {
                            dV = (Math.Abs(wHere) * dx) + ((Math.Abs(wPrev) - Math.Abs(wHere)) * dx * 0.5);
                        }
                        if (Loads.Trapezoidal[iL, 0] > 0)
                        {
                            V[i4, 1] = V[i4 - 1, 1] + dV;
                        }
                        else
                        {
                            V[i4, 1] = V[i4 - 1, 1] - dV;
                        }
                        wPrev = wHere;
                    }
                    // The loop above keeps integrating past the load end along the extended line,
                    // so stations after iLast are reset to the shear at iLast. This holds the
                    // value constant beyond the load.
                    for (iBeyond = iLast + 1; iBeyond <= nPts; iBeyond++)
                    {
                        V[iBeyond, 1] = V[iLast, 1];
                    }
                }
            }

            // A point load adds its value (column 0) as a step to every station strictly past its
            // position (column 1). A load exactly at a station affects only the later stations. A
            // load at or past the last station changes nothing, because iStart stays nPts + 1.
            for (np = 0; np < nPoint; np++)
            {
                iStart = nPts + 1;
                for (i = 0; i < nPts + 1; i++)
                {
                    if (V[i, 0] > Loads.Point[np, 1])
                    {
                        iStart = i;
                        break;
                    }
                }
                for (iStation = iStart; iStation < nPts + 1; iStation++)
                {
                    V[iStation, 1] = V[iStation, 1] + Loads.Point[np, 0];
                }
            }

            // A uniform load adds Uniform times the station position, which is a straight line
            // starting at zero. For Uniform -2 at x = 5, the shear drops by 10.
            Uniform = Loads.Uniform;
            if (Uniform != 0)
            {
                for (i = 0; i < nPts + 1; i++)
                {
                    V[i, 1] = V[i, 1] + (Uniform * V[i, 0]);
                }
            }
            return V;
        }

        /// <summary>
        /// Format results for displacements
        /// </summary>
        /// <remarks>Class included in Engineering Portfolio</remarks>

        public static double[,] TabulateDisplacements(int[,] ID, double[] Displacements, int nr, int nc)
        {
            // ID maps each node row and degree-of-freedom column to an equation number in
            // Displacements. A value of -1 marks a degree of freedom with no equation, and that
            // entry stays 0 in the table.
            double[,] DV = new double[nr, nc];

            int i = 0; int j = 0;

            for (i = 0; i < nr; i++)
            {
                for (j = 0; j < nc; j++)
                {
                    if (ID[i, j] == -1) continue;

                    DV[i, j] = Displacements[ID[i, j]];
                }
            }

            return DV;

        }

        /// <summary>
        /// Subroutine to initialize dimensions of the arrays that store 
        /// geometry and restraint properties of the frame.
        /// </summary>
        /// <remarks>Class included in Engineering Portfolio</remarks>

        public static void ThreeD_Frame_Build_AnalysisModel(Structural.InputData inputData, ref Structural.AnalysisModel AnalysisModel)
        {
            int ElementIndex, iSection, headerRow, nSectionRows;

            int nels = inputData.CON.GetLength(0);

            double[,,] DC = new double[3, 1, nels];  // direction cosines

            double[,,] DS = new double[3, 1, nels];  // direction sines

            // DirectionCosines fills DC and DS for each element from node coordinates and
            // connectivity; both are stored on the model after the section loop.
            DirectionCosines(inputData.XYZ, inputData.CON, nels, ref DC, ref DS);

            AnalysisModel.Length = ElementLength(inputData.XYZ, inputData.CON, nels);  // Compute element lengths.

            for (ElementIndex = 0; ElementIndex < nels; ElementIndex++)
            {

                // CON column 4 is the row in MemSections where this element's section begins.
                headerRow = inputData.CON[ElementIndex, 4];  // Section being used by element.

                // Column 0 of the section row gives the count of following rows for this section.
                // Those rows sit directly below the section index, at headerRow + 1 onward.
                nSectionRows = Convert.ToInt16(inputData.MemSections[headerRow, 0]);

                // Copy the size of this segmemt to section "MemberResults" to be used when 
                // calculating member stresses because stresses remain constant over the 
                // length of a segment.

                for (iSection = 0; iSection < nSectionRows; iSection++)
                {

                    // Only segment rows whose column 1 is not positive receive the element length;
                    // a positive value already there is kept. MemSections is an array held by
                    // inputData, so this write is visible to the caller's input.
                    if (inputData.MemSections[headerRow + iSection + 1, 1] > 0) continue;

                    inputData.MemSections[headerRow + iSection + 1, 1] = AnalysisModel.Length[ElementIndex];
                }
            }

            AnalysisModel.DC = DC;   // Insert direction cosines in the model part.
            AnalysisModel.DS = DS;                  // Insert the direction sines in the model part.

            

            // khat holds one 12 by 12 local stiffness slab per element and dtilde one 6 by 6 slab
            // per element; LocalStiffness fills both.
            double[,,] khat = new double[12, 12, nels];

            
            double[,,] khat_old = new double[12, 12, nels];

            double[,,] dtilde = new double[6, 6, nels];

            AnalysisModel.ID = IDmatrix(inputData.restraints);

            LocalStiffness(inputData, AnalysisModel.Length, nels, ref khat, ref dtilde);

            // khat_old is taken from khat here, before Release_RigidEnd_Modification_K changes
            // khat. The static analysis later adjusts fixed-end forces with khat_old.
            Equate(ref khat_old, khat, 12, 12, nels);

            AnalysisModel.khat_old = khat_old;

            AnalysisModel.dtilde = dtilde;

            AnalysisModel.T = TransformationMatrix_BetaAngle(inputData.XYZ, inputData.CON, AnalysisModel.Length, nels);

            // Release and rigid-end changes go into khat after T is computed and before assembly,
            // so Kglobal reflects the modified member stiffness.
            Release_RigidEnd_Modification_K(inputData.Releases, inputData.RigidEndLength, inputData.CON, nels, ref khat);

            
            AnalysisModel.khat = khat;

            AnalysisModel.Kglobal = GlobalStiffness(inputData.CON, AnalysisModel.ID, AnalysisModel.T, AnalysisModel.khat, nels);

            // Spring stiffness is added only when the matching restraint choice is set, and
            // uncoupled springs go in before coupled ones.
            if (inputData.restraints.UncoupledSprings_Choice == true)
            {
                AnalysisModel.Kglobal = AddUncoupledSpringStiffness(inputData.restraints, AnalysisModel.ID, AnalysisModel.Kglobal);
            }

            if (inputData.restraints.CoupledSprings_Choice == true)
            {
                AnalysisModel.Kglobal = AddCoupledSpringStiffness(inputData.restraints, AnalysisModel.ID, AnalysisModel.Kglobal);
            }
        }


        /// <summary>
        /// Subroutine to perform a linear 3D frame analysis.
        /// </summary>
        /// <remarks>Class included in Engineering Portfolio</remarks>

        public static Structural.StaticOutput ThreeD_Frame_Static_Analysis(Structural.InputData inputData,
            Structural.AnalysisStaticLoads AnalysisStaticLoads, Structural.AnalysisModel AnalysisModel,
                                                                        bool CalculateDeflections, bool Pdelta,out bool success)
        {
            success = true;


            // Analysis calculations.
            int IDrows = AnalysisModel.ID.GetLength(0);

            int IDcols = AnalysisModel.ID.GetLength(1);

            Structural.StaticOutput StaticResults = new Structural.StaticOutput();

            // MaxID is the largest equation number in ID, so each load and displacement vector has
            // MaxID + 1 entries indexed by equation number. If no entry exceeds 0, the vectors
            // have one entry.
            int MaxID = 0;
            for (int rows = 0; rows < IDrows; rows++)
            {
                for (int cols = 0; cols < IDcols; cols++)
                {
                    if (AnalysisModel.ID[rows, cols] > MaxID) MaxID = AnalysisModel.ID[rows, cols];
                }

            }

            double[] Load = new double[MaxID + 1];

            int nels = inputData.CON.GetLength(0);

            double[,,] FEF = new double[12, 1, nels];

            Structural.MemberLoads[] Loads = new Structural.MemberLoads[nels];

            double[] FEFglobal = new double[MaxID + 1];

            ForceVector(AnalysisStaticLoads.NodalLoads, AnalysisModel.ID, MaxID, IDrows, IDcols, ref Load);

            // FixedEndForces also fills Loads with each element's member loads. The result is then
            // adjusted for releases and rigid ends using khat_old, the stiffness before those
            // modifications, and only after that rotated into global equation order.
            FEF = FixedEndForces(inputData, AnalysisStaticLoads, AnalysisModel, nels, ref Loads);

            Release_RigidEnd_Modification_FEF(inputData.CON, inputData.Releases, inputData.RigidEndLength, AnalysisModel.khat_old, nels, ref FEF);

            FixedEndForceGlobal(inputData.CON, AnalysisModel.ID, AnalysisModel.T, FEF, nels, MaxID, MaxID, ref
                FEFglobal);

            double[] imposedLoads = new double[MaxID + 1];

            // Imposed deflections may change Kglobal in place and supply their equivalent loads in
            // imposedLoads, which is added to the totals before each solve.
            Add_ImposedDeflection(inputData, AnalysisModel.ID, ref AnalysisModel.Kglobal, ref imposedLoads);

            double[] ForceTotal = new double[MaxID + 1];

            // Nodal loads and global fixed-end loads combine into the load vector that is solved
            // below.
            ForceTotal = VectorAdd(Load, FEFglobal);

            StaticResults.ForceTotal = ForceTotal;

            double[] Nodal_Displacements;

            // With P-delta on, a first solve uses only the gravity part of the loads plus the
            // imposed-deflection loads. The element forces from those displacements give a
            // geometric stiffness, which is assembled and added to Kglobal. A second solve with
            // the full loads then gives the final displacements.
            if (Pdelta == true)
            {
                double[] gravityLoads = ApplyOnlyGravietyLoads(ForceTotal, inputData.CON, AnalysisModel.ID, nels);

                gravityLoads = VectorAdd(gravityLoads, imposedLoads);

                double[] Displacements = LinearSolve(AnalysisModel.Kglobal, gravityLoads, ref success);

                double[,] gravityDisplacements = TabulateDisplacements(AnalysisModel.ID, Displacements, IDrows, IDcols);

                double[,,] GeoStiffness = GeomerticStiffness(ElementForces(inputData.CON, AnalysisModel.T,
                                                AnalysisModel.khat, FEF, gravityDisplacements, nels), AnalysisModel.Length, nels);

                double[,] GeoGlobalStiffness = GlobalStiffness(inputData.CON, AnalysisModel.ID, AnalysisModel.T, GeoStiffness, nels);

                // Kglobal on the model is replaced by the combined matrix, so the solve below
                // includes the geometric terms.
                AnalysisModel.Kglobal = MatrixAdd(AnalysisModel.Kglobal, GeoGlobalStiffness);

                ForceTotal = VectorAdd(ForceTotal, imposedLoads);

                Nodal_Displacements = LinearSolve(AnalysisModel.Kglobal, ForceTotal, ref success);
            }
            else
            {
                ForceTotal = VectorAdd(ForceTotal, imposedLoads);

                Nodal_Displacements = LinearSolve(AnalysisModel.Kglobal, ForceTotal, ref success);
            }



            // Displacements are tabulated by node and degree of freedom. Element forces come from
            // khat and FEF with those displacements, and reactions come from the element forces
            // and nodal loads.
            StaticResults.Displacement = TabulateDisplacements(AnalysisModel.ID, Nodal_Displacements, IDrows, IDcols);

            StaticResults.FElement = ElementForces(inputData.CON, AnalysisModel.T, AnalysisModel.khat, FEF,
                                                                        StaticResults.Displacement, nels);

            StaticResults.Reaction = Reactions(inputData.CON, inputData.restraints, AnalysisStaticLoads.NodalLoads, AnalysisModel.T,
                StaticResults.FElement, nels);

            return StaticResults;
        }

        /// <summary>
        /// This function computes the torsion/ GJ/L based on final iend and jend values
        /// </summary>
        /// <remarks>Class included in Engineering Portfolio</remarks>

        public static double Torsion(double iendInertiaJ, double jendInertiaJ, double len, double X)
        {

            // Linear from the i-end value at X = 0 to the j-end value at X = len. For i 2, j 4,
            // len 10 and X 5, m is 0.2 and the result is 3.
            double m = (jendInertiaJ - iendInertiaJ) / len;
            double c = iendInertiaJ;

            return m * X + c;
        }

    }



}
