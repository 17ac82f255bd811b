namespace Renledex.Core.BoundaryConditions
{
    /// <summary>
    /// The six degrees of freedom of a node, in the column order of the analysis arrays (0 to 5).
    /// </summary>
    public enum DegreesOfFreedom
    {
        XTranslation,
        YTranslation,
        ZTranslation,
        XRotation,
        YRotation,
        ZRotation
    }
}
