/*
 * A series that adds a MetaData list, created empty, to the inherited plotting data. Each entry
 * holds a load-combinations string, a demand and a capacity.
 */
using Renledex.Core.Geometry;
using System.Collections.Generic;
using System.Windows;

namespace Renledex.Graphics.Graphs.Series
{
    public class UtilzationSeries : BaseSeries
    {
        public class UtilizationSeriesMetaData
        {
            public string LoadCombinations;
            public double Demand;
            public double Capacity;
        }

        public List<UtilizationSeriesMetaData> MetaData;

        public UtilzationSeries()
        {
            MetaData = new List<UtilizationSeriesMetaData>();
        }
    }
}
