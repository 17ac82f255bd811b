/*
 * Serializable entity that pairs a Solid body with a material; the Solid is skipped on
 * serialization, and a new instance starts with an empty Solid and Concrete.
 */
using System;
using Renledex.Core.Entity;
using Renledex.Core.Material;
using Renledex.Utilities;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

namespace Renledex.Core.Section
{
    [Serializable]
    public class SolidSection : StaticEntity
    {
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
