/*
 * Holds a wall surcharge defined by side, distribution type, magnitude, start and end positions
 * and load case, and raises a change notification through SetField whenever one of them is set.
 */
using System;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;

namespace Renledex.Core.Force
{
    public class WallSurchargeLoadEntity : StaticEntity
    {

        #region Public Properties
        /// <summary>
        /// Side and Type take the first enum value, Left and Uniform, until they are set.
        /// </summary>
        public WallSurchargeSide Side
        {
            get { return side; }
            set { SetField(ref side, value, "Side"); }
        }

        public WallSurchargeType Type
        {
            get { return type; }
            set { SetField(ref type, value, "Type"); }
        }

        public Double Magnitude
        {
            get { return magnitude; }
            set { SetField(ref magnitude, value, "Magnitude"); }
        }

        /// <summary>
        /// StartLoc and EndLoc are stored as given; the setters neither order nor clamp them, so a
        /// caller that needs start before end must arrange it.
        /// </summary>
        public Double StartLoc
        {
            get { return startLoc; }
            set { SetField(ref startLoc, value, "StartLoc"); }
        }

        public Double EndLoc
        {
            get { return endLoc; }
            set { SetField(ref endLoc, value, "EndLoc"); }
        }


        /// <summary>
        /// Typed as Enum, so it can hold a value from any enum type; it is null until set.
        /// </summary>
        public Enum LoadCase
        {
            get { return loadCase; }
            set { SetField(ref loadCase, value, "LoadCase"); }
        }
        #endregion

        #region Private fields
        WallSurchargeSide side;

        WallSurchargeType type;

        Double magnitude;

        Double startLoc;

        Double endLoc;


        /// <summary>
        /// Backing field for LoadCase; as a reference-typed Enum, it holds the value boxed.
        /// </summary>
        Enum loadCase;
        #endregion

    }

}
