using System;
using System.Collections.Generic;
using System.Linq;

namespace Renledex.Utilities
{
    /// <summary>
    /// A list of doubles built from its values, with the largest of them.
    /// </summary>
    [Serializable]
    public class DoubleList : List<double>
    {
        public DoubleList(params double[] values) : base(values) { }

        public double Max
        {
            get { return Enumerable.Max(this); }
        }
    }
}
