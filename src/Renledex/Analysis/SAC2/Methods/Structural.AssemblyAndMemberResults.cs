/*
 * Assembles a linear static frame analysis in which each member has 12 coordinates, six at each of
 * its two nodes. IDmatrix turns nodal restraint codes into zero-based equation numbers, with -1
 * for restrained coordinates. ForceVector and GlobalStiffness take an ID matrix of that form and
 * scatter nodal loads and each member's T^T·khat·T into the global arrays. LocalStiffness fills
 * khat and a 6x6 integrated matrix per member from the section and material tables, and InertiaY
 * and InertiaZ interpolate inertia along the member. GeomerticStiffness builds a per-member matrix
 * from axial force, and IntermediateResults turns the member forces in Static_Output into sampled
 * diagrams and extremes.
 */
using System;
using System.Linq;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        #region Methods

        #region ForceVector
        /// <summary>
        /// This method assembles the force vector.
        /// </summary>
        public static void ForceVector(
            double[,] nodalLoads,
            int[,] ID,
            int dofno, int nr, int nc,
            ref double[] ForceVec)
        {
            //////////////////////////// DECLS ////////////////////////////
            int r;
            int c;
            int fvec;
            //////////////////////////// INPUT ////////////////////////////
            for (r = 0; r < nr; r++)
            {
                for (c = 0; c < nc; c++)
                {
                    // Each load component is added to the entry named by its equation number.
                    // Coordinates marked -1 are dropped, and coordinates that share a number
                    // through slaving add into the same entry. Because += is used, ForceVec must
                    // already reach the largest equation number, and any values it holds are added
                    // to rather than replaced.
                    fvec = ID[r, c];

                    if (ID[r, c] != -1)
                    {
                        ForceVec[fvec] += nodalLoads[r, c];
                    }                    
                }
            }
           
        }
        #endregion

        #region GaussPoints
        /// <summary>
        /// Returns the Gauss points mapped onto the interval from start to end.
        /// </summary>
        public static double[,] GaussPoints(double start, double end, int numberPoints)
        {
            // Each row is one point; the ref overload fills the array on the reference interval
            // before the remapping below.
            double[,] points = new double[numberPoints, 2];
            GaussPoints(ref points, numberPoints);

            double range = end - start;
            for (int i = 0; i < numberPoints; i++)
            {
                // Linear map from -1..1 onto start..end. With start 2 and end 6 (range 4), -1
                // gives 2, 0 gives 4 and 1 gives 6. Only column 0 is changed.
                points[i, 0] = (points[i, 0] + 1.0) / 2.0 * range + start;
            }

            return points;
        }
        #endregion

        #region GeomerticStiffness
        static public double[,,] GeomerticStiffness(double[,,] Forces, double[] Lengths,int nels)
        {
            // Each element gets one 12x12 slab. New C# arrays start at zero, so every entry not
            // set below stays 0.
            double[,,] kgm = new double[12, 12, nels];

            for (int i = 0; i < nels; i++)
            {
                double L = Lengths[i];
                // Only Forces[0, 0, i] enters the matrix; no other force component is read.
                double P = Forces[0, 0, i];

                // Indices 1, 2 and 7, 8 are the second and third coordinates at each end.
                // Diagonals get -P/L and the matching cross terms +P/L, so the slab is symmetric.
                // With P = 10 and L = 2, the diagonals are -5 and the couplings 5. An L of zero
                // divides by zero and gives infinities or NaN.
                kgm[2, 2, i] = -P / L;
                kgm[1, 1, i] = -P / L;
                kgm[7, 1, i] = P / L;
                kgm[8, 2, i] = P / L;
                kgm[2, 8, i] = P / L;
                kgm[8, 8, i] = -P / L;
                kgm[7, 7, i] = -P / L;
                kgm[1, 7, i] = P / L;
            }

            return kgm;
        }
        #endregion

        #region GlobalStiffness
        public static double[,] GlobalStiffness(
            Int32[,] CON, Int32[,] ID,
            double[,,] T,  double[,,] khat,
            Int32 nels)
        {
            #region Variables
            double[,] memberT, K_G, k;
            Int32 size = 0, i, j;
            Int32[] idloc;
            Int32 s, r;
            double value;
            #endregion
            #region Input

            // The highest equation number in ID sets the matrix order. Numbers are zero-based, so
            // the order is size + 1. If every entry is -1, size stays 0 and a 1x1 matrix is
            // returned.
            for (i = 0; i < ID.GetLength(0); i++)
            {
                for (j = 0; j < ID.GetLength(1); j++)
                {
                    if (ID[i, j] > size)
                        size = ID[i, j];
                }
            }

            K_G = new double[size + 1, size + 1];

            for (Int32 m = 0; m < nels; m++)
            {
                // Slab m of T and of khat is one member's 12x12 transformation and local
                // stiffness.
                memberT = Slice(T, 12, 12, m);

                double[,] memberTt;
                double[,] memberKhat;
                double[,] TtKhat;

                memberTt = Transpose(memberT);
                memberKhat = Slice(khat, 12, 12, m);
                TtKhat = new double[12, 12];
                TtKhat = mmMultiply(memberTt, memberKhat, 12, 12, 12, 12);

                // Completes k = T^T·khat·T, the member stiffness expressed in global axes.
                k = mmMultiply(TtKhat, memberT, 12, 12, 12, 12);
                #endregion

                idloc = new int[12];
                // CON columns 0 and 1 are the start and end node indices; they index rows of ID
                // directly.
                Int32 iNode = CON[m, 0];
                Int32 jNode = CON[m, 1];

                #region Assembly
                // idloc maps the 12 member coordinates to equation numbers: 0-5 come from the
                // start node and 6-11 from the end node, matching the 12x12 layout of k.
                for (i = 0; i < 6; i++)
                {
                    idloc[i] = ID[iNode, i];
                }

                for (i = 0; i < 6; i++)
                {
                    idloc[i + 6] = ID[jNode, i];
                }

                for (i = 0; i < 12; i++)
                {
                    for (j = 0; j < 12; j++)
                    {
                        value = k[i, j];

                        r = idloc[i];
                        s = idloc[j];
                        // Any row or column on a coordinate marked -1 is skipped. Shared numbers
                        // sum into one cell: for example, idloc[1] = 4 and idloc[7] = 4 send
                        // k[1,1], k[1,7], k[7,1] and k[7,7] all into K_G[4,4].
                        if (r != -1 && s != -1)
                        {
                            K_G[r, s] = (K_G[r, s] + value);
                        }
                    }    
                }
                #endregion
            }
            return K_G;

        }
        #endregion

        #region IDmatrix
        /// <summary>
        /// Builds the equation number matrix from the nodal restraints.
        /// Restrained coordinates get -1, slaved coordinates share the number of their master node.
        /// </summary>
        public static Int32[,] IDmatrix(InputData.Restraints restraints)
        {
            #region Variables
            Int32 numN = restraints.DOF.GetLength(0);
            int numNDOF = restraints.DOF.GetLength(1);
            Int32 j, k, n;
            Int32[,] ID;
            Int32 neq = 0;
            #endregion
            #region Input
            // Three passes whose order matters: first number the free coordinates 1..neq, then
            // copy master numbers onto slaves, then subtract 1 from every entry.
            ID = new Int32[numN, numNDOF];

            // number the free coordinates
            for (k = 0; k < numN; k++)
            {
                for (n = 0; n < numNDOF; n++)
                {
                    // Code 1 is restrained and gets 0, which the last pass turns into -1. A
                    // positive code other than 1 matches neither branch, keeps the default 0 and
                    // also ends as -1.
                    if (restraints.DOF[k, n] == 1)
                    {
                        ID[k, n] = 0;
                    }
                    else if (restraints.DOF[k, n] == 0)
                    {
                        // Numbering starts at 1 so that 0 can mean restrained until the final
                        // pass.
                        neq++;
                        ID[k, n] = neq;
                    }
                }
            }
            // slaved coordinates take the equation number of their master node
            for (k = 0; k < numN; k++)
            {
                for (n = 0; n < numNDOF; n++)
                {
                    if (restraints.DOF[k,n] < 0)
                    {
                        // A negative code -j names master node j, counted from 1, so row j - 1 is
                        // read in the same coordinate column. Copying before the subtraction keeps
                        // master and slave equal after it.
                        j = -1 * (Int32)restraints.DOF[k,n];
                        ID[k,n] = ID[j - 1,n];
                    }
                }
            }

            //subtract 1 from free dof
            for (k = 0; k < numN; k++)
            {
                for (j = 0; j < numNDOF; j++)
                {
                    // Example with two nodes and two coordinates: codes {0,1} and {-1,0} give
                    // {1,0},{0,2} after the first pass, {1,0},{1,2} after slaving, and
                    // {0,-1},{0,1} here.
                    ID[k,j] = ID[k,j] - 1;
                }
            }

            return ID;
            #endregion
        }
        #endregion

        #region Inertia
        public static double InertiaY(double iendInertiaY, double jendInertiaY, double len, double X, double ny)
        {
            double inertiaY;
            // An exponent of 1 gives straight-line interpolation, from the start value at X = 0 to
            // the end value at X = len.
            if (ny == 1)
            {
                inertiaY = iendInertiaY * (1-(X/len)) + jendInertiaY * (X/len);
            }
            else
            {
                // Otherwise the ny-th roots are interpolated linearly and the result is raised
                // back to ny. With ends 1 and 16, ny = 2 and X = len/2, this gives ((1+4)/2)^2 =
                // 6.25. ny is a double, so 1/ny is not integer division. A len of 0 produces NaN
                // or infinity.
                inertiaY = Math.Pow(Math.Pow(iendInertiaY,1/ny)*(1 - X / len) + 
                    Math.Pow(jendInertiaY, 1 / ny) * (X / len),ny);
            }

            return inertiaY;

        }
        public static double InertiaZ(double iendInertiaZ, double jendInertiaZ, double len, double X, double nz)
        {
            double inertiaZ;
            if (nz == 1)
            {
                // Same interpolation as InertiaY, with nz as the exponent.
                inertiaZ = iendInertiaZ * (1 - (X / len)) + jendInertiaZ * (X / len);
            }
            else
            {
                inertiaZ = Math.Pow(Math.Pow(iendInertiaZ, 1 / nz) * (1 - (X / len)) + 
                    Math.Pow(jendInertiaZ, 1 / nz) * (X / len), nz);
            }

            return inertiaZ;
        }

        #endregion

        #region IntermediateResults
        public static void IntermediateResults(double[] ForceTotal,
            InputData inputData,
            AnalysisModel AnalysisModel,
            MemberLoads[] Loads,
            ref StaticOutput Static_Output,
            Int32 nels,
            bool CalculateDeflections,
            double[,] BoundaryConditions)
        {
            #region Variables

            // Every diagram is sampled at n + 1 = 1001 stations, so each member's slab is 1001
            // rows by 2 columns.
            Int32 n = 1000;
            double[] beamLength = new double[nels];
            // This method fills MaxPos and MaxNeg columns 0 (shear), 2 (moment), 4 (curvature) and
            // 5 (deflection); columns 1 and 3 stay zero.
            double[,] MaxPos = new double[nels, 6]; //Maximum Positive
            double[,] MaxNeg = new double[nels, 6]; //Maximum Negative

            double[,,] ShearDiag = new double[n + 1, 2, nels]; //Shear Diagram
            double[,,] MomentDiag = new double[n + 1, 2, nels]; //Moment Diagram
            double[,,] Deflection = new double[n + 1, 2, nels]; //Deflection Diagram
            double[,,] Curvature = new double[n + 1, 2, nels]; //Curvature Diagram


            double[,] moment;
            double[,] shear;
            double[,] curvature;

            double[,] deflection;
            Int32 memsec;
            Int32 inode;
            Int32 jnode;

            double[] reactions;
            double[][] BC; // boundary conditions at the start and end nodes of the member

            #endregion
            #region Input
            //----DETERMINATION OF MEMBER FORCES, DEFLECTIONS, 
            //AND REACTIONS FROM THE NODAL DISPLACEMENTS. 

            for (int el = 0; el < nels; el++)
              {
                // CON column 4 is the member's header row into MemSections, and it is passed on to
                // the curvature step.
                memsec = inputData.CON[el, 4];

                #region length of beam element
                beamLength[el] = AnalysisModel.Length[el];
                #endregion

                inode = inputData.CON[el, 0];
                jnode = inputData.CON[el, 1];

                // The member's entries in Static_Output.FElement are turned into the starting
                // values for both diagrams of element el.
                reactions = DiagramReactions(Static_Output.FElement, el);

                #region get shear
                shear = ShearDiagram(n, beamLength[el],
                    reactions, Loads[el]);
                #endregion
                #region get moment

                // The moment diagram takes the shear diagram as input, so shear must be computed
                // first. For both diagrams, Extremes over column 1 of the n + 1 rows stores
                // element [0] as the positive extreme and [1] as the negative one.
                moment = MomentDiagram(n, beamLength[el],
                    reactions, Loads[el], shear);


                #endregion


                #region find the maximum shear forces V

                //Because they are reported for the negative end
                MaxNeg[el, 0] = (Extremes(shear, 1, n + 1))[1];

                //and the positive end
                MaxPos[el, 0] = (Extremes(shear, 1, n + 1))[0];

                #endregion
                #region find the maximum bending moments M (also for the positive and negative ends)

                //negative end
                MaxNeg[el, 2] = (Extremes(moment, 1, n + 1))[1];

                //positive end
                MaxPos[el, 2] = (Extremes(moment, 1, n + 1))[0];



                #endregion



                #region StoreShear and Moment Diagram for the future stress analysis

                // Store the Shear in the large matrix for use within stress analysis
                SliceInsertion(ref ShearDiag, shear, n + 1, 2, el);

                // Store the Moment in the large matrix for use within stress analysis
                SliceInsertion(ref MomentDiag, moment, n + 1, 2, el);
                #endregion

                #region Find Deflection and Curvature Diagrams


                // Curvature and deflection need the section data and the nodal boundary
                // conditions. When the flag is false they are skipped entirely, and their MaxPos
                // and MaxNeg columns stay zero.
                if (CalculateDeflections)
                {
                    BC = new double[2][];
                    // Each row of BoundaryConditions holds 6 values for one node; BC[0] is the
                    // start node's row and BC[1] the end node's.
                    BC[0] = ExtractRow(BoundaryConditions, 6, inode);
                    BC[1] = ExtractRow(BoundaryConditions, 6, jnode);

                    #region Find Curvature

                    curvature = CurvatureDiagram(ref moment, ref inputData.MemSections,
                        ref inputData.secProps.Data, ref inputData.secProps.Pointer, ref inputData.MatProp,
                        memsec, beamLength[el], BC);

                    //save
                    SliceInsertion(ref Curvature, curvature, n + 1, 2, el);

                    // Extremes element [0] goes to MaxPos and [1] to MaxNeg, the same convention
                    // as for shear and moment.
                    MaxPos[el, 4] = (Extremes(curvature, 1, n + 1))[0];
                    MaxNeg[el, 4] = (Extremes(curvature, 1, n + 1))[1];
                    #endregion

                    #region Find the maximum deflections v

                    // Deflection is derived from the curvature diagram with the same end
                    // conditions, so it has to follow it.
                    deflection = DeflectionDiagram(n, beamLength[el], curvature, BC);

                    // Store the Deflection shape to the matrix of all defls
                    SliceInsertion(ref Deflection, deflection, n + 1, 2, el);

                    MaxPos[el, 5] = (Extremes(deflection, 1, n + 1))[0];
                    MaxNeg[el, 5] = (Extremes(deflection, 1, n + 1))[1];
                    #endregion
                }
                #endregion
            }
            #endregion
            #region Output
            Static_Output.BeamLength = beamLength;
            Static_Output.MaxNeg = MaxNeg;
            Static_Output.MaxPos = MaxPos;
            Static_Output.Shear = ShearDiag;
            Static_Output.Moment = MomentDiag;
            // Without deflections, the Curvature and Deflection fields of Static_Output keep their
            // earlier values rather than receiving the zero arrays.
            if (CalculateDeflections)
            {
                Static_Output.Curvature = Curvature;
                Static_Output.Deflection = Deflection;
            }
            #endregion
        }
        #endregion

        #region LocalStiffness
        /// <summary>
        /// khat and Dtilde get updated in this function
        /// </summary>
        public static void LocalStiffness(InputData inputData, double[] Length, Int32 nels, ref double[,,] khat, ref double[,,] dtilde)
        {
            #region variables

            Double[,] k;
            Double secLen;
            Double secEnd;
            Double secStart;
            Double nu;
            Int32 sectionNo;
            Int32 materialNo;
            Int32 yExponent;
            Int32 zExponent;

            double iyS;   // moment of inertia about y, start section
            double iyE;   // moment of inertia about y, end section
            double izS;   // moment of inertia about z, start section
            double izE;   // moment of inertia about z, end section
            double jS;    // torsional constant, start section
            double jE;    // torsional constant, end section
            double asyS;  // shear area along y, start section
            double asyE;  // shear area along y, end section
            double aszS;  // shear area along z, start section
            double aszE;  // shear area along z, end section
            double areaS; // area, start section
            double areaE; // area, end section

            double bending;
            double ShearY;
            double ShearZ;

            #endregion
            #region Input
            for (Int32 n = 0; n < nels; n++)
            {
                // CON column 4 points to a header row in MemSections; the member's segment data is
                // read from the row just below it.
                Int32 headerRow = inputData.CON[n, 4];

                #region Initialize intermediate stiffness matrix with zeros
                // A fresh zeroed 6x6 is made for each member, so the += updates below start from
                // zero and nothing carries over between members.
                double[,] kint = new double[6, 6];
                #endregion

                #region Obtain information about the section of all elements
                secStart = inputData.MemSections[headerRow + 1, 0];
                secEnd = inputData.MemSections[headerRow + 1, 1];
                sectionNo = Convert.ToInt16(inputData.MemSections[headerRow + 1, 2]);
                materialNo = Convert.ToInt16(inputData.MemSections[headerRow + 1, 3]);

                #region Get material Properties E and nu
                Double E = inputData.MatProp[materialNo, 0];
                nu = inputData.MatProp[materialNo, 1];
                // Isotropic shear modulus: E = 200000 and nu = 0.3 give G ≈ 76923.
                Double G = E / (2 * (1 + nu));
                #endregion
                #region Length of the segment
                secLen = secEnd - secStart;
                #endregion

                // Exponents of the variation of the moments of inertia along the member
                Int32 yExponentEntry = inputData.secProps.Pointer[sectionNo, 2];
                Int32 zExponentEntry = inputData.secProps.Pointer[sectionNo, 3];
                yExponent = yExponentEntry;
                zExponent = zExponentEntry;
                // A stored exponent of 0 stands for linear variation and becomes 1 before it
                // reaches InertiaY and InertiaZ.
                if (yExponentEntry == 0) { yExponent = 1; }
                if (zExponentEntry == 0) { zExponent = 1; }

                // Rows of the section data for the start and end of the member
                Int32 startRow = inputData.secProps.Pointer[sectionNo, 0];
                // Pointer columns 0 and 1 give the rows of secProps.Data for the start and end
                // sections; Data columns 0-5 are read in the order listed in the declarations.
                Int32 endRow = inputData.secProps.Pointer[sectionNo, 1];
                #endregion

                #region Section properties at both ends
                iyS = inputData.secProps.Data[startRow, 0];
                iyE = inputData.secProps.Data[endRow, 0];
                izS = inputData.secProps.Data[startRow, 1];
                izE = inputData.secProps.Data[endRow, 1];
                jS = inputData.secProps.Data[startRow, 2];
                jE = inputData.secProps.Data[endRow, 2];
                asyS = inputData.secProps.Data[startRow, 3];
                asyE = inputData.secProps.Data[endRow, 3];
                aszS = inputData.secProps.Data[startRow, 4];
                aszE = inputData.secProps.Data[endRow, 4];
                areaS = inputData.secProps.Data[startRow, 5];
                areaE = inputData.secProps.Data[endRow, 5];
                #endregion

                #region Axial and torsional terms
                // The axial diagonal uses modulus E with the Area function, and the torsional
                // diagonal uses G with the Torsion function, both over secStart..secEnd.
                kint[0, 0] = kint[0, 0] + Integral_1(secStart, secEnd, 1, 0, 0, 0, 1, E,
                    Area, areaS, areaE, secLen);
                kint[3, 3] = kint[3, 3] + Integral_1(secStart, secEnd, 1, 0, 0, 0, 1, G,
                    Torsion, jS, jE, secLen);
                #endregion

                #region Get integrals for movement about Z Axis
                bending = Integral_1(secStart, secEnd, 1, 0, 0, 2, 1, E,
                    InertiaZ, izS, izE, secLen, zExponent);
                // A zero shear area at either end drops the shear term, so kint[1,1] then holds
                // the bending integral alone.
                if (asyS == 0 || asyE == 0)
                {
                    ShearY = 0;
                }
                else
                {
                    ShearY = Integral_1(secStart, secEnd, 1, 0, 0, 0, 1, G,
                        ShearAreaY, asyS, asyE, secLen);
                }
                kint[1, 1] = kint[1, 1] + bending + ShearY;

                kint[1, 5] = kint[1, 5] + Integral_1(secStart, secEnd, 1, 0, 0, 1, 1, E,
                    InertiaZ, izS, izE, secLen, zExponent);
                // Coupling terms are mirrored so kint stays symmetric. Below, kint[2,4] is
                // subtracted, so the y-axis coupling has the opposite sign to the z-axis one.
                kint[5, 1] = kint[1, 5];
                #endregion

                #region Get integrals for movement about Y Axis
                bending = Integral_1(secStart, secEnd, 1, 0, 0, 2, 1, E,
                    InertiaY, iyS, iyE, secLen, yExponent);
                if (aszS == 0 || aszE == 0)
                {
                    ShearZ = 0;
                }
                else
                {
                    ShearZ = Integral_1(secStart, secEnd, 1, 0, 0, 0, 1, G,
                        ShearAreaZ, aszS, aszE, secLen);
                }
                kint[2, 2] = kint[2, 2] + bending + ShearZ;
                #endregion

                kint[2, 4] = kint[2, 4] - Integral_1(secStart, secEnd, 1, 0, 0, 1, 1, E,
                    InertiaY, iyS, iyE, secLen, yExponent);
                kint[4, 2] = kint[2, 4];
                kint[4, 4] = kint[4, 4] + Integral_1(secStart, secEnd, 1, 0, 0, 0, 1, E,
                    InertiaY, iyS, iyE, secLen, yExponent);

                
                kint[5, 5] = kint[5, 5] + Integral_1(secStart, secEnd, 1, 0, 0, 0, 1, E,
                    InertiaZ, izS, izE, secLen, zExponent);

                // khat comes from ElementStiffness using only the start-section values and the
                // full member length, not from kint. kint goes separately into dtilde.
                k = ElementStiffness(areaS, E, iyS, izS, Length[n], G, jS);

                // Both slabs are written in place at index n, so khat and dtilde must already be
                // sized for nels members.
                SliceInsertion(ref khat, k, 12, 12, n);
                SliceInsertion(ref dtilde, kint, 6, 6, n);
            }
            #endregion
        }
        #endregion

        #endregion
    }
}
