using Renledex.Core.Project;
using Xunit;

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
            var project = new CompressionProject();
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
    }
}
