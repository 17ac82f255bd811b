/*
 * Plain reinforced-concrete material: four change-notifying properties set through SetField,
 * defaulting to Fc 5000, Fy 60, Ultimate 90 and AggSize 0, with no strain-curve update or
 * read/write logic of its own.
 */
using System;
using Renledex.Core.Interfaces;

namespace Renledex.Core.Material
{
    [Serializable]
    public class ReinforcedConcrete : BaseMaterial
    {
        private double aggSize;
        private double fc = 5000;
        private double fy = 60;
        private double ultimate = 90;
        public double Fc { get { return fc; } set { SetField(ref fc, value, () => Fc); } }
        public double AggSize { get { return aggSize; } set { SetField(ref aggSize, value, () => AggSize); } }
        public double Fy { get { return fy; } set { SetField(ref fy , value ,()=>Fy); } }
        public double Ultimate { get { return ultimate; } set { SetField(ref ultimate , value ,()=>Ultimate); }}
    }
}
