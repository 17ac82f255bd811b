/*
 * A two-dimensional truss element that reports its member type as "Strut" and carries width,
 * BetaS, strength and capacity values, each stored through SetField; the parameterless constructor
 * leaves them all at zero.
 */
using System;
using Renledex.Core.Structure;
using Renledex.Core.Geometry;
using Renledex.Core.Section;
using Renledex.Core.Entity;

namespace Renledex.Analysis.StrutAndTie
{
    [Serializable]
    public class Strut:TrussElement2D
    {
        public override string MemberType 
        { 
            get { return "Strut"; }
        }
        
        double width;
        public double Width { get { return width; } set { this.SetField(ref width, value); } }
        double betaS;
        public double BetaS
        {
            get { return betaS; }
            set { this.SetField(ref betaS, value); }
        }
        double strength;
        public double Strength { get { return strength; } set { this.SetField(ref strength, value); } }
        double capacity;
        public double Capacity { get { return capacity; } set { this.SetField(ref capacity, value); } }

        public Strut()
        {

        }
    }
}
