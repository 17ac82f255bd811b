/*
 * Represents a group of identical mild reinforcing bars by the area of one bar and the bar count.
 * It keeps the inherited Area equal to their product and derives diameter, bar size and bend
 * diameter from the single-bar area.
 */
#region Using Directives

using System;

using Renledex.Utilities;
using Renledex.Core;
using Renledex.Core.Material;
using Renledex.Core.Reinforcement;

#endregion

namespace Renledex.Core.Reinforcement
{
    using Math = System.Math;
    [Serializable]
    public class MildRebars : BaseMildReinforcement
	{            
        #region Field

        private double barArea = 0.0;
        
        private double numberOfBars = 1;

        private double barSpacing = 6;

        #endregion

        #region Property
        public double BarArea
        {
            get { return barArea; }
            set { if (this.SetField(ref barArea, value)) UpdateArea(); }
        }
        public override double Diameter
        {
            get { return Math.Sqrt(BarArea * 4 / Math.PI); }
        }


        public double BendDiameter
        {
            get { return AbstractReinforcement.BendDiameter(Types.Rebar, Specification.US, BarSize); }
        }
		public int BarSize
		{
			get
			{
				// The result is Diameter times eight, rounded. For example, a BarArea of 0.31
				// gives a Diameter of about 0.628, and 0.628 × 8 ≈ 5.03, so BarSize is 5.
				return (int)Math.Round(Diameter * 8);
			}
		}
        public double NumberOfBars
        {
            get { return numberOfBars; }
            set { if (this.SetField(ref numberOfBars, value)) UpdateArea(); }
        }
        public double BarSpacing
        {
            get { return barSpacing; }
            set { this.SetField(ref barSpacing, value); }
        }
        #endregion

        #region Class_Method

        private void UpdateArea()
        {
            // Called only from the BarArea and NumberOfBars setters when SetField reports a
            // change; BarSpacing never feeds Area.
            this.Area = BarArea * NumberOfBars;        
        }

        #endregion

	}
}
