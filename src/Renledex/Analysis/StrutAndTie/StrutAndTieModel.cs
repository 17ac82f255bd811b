/*
 * Builds and solves a linear plane truss by the direct stiffness method, then turns the solved
 * displacements into member forces. Callers fill Verticies, add members by vertex index with
 * AddStrut or AddTie, and add restraints and loads as vertex, dof and value entries. They then
 * call RunAnalysis before LocalForces or SetMemberForces. RunAnalysis first builds dofMap, which
 * puts free degrees of freedom first and restrained ones last. The stiffness matrix, load vector
 * and results all stay in that reordered order, so every later read goes through dofMap.
 * TrussElement2D supplies each member's 4x4 stiffness and its signed bar force.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renledex.Core.Entity;
using Renledex.Core.Geometry;
using Renledex.Core.LinAlg;
using Renledex.Core.Section;
using Renledex.Utilities;

namespace Renledex.Analysis.StrutAndTie
{
    [Serializable]
    public class StrutAndTieModel : StaticEntity
    {
        // List of Nodes
        private List<Point2D> vertices = new List<Point2D>();
        public List<Point2D> Verticies
        {
            get { return vertices; }
            set { SetField(ref vertices, value); }
        }

        // List of Members
        private List<TrussElement2D> members = new List<TrussElement2D>();
        public List<TrussElement2D> Members
        {
            get { return members; }
            set { SetField(ref members, value); }
        }

        /// <summary>
        /// Builds a new list on each read, keeping only members that are Strut instances, so adding
        /// to the returned list leaves Members unchanged.
        /// </summary>
        public List<Strut> Struts
        {
            get
            {
                var strutList = new List<Strut>();
                foreach (var member in Members)
                {
                    var strut = member as Strut;
                    if (strut == null)
                        continue;

                    strutList.Add(strut);
                }
                return strutList;
            }
        }

        /// <summary>
        /// The factor depends only on how many Tie members have an end at the point: none gives
        /// 1.0, one gives 0.8, and two or more give 0.65.
        /// </summary>
        private double CalculateNodalBeta(Point2D point2D)
        {
            var connectedTies = new List<Tie>();
            var connectedStruts = new List<Strut>();
            foreach (var truss in Members)
            {
                if (truss.iEnd != point2D && truss.jEnd != point2D)
                    continue;
                if (truss as Tie != null)
                    connectedTies.Add(truss as Tie);
                else
                    connectedStruts.Add(truss as Strut);
            }

            if (connectedTies.Count == 0)
                return 1.0d;

            if (connectedTies.Count == 1)
                return 0.8d;

            return 0.65;
        }
        /// <summary>
        /// Vertex v owns global indices 2v and 2v+1, and dof 0 pairs with the cosine (X) terms of
        /// the element stiffness while dof 1 pairs with the sine (Y) terms.
        /// </summary>
        private const int dofPerVertex = 2;

        /// <summary>
        /// Maps a global index (vertex * 2 + dof) to its row in the reordered system; set by
        /// RunAnalysis and read by assembly, loads and result lookups, so it must match the current
        /// vertices and restraints.
        /// </summary>
        private int[] dofMap;
        //Boundary Conditions
        private List<BoundaryCondition> restraints = new List<BoundaryCondition>();
        private List<BoundaryCondition> loads = new List<BoundaryCondition>();

        /// <summary>
        /// Holds the displacement of every dof in reordered order, not vertex order, so an entry is
        /// read as results[dofMap[v * 2 + dof]].
        /// </summary>
        public Vector results;
        /// <summary>
        /// Its top-left block is the free stiffness, and the columns past it couple free rows to
        /// restrained ones, which the restraint loop reads.
        /// </summary>
        public Matrix stiffness;
        private Vector loadVector;

        /// <summary>
        /// Only the inputs are emptied: results, stiffness and dofMap keep the values from the last
        /// RunAnalysis.
        /// </summary>
        public void Reset()
        {
            ClearMembers();
            ClearRestraint();
            ClearLoads();
            Verticies.Clear();
        }

        public void ClearMembers()
        {
            members.Clear();
        }

        public void ClearRestraint()
        {
            restraints.Clear();
        }

        public void ClearLoads()
        {
            loads.Clear();
        }

        /// <summary>
        /// A zero value fixes the dof, while a nonzero value prescribes that displacement, which
        /// RunAnalysis moves to the load side and copies into results.
        /// </summary>
        public void AddRestraint(int vertex, int dof, double value = 0)
        {
            restraints.Add(new BoundaryCondition
            {
                vertex = vertex,
                dof = dof,
                value = value
            });
        }

        /// <summary>
        /// BuildLoadVector assigns rather than adds, so of several loads on one vertex and dof only
        /// the last counts, and a load on a restrained dof lies outside the solved block.
        /// </summary>
        public void AddLoad(int vertex, int dof, double value)
        {
            loads.Add(new BoundaryCondition
            {
                vertex = vertex,
                dof = dof,
                value = value
            });
        }

        /// <summary>
        /// Stores the vertex objects themselves, and assembly finds their indices again with
        /// IndexOf, so removing a used vertex gives -1 and a failing dofMap read. The list is
        /// changed in place, hence the explicit notification.
        /// </summary>
        public void AddStrut(int iEnd, int jEnd)
        {
            var strut = new Strut();
            strut.iEnd = vertices[iEnd];
            strut.jEnd = vertices[jEnd];
            members.Add(strut);
            NotifyPropertyChanged("Members");
        }

        /// <summary>
        /// Same as AddStrut but adds a Tie, which CalculateNodalBeta counts at each end.
        /// </summary>
        public void AddTie(int iEnd, int jEnd)
        {
            var tie = new Tie();
            tie.iEnd = vertices[iEnd];
            tie.jEnd = vertices[jEnd];
            members.Add(tie);
            NotifyPropertyChanged("Members");
        }

        /// <summary>
        /// dofMap must exist before assembly and the load vector, since both write straight into
        /// reordered positions. With n = 2 * vertex count and r restraints, the free system is the
        /// top-left (n - r) square and the first n - r loads.
        /// </summary>
        public void RunAnalysis()
        {
            int restraintCount;
            dofMap = CreateDoFMap(out restraintCount);
            // Build Global Stiffness Matrix Using Mapping
            stiffness = BuildGlobalStiffness();
            // Setup Load Vector
            loadVector = BuildLoadVector();
            // Extract Free Stiffness Matrix
            var Kff = stiffness.ExtractSubMatrix(0, 0, vertices.Count * dofPerVertex - restraintCount, vertices.Count * dofPerVertex - restraintCount);
            //Extract Free Load Vector
            var Qf = loadVector.ExtractVector(0, vertices.Count * dofPerVertex - restraintCount);
            // Moves known displacements to the right side: for a restrained dof at reordered
            // column c, Qf[i] -= K[i, c] * value, which changes nothing for fixed supports.
            foreach (var restraint in restraints)
            {
                var r = dofMap[restraint.vertex * dofPerVertex + restraint.dof];
                for (var i = 0; i < Qf.Length(); i++)
                    Qf[i] = Qf[i] - stiffness[i, r] * restraint.value;
            }
            //Solve
            var ud = Kff.LinearSolve(Qf);
            // The solve covers only free dofs, so CreateGlobalResults adds the prescribed values;
            // no support reactions are computed.
            results = CreateGlobalResults(ud);
        }

        /// <summary>
        /// Because free dofs fill reordered rows 0 to n - r - 1, the solution copies straight in,
        /// and each prescribed value goes to its restrained row at the end.
        /// </summary>
        private Vector CreateGlobalResults(Vector u)
        {
            var disp = new Vector(vertices.Count * dofPerVertex);
            // 1. Insert Displacements
            foreach (var restraint in restraints)
                disp[dofMap[restraint.vertex * dofPerVertex + restraint.dof]] = restraint.value;
            for (var i = 0; i < u.Length(); i++)
                disp[i] = u[i];
            // 2. Return global results
            return disp;
        }

        /// <summary>
        /// Walks global indices in order, giving free ones the next row from the top and restrained
        /// ones the next row from the bottom. Example: 3 vertices (n = 6) with restraints on
        /// indices 0 and 3 give map [5, 0, 1, 4, 2, 3]. restraintCount equals the number of
        /// restrained rows only when no vertex and dof pair is listed twice.
        /// </summary>
        private int[] CreateDoFMap(out int restraintCount)
        {
            restraintCount = 0;
            var constrained = new List<int>();
            foreach (var restraint in restraints)
            {
                restraintCount++;
                constrained.Add(restraint.vertex * dofPerVertex + restraint.dof);
            }

            var map = new int[vertices.Count * dofPerVertex];
            var freeDoFs = 0;
            var freedoFe = vertices.Count * dofPerVertex - 1;
            for (var j = 0; j < vertices.Count * dofPerVertex; j++)
            {
                if (constrained.Contains(j))
                {
                    map[j] = freedoFe;
                    freedoFe--;
                    continue;
                }
                map[j] = freeDoFs;
                freeDoFs++;
            }
            return map;
        }

        /// <summary>
        /// element indexes Members and needs RunAnalysis first; returns the end forces in global
        /// axes, ordered i X, i Y, j X, j Y, as element stiffness times end displacements.
        /// </summary>
        public Vector LocalForces(int element)
        {
            var member = members[element];
            var k = member.GetElementStiffness();
            var i = vertices.IndexOf(member.iEnd);
            var j = vertices.IndexOf(member.jEnd);
            var delta = new Vector(4);
            delta[0] = results[dofMap[i * dofPerVertex]];
            delta[1] = results[dofMap[i * dofPerVertex + 1]];
            delta[2] = results[dofMap[j * dofPerVertex]];
            delta[3] = results[dofMap[j * dofPerVertex + 1]];
            var forces = new Vector(4);
            k.Mult(ref delta, ref forces);
            return forces;
        }

        /// <summary>
        /// Entries are summed, not assigned, because members sharing a vertex share rows.
        /// </summary>
        private Matrix BuildGlobalStiffness()
        {
            var stiff = new Matrix(vertices.Count * dofPerVertex, vertices.Count * dofPerVertex);
            foreach (var member in members)
            {
                var i = vertices.IndexOf(member.iEnd);
                var j = vertices.IndexOf(member.jEnd);
                var k = member.GetElementStiffness();
                var ig = i * dofPerVertex;
                var jg = j * dofPerVertex;
                for (var row = 0; row < 4; row++)
                {
                    // Local rows 0 and 1 go to ig and ig + 1, and rows 2 and 3 to jg and jg + 1
                    // (jg - 2 + row). Example: i = 1, j = 3 gives rows 2, 3, 6, 7 before dofMap
                    // reorders them.
                    var rowStart = ig;
                    if (row >= dofPerVertex)
                        rowStart = jg - dofPerVertex;

                    for (var col = 0; col < 4; col++)
                    {
                        var colStart = ig;
                        if (col >= dofPerVertex)
                            colStart = jg - dofPerVertex;

                        var globalRow = dofMap[rowStart + row];
                        var globalCol = dofMap[colStart + col];
                        stiff[globalRow, globalCol] = stiff[globalRow, globalCol] + k[row, col];
                    }
                }
            }
            return stiff;
        }

        private Vector BuildLoadVector()
        {
            var load = new Vector(vertices.Count * dofPerVertex);
            foreach (var boundaryCondition in loads)
            {
                var index = dofMap[boundaryCondition.vertex * dofPerVertex + boundaryCondition.dof];
                load[index] = boundaryCondition.value;
            }

            return load;
        }

        /// <summary>
        /// Reads results through dofMap, as LocalForces does.
        /// </summary>
        public void SetMemberForces()
        {
            foreach (var member in members)
            {
                var k = member.GetElementStiffness();
                var iV = vertices.IndexOf(member.iEnd);
                var jV = vertices.IndexOf(member.jEnd);
                var delta = new Vector(4);
                delta[0] = results[dofMap[iV * dofPerVertex]];
                delta[1] = results[dofMap[iV * dofPerVertex + 1]];
                delta[2] = results[dofMap[jV * dofPerVertex]];
                delta[3] = results[dofMap[jV * dofPerVertex + 1]];
                // SetBarForces applies the stiffness itself, so only displacements are passed.
                member.SetBarForces(delta);
            }
        }
    }

    [Serializable]
    public class TrussElement2D : StaticEntity
    {
        private Point2D iend;
        public Point2D jend;
        public CrossSection section;

        /// <summary>
        /// Every default member gets the same concrete section with unit modulus and a 1.0 by 1.0
        /// rectangle, so the same E times A, and stiffness differs only by length.
        /// </summary>
        public TrussElement2D()
        {
            section = new CrossSection();
            section.matProps = new Core.Material.Concrete() { ElasticModulus = 1.0 };
            section.Polygon = Polygon.CreateRectangle(1.0, 1.0);
        }

        /// <summary>
        /// Math.Atan of the slope lies in (-pi/2, pi/2), so i-to-j and j-to-i give the same angle,
        /// and a vertical member gets plus or minus pi/2 through an infinite slope.
        /// </summary>
        internal double GetAngle()
        {
            var y = jend.Y - iend.Y;
            var x = jend.X - iend.X;
            return Math.Atan(y / x);
        }

        public Point2D iEnd
        {
            get { return iend; }
            set { SetField(ref iend, value); }
        }

        private double barForce;

        public virtual string MemberType => "Truss Element";

        /// <summary>
        /// The force magnitude is the norm of the i-end force. Its sign is positive only when that
        /// force points opposite the i-to-j direction, which means the force pulls the node
        /// toward j.
        /// </summary>
        public void SetBarForces(Vector displacements)
        {
            // Rows 0 and 1 of K times the end displacements give the force on the i end in global
            // X and Y.
            var sLocal = GetElementStiffness()
                .Mult(displacements)
                .ExtractVector(0, 2);
            var direction = iend.Direction(jend);
            var dotProduct = sLocal.Dot(direction);
            var length = sLocal.L2Norm() * direction.L2Norm();
            var fraction = dotProduct / length;
            // Example: i at (0,0), j at (1,0), E A / L = 1, j moved +0.1 in X: the i-end force is
            // (-0.1, 0), the cosine is -1, so BarForce ends at +0.1. With no deformation the
            // cosine is 0/0, the test fails and BarForce becomes 0.
            BarForce = -sLocal.L2Norm();
            // The force lies along the member, so the cosine is near +1 or -1 and only its sign
            // is tested.
            if (fraction >= 0.0)
                return;
            BarForce = -BarForce;
        }
        public Point2D jEnd
        {
            get { return jend; }
            set { SetField(ref jend, value); }
        }

        [DependsOn("BarForce")]
        public double ForceMag
        {
            get { return BarForce.Abs(); }
        }

        public double BarForce
        {
            get { return barForce; }
            set
            {
                SetField(ref barForce, value);
            }
        }

        /// <summary>
        /// Builds (E A / L) times the outer product of (c, s, -c, -s) with itself. Example:
        /// horizontal bar, L = 2, E A = 1 gives k[0,0] = k[2,2] = 0.5, k[0,2] = -0.5 and all sine
        /// terms 0. Coincident ends give L = 0 and non-finite entries.
        /// </summary>
        public Matrix GetElementStiffness()
        {
            var k = new Matrix(4, 4);
            var L = iend.DistanceTo(jend);
            var deltaY = jend.Y - iend.Y;
            var cosZ = (jend.X - iend.X) / L;
            var sinZ = deltaY / L;
            // Throws InvalidCastException when the section material is not Concrete.
            var E = ((Core.Material.Concrete)section.matProps).ElasticModulus;
            var a = section.Polygon.Area();
            var stiff = E * a / L;
            k[0, 0] = cosZ * cosZ; k[0, 1] = cosZ * sinZ; k[0, 2] = -cosZ * cosZ; k[0, 3] = -cosZ * sinZ;
            k[1, 0] = cosZ * sinZ; k[1, 1] = sinZ * sinZ; k[1, 2] = -cosZ * sinZ; k[1, 3] = -sinZ * sinZ;
            k[2, 0] = -cosZ * cosZ; k[2, 1] = -cosZ * sinZ; k[2, 2] = cosZ * cosZ; k[2, 3] = cosZ * sinZ;
            k[3, 0] = -cosZ * sinZ; k[3, 1] = -sinZ * sinZ; k[3, 2] = cosZ * sinZ; k[3, 3] = sinZ * sinZ;
            k.Scale(stiff);
            return k;
        }
    }
}
