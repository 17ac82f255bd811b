using System.Windows;
using System.Linq.Expressions;
using Renledex.Core;
using Renledex.Core.Interfaces;
using Renledex.Utilities;


namespace Renledex.Core.DesignCodes.ACI
{
    /// <summary>
    /// This LoadTypes is separate from Renledex.Core.Force.LoadTypes; a file that imports both
    /// namespaces must qualify the name.
    /// </summary>
    public enum LoadTypes { D, L, W, S, R, E };
}
