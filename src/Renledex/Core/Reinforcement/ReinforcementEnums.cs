/*
 * Defines reinforcement choices as enums, ranging from strand and bar sizes to anchorage and lap
 * settings. Integer values follow declaration order from zero, so an unset field takes the first
 * member, and inserting a member renumbers every member after it. Where Description attributes
 * exist, they hold display labels such as "#5" or "D4.0" that are separate from the member names;
 * enums without them have only their names as text.
 */
using Renledex.Core.Geometry;
using Renledex.Utilities;
using Renledex.Core.Interfaces;
using System.ComponentModel;

namespace Renledex.Core.Reinforcement
{
    /// <summary>
    /// There are no Description labels; None is 0, so an unset MeshOptimization field means None.
    /// </summary>
    public enum MeshOptimization { None, Adder, Nesting };
    /// <summary>
    /// LowRelaxation is 0 and therefore the default strand type.
    /// </summary>
    public enum StrandTypes { [Description("Low Relaxation")]LowRelaxation, [Description("Stress Relieved")]StressRelieved };
    /// <summary>
    /// Custom comes first at value 0, so an unset StrandSizes field is Custom rather than a listed
    /// strand. The 270 ksi sizes take values 1 to 7, and the escaped quote puts an inch mark inside
    /// each label, as in 3/8" 270 ksi.
    /// </summary>
    public enum StrandSizes { [Description("Custom")]Custom, [Description("3/8\" 270 ksi")]_375_270, [Description("7/16\" 270 ksi")]_438_270, [Description("1/2\" 270 ksi")]_500_270, 
                                [Description("1/2\" Sp 270 ksi")]_520_270, [Description("9/16\" 270 ksi")]_563_270, [Description("6/10\" 270 ksi")]_600_270, [Description("7/10\" 270 ksi")]_700_270, 
                                /// <summary>
                                /// The 250 ksi sizes follow at values 8 to 10, after all the 270
                                /// ksi sizes, so the integer order does not follow diameter.
                                /// </summary>
                                [Description("3/8\" 250 ksi")]_375_250, [Description("7/16\" 250 ksi")]_438_250, [Description("1/2\" 250 ksi")]_500_250 };    
    /// <summary>
    /// Rebar is 0 and Mesh is 1, the reverse of WallReinfType in Renledex.Core.Wall, so one cannot
    /// be converted to the other by casting its integer value.
    /// </summary>
    public enum Types { Rebar, Mesh };
    /// <summary>
    /// TwoSheet is 0 and the default; neither member has a label.
    /// </summary>
    public enum SheetCount { TwoSheet, FourSheet }
    /// <summary>
    /// The labels are W for Smooth and D for Deformed, the same letters that begin the wire labels
    /// in MildSizes.
    /// </summary>
    public enum BarTypes { [Description("W")]Smooth, [Description("D")]Deformed };
    /// <summary>
    /// FreeEnd is 0 and the default; the hook labels contain the degree sign, so label text is not
    /// plain ASCII.
    /// </summary>
    public enum EndAnchorages { [Description("Free")]FreeEnd, [Description("90° Hook")]Hook90, [Description("180° Hook")]Hook180, [Description("Anchored")]MechanicallyAnchored };
    /// <summary>
    /// Wall is 0 and the default lap location.
    /// </summary>
    public enum LapLoc { Wall, Slab };
    /// <summary>
    /// US is 0; MildSizes below holds only US_-prefixed sizes plus Custom.
    /// </summary>
    public enum Specification { US, Metric, Canadian };

    /// <summary>
    /// Holds 134 sizes in one enum: nine rebar sizes #3 to #11 at values 0 to 8, D wires at 9 to
    /// 70, W wires at 71 to 132, and Custom at 133. Both wire runs go from 3.0 to 33.5 in half
    /// steps, 62 members each.
    /// </summary>
    public enum MildSizes {
        [Description("#3")]US_Rebar_3, [Description("#4")]US_Rebar_4, [Description("#5")]US_Rebar_5, [Description("#6")]US_Rebar_6, [Description("#7")]US_Rebar_7,
        [Description("#8")]US_Rebar_8, [Description("#9")]US_Rebar_9, [Description("#10")]US_Rebar_10, [Description("#11")]US_Rebar_11,
        /// <summary>
        /// A D wire whose label value is v has integer 9 + 2(v − 3); for example, D4.0 gives 9 + 2
        /// = 11 and D10.0 gives 23.
        /// </summary>
        [Description("D3.0")]US_Mesh_D3, [Description("D3.5")]US_Mesh_D3p5, [Description("D4.0")]US_Mesh_D4, [Description("D4.5")]US_Mesh_D4p5,
        [Description("D5.0")]US_Mesh_D5, [Description("D5.5")]US_Mesh_D5p5, [Description("D6.0")]US_Mesh_D6, [Description("D6.5")]US_Mesh_D6p5,
        [Description("D7.0")]US_Mesh_D7, [Description("D7.5")]US_Mesh_D7p5, [Description("D8.0")]US_Mesh_D8, [Description("D8.5")]US_Mesh_D8p5,
        [Description("D9.0")]US_Mesh_D9, [Description("D9.5")]US_Mesh_D9p5, [Description("D10.0")]US_Mesh_D10, [Description("D10.5")]US_Mesh_D10p5,
        [Description("D11.0")]US_Mesh_D11, [Description("D11.5")]US_Mesh_D11p5, [Description("D12.0")]US_Mesh_D12, [Description("D12.5")]US_Mesh_D12p5,
        [Description("D13.0")]US_Mesh_D13, [Description("D13.5")]US_Mesh_D13p5, [Description("D14.0")]US_Mesh_D14, [Description("D14.5")]US_Mesh_D14p5,
        [Description("D15.0")]US_Mesh_D15, [Description("D15.5")]US_Mesh_D15p5, [Description("D16.0")]US_Mesh_D16, [Description("D16.5")]US_Mesh_D16p5,
        [Description("D17.0")]US_Mesh_D17, [Description("D17.5")]US_Mesh_D17p5, [Description("D18.0")]US_Mesh_D18, [Description("D18.5")]US_Mesh_D18p5,
        [Description("D19.0")]US_Mesh_D19, [Description("D19.5")]US_Mesh_D19p5, [Description("D20.0")]US_Mesh_D20, [Description("D20.5")]US_Mesh_D20p5,
        [Description("D21.0")]US_Mesh_D21, [Description("D21.5")]US_Mesh_D21p5, [Description("D22.0")]US_Mesh_D22, [Description("D22.5")]US_Mesh_D22p5,
        [Description("D23.0")]US_Mesh_D23, [Description("D23.5")]US_Mesh_D23p5, [Description("D24.0")]US_Mesh_D24, [Description("D24.5")]US_Mesh_D24p5,
        [Description("D25.0")]US_Mesh_D25, [Description("D25.5")]US_Mesh_D25p5, [Description("D26.0")]US_Mesh_D26, [Description("D26.5")]US_Mesh_D26p5,
        [Description("D27.0")]US_Mesh_D27, [Description("D27.5")]US_Mesh_D27p5, [Description("D28.0")]US_Mesh_D28, [Description("D28.5")]US_Mesh_D28p5,
        [Description("D29.0")]US_Mesh_D29, [Description("D29.5")]US_Mesh_D29p5, [Description("D30.0")]US_Mesh_D30, [Description("D30.5")]US_Mesh_D30p5,
        [Description("D31.0")]US_Mesh_D31, [Description("D31.5")]US_Mesh_D31p5, [Description("D32.0")]US_Mesh_D32, [Description("D32.5")]US_Mesh_D32p5,
        [Description("D33.0")]US_Mesh_D33, [Description("D33.5")]US_Mesh_D33p5,
        /// <summary>
        /// A W wire whose label value is v has integer 71 + 2(v − 3), so W4.0 gives 73; each W size
        /// sits 62 above the D size with the same label value.
        /// </summary>
        [Description("W3.0")]US_Mesh_W3, [Description("W3.5")]US_Mesh_W3p5, [Description("W4.0")]US_Mesh_W4, [Description("W4.5")]US_Mesh_W4p5,
        [Description("W5.0")]US_Mesh_W5, [Description("W5.5")]US_Mesh_W5p5, [Description("W6.0")]US_Mesh_W6, [Description("W6.5")]US_Mesh_W6p5,
        [Description("W7.0")]US_Mesh_W7, [Description("W7.5")]US_Mesh_W7p5, [Description("W8.0")]US_Mesh_W8, [Description("W8.5")]US_Mesh_W8p5,
        [Description("W9.0")]US_Mesh_W9, [Description("W9.5")]US_Mesh_W9p5, [Description("W10.0")]US_Mesh_W10, [Description("W10.5")]US_Mesh_W10p5,
        [Description("W11.0")]US_Mesh_W11, [Description("W11.5")]US_Mesh_W11p5, [Description("W12.0")]US_Mesh_W12, [Description("W12.5")]US_Mesh_W12p5,
        [Description("W13.0")]US_Mesh_W13, [Description("W13.5")]US_Mesh_W13p5, [Description("W14.0")]US_Mesh_W14, [Description("W14.5")]US_Mesh_W14p5,
        [Description("W15.0")]US_Mesh_W15, [Description("W15.5")]US_Mesh_W15p5, [Description("W16.0")]US_Mesh_W16, [Description("W16.5")]US_Mesh_W16p5,
        [Description("W17.0")]US_Mesh_W17, [Description("W17.5")]US_Mesh_W17p5, [Description("W18.0")]US_Mesh_W18, [Description("W18.5")]US_Mesh_W18p5,
        [Description("W19.0")]US_Mesh_W19, [Description("W19.5")]US_Mesh_W19p5, [Description("W20.0")]US_Mesh_W20, [Description("W20.5")]US_Mesh_W20p5,
        [Description("W21.0")]US_Mesh_W21, [Description("W21.5")]US_Mesh_W21p5, [Description("W22.0")]US_Mesh_W22, [Description("W22.5")]US_Mesh_W22p5,
        [Description("W23.0")]US_Mesh_W23, [Description("W23.5")]US_Mesh_W23p5, [Description("W24.0")]US_Mesh_W24, [Description("W24.5")]US_Mesh_W24p5,
        [Description("W25.0")]US_Mesh_W25, [Description("W25.5")]US_Mesh_W25p5, [Description("W26.0")]US_Mesh_W26, [Description("W26.5")]US_Mesh_W26p5,
        [Description("W27.0")]US_Mesh_W27, [Description("W27.5")]US_Mesh_W27p5, [Description("W28.0")]US_Mesh_W28, [Description("W28.5")]US_Mesh_W28p5,
        [Description("W29.0")]US_Mesh_W29, [Description("W29.5")]US_Mesh_W29p5, [Description("W30.0")]US_Mesh_W30, [Description("W30.5")]US_Mesh_W30p5,
        [Description("W31.0")]US_Mesh_W31, [Description("W31.5")]US_Mesh_W31p5, [Description("W32.0")]US_Mesh_W32, [Description("W32.5")]US_Mesh_W32p5,
        [Description("W33.0")]US_Mesh_W33, [Description("W33.5")]US_Mesh_W33p5,
        /// <summary>
        /// Custom is last here, unlike in StrandSizes, so an unset MildSizes field is US_Rebar_3
        /// (#3), not Custom.
        /// </summary>
        [Description("Custom")]Custom
    };
    
}
