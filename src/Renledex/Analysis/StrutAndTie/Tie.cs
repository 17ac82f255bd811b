/*
 * Defines the Tie member, a TrussElement2D labelled "Tie" that adds capacity and reinforcement
 * area, both set through SetField; CalculateNodalBeta counts these members at a node.
 */
using System;

namespace Renledex.Analysis.StrutAndTie
{
    [Serializable]
    public class Tie : TrussElement2D
    {
        public override string MemberType => "Tie";

        private double capacity;

        public double Capacity
        {
            get { return capacity; }
            set { SetField(ref capacity, value); }
        }

        private double reinforcementArea;

        public Tie()
        {
        }

        public double ReinforcementArea
        {
            get { return reinforcementArea; }
            set
            {
                SetField(ref reinforcementArea, value);
            }
        }
    }
}
