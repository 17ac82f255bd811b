/*
 * Holds the parameters of a section with a flange and one or more stems: flange width and
 * thickness, stem count and spacing, the first stem's location, stem top and bottom widths, stem
 * height, and flange and stem fillets. Each setter passes the value and the property's name to
 * SetField from BaseSection. No methods are overridden, so the polygon and section properties come
 * from BaseSection. The numeric fields start at zero, and the fillets start as new instances.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Renledex.Core.Voids;
using Renledex.Core.Section;
using Renledex.Core.Geometry;

namespace Renledex.Core.Section
{
    public class TSection : BaseSection
    {
        #region -- Fields --
        private Fillet flangeFillet = new Fillet();
        private Double firstStemLocation;        
        private Double flangeThickness;
        private Double flangeWidth;
        private Fillet stemFillet = new Fillet();
        private Double stemBottomWidth;
        private Double stemHeight;
        /// <summary>
        /// An int that starts at 0; StemQuantity exposes it as Int32, which is the same type.
        /// </summary>
        private int stemQuantity;
        private Double stemSpacing;
        private Double stemTopWidth;
        #endregion
        #region -- Properties --
        
        public Double FirstStemLocation
        {
            get
            {
                return firstStemLocation;
            }
            // Sets the field through SetField with the property name, like every other setter
            // here.
            set { SetField(ref firstStemLocation, value, "FirstStemLocation"); }
        }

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

        public Double StemBottomWidth
        {
            get
            {
                return stemBottomWidth;
            }
            set { SetField(ref stemBottomWidth, value, "StemBottomWidth"); }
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

        /// <summary>
        /// Stem count; it is stored unchecked, so zero or a negative value is accepted as given.
        /// </summary>
        public Int32 StemQuantity
        {
            get
            {
                return stemQuantity;
            }
            set { SetField(ref stemQuantity, value, "StemQuantity"); }
        }

        /// <summary>
        /// StemSpacing and FirstStemLocation are stored as given; nothing here relates them to
        /// FlangeWidth or StemQuantity.
        /// </summary>
        public Double StemSpacing
        {
            get
            {
                return stemSpacing;
            }
            set { SetField(ref stemSpacing, value, "StemSpacing"); }
        }

        public Double StemTopWidth
        {
            get
            {
                return stemTopWidth;
            }
            set { SetField(ref stemTopWidth, value, "StemTopWidth"); }
        }

        

        #endregion
    }
}
