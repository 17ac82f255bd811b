using System;
using Renledex.Core.Entity;
using Renledex.Core.Material;
using Renledex.Utilities;
using Renledex.Utilities.Entity;
using Renledex.Utilities.Geometry;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Renledex.Utilities.LoadCombination;

namespace Renledex.Core.Section
{
    /// <summary>
    /// Solid section: a concrete solid volume paired with its material, defaulting to concrete.
    /// </summary>
    [Serializable]
    public class SolidSection : StaticEntity
    {
        /// <summary>
        /// Excluded from serialization, so after deserializing this field is null, not a fresh
        /// Solid.
        /// </summary>
        [NonSerialized]
        public Solid Volume;
        public BaseMaterial Material;

        public SolidSection()
        {
            Volume = new Solid();
            Material = new Concrete();
        }
    }
}
