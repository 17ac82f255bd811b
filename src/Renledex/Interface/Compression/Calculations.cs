/*
 * Holds two sets of figures for a compression performance summary: the controlling case's
 * capacity, demand, design parameter, percent composite and utilization, and the compression and
 * tension demands with their limits. Each stored value is written through the inherited SetField.
 * The pass flags are worked out from the stored values each time they are read and are not kept in
 * fields.
 */
using Renledex.Core.Entity;
using Renledex.Utilities;

namespace Renledex.Interface.Compression
{
    public class PerformanceSummaryControllingCase : StaticEntity
    {
        #region Fields

        private double _Capacity;
        private double _Demand;
        private Core.Members.DesignParameters _Parameter;
        private double _PercentComposite;
        private double _Utilization;

        #endregion Fields

        #region Properties

        public double Capacity
        {
            get { return _Capacity; }
            set { SetField(ref _Capacity, value, () => Capacity); }
        }

        public double Demand
        {
            get { return _Demand; }
            set { SetField(ref _Demand, value, () => Demand); }
        }

        public Core.Members.DesignParameters Parameter
        {
            get { return _Parameter; }
            set { SetField(ref _Parameter, value, () => Parameter); }
        }

        /// <summary>
        /// The attribute names Utilization as the value this flag is computed from.
        /// </summary>
        [DependsOn("Utilization")]
        public bool? Pass
        {
            // The result is never true. It is false only when utilization is above 1 and null
            // otherwise, so both 1.0 and 0.8 give null.
            get
            {
                return Utilization > 1
                    ? false
                    : (bool?) null;
            }
        }

        public double PercentComposite
        {
            get { return _PercentComposite; }
            set { SetField(ref _PercentComposite, value, () => PercentComposite); }
        }

        public double Utilization
        {
            get { return _Utilization; }
            set { SetField(ref _Utilization, value, () => Utilization); }
        }

        #endregion Properties
    }

    public class PerformanceSummaryStresses : StaticEntity
    {
        #region Fields

        private double _CompressionDemand;
        private double _CompressionLimit;
        private double _TensionDemand;
        private double _TensionLimit;

        #endregion Fields

        #region Properties

        public double CompressionDemand
        {
            get { return _CompressionDemand; }
            set { SetField(ref _CompressionDemand, value, () => CompressionDemand); }
        }

        public double CompressionLimit
        {
            get { return _CompressionLimit; }
            set { SetField(ref _CompressionLimit, value, () => CompressionLimit); }
        }

        /// <summary>
        /// The attribute names both compression values as the inputs to this flag.
        /// </summary>
        [DependsOn("CompressionDemand", "CompressionLimit")]
        public bool? CompressionPass
        {
            // False only when demand is strictly greater than the limit, so demand 12 against
            // limit 10 gives false while equal values give null. It never returns true.
            get
            {
                return CompressionDemand > CompressionLimit
                    ? false
                    : (bool?)null;
            }
        }
        public double TensionDemand
        {
            get { return _TensionDemand; }
            set { SetField(ref _TensionDemand, value, () => TensionDemand); }
        }

        public double TensionLimit
        {
            get { return _TensionLimit; }
            set { SetField(ref _TensionLimit, value, () => TensionLimit); }
        }

        /// <summary>
        /// The attribute names both tension values as the inputs to this flag.
        /// </summary>
        [DependsOn("TensionDemand", "TensionLimit")]
        public bool? TensionPass
        {
            get { return TensionDemand < TensionLimit ? false : (bool?) null; }
        }
        #endregion Properties
    }
}
