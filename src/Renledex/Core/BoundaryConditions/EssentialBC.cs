/*
 * Two boundary-condition entities tied to a point and a degree of freedom: EssentialBC prescribes
 * a displacement there, and PartialRestraint a stiffness. Each passes its Location handler to
 * SetField, so a change inside the point is re-raised as a Location change on the owning entity.
 * Each also keeps an AnalysisNodeNumber for the analysis side.
 */
using Renledex.Core.Entity;
using Renledex.Core.Geometry;
using System.ComponentModel;

namespace Renledex.Core.BoundaryConditions
{
    public class EssentialBC : StaticEntity
    {
        public EssentialBC()
        {
            // Assigned through the property, not the field, so the starting point goes through
            // SetField with the Location handler.
            Location = new Point3D();
        }

        Point3D location;
        public Point3D Location
        {
            get { return location; }
            set { this.SetField(ref location, value, location_PropertyChanged); }
        }

        void location_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Location");
        }

        DegreesOfFreedom dof;
        public DegreesOfFreedom DoF
        {
            get { return dof; }
            set { this.SetField(ref dof, value); }
        }

        double displacement;
        public double Displacement
        {
            get { return displacement; }
            set { this.SetField(ref displacement, value); }
        }

        /// <summary>
        /// Plain public field, so assigning it bypasses SetField.
        /// </summary>
        public int AnalysisNodeNumber;
    }

    public class PartialRestraint:StaticEntity
    {
        /// <summary>
        /// Location is left unset here, unlike EssentialBC, which starts at a new Point3D.
        /// </summary>
        public PartialRestraint()
        {

        }

        Point3D location;
        public Point3D Location
        {
            get { return location; }
            set { this.SetField(ref location, value, location_PropertyChanged); }
        }

        void location_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Location");
        }

        DegreesOfFreedom dof;
        public DegreesOfFreedom DoF
        {
            get { return dof; }
            set { this.SetField(ref dof, value); }
        }

        double stiffness;
        public double Stiffness
        {
            get { return stiffness; }
            set { this.SetField(ref stiffness, value); }
        }

        public int AnalysisNodeNumber;
    }
}
