/*
 * Holds two force values, a moment and a load case, and notifies through SetField on each set;
 * unlike the strip footing load, it is not marked Serializable.
 */
using System;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;

namespace Renledex.Core.Force
{
    public class WallConcentratedLoadEntity : StaticEntity
    {


        public Double Fx
        {
            get { return fx; }
            set { SetField(ref fx, value, "Fx"); }
        }

        public Double Fy
        {
            get { return fy; }
            set { SetField(ref fy, value, "Fy"); }
        }

        public Double Mz
        {
            get { return mz; }
            set { SetField(ref mz, value, "Mz"); }
        }


        /// <summary>
        /// Any enum value can be stored here; it is null until assigned.
        /// </summary>
        public Enum LoadCase
        {
            get { return loadCase; }
            set { SetField(ref loadCase, value, "LoadCase"); }
        }

        #region Private fields
        private Double fx;

        private Double fy;

        private Double mz;


        Enum loadCase;
        #endregion

    }
}
