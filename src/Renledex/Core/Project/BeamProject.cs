/*
 * Declares a project kind for beams that adds nothing to the base Project.
 */
using Renledex.Core.Reinforcement;

namespace Renledex.Core.Project
{
    public class BeamProject : Project
    {
        public BeamProject() : base() { }
    }
}
