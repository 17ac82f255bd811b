/*
 * Holds two force values, a moment and the load case they belong to, and raises a change
 * notification through SetField on each set.
 */
using System;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;

namespace Renledex.Core.Force
{
    [Serializable]
    public class StripFootingLoadEntity : StaticEntity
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
        /// Typed as Enum, so a value of any enum type can be stored; it stays null until set.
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
