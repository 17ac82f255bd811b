/*
 * Holds a surcharge magnitude, its load case and its side location, and raises a change
 * notification through SetField on each set.
 */
using System;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Core.Members;

namespace Renledex.Core.Force
{
    [Serializable]
    public class SurchargeLoadEntity : StaticEntity
    {
        public SurchargeLoadEntity()
        {
            // New instances start at Interior instead of the enum's default value.
            Location = SideLocation.Interior;
        }

        public Double Magnitude
        {
            get { return magnitude; }
            set { SetField(ref magnitude, value, "Magnitude"); }
        }

       
        /// <summary>
        /// Typed as Enum, so a value of any enum type can be held; it is null until set.
        /// </summary>
        public Enum LoadCase
        {
            get { return loadCase; }
            set { SetField(ref loadCase, value, "LoadCase"); }
        }

        public SideLocation Location
        {
            get { return location; }
            set { SetField(ref location, value, "Location"); }
        }

        #region Private fields
        double magnitude;


        Enum loadCase;

        SideLocation location;
        #endregion

    }
}
