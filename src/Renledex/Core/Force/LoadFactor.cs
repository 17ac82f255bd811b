using System;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Utilities;

namespace Renledex.Core.Force
{
    [Serializable]
    public class LoadFactor : StaticEntity
    {
        /// <summary>
        ///     The unit of the load factor is ().
        /// </summary>
        public double Min
        {
            get { return min; }
            set { SetField(ref min, value, "Min"); }
        }

        /// <summary>
        ///     The unit of the load factor is ().
        /// </summary>
        public double Max
        {
            get { return max; }
            set { SetField(ref max, value, "Max"); }
        }

        #region Private fields
        double min;

        /// <summary>
        /// Starts at 1 so that a new factor leaves the load unscaled until it is set.
        /// </summary>
        double max = 1;
        #endregion

    }
}
