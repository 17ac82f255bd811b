/*
 * Models a sling as two legs running from a top rolling block down to two bottom blocks, and
 * either bottom block may carry a further sling, so slings form a tree. Recursive walks gather the
 * slings and end blocks below this one. The geometry helpers treat the top as a point on an
 * ellipse whose foci are the two bottom blocks. SetDefaultConfiguration re-places tops at their
 * symmetric default until no sling moves.
 */
using System;
using System.Collections.Generic;
using Renledex.Core.Entity;
using Renledex.Core.Geometry;

namespace Renledex.Core.Lifting
{
    using Math = System.Math;
    public class Sling : StaticEntity
    {
        public RollingBlock BottomConnection1 { get => _BottomConnection1; set => SetField(ref _BottomConnection1, value); }
        public RollingBlock BottomConnection2 { get => _BottomConnection2; set => SetField(ref _BottomConnection2, value); }
        public RollingBlock TopConnection { get => _TopConnection; set => SetField(ref _TopConnection, value); }

        private RollingBlock _BottomConnection1;
        private RollingBlock _BottomConnection2;
        private RollingBlock _TopConnection;

        /// <summary>
        /// Collects slings depth-first below each bottom block that connects to a sling, then
        /// appends this one, so deeper slings come before their parents.
        /// </summary>
        public List<Sling> AllSlings()
        {
            var Slings = new List<Sling>();
            if (BottomConnection1.BottomConnection == RollingBlock.RollingBlockConnection.Sling)
            {
                Slings.AddRange(BottomConnection1.BottomSling.AllSlings());
            }
            if (BottomConnection2.BottomConnection == RollingBlock.RollingBlockConnection.Sling)
            {
                Slings.AddRange(BottomConnection2.BottomSling.AllSlings());
            }
            Slings.Add(this);
            return Slings;
        }
        /// <summary>
        /// For total leg length l and bottom spacing c, a is the height of the ellipse apex above
        /// the bottom midpoint and b is half of l; with l = 10 and c = 6, a = sqrt(64)/2 = 4 and b
        /// = 5.
        /// </summary>
        public void GetEllipseCoefficients(double l, out double a, out double b)
        {
            a = 0;
            double c = BottomConnection1.Location.DistanceTo(BottomConnection2.Location);
            // When l is shorter than the spacing the legs cannot reach across, and a stays 0.
            if (l >= c)
            {
                a = Math.Sqrt(l * l - c * c) / 2;
            }
            b = l / 2;
        }
        /// <summary>
        /// Lists both bottom blocks; when recurse is set it also lists every block under the slings
        /// hanging from them, intermediate blocks included.
        /// </summary>
        public List<RollingBlock> GetEnds(bool recurse)
        {
            var Blocks = new List<RollingBlock>();
            Blocks.Add(this.BottomConnection1);
            Blocks.Add(this.BottomConnection2);
            if (recurse)
            {
                if (BottomConnection1.BottomConnection == RollingBlock.RollingBlockConnection.Sling)
                {
                    Blocks.AddRange(BottomConnection1.BottomSling.GetEnds(recurse));
                }
                if (BottomConnection2.BottomConnection == RollingBlock.RollingBlockConnection.Sling)
                {
                    Blocks.AddRange(BottomConnection2.BottomSling.GetEnds(recurse));
                }
            }
            return Blocks;
        }
        public double GetLength()
        {
            double l1 = TopConnection.Location.DistanceTo(BottomConnection1.Location);
            double l2 = TopConnection.Location.DistanceTo(BottomConnection2.Location);
            return l1 + l2;
        }

        /// <summary>
        /// Keeps only the ends that attach to a member rather than to another sling.
        /// </summary>
        public List<RollingBlock> GetTerminalEnds()
        {
            var Blocks = new List<RollingBlock>();
            foreach (RollingBlock block in GetEnds(true))
            {
                if (block.BottomConnection == RollingBlock.RollingBlockConnection.Member)
                {
                    Blocks.Add(block);
                }

            }
            return Blocks;
        }
        /// <summary>
        /// Get minimum sling length.
        /// </summary>
        /// <returns></returns>
        public double MinimumLength()
        {
            return BottomConnection1.Location.DistanceTo(BottomConnection2.Location);
        }
        /// <summary>
        /// Set sling default location for the given length.
        /// </summary>
        public bool SetDefaultLocation(double l)
        {
            double a, b;
            GetEllipseCoefficients(l, out a, out b);
            // Builds the offset in a frame aligned with the bottom line, then rotates it by that
            // line's angle; bottoms at (0,0) and (6,0) with l = 10 put the top at (3,4), each leg
            // 5.
            double theta = (new LineSegment2D(BottomConnection1.Location, BottomConnection2.Location)).Angle();
            Point2D p = new Point2D(BottomConnection1.Location.DistanceTo(BottomConnection2.Location) / 2, a);
            p.Rotate(theta);
            var OldTop = TopConnection.Location;
            TopConnection.Location = new Point2D(BottomConnection1.Location.X + p.X, BottomConnection1.Location.Y + p.Y);
            // Reports whether the top actually moved, using 1e-8 as the tolerance.
            if (OldTop.DistanceTo(TopConnection.Location) < 1e-8)
            {
                return false;
            }
            return true;
        }
        internal void SetDefaultConfiguration(double minLength)
        {
            bool updated;
            do
            {
                updated = false;
                // The list is rebuilt and the scan restarts after each move, and the loop ends
                // only after a full pass moves no top.
                List<Sling> Slings = AllSlings();
                for(int i=0;i < Slings.Count;i++)
                {
                    if (Slings[i].SetDefaultLocation(minLength))
                    {
                        updated = true;
                        break;
                    }
                }
            } while (updated);
        }
    }
}
