/*
 * Spreads a Rebar over a width: Area and UnitWeight scale the base single-bar values by bars per
 * 12 units, 12 / Spacing.
 */
using System;
using Renledex.Core.Reinforcement;
using System.ComponentModel;

namespace Renledex.Core.Reinforcement
{
    [Serializable]
    public class DistributedRebar : Rebar, INotifyPropertyChanged
    {
        private double _spacing;

        public double Spacing
        {
            get { return _spacing; }
            set
            {
                _spacing = value;
                NotifyPropertyChanged("Spacing");
            }
        }

        public DistributedRebar(Reinforcement.Specification Type) : base(Type)
        {
        }

        public override double Area()
        {
            // A base area of 0.2 at spacing 6 gives 0.4; Spacing starts at 0, which gives infinity
            // under double division until it is set.
            return base.Area() * 12 / _spacing;
        }

        public override double UnitWeight()
        {
            return base.UnitWeight() * 12 / _spacing;
        }
    }
}
