using System.ComponentModel;

namespace Renledex.Core.Connection
{
    /// <summary>
    /// The shape of the jumper plate: flat, or bent to run up the standing left plate.
    /// </summary>
    public enum JumperTypes
    {
        [Description("Flat Plate")]FlatPlate,
        [Description("Bent Plate")]BentPlate
    }
}
