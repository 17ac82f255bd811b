using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Renledex.Analysis.SAC2.Methods;
using Renledex.Analysis.SAC2.Preprocessing;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.Material;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Core.Reinforcement;
using Renledex.Core.Section;
using Renledex.Interface.Compression;
using Renledex.Utilities;
using Xunit;

// The engine keeps error lists in static fields, so test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CallaDor.Tests
{
    public class WallAnalysisTests
    {
        /// <summary>
        /// The Run Analysis job, with the view model's steps called in its order (its cursor and
        /// message boxes need WPF, and so does the output update that follows, whose result
        /// pages hold WPF view models).
        /// </summary>
        internal static CompressionProject AnalyseDefaultProject()
        {
            return Analyse(new CompressionProject());
        }

        internal static CompressionProject Analyse(CompressionProject project)
        {
            project.Member.CreateReinforcement();
            bool built, inPlace, handling;
            project.BuildModel(out built);
            Assert.True(built);
            project.CalculateLosses();
            project.RunInPlaceAnalysis(out inPlace);
            Assert.True(inPlace);
            project.RunSHAnalaysis(out handling);
            Assert.True(handling);
            return project;
        }

        [Fact]
        public void DefaultProjectAnalysesWithoutErrors()
        {
            var project = AnalyseDefaultProject();
            Assert.Empty(CompressionProject.Errors);
            Assert.NotEmpty(project.Member.StructuralMember.factoredLoadResults);
        }

        [Fact]
        public void WindStartingAboveAPanelLoadsOnlyThePanelItReaches()
        {
            // Two stacked panels of equal length L ft (the Add Panel Above command), pressure from
            // 1.5 L (in inches, as the members are) up to the top: only the top panel is loaded,
            // from 0.5 to 1 of its length.
            var project = new CompressionProject();
            var member = project.Member;
            member.StructuralSegments.Insert(0, new CompressionMember.StructuralSegment(member));
            double length = member.StructuralSegments[1].Length;
            member.DistLoadEntities.Add(new WindLoadEntity { StartLocation = 1.5 * 12 * length, StartMagPressure = 0.02 });
            member.CreateReinforcement();
            project.BuildModel(out bool built);
            Assert.True(built);
            var wind = member.StructuralSystem.Members.SelectMany(m => m.Loads)
                .Where(l => Equals(l.LoadType, ACI318_14_LoadTypes.Wp)).Select(l => l.Force).OfType<DistributedLoad>();
            var load = Assert.Single(wind);
            Assert.Equal(0.5, load.StartLoad.Location.X, 9);
            Assert.Equal(1.0, load.EndLoad.Location.X, 9);
        }

        // ---- Hand-built frame models, laid out as BuildGeometry and BuildLoads lay them out ----

        /// <summary>
        /// A prismatic member along global X (units lb, in), one section row per element, shear
        /// areas 0 (shear-rigid). Out-of-plane DoFs (uz, rx, ry) are held, so it bends in XY.
        /// </summary>
        private static Structural.InputData Prismatic(double length, int elements, double E, double Izz, double area)
        {
            int nodes = elements + 1;
            var d = new Structural.InputData();
            d.XYZ = new double[nodes, 3];
            for (int i = 0; i < nodes; i++) d.XYZ[i, 0] = length * i / elements;
            d.XYZ_Datum = d.XYZ;
            d.CON = new int[elements, 5];
            d.MemSections = new double[2 * elements, 4];
            for (int e = 0; e < elements; e++)
            {
                d.CON[e, 0] = e; d.CON[e, 1] = e + 1; d.CON[e, 4] = 2 * e;
                d.MemSections[2 * e, 0] = 1; // header; the row below is [0, length (filled in), section 0, material 0]
            }
            d.secProps.Data = new double[,] { { Izz, Izz, 2 * Izz, 0, 0, area, 0, 0 } };
            d.secProps.Pointer = new int[1, 4];
            d.MatProp = new double[,] { { E, 0.2, 0, 0 } };
            d.restraints.DOF = new int[nodes, 6];
            for (int i = 0; i < nodes; i++) d.restraints.DOF[i, 2] = d.restraints.DOF[i, 3] = d.restraints.DOF[i, 4] = 1;
            d.Releases = new int[elements, 12];
            return d;
        }

        /// <summary>Pins node 0 (ux, uy) and puts a roller (uy) on the last node.</summary>
        private static Structural.InputData SimplySupported(double length, int elements, double E, double Izz, double area)
        {
            var d = Prismatic(length, elements, E, Izz, area);
            d.restraints.DOF[0, 0] = d.restraints.DOF[0, 1] = d.restraints.DOF[elements, 1] = 1;
            return d;
        }

        /// <summary>
        /// Global member loads along Y, as BuildLoadingArrays writes them: per element a trapezoid
        /// list (start fraction, w, end fraction, w) and a point list (fraction, P).
        /// </summary>
        private static Structural.AnalysisStaticLoads GlobalYLoads(int nodes, List<double>[] trapezoids, List<double>[] points)
        {
            int n = trapezoids.Length;
            var loads = new Structural.AnalysisStaticLoads { NodalLoads = new double[nodes, 6], Pointer = new int[n, 3] };
            var m = loads.mem;
            m.Pointer = new int[n, 4];
            m.global.Pointer = new int[n, 4];
            m.global.Trapezoidal.Pointer = new int[n, 3];
            m.global.Point.Pointer = new int[n, 3];
            for (int e = 0; e < n; e++)
            {
                loads.Pointer[e, 2] = e;
                m.Pointer[e, 0] = m.Pointer[e, 2] = m.Pointer[e, 3] = -1; m.Pointer[e, 1] = e;
                m.global.Pointer[e, 0] = m.global.Pointer[e, 3] = -1; m.global.Pointer[e, 1] = m.global.Pointer[e, 2] = e;
                m.global.Trapezoidal.Pointer[e, 0] = m.global.Trapezoidal.Pointer[e, 2] = -1; m.global.Trapezoidal.Pointer[e, 1] = e;
                m.global.Point.Pointer[e, 0] = m.global.Point.Pointer[e, 2] = -1; m.global.Point.Pointer[e, 1] = e;
            }
            m.global.Trapezoidal.Y = trapezoids;
            m.global.Point.Y = points;
            return loads;
        }

        private static List<double>[] Each(int n, params double[] values) =>
            Enumerable.Range(0, n).Select(_ => values.ToList()).ToArray();

        [Fact]
        public void SimplySupportedBeamUnderUniformLoadGivesWl2Over8And5wL4Over384EI()
        {
            // L = 240 in, w = 10 lb/in (+Y), E = 4e6 psi, I = 1000 in^4, four elements (node 2 at midspan).
            // Reactions wL/2 = 1200 lb, acting against the load. M = wL^2/8 = 10*240^2/8 = 72000 lb-in.
            // Deflection 5wL^4/(384EI) = 5*10*240^4/(384*4e6*1000) = 0.108 in.
            var beam = SimplySupported(240, 4, 4e6, 1000, 100);
            var loads = GlobalYLoads(5, Each(4, 0, 10, 1, 10), Each(4));
            var output = Structural.RunAnalysis(beam, loads, out bool ok);
            Assert.True(ok);
            Assert.Equal(-1200, output.Reaction[0, 1], 1e-3);
            Assert.Equal(-1200, output.Reaction[4, 1], 1e-3);
            // End forces on the members: free body of the left half gives Mj = -(wL/2 * L/2 - wL/2 * L/4) = -wL^2/8.
            Assert.Equal(-72000, output.FElement[11, 0, 1], 0.1);
            Assert.Equal(72000, output.FElement[5, 0, 2], 0.1);
            Assert.Equal(0.108, output.Displacement[2, 1], 1e-6);
        }

        [Fact]
        public void FixedEndForcesOfPointAndTriangularLoadsMatchTextbookValues()
        {
            // One element, L = 120 in. Forces the clamps exert on the member (local axes), load along +y.
            var beam = Prismatic(120, 1, 4e6, 1000, 100);
            var model = new Structural.AnalysisModel();
            Structural.ThreeD_Frame_Build_AnalysisModel(beam, ref model);
            Func<Structural.AnalysisStaticLoads, double[,,]> fef = l =>
            {
                var ml = new Structural.MemberLoads[1];
                return Structural.FixedEndForces(beam, l, model, 1, ref ml);
            };

            // P = 1000 lb at a = 30 in, b = 90 in: Mi = -Pab^2/L^2 = -16875, Mj = +Pa^2b/L^2 = 5625,
            // Vi = -Pb^2(3a+b)/L^3 = -843.75, Vj = -Pa^2(a+3b)/L^3 = -156.25.
            var f = fef(GlobalYLoads(2, Each(1), Each(1, 0.25, 1000)));
            Assert.Equal(-843.75, f[1, 0, 0], 0.01);
            Assert.Equal(-16875, f[5, 0, 0], 0.1);
            Assert.Equal(-156.25, f[7, 0, 0], 0.01);
            Assert.Equal(5625, f[11, 0, 0], 0.1);

            // Triangle 0 at i to w = 10 lb/in at j: Mi = -wL^2/30 = -4800, Mj = +wL^2/20 = 7200,
            // Vi = -3wL/20 = -180, Vj = -7wL/20 = -420.
            f = fef(GlobalYLoads(2, Each(1, 0, 0, 1, 10), Each(1)));
            Assert.Equal(-180, f[1, 0, 0], 0.01);
            Assert.Equal(-4800, f[5, 0, 0], 0.1);
            Assert.Equal(-420, f[7, 0, 0], 0.01);
            Assert.Equal(7200, f[11, 0, 0], 0.1);
        }

        [Fact]
        public void FixedEndForcesOfATrapezoidChangingSignMatchTheTwoTriangles()
        {
            // One element, L = 120 in, w = +10 lb/in at i to -10 lb/in at j: the triangle 10 -> 0
            // (Mi = -wL^2/20, Mj = +wL^2/30, Vi = -7wL/20, Vj = -3wL/20) less the triangle 0 -> 10
            // (Mi = -wL^2/30, Mj = +wL^2/20, Vi = -3wL/20, Vj = -7wL/20):
            // Vi = -420 + 180 = -240, Mi = -7200 + 4800 = -2400, Vj = -180 + 420 = 240, Mj = 4800 - 7200 = -2400.
            var beam = Prismatic(120, 1, 4e6, 1000, 100);
            var model = new Structural.AnalysisModel();
            Structural.ThreeD_Frame_Build_AnalysisModel(beam, ref model);
            var ml = new Structural.MemberLoads[1];
            var f = Structural.FixedEndForces(beam, GlobalYLoads(2, Each(1, 0, 10, 1, -10), Each(1)), model, 1, ref ml);
            Assert.Equal(-240, f[1, 0, 0], 0.01);
            Assert.Equal(-2400, f[5, 0, 0], 0.1);
            Assert.Equal(240, f[7, 0, 0], 0.01);
            Assert.Equal(-2400, f[11, 0, 0], 0.1);
        }

        [Fact]
        public void UniformLoadOnAShearFlexibleMemberKeepsTheTextbookFixedEndForces()
        {
            // One element, L = 120 in, shear area 10 in^2 (G = E/2.4), w = 10 lb/in over the whole
            // span: by symmetry shear deformation leaves Vi = Vj = -wL/2 = -600, Mi = -wL^2/12 =
            // -12000, Mj = +12000.
            var beam = Prismatic(120, 1, 4e6, 1000, 100);
            beam.secProps.Data[0, 3] = beam.secProps.Data[0, 4] = 10;
            var model = new Structural.AnalysisModel();
            Structural.ThreeD_Frame_Build_AnalysisModel(beam, ref model);
            var ml = new Structural.MemberLoads[1];
            var f = Structural.FixedEndForces(beam, GlobalYLoads(2, Each(1, 0, 10, 1, 10), Each(1)), model, 1, ref ml);
            Assert.Equal(-600, f[1, 0, 0], 0.01);
            Assert.Equal(-12000, f[5, 0, 0], 0.1);
            Assert.Equal(-600, f[7, 0, 0], 0.01);
            Assert.Equal(12000, f[11, 0, 0], 0.1);
        }

        [Fact]
        public void ShearDiagramIgnoresAPointLoadAtTheMemberEnd()
        {
            // L = 100, 4 steps (stations 0, 25, 50, 75, 100), i-end shear 300, P = -200 at 50 and
            // P = -500 at the j end (100). The mid load counts from the next station on; the end
            // load lies past every station, so V = 300, 300, 300, 100, 100.
            var loads = new Structural.MemberLoads
            {
                Type = new[] { 1, 0, 0 },
                Point = new double[,] { { -200, 50 }, { -500, 100 } },
                Trapezoidal = new double[0, 4],
            };
            var v = Structural.ShearDiagram(4, 100, new double[] { 300, 0 }, loads);
            Assert.Equal(new double[] { 300, 300, 300, 100, 100 }, Enumerable.Range(0, 5).Select(i => v[i, 1]));
        }

        [Fact]
        public void DeflectionDiagramOffsetsEveryStationByTheBoundaryDeflection()
        {
            // L = 10, 2 steps (stations 0, 5, 10), slope 0.1 throughout: 0, 0.5, 1.0, each raised
            // by the i-end deflection 0.25.
            var curvature = new double[,] { { 0, 0.1 }, { 5, 0.1 }, { 10, 0.1 } };
            var d = Structural.DeflectionDiagram(2, 10, curvature, new[] { new double[] { 0, 0.25, 0, 0, 0, 0 } });
            Assert.Equal(new[] { 0.25, 0.75, 1.25 }, Enumerable.Range(0, 3).Select(i => Math.Round(d[i, 1], 9)));
        }

        [Fact]
        public void PDeltaAmplifiesThePinnedColumnDeflection()
        {
            // Pinned column L = 240 in, 20 elements, EI = 4e9 lb-in^2: Pe = pi^2 EI/L^2 = 685,389 lb.
            // P = Pe/2 at the top (toward the base), w = 10 lb/in laterally: first order 0.108 in;
            // Timoshenko's beam-column factor 12(2 sec u - 2 - u^2)/(5u^4), u = (pi/2)sqrt(P/Pe) = 1.1107,
            // is 2.0036, so 0.2164 in. The chord (P/L) geometric stiffness on 20 elements is within 1%.
            var column = SimplySupported(240, 20, 4e6, 1000, 100);
            var loads = GlobalYLoads(21, Each(20, 0, 10, 1, 10), Each(20));
            double pe = Math.PI * Math.PI * 4e9 / (240.0 * 240.0);
            loads.NodalLoads[20, 0] = -pe / 2;
            var model = new Structural.AnalysisModel();
            Structural.ThreeD_Frame_Build_AnalysisModel(column, ref model);
            var output = Structural.ThreeD_Frame_Static_Analysis(column, loads, model, true, true, out bool ok);
            Assert.True(ok);
            double u = Math.PI / 2 * Math.Sqrt(0.5);
            double expected = 0.108 * 12 * (2 / Math.Cos(u) - 2 - u * u) / (5 * Math.Pow(u, 4));
            Assert.InRange(output.Displacement[10, 1] / expected, 0.99, 1.01);
        }

        [Fact]
        public void RectangularSectionWithOneBarLayerGivesTheAciFlexureAndBalancedPoints()
        {
            // b = 12 in, h = 8 in, f'c = 4000 psi (beta1 = 0.85), As = 0.62 in^2 at d = 6 in, fy = 60 ksi, Es = 29000 ksi.
            var section = new RectangularSection(12, 8);
            section.Material.Fc = 4000;
            section.UpdateSectionProperties();
            var bar = new BaseMildReinforcement { Steel = new Steel { ElasticModulus = 29e6, Yield = 60000 } };
            bar.Area = bar.EffectiveTensionArea = bar.EffectiveCompressionArea = 0.62;
            var par = new Biaxial.BiAxialParameters
            {
                section = section, beta1 = 0.85, Mze = 1,
                mild = new List<LocatedObject<BaseMildReinforcement>> { new LocatedObject<BaseMildReinforcement> { Object = bar, X = 6, Y = 2 } },
                strand = new List<LocatedObject<BasePrestressedReinforcement>>(),
            };

            // Pure flexure: a = As fy/(0.85 f'c b) = 37200/40800 = 0.9118 in, c = a/0.85 = 1.0727 in,
            // Mn = As fy (d - a/2) = 206,241 lb-in; et = 0.003(6 - 1.0727)/1.0727 = 0.0138 > 0.005, so phi = 0.90.
            double[] pure = Biaxial.FlexureStrength(par, 0.9, 0.65);
            Assert.Equal(206241, pure[0], 0.002 * 206241);
            Assert.Equal(1.0727, pure[1], 0.005);
            Assert.Equal(0.9, pure[3], 1e-3);

            // Balanced: ey = 60/29000 = 0.002069, cb = 6 * 0.003/0.005069 = 3.5510 in, a = 3.0184 in,
            // Cc = 0.85*4000*12*a = 123,149 lb, Pb = Cc - As fy = 85,949 lb (compression negative),
            // Mb about mid-depth = Cc(4 - a/2) + As fy (4 - 2) = 381,143 lb-in; et = ey, so phi = 0.65.
            double[] balanced = Biaxial.NominalFlexureCapacity(section, 0.85, par.mild, par.strand, 0, -85949.4, 0, 0, 1, 0);
            Assert.Equal(381143, balanced[0], 0.003 * 381143);
            Assert.Equal(3.551, balanced[1], 0.01);
            Assert.Equal(0.65, ACI318_14.CalculateFlexureResistanceFactor(par, balanced[1], balanced[2], 0.9, 0.65), 0.005);
        }

        [Fact]
        public void KlrOfTheDefaultPanelUsesTheUnbracedLength()
        {
            // Default panel: 8 in x 72 in solid section, r = sqrt(I/A) = sqrt(3072/576) = 2.3094 in.
            // No foundation; one lateral restraint at 18 ft: the 216 in below it has one pinned end
            // and one free end, k = 2 in the program's table, so kl/r = 2*216/2.3094 = 187.06
            // (the 24 in above: 2*24/2.3094 = 20.8).
            var project = AnalyseDefaultProject();
            // kl/r >= 100 calls for P-Delta (Check_klrRatio); the default compliance has it.
            Assert.Equal(SecondOrderEffects.PDelta, project.Member.Compliance.SecondOrderEffect);
            Assert.Equal(187.06, project.KLR_Ratio(), 0.05);
        }

        [Fact]
        public void StrippingStressesOfTheDefaultPanelMatchTheFourPointPick()
        {
            // Self weight x 1.4: w = 1.4 * 150 pcf * (72 * 8 in^2)/1728 = 70 lb/in, flat in the form,
            // S = 72 * 8^2/6 = 768 in^3. Four static lift points at 0.104/0.396 of 240 in: 25, 95, 145, 215 in.
            // Overhang: M = -w 25^2/2 = -21875 lb-in. Three-moment equation over 25-95-145 (spans 70, 50):
            // -21875*70 + 2*M*(70+50) + M*50 = -w(70^3 + 50^3)/4 gives M = -22961.2 lb-in at 95 and 145.
            // Centre span middle: M + w 50^2/8 = -1086.2; end span at 60 in: (-21875 - 22961.2)/2 + w 35^2/2 = 20456.9.
            // Stress M/S, compression positive: the top face is in tension over the lift points.
            var results = AnalyseDefaultProject().Member.StrippingResults;
            Func<double, DesignParameters> at = x => results.First(r => Math.Abs(r.Location * 240 - x) < 1e-6);
            Assert.Equal(-28.483, at(25).TopStress.Value, 0.005);
            Assert.Equal(-29.897, at(95).TopStress.Value, 0.005);
            Assert.Equal(29.897, at(95).BotStress.Value, 0.005);
            Assert.Equal(-1.414, at(120).TopStress.Value, 0.005);
            Assert.Equal(26.637, at(60).TopStress.Value, 0.005);
        }

        [Fact]
        public void ZeroMomentAndZeroShearInTheLastIntervalAreListed()
        {
            // Points at 0, 0.5 and 1 of a 10 ft panel; Mz 4, 2, -2 and Fy 3, 1, -1 change sign only
            // between the last two points, at 1 - 0.5 * 2/(2 + 2) = 0.75, i.e. 0.75 * 120 = 90 in.
            var project = new CompressionProject();
            project.Member.Height = 10;
            var result = new AnalysisResult();
            double[] loc = { 0, 0.5, 1 }, mz = { 4, 2, -2 }, fy = { 3, 1, -1 };
            for (int i = 0; i < 3; i++)
            {
                var p = new DesignParameters { Location = loc[i] };
                p.Forces.Mz.Value = mz[i];
                p.Forces.Fy.Value = fy[i];
                result.Add(p);
            }
            var props = new LoadCombinationResultProperties { Project = project, Result = result };
            props.Update();
            Assert.Equal(90, Assert.Single(props.ZeroMomentLocations), 6);
            Assert.Equal(90, Assert.Single(props.ZeroShearLocations), 6);
        }

        [Fact]
        public void CombiningLoadsKeepsTheLocalAndTemperatureLoadsOfTheSecondModel()
        {
            // Two one-element models of 120 in, E = 4e6 psi, A = 100 in^2, alpha = 1e-5 /F,
            // merged into one two-element beam. The second carries a local uniform w = 10 lb/in
            // along y and an axial temperature rise of 10 F. Fixed-end forces on element 1:
            // Vi = -wL/2 = -600, Mi = -wL^2/12 = -12000, and the clamps hold back E A alpha dT
            // = 4e6 * 100 * 1e-5 * 10 = 40000 lb. Element 0 carries nothing.
            var beam = Prismatic(240, 2, 4e6, 1000, 100);
            beam.MatProp[0, 2] = 1e-5;
            Func<int, List<double>[], double[,], Structural.AnalysisStaticLoads> model = (nodes, localY, temp) =>
            {
                var l = GlobalYLoads(nodes, Each(1), Each(1));
                var m = l.mem;
                m.global.Point.X = Each(1);
                m.global.Point.Z = Each(1);
                m.global.Trapezoidal.X = Each(1);
                m.global.Trapezoidal.Z = Each(1);
                m.global.Moment = new Structural.LoadStruct { X = Each(1), Y = Each(1), Z = Each(1) };
                m.Pointer[0, 0] = m.Pointer[0, 3] = 0;
                m.local.Pointer = new[,] { { -1, 0, 0, 0 } };
                m.local.Point = new Structural.LoadStruct { Pointer = new int[1, 3], X = Each(1), Y = Each(1), Z = Each(1) };
                m.local.Moment = new Structural.LoadStruct { Pointer = new int[1, 3], X = Each(1), Y = Each(1), Z = Each(1) };
                m.local.Trapezoidal = new Structural.LoadStruct { Pointer = new int[1, 3], X = Each(1), Y = localY, Z = Each(1) };
                m.others.Pointer = new[,] { { -1, 0, -1 } };
                m.others.Temp = temp;
                return l;
            };
            var combined = CombineLoads.CombineSACloadData(model(2, Each(1), new double[1, 3]),
                model(1, Each(1, 0, 10, 1, 10), new double[,] { { 10, 0, 0 } }), beam);

            var analysisModel = new Structural.AnalysisModel();
            Structural.ThreeD_Frame_Build_AnalysisModel(beam, ref analysisModel);
            var ml = new Structural.MemberLoads[2];
            var f = Structural.FixedEndForces(beam, combined, analysisModel, 2, ref ml);
            Assert.Equal(40000, f[0, 0, 1], 0.01);
            Assert.Equal(-40000, f[6, 0, 1], 0.01);
            Assert.Equal(-600, f[1, 0, 1], 0.01);
            Assert.Equal(-12000, f[5, 0, 1], 0.1);
            Assert.All(Enumerable.Range(0, 12), i => Assert.Equal(0, f[i, 0, 0], 9));
        }

        [Fact]
        public void DeflectionsAddTheDatumOfTheirOwnNode()
        {
            // The simply supported beam above (0.108 in at midspan, node 2) on a datum bowed by
            // 0.01 in a node: node 2 reads 0.108 + 0.02 = 0.128 in, the roller at node 4 0.04 in.
            var beam = SimplySupported(240, 4, 4e6, 1000, 100);
            var output = Structural.RunAnalysis(beam, GlobalYLoads(5, Each(4, 0, 10, 1, 10), Each(4)), out bool ok);
            Assert.True(ok);
            beam.XYZ_Datum = new double[5, 3];
            for (int i = 0; i < 5; i++) beam.XYZ_Datum[i, 1] = 0.01 * i;
            var member = new CompressionProject().Member.StructuralMember;
            member.Length = 240;
            var result = member.GenerateAnalysisResult(new List<StructuralMember> { member }, 0, beam, output);
            Assert.Equal(0, result[0].Forces.Dy.Value, 6);
            Assert.Equal(0.128, result[2].Forces.Dy.Value, 6);
            Assert.Equal(0.04, result[4].Forces.Dy.Value, 6);
        }

        [Fact]
        public void ConjugateGradientSolvesToTheRmsResidualAskedFor()
        {
            // A = [[4, 1], [1, 3]], b = (1, 2): x = (1/11, 7/11). From x = 0 the first Jacobi step
            // is 19/23 along p = (1/4, 2/3): x = (0.2065, 0.5507), residual (0.3768, -0.1413),
            // RMS 0.285 (mean square 0.081). That is above the 0.1 asked for, so a second step is
            // taken, and two steps solve a 2 x 2 system.
            var x = Structural.CGSolve(0.1, new double[] { 1, 2 }, new double[,] { { 4, 1 }, { 1, 3 } });
            Assert.Equal(1.0 / 11, x[0], 9);
            Assert.Equal(7.0 / 11, x[1], 9);
        }

        [Fact]
        public void ConjugateGradientStopsAfterNStepsWhenTheResidualCannotReachEpsilon()
        {
            // No residual is below 0, so the solve stops after N = 2 steps, the two that solve the
            // 2 x 2 system above.
            var x = Structural.CGSolve(0, new double[] { 1, 2 }, new double[,] { { 4, 1 }, { 1, 3 } });
            Assert.Equal(1.0 / 11, x[0], 9);
            Assert.Equal(7.0 / 11, x[1], 9);
        }

        [Fact]
        public async Task SecantSolveReturnsWhenTheFunctionNeverReachesTheSolution()
        {
            // F = 1 is flat, so it never comes within tolerance of 0.
            var solve = Task.Run(() => Renledex.Core.Math.General.Solve(0, x => 1.0, 1e-6));
            Assert.Same(solve, await Task.WhenAny(solve, Task.Delay(10000)));
        }
    }
}
