namespace Renledex.Core.Force
{
    using Renledex.Core.Entity;
    using Renledex.Core.LinAlg;
    using Geometry;
    /// <summary>
    /// AbstractForce base class
    /// Concrete classes can be either point forces or intensely
    /// varying classes such as surface forces 
    /// </summary>
    [System.Serializable]
    public abstract class AbstractForce : StaticEntity, IAbstractForce
    {
        /// <summary>
        /// Each component is the force along one global axis; a compound force reports the sum over
        /// its parts and rejects assignment.
        /// </summary>
        public abstract double xComponent { get; set; }
        public abstract double yComponent { get; set; }
        public abstract double zComponent { get; set; }        
        public string label;                        

        /// <summary>
        /// Holds x, y and z in that order; callers index it 0 to 2.
        /// </summary>
        public abstract double[] Components
        {
            get;
        }

        /// <summary>
        /// Overwrites mom with the moment about pt instead of adding to it.
        /// </summary>
        public abstract void MomentAbout(ref Vector mom, Point pt);
        public abstract double[] MomentAbout(Point pt);
        public abstract double IntegrateX(Point x0, Point x); 
        public abstract double IntegrateY(Point x0, Point x);
        public abstract double IntegrateZ(Point x0, Point x);
    }
}
