using System.Linq;
using Renledex.Core.Project;
using Xunit;

namespace CallaDor.Tests
{
    public class ProjectCommandTests
    {
        /// <summary>
        /// The materials that the design criteria page adds, selects and removes through the
        /// project's commands.
        /// </summary>
        [Fact]
        public void SteelMaterialsAreAddedAndOnlyTheSelectedOnesRemoved()
        {
            var project = new CompressionProject();
            // Counts are compared with the starting count, since a new project may already hold
            // materials.
            int before = project.Member.MildMaterialsProps.Count;
            project.AddSteelMaterialCommand.Execute(null);
            project.AddSteelMaterialCommand.Execute(null);
            Assert.Equal(before + 2, project.Member.MildMaterialsProps.Count);
            // Added materials start unselected, so nothing can be removed yet.
            Assert.False(project.RemoveSteelMaterialCommand.CanExecute(null));

            // Only the last material is selected, so the test shows that unselected ones stay.
            var chosen = project.Member.MildMaterialsProps.Last();
            chosen.Selected = true;
            Assert.True(project.RemoveSteelMaterialCommand.CanExecute(null));
            project.RemoveSteelMaterialCommand.Execute(null);

            Assert.Equal(before + 1, project.Member.MildMaterialsProps.Count);
            Assert.DoesNotContain(chosen, project.Member.MildMaterialsProps);
            Assert.False(project.RemoveSteelMaterialCommand.CanExecute(null));
        }
    }
}
