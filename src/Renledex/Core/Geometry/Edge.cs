using System;
using System.Collections.Generic;
using Renledex.Core.LinAlg;

namespace Renledex.Core.Geometry
{
    [Serializable]
    public class Edge : LineSegment, IEquatable<Edge>
    {
        /// <summary>
        /// Polygons that share this edge.
        /// </summary>
        public List<Polygon> polygons;

        public Edge()
        {
            this.pts = new Vertex[2];
            this.polygons = new List<Polygon>();
        }
        public Edge(Vertex vertex_a, Vertex vertex_b) : base(vertex_a, vertex_b)
        {
            this.pts = new Vertex[2];
            this.pts[0] = vertex_a;
            this.pts[1] = vertex_b;
            this.polygons = new List<Polygon>();
        }
        /// <summary>
        /// Fills V with the first point minus the second, so it points from pts[1] to pts[0]; V
        /// must already hold three components.
        /// </summary>
        public void Direction(ref Vector V)
        {
            V.data[0] = this.pts[0].coor.data[0] - this.pts[1].coor.data[0];
            V.data[1] = this.pts[0].coor.data[1] - this.pts[1].coor.data[1];
            V.data[2] = this.pts[0].coor.data[2] - this.pts[1].coor.data[2];
        }
        #region Equal

        /// <summary>
        /// <para>Compares the current object with another object of the same type.</para>
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns><para>true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.</para></returns>
        public bool Equals(Edge other)
        {
            if (other == null) return false;
            // An edge with a missing endpoint is never equal to anything, itself included.
            if (this.pts[0] == null || this.pts[1] == null) return false;
            if (other.pts[0] == null || other.pts[1] == null) return false;

            // Same endpoints in either order are equal, so an edge matches its reverse. Endpoints
            // are compared with the Vertex == operator.
            if (this.pts[0] == other.pts[0] && this.pts[1] == other.pts[1]) return true;
            if (this.pts[0] == other.pts[1] && this.pts[1] == other.pts[0]) return true;

            return false;
        }


        /// <summary>
        /// <para>Determines whether the specified Object is equal to the current Object.</para>
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object.</param>
        /// <returns><para>true if the specified Object is equal to the current Object; otherwise, false.</para></returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (this.pts[0] == null || this.pts[1] == null) return false;

            Edge p = obj as Edge;
            if ((object)p == null) return false;

            if (p.pts[0] == null || p.pts[1] == null) return false;

            return Equals(p);
        }



        /// <summary>
        /// <para>Determines whether an instance of the Edge class is equal to another Object.</para>
        /// </summary>
        /// <param name="edge1">The Edge1 to compare.</param>
        /// <param name="edge2">The Edge2 to compare.</param>
        /// <returns>true if the Edge1 is equal to the Edge2; otherwise, false.</returns>
        public static bool operator ==(Edge edge1, Edge edge2)
        {
            Edge a = edge1;
            // With both sides non-null this defers to Equals; otherwise object.Equals makes two
            // nulls equal and null against an edge unequal.
            if ((object)a != null && (object)edge2 != null) return edge1.Equals(edge2);
            return object.Equals(edge1, edge2);
        }

        /// <summary>
        /// <para>Determines whether an instance of the Edge class is not equal to another Object.</para>
        /// </summary>
        /// <param name="edge1">The Edge1 to compare.</param>
        /// <param name="edge2">The Edge2 to compare.</param>
        /// <returns>true if the Edge1 is not equal to the Edge2; otherwise, false.</returns>
        public static bool operator !=(Edge edge1, Edge edge2)
        {
            // These == comparisons call the Edge operator, which handles null without recursing
            // into this one.
            if (edge1 == null || edge2 == null) return !object.Equals(edge1, edge2);
            return !edge1.Equals(edge2);
        }

        /// <summary>
        /// <para>Serves as a hash function for a particular type.</para>
        /// </summary>
        /// <returns>A hash code for the current Object.</returns>
        public override int GetHashCode()
        {
            // Addition is order-independent, so reversed edges hash the same, as their equality
            // requires. Throws if an endpoint is null.
            return pts[0].GetHashCode() + pts[1].GetHashCode();
        }

        #endregion Equal
    }
}
