/*
 * Models a reinforcing bar as a specification plus an integer bar size, and answers its area,
 * diameter, bend diameter, unit weight and label from fixed tables. The outer Rebar sends each
 * query, by specification, to static lookups in the nested UScustomary, Metric and Canadian
 * classes. Those nested classes also derive from Rebar and override the same queries for their own
 * instances. Metric keeps no measurement tables: it maps each size to a US size and reuses the
 * UScustomary values, while Canadian keeps its own tables and converts them. Setting the
 * specification resets the bar size, so assign a size only after the specification; most lookups
 * return 0 for unknown sizes, and only MinimumSize throws.
 */
using System;
using Renledex.Utilities;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters.Binary;
using Renledex.Utilities.RangeValidation;

namespace Renledex.Core.Reinforcement
{
    /// <summary>
    /// A bar's state here is just _type and barSize, and Equals and GetHashCode both depend on
    /// exactly those two values.
    /// </summary>
    [Serializable]
    public class Rebar : AbstractReinforcement, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the Specification type's default value until the constructor assigns through the
        /// type property, which also sets barSize.
        /// </summary>
        private Specification _type = new Specification();

        // UScustomary= 3 -> 11, Metric=10 -> 55, 
        public int barSize;

        #region Properties
        public Specification type
        {
            get { return _type; }
            set
            {
                _type = value;
                // Each assignment overwrites barSize with that specification's smallest size: US
                // 3, Metric 10, Canadian 10. A value that matches none of the cases leaves barSize
                // unchanged. This setter raises no change notification.
                switch (_type)
                {
                    case Specification.US:
                        barSize = 3;
                        break;
                    case Specification.Metric:
                        barSize = 10;
                        break;
                    case Specification.Canadian:
                        barSize = 10;
                        break;
                }
            }
        }

        /// <summary>
        /// The constructor assigns through the type property rather than the field, so new
        /// Rebar(Specification.US) starts at size 3, not 0.
        /// </summary>
        public Rebar(Specification Type)
        {
            type = Type;
        }

        /// <summary>
        /// Equality ignores the runtime class. For example, new UScustomary() equals new
        /// Rebar(Specification.US), because both hold US and size 3. Null, or any object that is
        /// not a Rebar, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            Rebar other = obj as Rebar;
            if (other == null)
                return false;

            if ((barSize == other.barSize) && (type == other.type))
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // The sum depends only on type and barSize, so two bars that Equals reports as equal
            // always get the same hash.
            return type.GetHashCode() + barSize.GetHashCode();
        }

        public override string ToString()
        {
            // US goes to UScustomary. Every other value reaches default, where only Metric is
            // tested, so any remaining specification is handled by Canadian. For example, a US 4
            // prints "#4" and a Canadian 15 prints "15M".
            switch (type)
            {
                case Specification.US:
                    return UScustomary.ToString(barSize);
                default:
                    if (type == Specification.Metric)
                        return Metric.ToString(barSize);
                    return Canadian.ToString(barSize);
            }
        }

        public static int[] BarSizes(Specification type)
        {
            // Each nested BarSizes builds a new array per call, so a caller may change the result
            // without affecting later calls. The US list stops at 11, even though the US tables
            // also hold 14 and 18.
            switch (type)
            {
                case Specification.US:
                    return UScustomary.BarSizes();
                default:
                    if (type == Specification.Metric)
                        return Metric.BarSizes();
                    return Canadian.BarSizes();
            }
        }

        /// <summary>
        /// Bar Area in square inches
        /// </summary>
        /// <returns></returns>
        public override double Area()
        {
            // For a plain Rebar, the value comes from the static table of its specification. The
            // nested classes override this method to read their own barSize instead. Example: a
            // Rebar(US) with BarSize 6 returns 0.44.
            switch (type)
            {
                case Specification.US:
                    return UScustomary.Area(barSize);
                default:
                    if (type == Specification.Metric)
                        return Metric.Area(barSize);
                    return Canadian.Area(barSize);
            }
        }

        public override double Diameter()
        {
            // Metric sizes take the US value of the matching bar, so Metric 19 maps to US 6 and
            // returns 0.750. Canadian sizes come from a millimetre table passed through MM_IN.
            switch (type)
            {
                case Specification.US:
                    return UScustomary.Diameter(barSize);
                default:
                    if (type == Specification.Metric)
                        return Metric.Diameter(barSize);
                    return Canadian.Diameter(barSize);
            }
        }

        public override double BendDiameter()
        {
            // Metric sizes go through Metric.BendDiameter(double), which truncates to an int
            // before mapping to US. Canadian sizes use Canadian's own table followed by MM_IN.
            switch (type)
            {
                case Specification.US:
                    return UScustomary.BendDiameter(barSize);
                default:
                    if (type == Specification.Metric)
                        return Metric.BendDiameter(barSize);
                    return Canadian.BendDiameter(barSize);
            }
        }

        /// <summary>
        /// Unit weight in pounds per foot (lb/ft)
        /// </summary>
        /// <returns></returns>
        public override double UnitWeight()
        {
            // The US result is the per-foot table value. Metric.WeightPerM returns the per-foot
            // value of the matching US bar. Canadian.WeightPerM scales its own table, so Canadian
            // 10 gives 0.785 × 2.20462262 × 0.3048 ≈ 0.5275.
            switch (type)
            {
                case Specification.US:
                    return UScustomary.WeightPerFt(barSize);
                default:
                    if (type == Specification.Metric)
                        return Metric.WeightPerM(barSize);
                    return Canadian.WeightPerM(barSize);
            }
        }

        /// <summary>
        /// the area of the bar
        /// </summary>
        public double area
        {
            // Calls the virtual Area, so on a UScustomary, Metric or Canadian instance it reads
            // that class's override rather than the dispatch in Rebar.
            get { return Area(); }
        }

        #endregion

        #region Property

        /// <summary>
        /// Of the writers shown, only this setter raises a change notification, through
        /// NotifyPropertyChanged with the name "BarSize". Any integer is stored without validation.
        /// </summary>
        public int BarSize
        {
            get
            {
                return barSize;
            }
            set
            {
                barSize = value;
                NotifyPropertyChanged("BarSize");
            }
        }

        #endregion
        /// <summary>
        /// The size of the smallest bar used
        /// </summary>
        /// <returns></returns>
        public static double MinimumSize(Specification spec)
        {
            // Unlike the other dispatchers, an unmatched specification throws here instead of
            // falling back to Canadian. US returns 3, and Metric and Canadian return 10, as
            // doubles even though sizes are integers.
            switch (spec)
            {
                case Specification.US:
                    return UScustomary.MinimumSize();
                case Specification.Metric:
                    return Metric.MinimumSize();
                case Specification.Canadian:
                    return Canadian.MinimumSize();
                default:
                    throw new Exception("Type of Rebar with sepecification of " + spec.ToString() + " not supported");
            }
        }

        #region Methods


        /// <summary>
        /// Converts US bar size in to Metric equivalent
        /// </summary>
        /// <param name="BarSize"></param>
        /// <returns></returns>
        public static int Convert_UStoSI(int BarSize)
        {
            // Covers US sizes 3 to 11 plus 14 and 18; for example, 9 gives 29. Any other input,
            // including a number that is already metric, returns 0, which matches no table and so
            // yields 0 from every lookup.
            switch (BarSize)
            {
                case 3:
                    return 10;
                case 4:
                    return 13;
                case 5:
                    return 16;
                case 6:
                    return 19;
                case 7:
                    return 22;
                case 8:
                    return 25;
                case 9:
                    return 29;
                case 10:
                    return 32;
                case 11:
                    return 36;
                case 14:
                    return 43;
                case 18:
                    return 57;
            }
            return 0;
        }

        /// <summary>
        /// This is the inverse of Convert_UStoSI over the same eleven pairs, so 29 gives 9, and 9
        /// converts back to 29. Canadian sizes such as 15 or 20 are not keys and return 0. The
        /// pairs are the same ones Metric.ConvertToUs uses.
        /// </summary>
        public static int Convert_SItoUS(int BarSize)
        {
            switch (BarSize)
            {
                case 10:
                    return 3;
                case 13:
                    return 4;
                case 16:
                    return 5;
                case 19:
                    return 6;
                case 22:
                    return 7;
                case 25:
                    return 8;
                case 29:
                    return 9;
                case 32:
                    return 10;
                case 36:
                    return 11;
                case 43:
                    return 14;
                case 57:
                    return 18;
            }
            return 0;
        }

        #endregion

        #region Unit Specifications
        /// <summary>
        /// Each instance method here repeats the matching static table but reads this.barSize, so a
        /// change to one table must be made in both copies to keep them equal.
        /// </summary>
        [Serializable]
        public class UScustomary : Rebar
        {
            public UScustomary()
                : base(Specification.US)
            {
                // The base constructor has already set barSize to 3 through the type setter; this
                // sets the same value again.
                barSize = 3;
            }

            public override string ToString()
            {
                // Prefixes the size with "#", so size 5 prints "#5", the same format as the static
                // ToString(int).
                return "#" + barSize.ToString();
            }

            public static string ToString(int BarSize)
            {
                return "#" + BarSize.ToString();
            }

            public static int[] BarSizes()
            {
                // Sizes are in ascending order, which matches MinimumSize returning the first
                // entry, 3.
                return new int[] { 3, 4, 5, 6, 7, 8, 9, 10, 11 };
            }

            public static double MinimumSize()
            {
                return 3;
            }


            /// <summary>
            /// Weight of rebar in pounds per inch
            /// </summary>
            /// <returns></returns>
            public double WeightPerIn()
            {
                // Divides the per-foot table weight by 12. For example, #4 gives 0.668 / 12 ≈
                // 0.0557 lb per inch, and an unknown size gives 0.
                return WeightPerFt(barSize) / 12d;
            }
            public static double WeightPerIn(int BarSize)
            {
                // Same division as the instance version, but for a size passed in;
                // Metric.WeightPerIn relies on it after mapping to a US size.
                return WeightPerFt(BarSize) / 12d;
            }

            /// <summary>
            /// Unit weight in lb/ft
            /// </summary>
            /// <returns></returns>
            public override double UnitWeight()
            {
                double wt = 0d;
                // The nested if-else checks barSize against each size in turn and leaves wt at 0
                // when none matches. For example, #7 gives 2.044, the same result
                // WeightPerFt(barSize) returns.
                if (this.barSize == 3)
                    wt = 0.376;
                else
                    if (this.barSize == 4)
                        wt = 0.668;
                    else
                        if (this.barSize == 5)
                            wt = 1.043;
                        else
                            if (this.barSize == 6)
                                wt = 1.502;
                            else
                                if (this.barSize == 7)
                                    wt = 2.044;
                                else
                                    if (this.barSize == 8)
                                        wt = 2.67;
                                    else
                                        if (this.barSize == 9)
                                            wt = 3.4;
                                        else
                                            if (this.barSize == 10)
                                                wt = 4.303;
                                            else
                                                if (this.barSize == 11)
                                                    wt = 5.313;
                                                else
                                                    if (this.barSize == 14)
                                                        wt = 7.65;
                                                    else
                                                        if (this.barSize == 18)
                                                            wt = 13.6;
                return wt;
            }

            /// <summary>
            /// Unit weight in lb/ft
            /// </summary>
            /// <returns></returns>
            public static double WeightPerFt(int BarSize)
            {
                double wt = 0d;
                // Returns the same values as the instance UnitWeight. Metric.WeightPerM and
                // Metric.UnitWeight both rely on this table after mapping.
                if (BarSize == 3)
                    wt = 0.376;
                else
                    if (BarSize == 4)
                        wt = 0.668;
                    else
                        if (BarSize == 5)
                            wt = 1.043;
                        else
                            if (BarSize == 6)
                                wt = 1.502;
                            else
                                if (BarSize == 7)
                                    wt = 2.044;
                                else
                                    if (BarSize == 8)
                                        wt = 2.67;
                                    else
                                        if (BarSize == 9)
                                            wt = 3.4;
                                        else
                                            if (BarSize == 10)
                                                wt = 4.303;
                                            else
                                                if (BarSize == 11)
                                                    wt = 5.313;
                                                else
                                                    if (BarSize == 14)
                                                        wt = 7.65;
                                                    else
                                                        if (BarSize == 18)
                                                            wt = 13.6;
                return wt;
            }

            public override double BendDiameter()
            {
                double diameter = 0d;
                // Looks up the bend diameter by size; for example, #5 gives 3.75 and #9 gives 9.5.
                // A size not listed leaves 0.
                if (this.barSize == 3)
                    diameter = 2.25;
                else
                    if (this.barSize == 4)
                        diameter = 3d;
                    else
                        if (this.barSize == 5)
                            diameter = 3.75;
                        else
                            if (this.barSize == 6)
                                diameter = 4.5;
                            else
                                if (this.barSize == 7)
                                    diameter = 5.25;
                                else
                                    if (this.barSize == 8)
                                        diameter = 6.0;
                                    else
                                        if (this.barSize == 9)
                                            diameter = 9.5;
                                        else
                                            if (this.barSize == 10)
                                                diameter = 10.75;
                                            else
                                                if (this.barSize == 11)
                                                    diameter = 12.0;
                                                else
                                                    if (this.barSize == 14)
                                                        diameter = 18.25;
                                                    else
                                                        if (this.barSize == 18)
                                                            diameter = 24.0;
                return diameter;
            }

            public static double BendDiameter(int BarSize)
            {
                double diameter = 0d;
                // Same table as the instance BendDiameter. Both Metric bend-diameter methods use
                // it after mapping.
                if (BarSize == 3)
                    diameter = 2.25;
                else
                    if (BarSize == 4)
                        diameter = 3d;
                    else
                        if (BarSize == 5)
                            diameter = 3.75;
                        else
                            if (BarSize == 6)
                                diameter = 4.5;
                            else
                                if (BarSize == 7)
                                    diameter = 5.25;
                                else
                                    if (BarSize == 8)
                                        diameter = 6.0;
                                    else
                                        if (BarSize == 9)
                                            diameter = 9.5;
                                        else
                                            if (BarSize == 10)
                                                diameter = 10.75;
                                            else
                                                if (BarSize == 11)
                                                    diameter = 12.0;
                                                else
                                                    if (BarSize == 14)
                                                        diameter = 18.25;
                                                    else
                                                        if (BarSize == 18)
                                                            diameter = 24.0;
                return diameter;
            }

            public override double Diameter()
            {
                double dia = 0d;
                // Looks up the nominal diameter, where #9 gives 1.128 and #18 gives 2.257. Any
                // size not in the chain returns 0.
                if (this.barSize == 3)
                    dia = 0.375;
                else
                    if (this.barSize == 4)
                        dia = 0.500;
                    else
                        if (this.barSize == 5)
                            dia = 0.625;
                        else
                            if (this.barSize == 6)
                                dia = 0.750;
                            else
                                if (this.barSize == 7)
                                    dia = 0.875;
                                else
                                    if (this.barSize == 8)
                                        dia = 1.000;
                                    else
                                        if (this.barSize == 9)
                                            dia = 1.128;
                                        else
                                            if (this.barSize == 10)
                                                dia = 1.270;
                                            else
                                                if (this.barSize == 11)
                                                    dia = 1.410;
                                                else
                                                    if (this.barSize == 14)
                                                        dia = 1.693;
                                                    else
                                                        if (this.barSize == 18)
                                                            dia = 2.257;
                return dia;
            }

            public static double Diameter(int BarSize)
            {
                double dia = 0d;
                // Same table as the instance Diameter; Rebar.Diameter and both Metric diameter
                // methods read it.
                if (BarSize == 3)
                    dia = 0.375;
                else
                    if (BarSize == 4)
                        dia = 0.500;
                    else
                        if (BarSize == 5)
                            dia = 0.625;
                        else
                            if (BarSize == 6)
                                dia = 0.750;
                            else
                                if (BarSize == 7)
                                    dia = 0.875;
                                else
                                    if (BarSize == 8)
                                        dia = 1.000;
                                    else
                                        if (BarSize == 9)
                                            dia = 1.128;
                                        else
                                            if (BarSize == 10)
                                                dia = 1.270;
                                            else
                                                if (BarSize == 11)
                                                    dia = 1.410;
                                                else
                                                    if (BarSize == 14)
                                                        dia = 1.693;
                                                    else
                                                        if (BarSize == 18)
                                                            dia = 2.257;

                return dia;
            }


            /// <summary>
            /// Bar Area in square inches
            /// </summary>
            /// <returns></returns>
            public override double Area()
            {
                double area = 0.0d;
                // Area in square inches by size, where #9 gives 1 and #18 gives 4. An unknown size
                // gives 0.
                if (this.barSize == 3)
                    area = 0.11;
                else
                    if (this.barSize == 4)
                        area = 0.2;
                    else
                        if (this.barSize == 5)
                            area = 0.31;
                        else
                            if (this.barSize == 6)
                                area = 0.44;
                            else
                                if (this.barSize == 7)
                                    area = 0.6;
                                else
                                    if (this.barSize == 8)
                                        area = 0.79;
                                    else
                                        if (this.barSize == 9)
                                            area = 1;
                                        else
                                            if (this.barSize == 10)
                                                area = 1.27;
                                            else
                                                if (this.barSize == 11)
                                                    area = 1.56;
                                                else
                                                    if (this.barSize == 14)
                                                        area = 2.25;
                                                    else
                                                        if (this.barSize == 18)
                                                            area = 4;
                return area;
            }

            public static double Area(int BarSize)
            {
                double area = 0.0d;
                // Same table as the instance Area. Metric.Area and Metric.AsPerFt both depend on
                // it through the size mapping.
                if (BarSize == 3)
                    area = 0.11;
                else
                    if (BarSize == 4)
                        area = 0.2;
                    else
                        if (BarSize == 5)
                            area = 0.31;
                        else
                            if (BarSize == 6)
                                area = 0.44;
                            else
                                if (BarSize == 7)
                                    area = 0.6;
                                else
                                    if (BarSize == 8)
                                        area = 0.79;
                                    else
                                        if (BarSize == 9)
                                            area = 1;
                                        else
                                            if (BarSize == 10)
                                                area = 1.27;
                                            else
                                                if (BarSize == 11)
                                                    area = 1.56;
                                                else
                                                    if (BarSize == 14)
                                                        area = 2.25;
                                                    else
                                                        if (BarSize == 18)
                                                            area = 4;
                return area;
            }
        }
        #endregion


        /// <summary>
        /// Every measure here converts the size with ConvertToUs and reads a UScustomary static
        /// table, so results are US table values. Any size not in the map becomes US size 0 and
        /// gives 0.
        /// </summary>
        [Serializable]
        public class Metric : Rebar
        {
            public Metric()
                : base(Specification.Metric)
            {
                // The base constructor has already set barSize to 10 through the type setter; this
                // sets the same value again.
                barSize = 10;
            }
            public static int[] BarSizes()
            {
                // These are the same eleven numbers that Convert_UStoSI produces, so each one maps
                // back to a US size.
                return new int[] { 10, 13, 16, 19, 22, 25, 29, 32, 36, 43, 57 };
            }

            public static double MinimumSize()
            {
                return 10;
            }

            public static string ToString(int BarSize)
            {
                // Uses the same "#" prefix as US sizes, so "#16" does not show which specification
                // it belongs to.
                return "#" + BarSize.ToString();
            }

            private static double ConvertToUs(int BarSize)
            {
                // Holds the same pairs as Convert_SItoUS but returns a double, so every caller
                // casts back to int. Each value is a whole number, so the cast loses nothing.
                switch (BarSize)
                {
                    case 10:
                        return 3;
                    case 13:
                        return 4;
                    case 16:
                        return 5;
                    case 19:
                        return 6;
                    case 22:
                        return 7;
                    case 25:
                        return 8;
                    case 29:
                        return 9;
                    case 32:
                        return 10;
                    case 36:
                        return 11;
                    case 43:
                        return 14;
                    case 57:
                        return 18;
                }
                return 0;
            }

            public static double WeightPerM(int BarSize)
            {
                // Metric weight is taken from the US bar it maps to, in pounds per foot. A size
                // missing from ConvertToUs maps to US size 0 and yields 0.
                return Rebar.UScustomary.WeightPerFt((int)Metric.ConvertToUs(BarSize));
            }

            public static double WeightPerIn(int barSize)
            {
                // Size 16 maps to US 5, so this gives 1.043 / 12 ≈ 0.0869.
                return UScustomary.WeightPerIn((int)Metric.ConvertToUs(barSize));
            }

            public static double Area(int barSize)
            {
                // Size 25 maps to US 8 and returns 0.79; an unmapped size returns 0.
                return UScustomary.Area((int)Metric.ConvertToUs(barSize));
            }

            public static double Diameter(int BarSize)
            {
                // Size 22 maps to US 7 and returns 0.875.
                return UScustomary.Diameter((int)Metric.ConvertToUs(BarSize));
            }

            public static double AsPerFt(int BarSize, double Spacing)
            {
                // Divides the bar area by Spacing / 12. For example, size 13 at spacing 6 gives
                // 0.2 / 0.5 = 0.4. In double arithmetic a spacing of 0 gives infinity, or NaN when
                // the area is also 0.
                return Metric.Area(BarSize) / (Spacing / 12.0);
            }

            public static double BendDiameter(double BarSize)
            { 
                // BendDiameter(double) truncates the size toward zero before mapping, so 16.9 is
                // treated as 16, which maps to US 5 and gives 3.75.
                return Rebar.UScustomary.BendDiameter((int)Metric.ConvertToUs((int)BarSize));
            }

            public override string ToString()
            {
                // Same "#" format as the static ToString(int), applied to this instance's barSize.
                return "#" + barSize.ToString();
            }

            public override double UnitWeight()
            {
                // This returns the US per-foot weight of the matched bar, on the same scale as
                // UScustomary.UnitWeight.
                return UScustomary.WeightPerFt((int)Metric.ConvertToUs(barSize));
            }

            public override double Area()
            {
                // Reads this.barSize through the same mapping, so a Metric bar with barSize 36
                // maps to US 11 and returns 1.56.
                return UScustomary.Area((int)Metric.ConvertToUs(barSize));
            }

            public override double BendDiameter()
            {
                // Size 10 maps to US 3 and returns 2.25. No truncation is needed here, because
                // barSize is already an int.
                return UScustomary.BendDiameter((int)Metric.ConvertToUs(barSize));
            }

            public override double Diameter()
            {
                // Size 57 maps to US 18 and returns 2.257.
                return UScustomary.Diameter((int)Metric.ConvertToUs(barSize));
            }
        }

        #region Canadian Standards
        /// <summary>
        /// Canadian keeps its own tables and does not use the US ones. Mass values are scaled by
        /// fixed factors, and areas and lengths pass through MM2_IN2 or MM_IN. Instance and static
        /// versions repeat each table.
        /// </summary>
        [Serializable]
        public class Canadian : Rebar
        {
            public Canadian()
                : base(Specification.Canadian)
            {
                // The base constructor has already set barSize to 10 through the type setter; this
                // sets the same value again.
                barSize = 10;
            }
            public static int[] BarSizes()
            {
                // There are eight sizes, in ascending order, and the smallest is the 10 that
                // MinimumSize returns.
                return new int[] { 10, 15, 20, 25, 30, 35, 45, 55 };
            }

            public static double MinimumSize()
            {
                return 10;
            }

            public override string ToString()
            {
                // Adds an "M" suffix instead of a "#" prefix, so barSize 25 prints "25M".
                return this.barSize.ToString() + "M";
            }

            public static string ToString(int BarSize)
            {
                return BarSize.ToString() + "M";
            }

            /// <summary>
            /// Returns unit weight in lb/ft
            /// </summary>
            /// <returns></returns>
            public override double UnitWeight()
            {
                double wt = 0d;
                // Looks up the table value for barSize, leaving 0 for an unlisted size, and then
                // scales it. For example, size 20 gives 2.355 × 0.671969 ≈ 1.5825.
                if (this.barSize == 10)
                    wt = 0.785;
                else
                    if (this.barSize == 15)
                        wt = 1.58;
                    else
                        if (this.barSize == 20)
                            wt = 2.355;
                        else
                            if (this.barSize == 25)
                                wt = 3.925;
                            else
                                if (this.barSize == 30)
                                    wt = 5.495;
                                else
                                    if (this.barSize == 35)
                                        wt = 7.85;
                                    else
                                        if (this.barSize == 45)
                                            wt = 11.775;
                                        else
                                            if (this.barSize == 55)
                                                wt = 19.925;
                // The table value is multiplied by 2.20462262, the pounds-per-kilogram factor, and
                // by 0.3048, the metres per foot. A size not in the table gives 0.
                return wt * 2.20462262 * 0.3048;
            }

            /// <summary>
            /// Unit weight in lb/ft
            /// </summary>
            /// <returns></returns>
            public static double WeightPerM(int barSize)
            {
                double wt = 0d;
                // For example, size 55 gives 19.925 × 0.671969 ≈ 13.389, and a size outside the
                // table gives 0.
                if (barSize == 10)
                    wt = 0.785;
                else
                    if (barSize == 15)
                        wt = 1.58;
                    else
                        if (barSize == 20)
                            wt = 2.355;
                        else
                            if (barSize == 25)
                                wt = 3.925;
                            else
                                if (barSize == 30)
                                    wt = 5.495;
                                else
                                    if (barSize == 35)
                                        wt = 7.85;
                                    else
                                        if (barSize == 45)
                                            wt = 11.775;
                                        else
                                            if (barSize == 55)
                                                wt = 19.925;

                // This uses the same table and factors as the instance UnitWeight, so the two stay
                // equal for the same size.
                return wt * 2.20462262 * 0.3048;
            }

            /// <summary>
            /// Returns the area in square inches
            /// </summary>
            /// <returns></returns>
            public override double Area()
            {
                double area = 0d;
                // Selects a tabulated area by size; for example, size 15 selects 200. An unlisted
                // size passes 0 into MM2_IN2.
                switch (barSize)
                {
                    case 10: area = 100; break;
                    case 15: area = 200; break;
                    case 20: area = 300; break;
                    case 25: area = 500; break;
                    case 30: area = 700; break;
                    case 35: area = 1000; break;
                    case 45: area = 1500; break;
                    case 55: area = 2500; break;
                }

                return area.MM2_IN2();
            }

            public static double Area(int BarSize)
            {
                double area = 0d;
                // Same table and conversion as the instance Area. Canadian.AsPerFt and Rebar.Area
                // use this version.
                switch (BarSize)
                {
                    case 10: area = 100; break;
                    case 15: area = 200; break;
                    case 20: area = 300; break;
                    case 25: area = 500; break;
                    case 30: area = 700; break;
                    case 35: area = 1000; break;
                    case 45: area = 1500; break;
                    case 55: area = 2500; break;
                }
                return area.MM2_IN2();
            }

            public override double BendDiameter()
            {
                double area = 0d;
                // Selects a tabulated bend length by size, where size 30 selects 250, and converts
                // it with MM_IN. An unlisted size passes 0 in.
                switch (barSize)
                {
                    case 10: area = 85; break;
                    case 15: area = 95; break;
                    case 20: area = 115; break;
                    case 25: area = 155; break;
                    case 30: area = 250; break;
                    case 35: area = 305; break;
                    case 45: area = 465; break;
                    case 55: area = 615; break;
                }

                return area.MM_IN();
            }

            public static double BendDiameter(double BarSize)
            {
                double area = 0d;
                // Takes a double and compares it exactly, so 15.0 matches but 15.5 falls through
                // to 0. Unlike Metric.BendDiameter, it does not truncate.
                if (BarSize == 10) area = 85;
                else if (BarSize == 15) area = 95;
                else if (BarSize == 20) area = 115;
                else if (BarSize == 25) area = 155;
                else if (BarSize == 30) area = 250;
                else if (BarSize == 35) area = 305;
                else if (BarSize == 45) area = 465;
                else if (BarSize == 55) area = 615;
                return area.MM_IN();
            }

            /// <summary>
            /// Returns the diameter in inches
            /// </summary>
            /// <returns></returns>
            public override double Diameter()
            {
                //* From 10M to 35M, the rebar size is approximately in the unit of mm.
                //** Standard 10M dimension.
                //*** Standard 55M dimension.
                //All measurements are in mm.

                double area = 0d;
                // Selects the tabulated millimetre diameter, where size 25 selects 25.2, then
                // converts it with MM_IN. An unlisted size passes 0 in.
                switch (barSize)
                {
                    case 10: area = 11.3; break;
                    case 15: area = 16; break;
                    case 20: area = 19.5; break;
                    case 25: area = 25.2; break;
                    case 30: area = 29.9; break;
                    case 35: area = 35.7; break;
                    case 45: area = 43.7; break;
                    case 55: area = 56.4; break;
                }

                return area.MM_IN();
            }

            public static double Diameter(int BarSize)
            {
                double area = 0d;
                // Same table and conversion as the instance Diameter; Rebar.Diameter calls this
                // for Canadian bars.
                switch (BarSize)
                {
                    case 10: area = 11.3; break;
                    case 15: area = 16; break;
                    case 20: area = 19.5; break;
                    case 25: area = 25.2; break;
                    case 30: area = 29.9; break;
                    case 35: area = 35.7; break;
                    case 45: area = 43.7; break;
                    case 55: area = 56.4; break;
                }

                return area.MM_IN();
            }

            public static double AsPerFt(int BarSize, double Spacing)
            {
                // Size 15 at spacing 12 divides the area by 1, so the result equals
                // Canadian.Area(15). A spacing of 0 behaves as it does in Metric.AsPerFt.
                return Rebar.Canadian.Area(BarSize) / (Spacing / 12.0);
            }
        }
        #endregion
    }
}
