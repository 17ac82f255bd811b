/*
 * Chooses calculated or user-defined bearing strength; Calculated is 0 and therefore the default.
 */
using Renledex.Core.Geometry;
using Renledex.Utilities;

namespace Renledex.Core.Foundations
{
    public enum BearingStrength { [System.ComponentModel.Description("Calculated")]Calculated, [System.ComponentModel.Description("User-Defined")]UserDefined }
}
