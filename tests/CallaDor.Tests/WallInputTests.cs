using System;
using System.Collections.Generic;
using System.Linq;
using Renledex.Core.Geometry;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Core.Reinforcement;
using Renledex.Core.Voids;
using Xunit;

namespace CallaDor.Tests
{
    /// <summary>
    /// Inputs of the wall pages (design criteria, extents, structural model): each value the
    /// page's editor writes reaches the analysis. The pages and their view models hold WPF types,
    /// so the tests set the member as the editors' bindings do.
    /// </summary>
    public class WallInputTests
    {
        /// <summary>
        /// A 20 ft panel pinned at its base and held laterally at its top: simply supported over
        /// 240 in, so the moments of lateral loads do not depend on the section's stiffness.
        /// </summary>
        private static CompressionProject SimplySupportedPanel()
        {
            var project = new CompressionProject();
            project.Member.FoundationConnection = CompressionMember.RestraintTypes.Pinned;
            project.Member.Restraints[0].Location = new Point3D(20, 0, 0);
            return project;
        }

        /// <summary>Mid-height moment of the H_Max load case (exterior soil and its surcharge).</summary>
        private static double MidHeightSoilMoment(CompressionProject project)
        {
            WallAnalysisTests.Analyse(project);
            return project.Member.StructuralMember.loadCaseResults[ACI318_14_LoadTypes.H_Max].GetParametersAt(0.5).Forces.Mz.Value;
        }

        /// <summary>
        /// The names the project raises while the action runs: the pages redraw a sketch when the
        /// name's part after "Member." is one they draw from.
        /// </summary>
        private static List<string> Raised(CompressionProject project, Action action)
        {
            var names = new List<string>();
            project.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            action();
            return names;
        }

        [Fact]
        public void ConcreteStrengthEnteredOnTheCriteriaPageReachesTheDesign()
        {
            // f'c = 6000 psi: beta1 = 0.85 - 0.05 (6000 - 4000) / 1000 = 0.75 (the default 5000 gives 0.80);
            // Ec = 33 * 150^1.5 * sqrt(6000) = 4,695,994, rounded to 4,696,000 psi.
            var project = new CompressionProject();
            project.Member.ConcreteData.Fc = 6000;
            Assert.Equal(4696000, project.Member.ConcreteData.ElasticModulus);
            WallAnalysisTests.Analyse(project);
            var results = project.Member.StructuralMember.factoredLoadResults.Values.SelectMany(r => r).ToList();
            Assert.NotEmpty(results);
            Assert.All(results, p => Assert.Equal(0.75, p.Beta1, 9));
        }

        [Fact]
        public void SoilAndSurchargeEnteredOnTheCriteriaAndLoadsPagesLoadTheWall()
        {
            // Exterior grade 10 ft, soil 100 pcf, K = 0.5, panel 6 ft wide: the pressure at the base is
            // 10 * 100 * 0.5 = 500 psf, w0 = 500 * 6 / 12 = 250 lb/in, falling to 0 at 120 in.
            // W = 250 * 120 / 2 = 15000 lb at 40 in above the base; the top reaction is
            // 15000 * 40 / 240 = 2500 lb, and above the soil M = 2500 * 120 = 300000 lb-in at mid-height.
            var project = SimplySupportedPanel();
            project.Member.ExternalGrade = 10;
            project.Member.SoilWeight = 100;
            project.Member.CoeffLateralEarthPressure = 0.5;
            Assert.Equal(300000, Math.Abs(MidHeightSoilMoment(project)), 1);

            // A 100 psf exterior surcharge acts over the soil depth: uniform 100 * 0.5 * 6 / 12 =
            // 25 lb/in over 120 in, W = 3000 lb at 60 in, top reaction 3000 * 60 / 240 = 750 lb,
            // M = 750 * 120 = 90000 lb-in more at mid-height.
            project.Member.ExternalSurcharge = 100;
            Assert.Equal(390000, Math.Abs(MidHeightSoilMoment(project)), 1);
        }

        [Fact]
        public void VoidSizedInTheVoidsGridIsTakenOutOfTheSection()
        {
            // The void as Add Void makes it (one ellipse, 0 x 0), then sized in the grid's Width and
            // Height columns: 4 in x 2 in, 3 in below the face. The solid 72 x 8 in section of
            // 576 in^2 loses pi * 4 * 2 / 4 = 6.2832 in^2 (the 20-sided polygon is scaled up to
            // the ellipse's area within 0.001 in^2), leaving 569.717 in^2.
            var project = new CompressionProject();
            var voidLocation = new VoidLocation { Designation = new VoidDesignation(), NoOfVoids = 1 };
            project.Member.VoidLocations.Add(voidLocation);
            Func<double> area = () => CompressionMember.CompressionMemberMethods.BuildSections(project.Member, SideLocation.Exterior)[0].iEnd.Area;
            Assert.Equal(576, area(), 6);
            // The voids sketch redraws on "VoidLocations".
            Assert.Contains("Member.VoidLocations", Raised(project, () => voidLocation.Designation.Width = 4));
            voidLocation.Designation.Height = 2;
            voidLocation.Depth = 3;
            Assert.Equal(576 - Math.PI * 2, area(), 2);
        }

        [Fact]
        public void RestraintMovedInTheRestraintsGridIsAnnouncedAndAnalysed()
        {
            // The grid's Location column moves the default restraint from 18 ft to 12 ft. With no
            // foundation the 144 in below it is pinned-free, k = 2 in the program's table:
            // kl/r = 2 * 144 / sqrt(3072 / 576) = 124.71 (the 96 in above: 83.1).
            var project = new CompressionProject();
            var restraint = project.Member.Restraints[0];
            // The model and loading sketches redraw on "Restraints".
            Assert.Contains("Member.Restraints", Raised(project, () => restraint.LocationX = 12));
            project.Member.CreateReinforcement();
            project.BuildModel(out bool built);
            Assert.True(built);
            Assert.Equal(124.71, project.KLR_Ratio(), 0.01);
        }

        [Fact]
        public void FoundationChosenOnTheStructuralModelPageIsAnnouncedAndAnalysed()
        {
            // The Foundation editor sets Fixed (Y translation + Z rotation); with the restraint at
            // 20 ft the panel is fixed-pinned, k = 0.70 in the program's table (codes 3 + 1),
            // l = 240 in, r = 2.3094 in: kl/r = 0.7 * 240 / 2.3094 = 72.75.
            var project = new CompressionProject();
            project.Member.Restraints[0].Location = new Point3D(20, 0, 0);
            // The model sketch redraws on "FoundationConnection".
            Assert.Contains("Member.FoundationConnection", Raised(project, () => project.Member.FoundationConnection = CompressionMember.RestraintTypes.Fixed));
            project.Member.CreateReinforcement();
            project.BuildModel(out bool built);
            Assert.True(built);
            Assert.Equal(72.75, project.KLR_Ratio(), 0.05);
        }

        [Fact]
        public void TemperaturesEnteredOnTheLoadsPageGiveTheThermalBow()
        {
            // Exterior 100 F, interior 60 F: gradient 40 F. Bow of the solid 8 in panel over 240 in:
            // alpha dT L^2 / (8 h) = 6e-6 * 40 * 240^2 / (8 * 8) = 0.216 in.
            var project = new CompressionProject();
            project.Member.TempExterior = 100;
            project.Member.TempInterior = 60;
            project.Member.CreateReinforcement();
            project.BuildModel(out bool built);
            Assert.True(built);
            Assert.Equal(40, project.Member.StructuralMember.TemperatureGradient);
            Assert.Equal(0.216, project.Member.StructuralMember.ThermalBow(1), 6);
        }

        [Fact]
        public void TwoLiftLoopsEnteredOnTheStrippingPanelGiveTheTwoPointPick()
        {
            // Two loops at the default 0.207 of 240 in: round(49.68) = 50 in and 190 in. Self weight
            // x 1.4 = 70 lb/in, S = 768 in^3 (as in the four-point test). Over a loop
            // M = -70 * 50^2 / 2 = -87500 lb-in; at mid-height M = 8400 * 70 - 70 * 120^2 / 2 = 84000.
            var project = new CompressionProject();
            project.Member.NoOfLiftLoops = 2;
            Assert.Equal(new[] { 50.0, 190.0 }, project.Member.LiftPoints.Select(p => p.Value));
            var results = WallAnalysisTests.Analyse(project).Member.StrippingResults;
            Func<double, DesignParameters> at = x => results.First(r => Math.Abs(r.Location * 240 - x) < 1e-6);
            Assert.Equal(-87500 / 768.0, at(50).TopStress.Value, 3);
            Assert.Equal(84000 / 768.0, at(120).TopStress.Value, 3);
        }

        [Fact]
        public void ClearEmptiesTheStrandsAndMeshTheAnalysisReads()
        {
            // The Clear commands clear the grids' lists; the member rebuilds the located strands and
            // wires it hands to the analysis on that Reset as on any other change.
            var member = new CompressionProject().Member;
            member.StrandGridReinforcement.Add(new StrandReinforcement(member));
            member.MeshGridReinforcement.Add(new MeshSheetReinforcement { CrossWireSize = 4, CrossWireSpacing = 4, LineWireSize = 4, LineWireSpacing = 4 });
            Assert.NotEmpty(member.StrandReinforcement);
            Assert.NotEmpty(member.MeshReinforcement);
            member.StrandGridReinforcement.Clear();
            member.MeshGridReinforcement.Clear();
            Assert.Empty(member.StrandReinforcement);
            Assert.Empty(member.MeshReinforcement);
        }
    }
}
