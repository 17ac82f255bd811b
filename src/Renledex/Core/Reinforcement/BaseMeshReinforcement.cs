/*
 * Models welded mesh as a pair of wires, line and cross, each with a spacing, while still acting
 * as a single mild reinforcement. Setting the line wire copies its area, type, diameter, coating,
 * size and steel into the inherited members, so code reading the base class sees the line wire's
 * values. Changes inside either wire are re-raised on the mesh with a "LineWire." or "CrossWire."
 * prefix.
 */
using Renledex.Core.Interfaces;
using Renledex.Core.Math;
using Renledex.Utilities;
using System;

namespace Renledex.Core.Reinforcement
{
    [Serializable]
    public class BaseMeshReinforcement : BaseMildReinforcement, IInteroperable<BaseMeshReinforcement>, ICopy<BaseMeshReinforcement>
    {
        private double _CrossSpacing;
        private double _LineSpacing;
        private BaseMildReinforcement crossWire;
        private BaseMildReinforcement lineWire;

        public double CrossSpacing
        {
            get { return _CrossSpacing; }
            set { this.SetField(ref _CrossSpacing, value); }
        }

        public BaseMildReinforcement CrossWire
        {
            get { return crossWire; }
            set { this.SetField(ref crossWire, value, crossWire_PropertyChanged); }
        }

        public double LeftOverhang { get; set; }

        public double LineSpacing
        {
            get { return _LineSpacing; }
            set { this.SetField(ref _LineSpacing, value); }
        }

        public BaseMildReinforcement LineWire
        {
            get { return lineWire; }
            set
            {
                // The base members are copied only when SetField reports a change, so assigning
                // the same wire again does not overwrite values set on the mesh directly since
                // then.
                if (this.SetField(ref lineWire, value, lineWire_PropertyChanged))
                {
                    Area = lineWire.Area;
                    BarType = lineWire.BarType;
                    base.Diameter = lineWire.Diameter;
                    Epoxy = lineWire.Epoxy;
                    ReinfType = lineWire.ReinfType;
                    Size = lineWire.Size;
                    Steel = lineWire.Steel;
                }
            }
        }

        public double RightOverhang { get; set; }

        #region private methods

        /// <summary>
        /// As an explicit interface implementation, this is reachable only through an
        /// ICopy&lt;BaseMeshReinforcement&gt; reference. Both wires are copied through their own
        /// Copy, so the new mesh does not share wire objects with this one.
        /// </summary>
        BaseMeshReinforcement ICopy<BaseMeshReinforcement>.Copy()
        {
            return new BaseMeshReinforcement() { LineWire= lineWire.Copy(), CrossWire= crossWire.Copy(),
            LineSpacing=this.LineSpacing, CrossSpacing=this.CrossSpacing};
        }

        public BaseMeshReinforcement Interpolate(double loc1, BaseMeshReinforcement val2, double loc2, double loc,
            Math.InterpolationTypes method)
        {
            // Each wire is interpolated separately against the matching wire of val2 at loc,
            // between loc1 and loc2.
            return new BaseMeshReinforcement()
            {
                LineWire = this.LineWire.Interpolate(loc1, val2.LineWire, loc2, loc, method),
                CrossWire = this.CrossWire.Interpolate(loc1, val2.CrossWire, loc2, loc, method)
            };
        }

        void crossWire_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(string.Format("CrossWire.{0}", e.PropertyName));
        }

        void lineWire_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(string.Format("LineWire.{0}", e.PropertyName));
        }

        #endregion
    }
}
