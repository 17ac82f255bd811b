using System;
using Renledex.Analysis.Connection.Analysis;
using Renledex.Analysis.Connection.CorbelAnalysis;
using Renledex.Analysis.StrutAndTie;
using Renledex.Core.Connection;
using Renledex.Core.Geometry;
using Renledex.Core.Reinforcement;
using Xunit;

namespace CallaDor.Tests
{
    public class ConnectionTests
    {
        /// <summary>
        /// A bracket: node 0 at (0, 0) carries 30 down; a horizontal bar runs to the wall at
        /// (4, 0) and an inclined bar to the wall at (4, -3), 5 long. At node 0, vertically
        /// 0.6 C = 30, so C = 50 (compression); horizontally T = 0.8 C = 40 (tension).
        /// </summary>
        [Fact]
        public void TwoBarTrussForcesMatchStatics()
        {
            var model = new StrutAndTieModel();
            model.Verticies.Add(new Point2D(0, 0));
            model.Verticies.Add(new Point2D(4, 0));
            model.Verticies.Add(new Point2D(4, -3));
            model.AddTie(0, 1);
            model.AddStrut(0, 2);
            model.AddRestraint(1, 0);
            model.AddRestraint(1, 1);
            model.AddRestraint(2, 0);
            model.AddRestraint(2, 1);
            model.AddLoad(0, 1, -30);

            model.RunAnalysis();
            model.SetMemberForces();

            Assert.Equal(40, model.Members[0].BarForce, 6);
            Assert.Equal(-50, model.Members[1].BarForce, 6);
        }

        /// <summary>
        /// The default corbel (Length 12, Height 24, b 12, ColumnDepth 13.5, cover 2, load 6 from
        /// the outer face, f'c 5000, 3 #8 of 0.79 and 3 stirrups of 0.2, fy 60000) under a new Vu
        /// of 50000 with Nu = 0.2 Vu = 10000, run anew by the change:
        ///   load node x = 6 − 2 × 10000 / 50000 = 5.6; lever l = 25.5 − 5.6 = 19.9, d = 22;
        ///   30600 (13.5 ws − ws²/2) = 10000 × 22 + 50000 × 19.9 gives ws = 3.35908, bearing
        ///   node x = 12 + ws/2 = 13.67954; top tie T = 10000 + 50000 (13.67954 − 5.6)/22 = 28362.6
        ///   ties: top 3 × 0.79 × 0.75 × 60000 = 106650, bottom 2 × 0.6 × 0.75 × 60000 = 54000
        ///   (force 10000); struts 82125 and 87514 over their own forces, 50000 × 23.4367 / 22
        ///   = 53265.2 and 28362.6 × 24.9745 / 11.82046 = 59924.9 (ratios 1.5418 and 1.4604);
        ///   the second strut governs: Pc = 50000 × 1.46039 = 73019.5
        /// </summary>
        [Fact]
        public void CorbelChangeRunsTheStrutAndTieAnalysis()
        {
            var project = new CorbelProject();
            project.Corbel.Vu = 50000;
            var analysis = project.Analysis;

            Assert.Equal(50000, analysis.Vu, 6);
            Assert.Equal(10000, analysis.Nu, 6);
            Assert.Contains(analysis.TopTie, analysis.Members);
            Assert.Contains(analysis.BottomTie, analysis.Members);
            Assert.Equal(106650, analysis.TopTie.Capacity, 6);
            Assert.Equal(54000, analysis.BottomTie.Capacity, 6);
            Assert.Equal(28362.6, analysis.TopTie.BarForce, 1);
            Assert.Equal(73019.5, analysis.Pc, 0);
        }

        /// <summary>
        /// The default corbel (Vu 60000, Nu 12000) on a column 8 deep: load node x = 5.6, lever
        /// l = 20 − 5.6 = 14.4, so the block must give 12000 × 22 + 60000 × 14.4 = 1128000, but
        /// 30600 (8 ws − ws²/2) is at most 30600 × 32 = 979200 (ws = 8): no root. The analysis
        /// ends without placing the bearing node (still at x = Length 12) and with Pc 0.
        /// </summary>
        [Fact]
        public void CorbelLoadTheBlockCannotBalanceEndsWithNoCapacity()
        {
            var project = new CorbelProject();
            project.Corbel.ColumnDepth = 8;
            var analysis = project.Analysis;

            Assert.Equal(60000, analysis.Vu, 6);
            Assert.Equal(0, analysis.Pc);
            Assert.Equal(12, analysis.Verticies[2].X, 6);
        }

        /// <summary>
        /// The default connection (kip, in, ksi) with its default factors (φ tension 0.9, shear
        /// 0.75, flexure 0.9, weld 0.75); the right stud plate is given 2 x 2 studs.
        ///   jumper plate 10 x 4 x 0.25, A36 (Fy 36), section 4 x 0.25 = 1.0 in²:
        ///     tension 0.9 × 36 × 1.0 = 32.4; shear 0.75 × 0.6 × 36 × 1.0 = 16.2;
        ///     in-plane bending 0.9 × 36 × (0.25 × 4² / 6) = 21.6
        ///   rear-edge weld, 3/16 in E70, 2 in long along x: 0.6 × 70 × 0.1875/√2 × 2 = 11.1369;
        ///     along the weld (θ = 0) 0.75 × 11.1369 = 8.3527; across it (θ = 90°) × 1.5 = 12.5290
        ///   studs 3/4 in (As 0.44179), Fu 65, Fy 51: fut = min(65, 1.9 × 51, 125) = 65;
        ///     steel tension 0.9 × 65 × 0.44179 × 4 = 103.378; steel shear 0.75 × 114.864 = 86.148;
        ///     pullout, head 1.25 in (Abrg = π/4), f'c 5: 0.9 × 4 × 8 × 5 × 0.78540 = 113.097
        /// </summary>
        [Fact]
        public void DefaultConnectionCapacities()
        {
            var con = new Connection();
            var pattern = con.RightStudPlate.Pattern;
            pattern.AutoRowSpacing = 3;
            pattern.AutoColSpacing = 3;
            pattern.NumRows = 2;
            pattern.NumCols = 2;
            var options = new AnalysisOptions();
            var analysis = new Connection_ACI(con, options);
            analysis.SetAllDemands();

            analysis.JumperPlate.RunCapacityAnalysis(con.JumperPlate, options.FlexureResistanceFactor,
                options.ShearResistanceFactor, options.TensionResistanceFactor);
            analysis.RightWeld.RunCapacityAnalysis(con.RightWeld, options.WeldResistanceFactor);
            analysis.RightEmbeddedStudPlate.TensionAnalysis(con.RightStudPlate, options.TensionResistanceFactor);
            analysis.RightEmbeddedStudPlate.ShearAnalysis(con.RightStudPlate, options.ShearResistanceFactor);

            Assert.Equal(32.4, analysis.JumperPlate.XCapacity, 6);
            Assert.Equal(16.2, analysis.JumperPlate.YCapacity, 6);
            Assert.Equal(21.6, analysis.JumperPlate.MzCapacity, 6);
            Assert.Equal(8.3527, analysis.RightWeld.XCapacity, 4);
            Assert.Equal(12.5290, analysis.RightWeld.YCapacity, 4);
            Assert.Equal(4, pattern.NumberOfStuds);
            Assert.Equal(103.378, analysis.RightEmbeddedStudPlate.Phi_Nsa, 3);
            Assert.Equal(86.148, analysis.RightEmbeddedStudPlate.Phi_Vsa, 3);
            Assert.Equal(113.097, analysis.RightEmbeddedStudPlate.Phi_Npng, 3);
        }

        /// <summary>
        /// The same bracket with the supports listed first: wall nodes 0 (4, 0) and 1 (4, -3) are
        /// restrained, the loaded node 2 (0, 0) carries 30 down. Statics as above: tie 40, strut -50.
        /// </summary>
        [Fact]
        public void TwoBarTrussForcesWithSupportsListedFirst()
        {
            var model = new StrutAndTieModel();
            model.Verticies.Add(new Point2D(4, 0));
            model.Verticies.Add(new Point2D(4, -3));
            model.Verticies.Add(new Point2D(0, 0));
            model.AddTie(2, 0);
            model.AddStrut(2, 1);
            model.AddRestraint(0, 0);
            model.AddRestraint(0, 1);
            model.AddRestraint(1, 0);
            model.AddRestraint(1, 1);
            model.AddLoad(2, 1, -30);

            model.RunAnalysis();
            model.SetMemberForces();

            Assert.Equal(40, model.Members[0].BarForce, 6);
            Assert.Equal(-50, model.Members[1].BarForce, 6);
        }

        /// <summary>
        /// A 6 x 6 plate with 2 x 2 studs at 3, f'c 5 ksi, stud 11.375 long with a 0.375 head, so
        /// hef = 11: 24 √5000 × 11^1.5 = 61913.5 lb, capped by 16 √5000 × 11^(5/3)
        /// = 16 × 70.7107 × 54.4070 = 61554.4 lb, so Nb = 61.554 kips.
        /// </summary>
        [Fact]
        public void BasicTensionBreakoutUsesFiveThirdsPowerCap()
        {
            var plate = new EmbeddedStudPlate() { Width = 6, Length = 6, Thickness = 0.25 };
            plate.Pattern.AutoRowSpacing = 3;
            plate.Pattern.AutoColSpacing = 3;
            plate.Pattern.NumRows = 2;
            plate.Pattern.NumCols = 2;
            plate.Studs.Length = 11.375;
            var analysis = new EmbeddedStudPlate_ACI();

            analysis.TensionAnalysis(plate, 0.75);

            Assert.Equal(11, analysis.Hef, 6);
            Assert.Equal(61.554, analysis.Nb, 3);
        }

        /// <summary>
        /// The same plate (pattern 2 x 3 = 6 wide, so no stud inset), side covers 2 (ca1 = 2, other
        /// edges open), hef = 8 > 2.5 ca1: Abrg = π (1.25² − 0.75²) / 4 = π/4;
        /// Nsb = 160 × 2 × √(π/4) × √5000 = 20053.0 lb = 20.053 kips; group 1 + 3 / (6 × 2) = 1.25,
        /// so φ Nsbg = 0.75 × 1.25 × 20.053 = 18.800.
        /// </summary>
        [Fact]
        public void SideFaceBlowoutIsInKips()
        {
            var plate = new EmbeddedStudPlate() { Width = 6, Length = 6, Thickness = 0.25 };
            plate.Pattern.AutoRowSpacing = 3;
            plate.Pattern.AutoColSpacing = 3;
            plate.Pattern.NumRows = 2;
            plate.Pattern.NumCols = 2;
            plate.Studs.Length = 8.375;
            plate.LeftCover = 2;
            plate.RightCover = 2;
            var analysis = new EmbeddedStudPlate_ACI();

            analysis.TensionAnalysis(plate, 0.75);

            Assert.Equal(20.053, analysis.NsbFront, 3);
            Assert.Equal(18.800, analysis.Phi_NsbgFront, 3);
        }

        /// <summary>
        /// A bar is laid between two existing nodes only: one to node 5 of a two-node model is
        /// refused.
        /// </summary>
        [Fact]
        public void BarToMissingNodeIsRefused()
        {
            var model = new StrutAndTieModel();
            model.Verticies.Add(new Point2D(0, 0));
            model.Verticies.Add(new Point2D(4, 0));

            Assert.Throws<ArgumentOutOfRangeException>(() => model.AddStrut(0, 5));
        }
    }
}
