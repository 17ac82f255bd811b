/*
 * Collects member-design option enums whose Description attributes hold the display text. Integer
 * values simply follow declaration order from zero, so an unset field holds each enum's first
 * member.
 */
using Renledex.Core.Interfaces;
using Renledex.Core.Material;
using System.ComponentModel;
using Renledex.Core.Reinforcement;

namespace Renledex.Core.Members
{
    /// <summary>
    /// ACI_318_05 is 0 and the default; a new edition keeps older integer values unchanged only if
    /// it is appended last.
    /// </summary>
    public enum MemberSpecifications { [Description("ACI 318-05")]ACI_318_05, [Description("ACI 318-08")]ACI_318_08, [Description("ACI 318-11")]ACI_318_11, [Description("ACI 318-14")]ACI_318_14 }
    public enum PrestressUltimate { [Description("250.0")]TwoHundredFifty, [Description("270.0")]TwoHundredSeventy}
    /// <summary>
    /// This enum is separate from both LoadTypes enums; D is 0 and H_Max is 9.
    /// </summary>
    public enum ACI318_14_LoadTypes { [Description("Dead")]D, [Description("Live")]L, [Description("Roof")]R, [Description("Wind")]W, [Description("Suction")]Ws, [Description("Pressure")]Wp, [Description("Seismic")]E, [Description("Temperature")]T, [Description("Earth - Min")]H_Min, [Description("Earth - Max")]H_Max }    
    public enum ThermalAnalysisTypes { [Description("Restrained")]Restrained, [Description("Unrestrained")]Unrestrained};

    public enum BetaD { [Description("Non-Sway")]NonSway, [Description("Sway")]Sway, [Description("User Defined")]UserDefined };
    /// <summary>
    /// The labels show element counts, but the integer values are 0, 1 and 2: Fifty casts to 1, not
    /// 50.
    /// </summary>
    public enum WallAnalysisElements { [Description("20")]Twenty, [Description("50")]Fifty, [Description("100")]OneHundred}
    /// <summary>
    /// None comes last (value 2), so an unset SecondOrderEffects field is PDelta, not None.
    /// </summary>
    public enum SecondOrderEffects{ [Description("P-Delta")]PDelta, [Description("Moment Magnitication")]MomentMagnification,[Description("None")]None };
    public enum CalculationMethods { [Description("Calculated")]Calculated, [Description("User Defined")]UserDefined };
    public enum SideLocation { [Description("Exterior")]Exterior, [Description("Interior")]Interior };

    /// <summary>
    /// This is the only enum here without Description attributes, so its names are its only text.
    /// </summary>
    public enum InertiaReductionTypes { Column, Wall_Cracked, Wall_Uncracked, Beams, PlateSlab };
}
