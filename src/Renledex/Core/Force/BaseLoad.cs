namespace Renledex.Core.Force
{
    using Renledex.Core.Entity;
    using Geometry;
    /// <summary>
    /// The Base Load Class is the foundation of any load type.
    /// This class is abstract, and cannot be instantiated.
    /// </summary>
    [System.Serializable]
    public abstract class BaseLoad : StaticEntity
    {
        /// <summary>
        /// Force components along the global axes, paired with the moments Mx, My and Mz below.
        /// </summary>
        abstract public double Fx { get; set; }
        abstract public double Fy { get; set; }
        abstract public double Fz { get; set; }

        abstract public double Mx { get; set; }
        abstract public double My { get; set; }
        abstract public double Mz { get; set; }


        /// <summary>
        /// Point where the force and moments act.
        /// </summary>
        abstract public Point3D Location { get; set; }

        abstract public bool IsZero();
    }
}
