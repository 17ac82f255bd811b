/*
 * Adds end-point accessors and a copy method to LocatedReinforcement. FirstPoint and LastPoint
 * read the two ends of the Centroids list and return null when the list is empty.
 */
using Renledex.Core.Geometry;
using Renledex.Core.Reinforcement;
using System;
using System.Collections.Generic;
using System.Linq;
using Renledex.Core.Interfaces;

namespace Renledex.Core.Reinforcement
{
    /// <summary>
    /// Linearly Located Reinforcement
    /// </summary>
    [Serializable]
    public class LinearLocatedReinforcement<T> : LocatedReinforcement<T> where T : IInteroperable<T>, ICopy<T>
    {
        public LinearLocatedReinforcement() { }

        public Point3D FirstPoint
        {
            get
            {
                if (Centroids.Count() > 0)
                    return Centroids[0];
                else
                    return null;
            }
        }

        public Point3D LastPoint
        {
            get
            {
                if (Centroids.Count() > 0)
                    return Centroids[Centroids.Count() - 1];
                else
                    return null;
            }
        }

        internal LinearLocatedReinforcement<T> Copy()
        {
            // Builds a new list and calls Copy on each centroid, keeping their order, and on
            // Reinforcement, instead of reusing the original list.
            var p = new LinearLocatedReinforcement<T>();
            p.Centroids = new List<Point3D>();
            foreach (var c in Centroids)
                p.Centroids.Add(c.Copy());
            p.Reinforcement = Reinforcement.Copy();
            return p;
        }
    }
}
