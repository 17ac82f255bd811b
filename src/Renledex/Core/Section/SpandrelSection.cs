/*
 * Holds the size parameters of a flange-and-stem section: flange width and thickness, stem height
 * and thickness, the side the stem is on, and a fillet for each part. Each setter passes the value
 * and the property's name to SetField from BaseSection. The Crack, GetPolygon and
 * UpdateSectionProperties overrides only call the base versions, so results come from BaseSection
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Renledex.Core.Voids;
using Renledex.Core.Section;
using Renledex.Core.Geometry;
using Renledex.Core.Reinforcement;
using Renledex.Utilities;

namespace Renledex.Core.Section
{
    public class SpandrelSection : BaseSection
    {
        #region -- Fields --
        /// <summary>
        /// Both fillets start as fresh instances, so the getters return an object until a setter
        /// assigns something else.
        /// </summary>
        private Fillet flangeFillet = new Fillet();
        private Double flangeThickness;
        private Double flangeWidth;
        private Double stemHeight;
        /// <summary>
        /// An enum field, so until it is set it holds the enum's default value.
        /// </summary>
        private StemLocation stemSide;
        private Fillet stemFillet = new Fillet();
        private Double stemThickness;
        #endregion
        #region -- Properties --
        public Fillet FlangeFillet
        {
            get
            {
                return flangeFillet;
            }
            set { SetField(ref flangeFillet, value, "FlangeFillet"); }
        }
        public Double FlangeThickness
        {
            get
            {
                return flangeThickness;
            }
            set { SetField(ref flangeThickness, value, "FlangeThickness"); }
        }

        public Double FlangeWidth
        {
            get
            {
                return flangeWidth;
            }
            set { SetField(ref flangeWidth, value, "FlangeWidth"); }
        }

        public Fillet StemFillet
        {
            get
            {
                return stemFillet;
            }
            set { SetField(ref stemFillet, value, "StemFillet"); }
        }

        public Double StemHeight
        {
            get
            {
                return stemHeight;
            }
            set { SetField(ref stemHeight, value, "StemHeight"); }
        }



        public StemLocation StemSide
        {
            get
            {
                return stemSide;
            }
            set { SetField(ref stemSide, value, "StemSide"); }
        }

        public Double StemThickness
        {
            get
            {
                return stemThickness;
            }
            set { SetField(ref stemThickness, value, "StemThickness"); }
        }

        #endregion

        #region -- Methods --
        /// <summary>
        /// Forwards the strands, bars, losses, Mz and P unchanged to BaseSection.Crack and returns
        /// its result.
        /// </summary>
        public override Double Crack(List<LocatedObject<BasePrestressedReinforcement>> strands, List<LocatedObject<BaseMildReinforcement>> bars, Double losses, Double Mz, Double P)
        {
            return base.Crack(strands, bars, losses, Mz, P);
        }

        /// <summary>
        /// Returns BaseSection's polygon; no spandrel-specific shape is built here.
        /// </summary>
        public override MultiPolygon GetPolygon()
        {
            return base.GetPolygon();
        }

        /// <summary>
        /// Defers fully to BaseSection; the spandrel fields add no extra property calculation here.
        /// </summary>
        public override void UpdateSectionProperties()
        {
            base.UpdateSectionProperties();
        }
        #endregion
    }
}
