using System.Linq;
using Renledex.Core.Reinforcement;
using Renledex.Core.Interfaces;
using Renledex.Core.Math;
using System.ComponentModel;

namespace Renledex.Core.Material
{    
    /// <summary>
    /// This interface may or may not be a good idea. I think maybe the material curves and forces should be decoupled from 
    /// each other. But, for now it seems to work okay.
    /// </summary>
    public interface IStressStrain : IRenledexWrite, IRenledexRead<IStressStrain>, IInteroperable<IStressStrain>
    {
        /// <summary>
        /// GetStress returns the stress for strain e.
        /// </summary>
        double GetStress(double e);
    }

    /// <summary>
    /// The concrete weight classes follow the ACI terms for all-lightweight, sand-lightweight and
    /// normalweight concrete.
    /// </summary>
    public enum ConcreteTypes{
        [Description("All-lightweight")]AllLightweight, 
        [Description("Sand lightweight")]SandLightweight,
        [Description("Normalweight")]Normalweight
    }

}
