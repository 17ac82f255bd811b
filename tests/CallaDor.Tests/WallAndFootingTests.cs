using System.Collections.Generic;
using System.Linq;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Core.Reinforcement;
using Xunit;

namespace CallaDor.Tests
{
    public class WallAndFootingTests
    {
        [Fact]
        public void RetainingWallCommandsAddAndRemoveAndRefuseAnEmptySelection()
        {
            var p = new RetainingWallProject();
            // ACI 318-14 gives two default combinations (1.4D; 1.2D + 1.6L), none selected, and
            // nothing else exists yet: every remove refuses.
            Assert.Equal(2, p.Member.LoadCombinations.Collection.Count);
            Assert.False(p.RemoveCombinationCommand.CanExecute(null));
            Assert.False(p.RemoveConcLoadCommand.CanExecute(null));
            Assert.False(p.RemoveSurchargeLoadCommand.CanExecute(null));
            Assert.False(p.RemoveSlabReinfCommand.CanExecute(null));
            Assert.False(p.RemoveStemReinfCommand.CanExecute(null));
            Assert.False(p.RemoveSteelMaterialCommand.CanExecute(null));

            // New bars take the first steel; slab and stem bars are selected separately.
            p.AddSteelMaterialCommand.Execute(null);
            var steel = p.Member.MildMaterialsProps.Single();
            p.AddSlabReinfCommand.Execute(null);
            p.AddStemReinfCommand.Execute(null);
            Assert.Same(steel, p.Member.SlabReinforcement.Single().SteelMaterial);
            Assert.Same(steel, p.Member.StemReinforcement.Single().SteelMaterial);
            p.Member.SlabReinforcement[0].Selected = true;
            Assert.True(p.RemoveSlabReinfCommand.CanExecute(null));
            Assert.False(p.RemoveStemReinfCommand.CanExecute(null));
            p.RemoveSlabReinfCommand.Execute(null);
            Assert.Empty(p.Member.SlabReinforcement);
            Assert.Single(p.Member.StemReinforcement);
            Assert.False(p.RemoveSlabReinfCommand.CanExecute(null));
            steel.Selected = true;
            p.RemoveSteelMaterialCommand.Execute(null);
            Assert.Empty(p.Member.MildMaterialsProps);

            // Loads take the first load type (Dead); two selected point loads go in one remove.
            p.AddConcLoadCommand.Execute(null);
            p.AddConcLoadCommand.Execute(null);
            Assert.Equal(ACI318_14_LoadTypes.D, p.Member.ConcLoadEntities[0].LoadCase);
            Assert.False(p.RemoveConcLoadCommand.CanExecute(null));
            p.Member.ConcLoadEntities[0].Selected = true;
            p.Member.ConcLoadEntities[1].Selected = true;
            p.RemoveConcLoadCommand.Execute(null);
            Assert.Empty(p.Member.ConcLoadEntities);
            // A surcharge load is selected as it is added, so it can be removed at once.
            p.AddSurchargeLoadCommand.Execute(null);
            Assert.True(p.RemoveSurchargeLoadCommand.CanExecute(null));
            p.RemoveSurchargeLoadCommand.Execute(null);
            Assert.Empty(p.Member.SurchargeLoadEntities);

            // 2 + 1 added = 3; removing the selected 2nd and 3rd leaves the 1.4D one.
            p.AddCombinationCommand.Execute(null);
            var first = p.Member.LoadCombinations.Collection[0];
            p.Member.LoadCombinations.Collection[1].Selected = true;
            p.Member.LoadCombinations.Collection[2].Selected = true;
            Assert.True(p.RemoveCombinationCommand.CanExecute(null));
            p.RemoveCombinationCommand.Execute(null);
            Assert.Same(first, p.Member.LoadCombinations.Collection.Single());
        }

        [Fact]
        public void RetainingWallCommandsRaiseAChangeForTheSketches()
        {
            // The panel redraws on each change the project raises; adding or removing a slab bar,
            // a stem bar or a surcharge load must raise one.
            var p = new RetainingWallProject();
            var changes = new List<string>();
            p.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            p.AddSlabReinfCommand.Execute(null);
            p.AddStemReinfCommand.Execute(null);
            p.AddSurchargeLoadCommand.Execute(null);
            Assert.Equal(new[] { "RetainingWall.SlabReinforcement", "RetainingWall.StemReinforcement",
                "RetainingWall.SurchargeLoadEntities" }, changes);
            changes.Clear();
            p.RemoveSurchargeLoadCommand.Execute(null);
            Assert.Contains("RetainingWall.SurchargeLoadEntities", changes);
        }

        [Fact]
        public void StripFootingCommandsAddAndRemoveAndRefuseAnEmptySelection()
        {
            var p = new StripFootingProject();
            Assert.False(p.RemoveLoadCommand.CanExecute(null));
            Assert.False(p.RemoveMildLongReinfCommand.CanExecute(null));
            Assert.False(p.RemoveMildTransReinfCommand.CanExecute(null));
            Assert.False(p.RemoveMeshSheetLocCommand.CanExecute(null));
            Assert.False(p.RemoveSteelMaterialCommand.CanExecute(null));
            // The edit dialogs read the first selected entry, so they refuse an empty selection.
            Assert.False(p.EditMildLongReinfCommand.CanExecute(null));
            Assert.False(p.EditMildTransReinfCommand.CanExecute(null));
            Assert.False(p.EditMeshSheetLocCommand.CanExecute(null));
            Assert.False(p.EditMeshSheetDesigCommand.CanExecute(null));

            p.AddSteelMaterialCommand.Execute(null);
            p.AddMildLongReinfCommand.Execute(null);
            p.AddMildTransReinfCommand.Execute(null);
            Assert.Same(p.Member.MildMaterialsProps[0], p.Member.MildGridTransReinforcement.Single().SteelMaterial);
            p.Member.MildGridTransReinforcement[0].Selected = true;
            Assert.True(p.EditMildTransReinfCommand.CanExecute(null));
            Assert.False(p.EditMildLongReinfCommand.CanExecute(null));
            p.RemoveMildTransReinfCommand.Execute(null);
            Assert.Empty(p.Member.MildGridTransReinforcement);
            Assert.Single(p.Member.MildGridLongReinforcement);

            // A mesh sheet location takes the first designation.
            p.AddMeshSheetDesigCommand.Execute(null);
            p.Member.MeshSheetDesignations[0].Selected = true;
            Assert.True(p.EditMeshSheetDesigCommand.CanExecute(null));
            p.AddMeshSheetLocCommand.Execute(null);
            Assert.Same(p.Member.MeshSheetDesignations[0], p.Member.MeshSheetLocations.Single().Designation);
            // A blank designation (spacings 0) places no mesh; once the edit writes its spacings
            // back, the location's one cross wire is placed for the sketch.
            Assert.Empty(p.Member.MeshReinforcement);
            p.Member.MeshSheetDesignations[0].LineWireSpacing = 6;
            p.Member.MeshSheetDesignations[0].CrossWireSpacing = 6;
            Assert.Single(p.Member.MeshReinforcement);
            p.Member.MeshSheetLocations[0].Selected = true;
            p.RemoveMeshSheetLocCommand.Execute(null);
            Assert.Empty(p.Member.MeshSheetLocations);

            p.AddLoadCommand.Execute(null);
            Assert.Equal(ACI318_14_LoadTypes.D, p.Member.StripFootingLoadEntities[0].LoadCase);
            p.Member.StripFootingLoadEntities[0].Selected = true;
            Assert.True(p.RemoveLoadCommand.CanExecute(null));
            p.RemoveLoadCommand.Execute(null);
            Assert.Empty(p.Member.StripFootingLoadEntities);

            p.Member.MildMaterialsProps[0].Selected = true;
            p.RemoveSteelMaterialCommand.Execute(null);
            Assert.Empty(p.Member.MildMaterialsProps);
        }

        [Fact]
        public void StripFootingBarsArePlacedAsFractionsOfTheSection()
        {
            // Slab 48 wide and 12 thick under an 18 high pedestal: section height 30.
            var p = new StripFootingProject();
            p.Member.SlabWidth = 48;
            p.Member.SlabThickness = 12;
            p.Member.PedHeight = 18;
            p.AddMildLongReinfCommand.Execute(null);
            var lng = p.Member.MildGridLongReinforcement[0];
            lng.BarSize = MildSizes.US_Rebar_5;
            lng.LocOfFirstBar = 6;
            lng.Length = 36;
            lng.Depth = 3;
            lng.Spacing = 6;
            p.AddMildTransReinfCommand.Execute(null);
            var trn = p.Member.MildGridTransReinforcement[0];
            trn.BarSize = MildSizes.US_Rebar_5;
            trn.LocOfFirstBar = 3;
            trn.Spacing = 12;
            trn.Depth = 27;
            trn.NoOfBars = 3;

            // Longitudinal run: x from 6/48 = 0.125 to (6+36)/48 = 0.875 at y = (30-3)/30 = 0.9;
            // its area per 12 of width is 0.31 * 12/6 = 0.62. Transverse bars, end-on: x = 3/48,
            // 15/48, 27/48 = 0.0625, 0.3125, 0.5625 at y = (30-27)/30 = 0.1, each 0.31.
            var bars = p.Member.MildReinforcement;
            Assert.Equal(4, bars.Count);
            Assert.Equal(0.125, bars[0].FirstPoint.X, 9);
            Assert.Equal(0.875, bars[0].LastPoint.X, 9);
            Assert.Equal(0.9, bars[0].FirstPoint.Y, 9);
            Assert.Equal(0.62, bars[0].Reinforcement.Area, 9);
            Assert.Equal(new[] { 0.0625, 0.3125, 0.5625 }, bars.Skip(1).Select(b => b.FirstPoint.X).ToArray());
            Assert.All(bars.Skip(1), b => Assert.Equal(0.1, b.FirstPoint.Y, 9));
            Assert.All(bars.Skip(1), b => Assert.Equal(0.31, b.Reinforcement.Area, 9));
        }

        [Fact]
        public void StripFootingKeepsItsEditedLoadCombinationsWhenReadBack()
        {
            // The project file is a BinaryFormatter stream of the footing; DeepClone goes through
            // the same write and read. A combination the user added must come back with it.
            var p = new StripFootingProject();
            int defaults = p.Member.LoadCombinations.Collection.Count;
            p.AddCombinationCommand.Execute(null);
            p.Member.LoadCombinations.Collection.Last().D = 0.7;

            var read = System.CopyExtensions.DeepClone(p.Member);

            Assert.Equal(defaults + 1, read.LoadCombinations.Collection.Count);
            Assert.Equal(0.7, read.LoadCombinations.Collection.Last().D, 9);
        }
    }
}
