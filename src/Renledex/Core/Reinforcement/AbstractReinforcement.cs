/*
 * Describes steel reinforcement in two ways: as instances whose subclasses supply area, diameter
 * and bend diameter, and through static lookups keyed by reinforcement type, specification and
 * size. The static Area, Diameter and MinimumSize methods route each type and specification pair
 * to the matching Rebar or Mesh table, and throw for any pair they do not handle. BendDiameter for
 * mesh has no table of its own, so it borrows the bend diameter of a rebar size chosen by
 * comparing areas. Instances re-raise changes inside their steel object under a prefixed property
 * name.
 */
using System;
using System.Linq;
using Renledex.Utilities;

namespace Renledex.Core.Reinforcement
{
    /// <summary>
    /// Subclasses supply Area, Diameter and BendDiameter, and UnitWeight is derived from Area
    /// alone, so a subclass that overrides only Area still gets a matching weight.
    /// </summary>
    [Serializable]
    public abstract class AbstractReinforcement : Entity.StaticEntity
    {
        private Material.Steel steelProperties;
        private bool epoxyCoated;
        #region public methods

        public AbstractReinforcement()
        {
      // Assigned through the property rather than the field so that SetField is also handed the
      // change handler for the new steel object.
      SteelProperties = new Material.Steel();
    }

        public abstract double Area();
        public abstract double Diameter();
        public abstract double BendDiameter();

        /// <summary>
        /// Weight in lb/ft of a steel bar of this area at 490 pcf: A / 144 × 490.
        /// </summary>
        public virtual double UnitWeight()
        {
            // For example, an area of 0.20 gives 0.20 / 144 × 490 ≈ 0.681.
            return Area() / 144.0 * 490.0;
        }

        public Material.Steel SteelProperties
        {
            get { return steelProperties; }
            set { this.SetField(ref steelProperties, value, steelProperties_PropertyChanged); }
        }

        /// <summary>
        /// Re-raises a change to property X of the steel object as "SteelProperties.X" on this
        /// reinforcement, so listeners of this object see nested edits.
        /// </summary>
        void steelProperties_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(string.Format("SteelProperties.{0}", e.PropertyName));
        }

    public bool EpoxyCoated
    {
      get { return epoxyCoated; }
      set { this.SetField(ref epoxyCoated, value); }
    }

        /// <summary>
        /// Rebar passes the specification on to Rebar.MinimumSize, which handles it itself. Mesh is
        /// handled here for US and Metric only, and any other specification throws.
        /// </summary>
        public static double MinimumSize(Types type, Specification spec)
        {
            switch (type)
            {
                case Types.Rebar:
                    return Rebar.MinimumSize(spec);

                case Types.Mesh:
                    switch(spec)
                    {
                        case Specification.US:
                            return Mesh.UScustomary.MinimumSize();

                        case Specification.Metric:
                            return Mesh.Metric.MinimumSize();
                        default:
                            throw new Exception("Type of " + type.ToString() + " with sepecification of " + spec.ToString() + " not supported");
                    }

                default:
                    throw new Exception("Type of " + type.ToString() + " with sepecification of " + spec.ToString() + " not supported");
            }
        }

        /// <summary>
        /// Rebar sizes are truncated to int before lookup, so a size of 4.7 is looked up as 4. Mesh
        /// sizes are passed through as doubles. Canadian is accepted for rebar but throws for mesh.
        /// </summary>
        public static double Area(Types type, Specification spec, double size)
        {
            switch (type)
            {
                case Types.Rebar:
                    switch (spec)
                    {
                        case Specification.US:
                            return Rebar.UScustomary.Area((int)size);

                        case Specification.Metric:
                            return Rebar.Metric.Area((int)size);

                        case Specification.Canadian:
                            return Rebar.Canadian.Area((int)size);

                        default:
                            throw new Exception("Type of " + type.ToString() + " with sepecification of " + spec.ToString() + " not supported");
                    }

                case Types.Mesh:
                    switch (spec)
                    {
                        case Specification.US:
                            return Mesh.UScustomary.Area(size);

                        case Specification.Metric:
                            return Mesh.Metric.Area(size);

                        default:
                            throw new Exception("Type of " + type.ToString() + " with sepecification of " + spec.ToString() + " not supported");
                    }

                default:
                    throw new Exception("Type of " + type.ToString() + " with sepecification of " + spec.ToString() + " not supported");
            }
        }

        /// <summary>
        /// Follows the same routing and truncation as Area, so a pair that works for one of the two
        /// methods works for the other.
        /// </summary>
        public static double Diameter(Types type, Specification spec, double size)
        {
            switch (type)
            {
                case Types.Rebar:
                    switch (spec)
                    {
                        case Specification.US:
                            return Rebar.UScustomary.Diameter((int)size);

                        case Specification.Metric:
                            return Rebar.Metric.Diameter((int)size);

                        case Specification.Canadian:
                            return Rebar.Canadian.Diameter((int)size);

                        default:
                            throw new Exception("Type of " + type.ToString() + " with sepecification of " + spec.ToString() + " not supported");
                    }

                case Types.Mesh:
                    switch (spec)
                    {
                        case Specification.US:
                            return Mesh.UScustomary.Diameter(size);

                        case Specification.Metric:
                            return Mesh.Metric.Diameter(size);

                        default:
                            throw new Exception("Type of " + type.ToString() + " with sepecification of " + spec.ToString() + " not supported");
                    }

                default:
                    throw new Exception("Type of " + type.ToString() + " with sepecification of " + spec.ToString() + " not supported");
            }
        }

        public static double BendDiameter(Types type, Specification spec, double size)
        {
            // Zero marks "no rebar size chosen yet" for the mesh branch below. The rebar branch
            // returns before it is used.
            double result = 0;

            switch (type)
            {
                case Types.Rebar:
                    switch (spec)
                    {
                        case Specification.US:
                            return Rebar.UScustomary.BendDiameter((int)size);

                        case Specification.Metric:
                            return Rebar.Metric.BendDiameter((int)size);

                        case Specification.Canadian:
                            return Rebar.Canadian.BendDiameter((int)size);

                        default:
                            throw new Exception("Type of " + type.ToString() + " with sepecification of " + spec.ToString() + " not supported");
                    }

                case Types.Mesh:
                    // Picks the first size in BarSizes(spec) whose rebar area is strictly greater
                    // than the mesh area. For example, if the listed bars had areas 0.11, 0.20 and
                    // 0.31 and the mesh area were 0.20, the 0.31 bar would be chosen, because an
                    // equal area does not qualify.
                    double Area = AbstractReinforcement.Area(type, spec, size);
                    int[] values = Rebar.BarSizes(spec);

                    for (int i = 0; i < values.Length; i++)
                    {
                        int candidate = values[i];
                        if (Area < AbstractReinforcement.Area(Types.Rebar, spec, candidate))
                        {
                            result = candidate;
                            break;
                        }
                    }

                    // If no listed bar is larger than the mesh, the last size in the list is used
                    // instead.
                    if (result == 0)
                        result = Enumerable.Last<int>(Rebar.BarSizes(spec));

                    // The chosen size is then looked up as rebar, so Canadian, which has no mesh
                    // table in Area, throws here even though Canadian rebar exists.
                    switch (spec)
                    {
                        case Specification.US:
                            return AbstractReinforcement.BendDiameter(Types.Rebar, spec, result);

                        case Specification.Metric:
                            return AbstractReinforcement.BendDiameter(Types.Rebar, spec, result);

                        default:
                            throw new Exception("Type of " + type.ToString() + " with sepecification of " + spec.ToString() + " not supported");
                    }

                default:
                    throw new Exception("Type of " + type.ToString() + " with sepecification of " + spec.ToString() + " not supported");
            }
        } 
        #endregion
    }
}
