/*
 * Rebuilds a compression member's output by building a fresh OutputData from the project, moving
 * the current output's additional sections into it, running the analysis and result steps in
 * sequence, and only then replacing Output.
 */
using Renledex.Core;
using Renledex.Core.Project;
using Renledex.Utilities.RangeValidation;
using Renledex.Core.Interfaces;
using Renledex.Core.Reinforcement;
using Renledex.Interface.Compression;
using Renledex.Core.Entity;

namespace Renledex.Core.Members
{
    /// <summary>
    /// Properties and methods of a compression member, such as a strut, pile, or column.
    /// </summary>
    public partial class CompressionMember : StaticEntity, IRenledexRead<CompressionMember>, IRenledexWrite
    {
        #region Public Methods and Functions
        /// <summary>
        /// Calculate output data.
        /// </summary>
        /// <param name="project">Compression project holding the member.</param>
        public void UpdateOutputData(CompressionProject project)
        {
            OutputData output = new OutputData(project.Member);
            ControllingLoadCombinationResultProperties controlling = output.ControllingResults;
            // The project is attached to the controlling results before any result step runs.
            controlling.Project = project;

            output.CreateControlSectionResults(project);

            // Sections added to the previous output are carried into the new one.
            foreach (OutputSection section in Output.AdditionalSections)
                output.AdditionalSections.Add(section);

            // Removing index 0 until the count is zero empties the old list, so with three
            // sections it runs three times.
            while (Output.AdditionalSections.Count > 0)
                Output.AdditionalSections.RemoveAt(0);

            output.SetAnalysisResults(project);

            output.CreateStrippingResults(project);
            output.CreateHandlingResults(project);
            output.CreateErectionResults(project);
            output.CreateServiceResults(project);
            output.CreateServiceCombinationResults(project);
            output.CreateLoadCaseResults(project);
            output.CreateLoadCombinationResults(project);

            // Critical sections and reactions are set after every result set exists.
            output.SetCriticalSections(project);
            output.SetReactions(project);

            // Output changes only once every step has finished.
            Output = output;
        }
        #endregion
    }
}
