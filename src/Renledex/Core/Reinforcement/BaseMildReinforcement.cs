/*
 * Describes one mild-steel reinforcing bar or mesh wire: its size, diameter, area, steel material,
 * bar and reinforcement types, epoxy flag, and the anchorage condition and development lengths at
 * each end. The static Rebar table turns a MildSizes value into a throwaway bar holding that
 * size's diameter, area and label. The Size setter copies those three values onto the live bar
 * whenever the size changes. Each setter passes its own property name to SetField, and changes
 * inside the Steel object are forwarded as a change to Steel. Copy duplicates a bar field by field
 * while sharing its Steel object, and Interpolate builds a new bar whose Area, Diameter and Steel
 * are blended between two bars at two locations.
 */
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Core.Material;
using Renledex.Core.Math;
using Renledex.Utilities;
using System;
using System.Linq.Expressions;

namespace Renledex.Core.Reinforcement
{
    /// <summary>
    /// Serializable is applied so the bar can be persisted or copied along with the section that
    /// owns it.
    /// </summary>
    [Serializable]
    public class BaseMildReinforcement : StaticEntity, IInteroperable<BaseMildReinforcement>, ICopy<BaseMildReinforcement>
    {
        /// <summary>
        /// Backing field for BarType. Copy and Interpolate both pass it on unchanged, and nothing
        /// else in this class reads it.
        /// </summary>
        private BarTypes _BarType;
        /// <summary>
        /// Decides whether the two end development-length getters report their stored values or
        /// zero.
        /// </summary>
        private EndAnchorages _EndCondition;
        /// <summary>
        /// Stored end compression development length. The getter can hide it behind zero, but Copy
        /// reads this field rather than the getter, so a copy of a mechanically anchored bar still
        /// carries the stored length.
        /// </summary>
        private double _EndDevelopmentLengthC;
        /// <summary>
        /// Tension counterpart of _EndDevelopmentLengthC, hidden by the same end condition and read
        /// by Copy in the same way.
        /// </summary>
        private double _EndDevelopmentLengthT;
        /// <summary>
        /// Backing field for ReinfType. Copy carries it over, but Interpolate does not, so an
        /// interpolated bar keeps the default value of Types.
        /// </summary>
        private Types _ReinfType;
        /// <summary>
        /// Decides whether the two start development-length getters report their stored values or
        /// zero. It has no effect on the end lengths.
        /// </summary>
        private EndAnchorages _StartCondition;
        /// <summary>
        /// Stored start development lengths, compression here and tension below. Like the end
        /// fields, they keep their values while the start is mechanically anchored, and Copy reads
        /// them directly.
        /// </summary>
        private double _StartDevelopmentLengthC;
        private double _StartDevelopmentLengthT;
        /// <summary>
        /// Area is tied to diameter only inside Rebar, and only for mesh wires. On a live bar the
        /// two are set independently, so editing one leaves the other as it was.
        /// </summary>
        private double area;
        /// <summary>
        /// Holds the value set through Diameter, either by hand or from the Rebar table when Size
        /// changes.
        /// </summary>
        private double diameter;
        /// <summary>
        /// Copy writes this field and effectiveTensionArea directly instead of going through
        /// SetField. Interpolate never sets either one, so both start at zero on an interpolated
        /// bar.
        /// </summary>
        private double effectiveCompressionArea;
        private double effectiveTensionArea;
        /// <summary>
        /// Copy also writes this directly into the field. Interpolate leaves it false.
        /// </summary>
        private bool epoxy;
        /// <summary>
        /// Copy assigns this field directly rather than through Size, so the Rebar lookup does not
        /// run. The copied Area, Diameter and Label are therefore not replaced by table values, and
        /// a Custom bar with an edited area keeps that area in its copy.
        /// </summary>
        private MildSizes size;
        /// <summary>
        /// The constructor sets this to a new Steel. Copy makes the copy share the same instance,
        /// and Interpolate replaces it with a blended Steel.
        /// </summary>
        private Steel steel;

        /// <summary>
        /// The defaults match the #3 entry in Rebar, so a new bar describes a complete #3 bar.
        /// </summary>
        public BaseMildReinforcement()
        {
            // Steel is created here so that Copy and Interpolate, which read Steel, find a
            // non-null object on a new bar.
            Steel = new Steel();
            // Rebar builds its result through this constructor. If this assignment ever made the
            // Size setter call Rebar, each call would construct another bar and recurse without
            // end. The three assignments below set the #3 values directly whether or not the
            // setter refreshed them.
            Size = MildSizes.US_Rebar_3;
            // If these values drifted from the US_Rebar_3 case in Rebar, a new bar would differ
            // from a bar that is switched back to #3 through Size, because only the latter takes
            // Rebar's values.
            Diameter = .375;
            Label = "#3";
            Area = .11;
        }

        /// <summary>
        /// Gross bar area. Nothing keeps it in step with Diameter; only the Size setter, Rebar and
        /// the constructor set both together.
        /// </summary>
        public double Area
        {
            get { return area; }
            // Each setter in this class passes its own property name to SetField. Steel changes
            // are reported under "Steel" in the same way by steel_PropertyChanged.
            set { this.SetField(ref area, value, "Area"); }
        }

        public BarTypes BarType
        {
            get { return _BarType; }
            set { this.SetField(ref _BarType, value, "BarType"); }
        }

        /// <summary>
        /// This is virtual so derived bars can supply their own diameter. The Size setter and Rebar
        /// still set it through this property.
        /// </summary>
        public virtual double Diameter
        {
            get { return diameter; }
            // The Size setter assigns through this property, so an override in a derived class
            // receives the table diameter on every size change.
            set { this.SetField(ref diameter, value, "Diameter"); }
        }

        /// <summary>
        /// This value is stored as given; nothing in this class computes it from Area.
        /// </summary>
        public double EffectiveCompressionArea
        {
            get { return effectiveCompressionArea; }
            set { this.SetField(ref effectiveCompressionArea, value, "EffectiveCompressionArea"); }
        }

        /// <summary>
        /// Like EffectiveCompressionArea, this is stored as given with no link to Area. A new bar
        /// starts at zero.
        /// </summary>
        public double EffectiveTensionArea
        {
            get { return effectiveTensionArea; }
            set { this.SetField(ref effectiveTensionArea, value, "EffectiveTensionArea"); }
        }

        /// <summary>
        /// Changing EndCondition changes what the two end development-length getters return. Only
        /// the name EndCondition goes to SetField, and no change is raised under those getters'
        /// names.
        /// </summary>
        public EndAnchorages EndCondition
        {
            get { return _EndCondition; }
            set { this.SetField(ref _EndCondition, value, "EndCondition"); }
        }

        /// <summary>
        /// A mechanically anchored end reports zero development length whatever was stored. The
        /// stored value is kept, so it comes back if the condition is changed later.
        /// </summary>
        public double EndDevelopmentLengthCompression
        {
            // For example, with a stored 12 and EndCondition mechanically anchored, this returns
            // 0. Switch the condition to any other value and 12 comes back.
            get { if (EndCondition == EndAnchorages.MechanicallyAnchored)
                    return 0;
                else
                    return _EndDevelopmentLengthC;}
            // The setter stores the value whatever the condition, so a length set while
            // mechanically anchored is kept and appears once the condition changes.
            set { this.SetField(ref _EndDevelopmentLengthC, value, "EndDevelopmentLengthCompression"); }
        }

        /// <summary>
        /// This follows the same rule as the compression length: it reports zero when the end is
        /// mechanically anchored, and the stored value is kept.
        /// </summary>
        public double EndDevelopmentLengthTension
        {
            get
            {
                // Same check as the compression getter. The tension and compression lengths are
                // stored separately and can differ.
                if (EndCondition == EndAnchorages.MechanicallyAnchored)
                    return 0;
                else
                    return _EndDevelopmentLengthT;
            }
            // Copy passes the raw field value through this setter, so a hidden value survives the
            // copy.
            set { this.SetField(ref _EndDevelopmentLengthT, value, "EndDevelopmentLengthTension"); }
        }

        /// <summary>
        /// A stored flag only. Nothing in this class changes a development length or area when it
        /// is set.
        /// </summary>
        public bool Epoxy
        {
            get { return epoxy; }
            set { this.SetField(ref epoxy, value, "Epoxy"); }
        }

        /// <summary>
        /// Interpolate does not carry this over, so an interpolated bar has the default Types
        /// value.
        /// </summary>
        public Types ReinfType
        {
            get { return _ReinfType; }
            set { this.SetField(ref _ReinfType, value, "ReinfType"); }
        }

        /// <summary>
        /// Size, Diameter, Area and Label are brought into line only through this setter. Later
        /// hand edits to the other three are not checked against the size.
        /// </summary>
        public MildSizes Size
        {
            get { return size; }
            set
            {
                // The table values are refreshed only when the size actually changes. Setting the
                // same size again leaves any hand-edited Diameter, Area or Label alone.
                if (this.SetField(ref size, value, "Size"))
                {
                    // A throwaway instance is built only to read the table values. An enum value
                    // with no case in Rebar throws here.
                    BaseMildReinforcement t = Rebar(size);
                    // All three values are copied so Diameter, Area and Label stay consistent with
                    // the chosen size.
                    this.Diameter = t.Diameter;
                    // For example, moving from #3 to US_Rebar_6 changes Diameter from .375 to .75,
                    // Area from .11 to .44 and Label from #3 to #6, each through its own property.
                    this.Area = t.Area;
                    // Label is overwritten too, so a label typed on a bar is lost when its size
                    // changes. Choosing Custom sets it to Custom Bar.
                    this.Label = t.Label;
                }
            }
        }

        /// <summary>
        /// As with EndCondition, changing this changes what the start getters return, but only the
        /// name StartCondition goes to SetField.
        /// </summary>
        public EndAnchorages StartCondition
        {
            get { return _StartCondition; }
            set { this.SetField(ref _StartCondition, value, "StartCondition"); }
        }

        /// <summary>
        /// This reports zero when the start is mechanically anchored. The stored value is kept for
        /// any later change of condition.
        /// </summary>
        public double StartDevelopmentLengthCompression
        {
            get
            {
                // A stored start length of 8 reads as 0 while the start is mechanically anchored.
                // The end condition has no bearing on it.
                if (StartCondition == EndAnchorages.MechanicallyAnchored)
                    return 0;
                else
                    return _StartDevelopmentLengthC;
            }
            // Stored whatever StartCondition is at the time.
            set { this.SetField(ref _StartDevelopmentLengthC, value, "StartDevelopmentLengthCompression"); }
        }

        /// <summary>
        /// This follows the same rule as the start compression length: it reports zero when the
        /// start is mechanically anchored.
        /// </summary>
        public double StartDevelopmentLengthTension
        {
            get
            {
                // Tests StartCondition, not EndCondition, so the start and the end of one bar can
                // report different tension lengths.
                if (StartCondition == EndAnchorages.MechanicallyAnchored)
                    return 0;
                else
                    return _StartDevelopmentLengthT;
            }
            set { this.SetField(ref _StartDevelopmentLengthT, value, "StartDevelopmentLengthTension"); }
        }

        /// <summary>
        /// This overload of SetField also takes a handler, so changes made inside the Steel object
        /// are passed on as a change to Steel.
        /// </summary>
        public Steel Steel
        {
            // Returns the object itself. Editing it through one bar also changes any bar made from
            // it by Copy.
            get { return steel; }
            set { this.SetField(ref steel, value, steel_PropertyChanged, "Steel"); }
        }

        /// <summary>
        /// This is the lookup table of standard sizes. Rebar entries give a nominal diameter and
        /// area directly. Mesh wire entries give the area and derive the diameter from it. An enum
        /// value with no case throws.
        /// </summary>
        public static BaseMildReinforcement Rebar(MildSizes size)
        {
            // The constructor has already given t the #3 values and a new Steel. Every case below
            // overwrites Diameter, Area and Label, so only Steel and the members no case touches
            // keep the constructor's values.
            BaseMildReinforcement t = new BaseMildReinforcement();
            // The cases cover US rebar #3 to #11, D and W mesh wires from 3 to 33.5 in steps of
            // 0.5, and Custom.
            switch (size)
            {
                // For rebar, diameter and area are separate table entries, not derived from each
                // other. For #8, a diameter of 1 gives π·1²/4 ≈ 0.785, entered as .79.
                case MildSizes.US_Rebar_3:
                    t.Diameter = .375;
                    t.Label = "#3";
                    t.Area = .11;
                    break;
                case MildSizes.US_Rebar_4:
                    t.Diameter = .5;
                    t.Area = .2;
                    t.Label = "#4";
                    break;
                case MildSizes.US_Rebar_5:
                    t.Diameter = .625;
                    t.Area = .31;
                    t.Label = "#5";
                    break;
                case MildSizes.US_Rebar_6:
                    t.Diameter = .75;
                    t.Area = .44;
                    t.Label = "#6";
                    break;
                case MildSizes.US_Rebar_7:
                    t.Diameter = .875;
                    t.Area = .6;
                    t.Label = "#7";
                    break;
                case MildSizes.US_Rebar_8:
                    t.Diameter = 1;
                    t.Area = .79;
                    t.Label = "#8";
                    break;
                // From #9 on, the diameters no longer follow the eighth steps of #3 to #8. A
                // diameter of 1.128 gives π·1.128²/4 ≈ 0.999, entered as 1.
                case MildSizes.US_Rebar_9:
                    t.Diameter = 1.128;
                    t.Area = 1;
                    t.Label = "#9";
                    break;
                // Diameter and area are both 1.27 here, but they remain two separate entries.
                case MildSizes.US_Rebar_10:
                    t.Diameter = 1.27;
                    t.Area = 1.27;
                    t.Label = "#10";
                    break;
                case MildSizes.US_Rebar_11:
                    t.Diameter = 1.41;
                    t.Area = 1.56;
                    t.Label = "#11";
                    break;
                // For a mesh wire the diameter is the diameter of a circle with the stated area, d
                // = 2*sqrt(A/pi). For D4, with A = 0.04, d = 2*sqrt(0.04/3.1416), which is about
                // 0.2257.
                case MildSizes.US_Mesh_D3:
                    // In every mesh case Area is set before Diameter, because Diameter is computed
                    // from t.Area. Swapping the lines would derive the diameter from the
                    // constructor's 0.11, giving about 0.3742.
                    t.Area = .03;
                    // For D3, d = 2·sqrt(0.03/π) ≈ 0.1954.
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D3";
                    break;
                case MildSizes.US_Mesh_D3p5:
                    // The number in each mesh label is the area in hundredths. D3.5 has area
                    // 0.035.
                    t.Area = .035;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D3.5";
                    break;
                case MildSizes.US_Mesh_D4:
                    t.Area = .04;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D4";
                    break;
                case MildSizes.US_Mesh_D4p5:
                    t.Area = .045;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D4.5";
                    break;
                case MildSizes.US_Mesh_D5:
                    t.Area = .05;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D5";
                    break;
                case MildSizes.US_Mesh_D5p5:
                    t.Area = .055;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D5.5";
                    break;
                case MildSizes.US_Mesh_D6:
                    t.Area = .06;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D6";
                    break;
                case MildSizes.US_Mesh_D6p5:
                    t.Area = .065;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D6.5";
                    break;
                case MildSizes.US_Mesh_D7:
                    t.Area = .07;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D7";
                    break;
                case MildSizes.US_Mesh_D7p5:
                    t.Area = .075;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D7.5";
                    break;
                case MildSizes.US_Mesh_D8:
                    t.Area = .08;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D8";
                    break;
                case MildSizes.US_Mesh_D8p5:
                    t.Area = .085;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D8.5";
                    break;
                case MildSizes.US_Mesh_D9:
                    t.Area = .09;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D9";
                    break;
                case MildSizes.US_Mesh_D9p5:
                    t.Area = .095;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D9.5";
                    break;
                case MildSizes.US_Mesh_D10:
                    t.Area = .1;
                    // For D10, d = 2·sqrt(0.1/π) ≈ 0.3568.
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D10";
                    break;
                case MildSizes.US_Mesh_D10p5:
                    t.Area = .105;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D10.5";
                    break;
                case MildSizes.US_Mesh_D11:
                    t.Area = .11;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D11";
                    break;
                case MildSizes.US_Mesh_D11p5:
                    t.Area = .115;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D11.5";
                    break;
                case MildSizes.US_Mesh_D12:
                    t.Area = .12;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D12";
                    break;
                case MildSizes.US_Mesh_D12p5:
                    t.Area = .125;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D12.5";
                    break;
                case MildSizes.US_Mesh_D13:
                    t.Area = .13;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D13";
                    break;
                case MildSizes.US_Mesh_D13p5:
                    t.Area = .135;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D13.5";
                    break;
                case MildSizes.US_Mesh_D14:
                    t.Area = .14;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D14";
                    break;
                case MildSizes.US_Mesh_D14p5:
                    t.Area = .145;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D14.5";
                    break;
                case MildSizes.US_Mesh_D15:
                    t.Area = .15;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D15";
                    break;
                case MildSizes.US_Mesh_D15p5:
                    t.Area = .155;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D15.5";
                    break;
                case MildSizes.US_Mesh_D16:
                    t.Area = .16;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D16";
                    break;
                case MildSizes.US_Mesh_D16p5:
                    t.Area = .165;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D16.5";
                    break;
                case MildSizes.US_Mesh_D17:
                    t.Area = .17;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D17";
                    break;
                case MildSizes.US_Mesh_D17p5:
                    t.Area = .175;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D17.5";
                    break;
                case MildSizes.US_Mesh_D18:
                    t.Area = .18;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D18";
                    break;
                case MildSizes.US_Mesh_D18p5:
                    t.Area = .185;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D18.5";
                    break;
                case MildSizes.US_Mesh_D19:
                    t.Area = .19;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D19";
                    break;
                case MildSizes.US_Mesh_D19p5:
                    t.Area = .195;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D19.5";
                    break;
                case MildSizes.US_Mesh_D20:
                    t.Area = .2;
                    // Diameter grows with the square root of area, so doubling the area from D10
                    // to D20 multiplies the diameter by about 1.414, from 0.3568 to about 0.5046.
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D20";
                    break;
                case MildSizes.US_Mesh_D20p5:
                    t.Area = .205;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D20.5";
                    break;
                case MildSizes.US_Mesh_D21:
                    t.Area = .21;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D21";
                    break;
                case MildSizes.US_Mesh_D21p5:
                    t.Area = .215;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D21.5";
                    break;
                case MildSizes.US_Mesh_D22:
                    t.Area = .22;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D22";
                    break;
                case MildSizes.US_Mesh_D22p5:
                    t.Area = .225;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D22.5";
                    break;
                case MildSizes.US_Mesh_D23:
                    t.Area = .23;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D23";
                    break;
                case MildSizes.US_Mesh_D23p5:
                    t.Area = .235;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D23.5";
                    break;
                case MildSizes.US_Mesh_D24:
                    t.Area = .24;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D24";
                    break;
                case MildSizes.US_Mesh_D24p5:
                    t.Area = .245;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D24.5";
                    break;
                case MildSizes.US_Mesh_D25:
                    t.Area = .25;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D25";
                    break;
                case MildSizes.US_Mesh_D25p5:
                    t.Area = .255;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D25.5";
                    break;
                case MildSizes.US_Mesh_D26:
                    t.Area = .26;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D26";
                    break;
                case MildSizes.US_Mesh_D26p5:
                    t.Area = .265;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D26.5";
                    break;
                case MildSizes.US_Mesh_D27:
                    t.Area = .27;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D27";
                    break;
                case MildSizes.US_Mesh_D27p5:
                    t.Area = .275;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D27.5";
                    break;
                case MildSizes.US_Mesh_D28:
                    t.Area = .28;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D28";
                    break;
                case MildSizes.US_Mesh_D28p5:
                    t.Area = .285;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D28.5";
                    break;
                case MildSizes.US_Mesh_D29:
                    t.Area = .29;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D29";
                    break;
                case MildSizes.US_Mesh_D29p5:
                    t.Area = .295;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D29.5";
                    break;
                case MildSizes.US_Mesh_D30:
                    t.Area = .3;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D30";
                    break;
                case MildSizes.US_Mesh_D30p5:
                    t.Area = .305;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D30.5";
                    break;
                case MildSizes.US_Mesh_D31:
                    t.Area = .31;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D31";
                    break;
                case MildSizes.US_Mesh_D31p5:
                    t.Area = .315;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D31.5";
                    break;
                case MildSizes.US_Mesh_D32:
                    t.Area = .32;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D32";
                    break;
                case MildSizes.US_Mesh_D32p5:
                    t.Area = .325;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D32.5";
                    break;
                case MildSizes.US_Mesh_D33:
                    t.Area = .33;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D33";
                    break;
                case MildSizes.US_Mesh_D33p5:
                    t.Area = .335;
                    // D33.5 is the largest D entry: 2·sqrt(0.335/π) ≈ 0.6531.
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "D33.5";
                    break;
                // The W entries use the same areas and derived diameters as the matching D
                // entries; only the label differs.
                case MildSizes.US_Mesh_W3:
                    // W3 has the same area as D3, so it also gets a diameter of about 0.1954.
                    // Within this class, only Size and Label tell a W bar from the matching D bar.
                    t.Area = .03;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W3";
                    break;
                case MildSizes.US_Mesh_W3p5:
                    t.Area = .035;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W3.5";
                    break;
                case MildSizes.US_Mesh_W4:
                    t.Area = .04;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W4";
                    break;
                case MildSizes.US_Mesh_W4p5:
                    t.Area = .045;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W4.5";
                    break;
                case MildSizes.US_Mesh_W5:
                    t.Area = .05;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W5";
                    break;
                case MildSizes.US_Mesh_W5p5:
                    t.Area = .055;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W5.5";
                    break;
                case MildSizes.US_Mesh_W6:
                    t.Area = .06;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W6";
                    break;
                case MildSizes.US_Mesh_W6p5:
                    t.Area = .065;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W6.5";
                    break;
                case MildSizes.US_Mesh_W7:
                    t.Area = .07;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W7";
                    break;
                case MildSizes.US_Mesh_W7p5:
                    t.Area = .075;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W7.5";
                    break;
                case MildSizes.US_Mesh_W8:
                    t.Area = .08;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W8";
                    break;
                case MildSizes.US_Mesh_W8p5:
                    t.Area = .085;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W8.5";
                    break;
                case MildSizes.US_Mesh_W9:
                    t.Area = .09;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W9";
                    break;
                case MildSizes.US_Mesh_W9p5:
                    t.Area = .095;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W9.5";
                    break;
                case MildSizes.US_Mesh_W10:
                    t.Area = .1;
                    // W10 matches D10 at about 0.3568.
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W10";
                    break;
                case MildSizes.US_Mesh_W10p5:
                    t.Area = .105;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W10.5";
                    break;
                case MildSizes.US_Mesh_W11:
                    t.Area = .11;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W11";
                    break;
                case MildSizes.US_Mesh_W11p5:
                    t.Area = .115;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W11.5";
                    break;
                case MildSizes.US_Mesh_W12:
                    t.Area = .12;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W12";
                    break;
                case MildSizes.US_Mesh_W12p5:
                    t.Area = .125;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W12.5";
                    break;
                case MildSizes.US_Mesh_W13:
                    t.Area = .13;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W13";
                    break;
                case MildSizes.US_Mesh_W13p5:
                    t.Area = .135;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W13.5";
                    break;
                case MildSizes.US_Mesh_W14:
                    t.Area = .14;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W14";
                    break;
                case MildSizes.US_Mesh_W14p5:
                    t.Area = .145;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W14.5";
                    break;
                case MildSizes.US_Mesh_W15:
                    t.Area = .15;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W15";
                    break;
                case MildSizes.US_Mesh_W15p5:
                    t.Area = .155;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W15.5";
                    break;
                case MildSizes.US_Mesh_W16:
                    t.Area = .16;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W16";
                    break;
                case MildSizes.US_Mesh_W16p5:
                    t.Area = .165;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W16.5";
                    break;
                case MildSizes.US_Mesh_W17:
                    t.Area = .17;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W17";
                    break;
                case MildSizes.US_Mesh_W17p5:
                    t.Area = .175;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W17.5";
                    break;
                case MildSizes.US_Mesh_W18:
                    t.Area = .18;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W18";
                    break;
                case MildSizes.US_Mesh_W18p5:
                    t.Area = .185;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W18.5";
                    break;
                case MildSizes.US_Mesh_W19:
                    t.Area = .19;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W19";
                    break;
                case MildSizes.US_Mesh_W19p5:
                    t.Area = .195;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W19.5";
                    break;
                case MildSizes.US_Mesh_W20:
                    t.Area = .2;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W20";
                    break;
                case MildSizes.US_Mesh_W20p5:
                    t.Area = .205;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W20.5";
                    break;
                case MildSizes.US_Mesh_W21:
                    t.Area = .21;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W21";
                    break;
                case MildSizes.US_Mesh_W21p5:
                    t.Area = .215;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W21.5";
                    break;
                case MildSizes.US_Mesh_W22:
                    t.Area = .22;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W22";
                    break;
                case MildSizes.US_Mesh_W22p5:
                    t.Area = .225;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W22.5";
                    break;
                case MildSizes.US_Mesh_W23:
                    t.Area = .23;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W23";
                    break;
                case MildSizes.US_Mesh_W23p5:
                    t.Area = .235;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W23.5";
                    break;
                case MildSizes.US_Mesh_W24:
                    t.Area = .24;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W24";
                    break;
                case MildSizes.US_Mesh_W24p5:
                    t.Area = .245;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W24.5";
                    break;
                case MildSizes.US_Mesh_W25:
                    t.Area = .25;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W25";
                    break;
                case MildSizes.US_Mesh_W25p5:
                    t.Area = .255;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W25.5";
                    break;
                case MildSizes.US_Mesh_W26:
                    t.Area = .26;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W26";
                    break;
                case MildSizes.US_Mesh_W26p5:
                    t.Area = .265;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W26.5";
                    break;
                case MildSizes.US_Mesh_W27:
                    t.Area = .27;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W27";
                    break;
                case MildSizes.US_Mesh_W27p5:
                    t.Area = .275;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W27.5";
                    break;
                case MildSizes.US_Mesh_W28:
                    t.Area = .28;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W28";
                    break;
                case MildSizes.US_Mesh_W28p5:
                    t.Area = .285;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W28.5";
                    break;
                case MildSizes.US_Mesh_W29:
                    t.Area = .29;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W29";
                    break;
                case MildSizes.US_Mesh_W29p5:
                    t.Area = .295;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W29.5";
                    break;
                case MildSizes.US_Mesh_W30:
                    t.Area = .3;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W30";
                    break;
                case MildSizes.US_Mesh_W30p5:
                    t.Area = .305;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W30.5";
                    break;
                case MildSizes.US_Mesh_W31:
                    t.Area = .31;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W31";
                    break;
                case MildSizes.US_Mesh_W31p5:
                    t.Area = .315;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W31.5";
                    break;
                case MildSizes.US_Mesh_W32:
                    t.Area = .32;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W32";
                    break;
                case MildSizes.US_Mesh_W32p5:
                    t.Area = .325;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W32.5";
                    break;
                case MildSizes.US_Mesh_W33:
                    t.Area = .33;
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W33";
                    break;
                case MildSizes.US_Mesh_W33p5:
                    t.Area = .335;
                    // W33.5 is the last W entry and matches D33.5 at about 0.6531.
                    t.Diameter = System.Math.Sqrt(t.Area / System.Math.PI) * 2;
                    t.Label = "W33.5";
                    break;
                // Custom starts with the same values as #5 so that it has a usable starting point
                // until the caller edits it.
                case MildSizes.Custom:
                    // Once Size is Custom, later edits to Diameter or Area stay in place, because
                    // setting Custom again is not a change and does not refresh them.
                    t.Diameter = .625;
                    t.Area = .31;
                    // This is the only label in the table that does not begin with #, D or W.
                    t.Label = "Custom Bar";
                    break;
                // Any enum value added without a case here ends up in this branch, and the Size
                // setter then throws as well.
                default:
                    // The thrown type is System.Exception, so a caller has to catch Exception
                    // itself to handle an unknown size.
                    throw new Exception("Invalid reinforcement size");
            }
            // Each call returns a new instance, so a caller that edits the result changes nothing
            // in the table.
            return t;
        }

        /// <summary>
        /// Builds a new instance rather than a serialized clone. Steel is assigned by reference, so
        /// the copy and this bar share one Steel object, and edits to it notify both.
        /// </summary>
        public BaseMildReinforcement Copy()
        {
            // Area and Diameter are assigned before size so they keep the values copied from this
            // bar.
            return new BaseMildReinforcement()
            {
                Area = this.Area,
                Diameter = this.Diameter,
                Steel = this.Steel,
                BarType = this.BarType,
                effectiveCompressionArea = this.effectiveCompressionArea,
                effectiveTensionArea = this.effectiveTensionArea,
                EndDevelopmentLengthCompression = this._EndDevelopmentLengthC,
                EndDevelopmentLengthTension = this._EndDevelopmentLengthT,
                epoxy = this.epoxy,
                ReinfType = this.ReinfType,
                size = this.size,
                Label = this.Label,
                StartCondition = this.StartCondition,
                EndCondition = this.EndCondition,
                StartDevelopmentLengthCompression = this._StartDevelopmentLengthC,
                StartDevelopmentLengthTension = this._StartDevelopmentLengthT
            };
        }

        /// <summary>
        /// Builds a bar at location loc between this bar at loc1 and val2 at loc2. Only Area,
        /// Diameter and Steel are blended, and BarType is taken from this bar. Every other member
        /// of the result keeps the constructor's values, so conditions, epoxy and development
        /// lengths are not carried over. val2 and both Steel objects must be non-null.
        /// </summary>
        public BaseMildReinforcement Interpolate(double loc1, BaseMildReinforcement val2, double loc2, double loc, InterpolationTypes method)
        {
            // The object initializer runs after the constructor, so the blended Area and Diameter
            // replace the #3 values. Size stays US_Rebar_3 and Label stays #3, so a bar blended
            // between #4 and #8 still reports those. Area and Diameter are set through their own
            // properties, not Size, so no table lookup takes place. The blended Steel replaces the
            // one the constructor created.
            return new BaseMildReinforcement()
            {
                Area = Interpolation<double>.Interpolate(loc1, this.Area, loc2, val2.Area, loc, method),
                Diameter = Interpolation<double>.Interpolate(loc1, this.Diameter, loc2, val2.Diameter, loc, method),
                Steel = this.Steel.Interpolate(loc1, val2.Steel, loc2, loc, method),
                BarType = this.BarType
            };
        }

        /// <summary>
        /// Passes changes made inside the Steel object on to this bar's listeners as a change to
        /// Steel.
        /// </summary>
        private void steel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // sender and e are not used, so any change inside Steel, whatever property it names,
            // is reported as one change to Steel.
            this.NotifyPropertyChanged("Steel");
        }
    }
}
