/*
 * Holds eight numeric factors for a connection analysis: four load factors defaulting to 1 and
 * four resistance factors defaulting to 0.9 or 0.75. Each property reads its backing field
 * directly and writes through the inherited SetField, passing the field by reference with the
 * property's name.
 */
using Renledex.Core.Entity;
using System;

namespace Renledex.Core.Connection
{
    /// <summary>
    /// Under this attribute the runtime serializer captures the private backing fields, so renaming
    /// them changes the serialized form.
    /// </summary>
    [Serializable]
    public class AnalysisOptions : StaticEntity
    {
        double deadLoadFactor = 1;
        double liveLoadFactor = 1;
        double windLoadFactor = 1;
        double earthquakeLoadFactor = 1;
        double tensionResistanceFactor = 0.9;
        double shearResistanceFactor = 0.75;
        double weldResistanceFactor = 0.75;
        double flexureResistanceFactor = 0.9;

        /// <summary>
        /// A new instance keeps the field initializer defaults, and these setters do no range
        /// checks of their own.
        /// </summary>
        public AnalysisOptions() { }

        public double DeadLoadFactor
        {
            get => deadLoadFactor;
            // nameof keeps the name passed to SetField in step with the property if it is renamed,
            // and every setter below follows this pattern.
            set => SetField(ref deadLoadFactor, value, nameof(DeadLoadFactor));
        }

        public double LiveLoadFactor
        {
            get => liveLoadFactor;
            set => SetField(ref liveLoadFactor, value, nameof(LiveLoadFactor));
        }

        public double WindLoadFactor
        {
            get => windLoadFactor;
            set => SetField(ref windLoadFactor, value, nameof(WindLoadFactor));
        }

        public double EarthquakeLoadFactor
        {
            get => earthquakeLoadFactor;
            set => SetField(ref earthquakeLoadFactor, value, nameof(EarthquakeLoadFactor));
        }

        public double TensionResistanceFactor
        {
            get => tensionResistanceFactor;
            set => SetField(ref tensionResistanceFactor, value, nameof(TensionResistanceFactor));
        }

        public double ShearResistanceFactor
        {
            get => shearResistanceFactor;
            set => SetField(ref shearResistanceFactor, value, nameof(ShearResistanceFactor));
        }

        public double WeldResistanceFactor
        {
            get => weldResistanceFactor;
            set => SetField(ref weldResistanceFactor, value, nameof(WeldResistanceFactor));
        }

        public double FlexureResistanceFactor
        {
            get => flexureResistanceFactor;
            set => SetField(ref flexureResistanceFactor, value, nameof(FlexureResistanceFactor));
        }
    }
}
