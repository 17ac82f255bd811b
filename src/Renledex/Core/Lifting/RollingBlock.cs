using Renledex.Core.Entity;
using Renledex.Core.Geometry;
using Renledex.Core.Interfaces;

namespace Renledex.Core.Lifting
{
    /// <summary>
    /// Block in a lifting rig with one connection above and one below, each either a sling, a
    /// member or a crane.
    /// </summary>
    public class RollingBlock : StaticEntity
    {
        //---Enums---

        /// <summary>
        /// Describes the condition of the connection of the rolling block to a given element.
        /// </summary>
        public enum RollingBlockConnection : int
        {
            /// <summary>
            /// The connection is to a sling, if there is no sling, then an error has occurred.
            /// </summary>
            Sling = 0,
            /// <summary>
            /// The connectino is to a structural member.
            /// </summary>
            Member = 1,
            /// <summary>
            /// The connection is to a crane.
            /// </summary>
            Crane = 2,
        }

        //---Access---
        private RollingBlockConnection _BottomConnection;

        /// <summary>
        /// Only meaningful when BottomConnection is Sling.
        /// </summary>
        private Sling _BottomSling;
        private Point2D _Location;
        private RollingBlockConnection _TopConnection;

        /// <summary>
        /// Only meaningful when TopConnection is Sling.
        /// </summary>
        private Sling _TopSling;

        //---Properties---
        public RollingBlockConnection BottomConnection
        {
            get { return _BottomConnection;}
            // SetField is expected to raise change notification under the given property name, so
            // the names must match the property names.
            set {this.SetField(ref _BottomConnection, value, "BottomConnection");}
        }

        public Sling BottomSling
        {
            get { return _BottomSling;}
            set {this.SetField(ref _BottomSling, value, "BottomSling");}
        }

        public Point2D Location
        {
            get { return _Location;}
            set {this.SetField(ref _Location, value, "Location");}
        }

        public RollingBlockConnection TopConnection
        {
            get { return _TopConnection;}
            set {this.SetField(ref _TopConnection, value, "TopConnection");}
        }

        public Sling TopSling
        {
            get { return _TopSling;}
            set {this.SetField(ref _TopSling, value, "TopSling");}
        }

        public void AddSlingBelow()
        {
            // Replaces any existing bottom sling; the sling is set before the connection type so
            // the Sling state never exists without a sling.
            var s = new Sling();
            BottomSling = s;
            BottomConnection = RollingBlockConnection.Sling;
        }
    }
}
