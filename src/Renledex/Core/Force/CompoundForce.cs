/*
 * Combines any number of child forces into one force. Its components, moments about a point and
 * integrals between two points are the sums of the children's values. Children are added with Add
 * and removed together with the internal Clear. Every query walks the current list, so results
 * follow later additions with nothing cached. Component setters throw NotSupportedException, so
 * the total changes only through its children, and with no children every sum is zero.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renledex.Core.Force
{
    using Renledex.Core.Entity;
    using Geometry;
    using Renledex.Core.LinAlg;
    /// <summary>
    /// data contained in this structure represents force and moment
    /// along a finite element
    /// </summary>
    [Serializable]
    public class CompoundForce : AbstractForce
    {
        /// <summary>
        /// Holds child forces in insertion order; a duplicate is kept and counted each time it
        /// appears.
        /// </summary>
        private List<AbstractForce> forces;

        public CompoundForce() : base()
        {
            forces = new List<AbstractForce>();
        }

        /// <summary>
        /// The generic constraint accepts any AbstractForce subtype; the same instance added twice
        /// contributes twice to every sum.
        /// </summary>
        public void Add<T>(T force) where T : AbstractForce
        {
            forces.Add(force);
        }


        public override double xComponent
        {
            get
            {
                // Example: children with xComponent 2 and -5 give a total of -3.
                double ret = 0;
                foreach(AbstractForce force in forces)
                {
                    ret += force.xComponent;
                }
                return ret;
            }
            set
            {
                // A summed total has no single child to assign the value to, so assignment is
                // refused.
                throw new NotSupportedException();
            }
        }

        public override double yComponent
        {
            get
            {
                double ret = 0;
                foreach(AbstractForce force in forces)
                {
                    ret += force.yComponent;
                }
                return ret;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public override double zComponent
        {
            get
            {
                double ret = 0;
                foreach(AbstractForce force in forces)
                {
                    ret += force.zComponent;
                }
                return ret;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public override double[] Components
        {
            get
            {
                // Relies on each child's Components having at least three entries; an empty list
                // yields {0, 0, 0}.
                double[] f = new double[3];
                foreach (AbstractForce force in forces)
                {
                    double[] ret = force.Components;
                    for(int i = 0; i < 3; i++)
                    {
                        f[i] += ret[i];
                    }
                }
                return f;
            }
        }


        public override void MomentAbout(ref Vector mom, Point pt)
        {
            // Zeroing first makes the result the children's sum alone rather than adding to
            // whatever mom held on entry.
            mom.Zero();
            // One scratch vector is passed to every child, and its three entries are added into
            // mom after each call.
            Vector moment = new Vector(3);
            foreach (AbstractForce force in forces)
            {                
                force.MomentAbout(ref moment, pt);
                for (int i = 0; i < 3; i++)
                {
                    mom.data[i] += moment.data[i];
                }
            }
        }

        public override double[] MomentAbout(Point pt)
        {
            double[] m = new double[3];
            foreach (AbstractForce force in forces)
            {
                double[] ret = force.MomentAbout(pt);
                for (int i = 0; i < 3; i++)
                {
                    m[i] += ret[i];
                }
            }
            return m;
        }

        internal void Clear()
        {
            this.forces.Clear();
        }

        /// <summary>
        /// Adds each child's integral over the same x0 to x range, so the total is zero when the
        /// list is empty.
        /// </summary>
        public override double IntegrateX(Point x0, Point x)
        {
            double ret = 0;
            foreach (AbstractForce force in forces)
            {
                ret += force.IntegrateX(x0, x);
            }
            return ret;
        }

        public override double IntegrateY(Point x0, Point x)
        {
            double ret = 0;
            foreach (AbstractForce force in forces)
            {
                ret += force.IntegrateY(x0, x);
            }
            return ret;
        }

        public override double IntegrateZ(Point x0, Point x)
        {
            double ret = 0;
            foreach (AbstractForce force in forces)
            {
                ret += force.IntegrateZ(x0, x);
            }
            return ret;
        }
    }
}
