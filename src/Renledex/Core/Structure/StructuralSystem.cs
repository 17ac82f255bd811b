/*
 * Keeps a frame model as three lists: distinct nodes, distinct members, and one Connection per
 * AddMember call that ties a start point and an end point to a member. Nodes and members are
 * deduplicated with List.Contains, so one member can sit in many connections while being stored
 * once.
 */
using System;
using System.Collections.Generic;
using Renledex.Core.Geometry;
using Renledex.Core.Members;

namespace Renledex.Core.Structure
{
    [Serializable()]
    public class StructuralSystem
    {
        public readonly List<Connection> Connectivity = new List<Connection>();
        public readonly List<StructuralMember> Members = new List<StructuralMember>();


        public readonly List<Point3D> Nodes = new List<Point3D>();
        /// <summary>
        /// Calling this twice with the same arguments adds no node or member but does append a
        /// second, identical connection.
        /// </summary>
        public void AddMember(Point3D start, Point3D end, StructuralMember member)
        {
            if (!this.Nodes.Contains(start))
                this.Nodes.Add(start);
            if (!this.Nodes.Contains(end))
                this.Nodes.Add(end);
            if (!this.Members.Contains(member))
                this.Members.Add(member);
            Connection connection = new Connection(start, end, member);
            this.Connectivity.Add(connection);
        }

        [Serializable]
        public class Connection
        {
            public readonly Point3D end;
            public readonly StructuralMember member;
            public readonly Point3D start;
            public Connection(Point3D Start, Point3D End, StructuralMember Member)
            {
                this.start = Start;
                this.end = End;
                this.member = Member;
            }
        }
    }
}
