using System;
using System.Collections.Generic;

using System.Windows;

using System.Reflection;

namespace Renledex.Utilities
{
    /// <summary>
    /// (RenledexConverter) is used to define dimensional units.
    /// Stores a boolean (UseCustomaryUnits).
    /// If true, (RenledexConverter) setup for US.
    /// If false, (RenledexConverter) setup for Metric.
    /// </summary>
    [Serializable]
    public class Converter : Renledex.Core.Interfaces.IRenledexRead<Converter>, Renledex.Core.Interfaces.IRenledexWrite
    {
        // if true, useUSCustomaryUnits/code
        /// <summary>
        /// Boolean switch for custmerPref USCustomary units (true) or other SI metric units.
        /// </summary>
        public bool UseCustomaryUnits;
        /// <summary>
        /// Constructor for dimensional object
        /// </summary>
        /// <param name="UseCustomaryUnitsIn">If true, units will US Customary. 
        /// If false, units will be Metric</param>
        public Converter(bool UseCustomaryUnitsIn)
        { UseCustomaryUnits = UseCustomaryUnitsIn; }
        // FeetAndMeter_|-------------------------------------------------/code
        /// <summary>
        /// Returns a sting value of ft or m, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string ft_m { get { return (UseCustomaryUnits == true) ? "ft" : "m"; } }
        /// <summary>
        /// Returns a sting value of ft or  m, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string ft_m_CH { get { return (UseCustomaryUnits == true) ? "ft" : " m"; } }
        // For display convert 'feet' to 'meters' if needed
        /// <summary>
        /// Return the the correct distance scale value. 1.0 for US units or 0.30480000376701355 for metric units.
        /// </summary>
        public double ft_to_m { get { return (UseCustomaryUnits == true) ? 1.0D : 0.30480000376701355D; } }
        /// <summary>
        /// The scale factor is 1.0 in customary mode, so the value passes through unchanged apart
        /// from rounding. The metric factor is a single-precision 0.3048 widened to double, which
        /// is invisible at normal decimal places. Example: 10 ft at 2 places gives "3.05".
        /// </summary>
        public string dFtM(double inFt, int decPlaces) // for back converting into the native
        { double r = inFt * ft_to_m; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// Separate decimal counts let each unit system keep its own precision. Example: with 2
        /// customary and 3 metric places, 10 ft gives "10.00" or "3.048".
        /// </summary>
        public string dFtM(double inFt, int decUS, int decMetric) // for back converting into the native
        { double r = inFt * ft_to_m; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Returns a string value of inFt, formatted and converted to customerPref USCustomary units (ft) or other SI metric units (m).
        /// </summary>
        public string dFtM(double inFt, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // The conversion comes before formatting, so the decimal count applies to the
            // displayed unit, not to feet.
            double r = inFt * ft_to_m;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            // The width is placed inside the composite format as "{0,N}". A positive N
            // right-aligns the text in N characters, and a negative N left-aligns it. Text longer
            // than N is never cut. Example: N = 8 with "12.35" gives "   12.35".
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        /// <summary>
        /// Return a string that tells the correct distance units. 'ft-in' for US units or 'm' for metric units.
        /// </summary>
        public string ftIn_m { get { return (UseCustomaryUnits == true) ? "ft-in" : "m"; } }
        /// <summary>
        /// Return a string that tells the correct distance units. 'ft-in' for US units or 'm' for metric units.
        /// </summary>
        public string ftIn_m_CH { get { return (UseCustomaryUnits == true) ? "ft-in" : "  m  "; } }
        /// <summary>
        /// Return a string of a converted value, feet and inches (or m)
        /// </summary>
        /// <param name="barlng">The requested dimension value, inches</param>
        /// <param name="decMetric"></param>
        /// <param name="formatMetric"></param>
        public string dFtInM(double barlng, int decMetric, int formatMetric)
        {
            // fmtdStr is set on both branches, so the empty start value is never returned.
            string fmtdStr = ""; int ft, inAsInt; double inAsDouble;

            if (UseCustomaryUnits) // US customary
            {
                // The cast truncates toward zero, so ft holds whole feet. Example: 62.2 in gives 5
                // ft with 2.2 in left over.
                ft = (int)(barlng / 12.0);
                double dft = (double)ft;
                // Adding 0.9 before truncating rounds the inch remainder up whenever its fraction
                // is 0.1 or more. Example: 2.2 + 0.9 = 3.1, which gives 3, so 62.2 in shows as "
                // 5- 3". A remainder of 2.05 gives 2.95, which gives 2.
                inAsInt = (int)(barlng - dft * 12.0 + 0.9);
                if (inAsInt >= 12) { ft++; inAsInt -= 12; }
                // Feet and inches are each right-aligned in two characters, so values up to 99 ft
                // line up in columns.
                fmtdStr = String.Format("{0,2}-{1,2}", ft, inAsInt);
            }
            else
            {
                // barlng is in inches. ft_to_m converts feet to metres, so the product is divided
                // by 12. Example: 120 in × 0.3048 / 12 ≈ 3.048 m.
                inAsDouble = barlng * ft_to_m / 12.0;
                string s = inAsDouble.ToString("f" + decMetric);
                string fmt = formatMetric.ToString();
                // Only the metric branch takes a field width. The customary text is always the
                // fixed "{0,2}-{1,2}" layout.
                fmtdStr = String.Format("{0," + fmt + "}", s);
            }
            return fmtdStr;
        }
        /// <summary>
        /// Method to convert ft to ft-in format (or m).
        /// </summary>
        /// <param name="inFt">Input value, feet.</param>
        public string dFtInMstr(double inFt, int decPlaces)
        {
            // Each branch sets fmtdStr, so the empty start value is never returned.
            string fmtdStr = "";
            // Anything under one foot is shown as inches, or as mm in metric, through dInStr. This
            // includes zero and negative values.
            if (inFt < 1.0)
            {
                fmtdStr = dInStr(inFt * 12.0);
            }
            else
            {
                if (UseCustomaryUnits)
                {
                    // The cast truncates toward zero and leaves the fraction of a foot in inFt.
                    int wFt = (int)inFt;
                    inFt -= wFt;
                    // A fraction of at least about 0.99 ft (about 11.88 in) rolls over to the next
                    // whole foot. Without this, dInStr could print the fraction as 12", giving
                    // text like 5'-12". Example: 5.995 ft shows as 6'-0". The literal is the
                    // single-precision 0.99 widened to double.
                    if (inFt >= 0.9900000095367432)
                    { wFt++; fmtdStr = "0\""; }
                    else
                    { fmtdStr = dInStr(inFt * 12.0); }
                    // The output has the form 5'-3 1/4". A fraction that rounds to zero gives
                    // 5'-0".
                    fmtdStr = wFt.ToString() + "'-" + fmtdStr;
                }
                else
                {
                    // Metric values of one foot or more are shown as decimal metres with decPlaces
                    // digits. Example: 10 ft at 2 places gives "3.05 m".
                    double dMetric = inFt * ft_to_m;
                    string ds = "f" + decPlaces;
                    string s = dMetric.ToString(ds);
                    fmtdStr = string.Format("{0} m", s);
                }
            }
            return fmtdStr;
        }
        /// <summary>
        /// Method to convert feet to ft-in format (or m). Results in 1/8 inch or better description.
        /// </summary>
        /// <param name="inFt">Input value, feet.</param>
        public string dFtInMstr8ths(double inFt, int decPlaces)
        {
            string fmtdStr = "";

            // This mirrors dFtInMstr but rounds the inches to eighths through dInStr8ths.
            if (inFt < 1.0)
            {
                fmtdStr = dInStr8ths(inFt * 12.0);
            }
            else
            {
                if (UseCustomaryUnits)
                {
                    int wFt = (int)inFt;
                    inFt -= wFt;
                    // This is the same 0.99 ft rollover as in dFtInMstr, so the eighth-inch text
                    // never reaches 12".
                    if (inFt >= 0.9900000095367432)
                    { wFt++; fmtdStr = "0\""; }
                    else
                    { fmtdStr = dInStr8ths(inFt * 12.0); }
                    fmtdStr = wFt.ToString() + "'-" + fmtdStr;
                }
                else
                {
                    double dMetric = inFt * ft_to_m;
                    string ds = "f" + decPlaces;
                    string s = dMetric.ToString(ds);
                    fmtdStr = string.Format("{0} m", s);
                }
            }
            return fmtdStr;
        }
        // InchesAndMillimeter |---------------------------------------------
        /// <summary>
        /// Returns a string value of "in" or "mm", depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string in_mm { get { return (UseCustomaryUnits == true) ? "in" : "mm"; } }
        /// <summary>
        /// Return the the correct distance scale value. 1.0 for US units or 25.4 for metric units
        /// </summary>
        public double in_to_mm { get { return (UseCustomaryUnits == true) ? 1.0D : 25.4D; } }
        // For display convert 'in' to 'mm' if needed
        /// <summary>
        /// Method to convert value "inIn" to "mm"
        /// </summary>
        /// <param name="inIn">Input value, inches.</param>
        public string dInMm(double inIn, int decPlaces)  // for back converting into the native
        { double r = inIn * in_to_mm; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// The decimal count is chosen by unit system. Example: 0.5 in at 3 customary or 1 metric
        /// places gives "0.500" or "12.7".
        /// </summary>
        public string dInMm(double inIn, int decUS, int decMetric) // for back converting into the native
        { double r = inIn * in_to_mm; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        public string dInMm(double inIn, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // Inches to millimetres uses 25.4 in metric mode and 1.0 in customary mode.
            double r = inIn * in_to_mm;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            // The right-aligned width works the same way as in dFtM. Example: 0.75 in in metric
            // with 1 place and width 6 gives "  19.1".
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        /// <summary>
        /// Method to convert inches to ft-in format (or m).
        /// </summary>
        /// <param name="inIn">Input value, inches.</param>
        public string dInStr(double inIn)
        {
            string fmtdStr = "";
            // Twelve inches or more are passed to dFtInMstr as feet. That call returns to this
            // method only with a remainder under 12 in, so the recursion ends after one step.
            if (inIn >= 12.0)
            {
                fmtdStr = dFtInMstr(inIn / 12.0, 2);
            }
            else
            {
                if (UseCustomaryUnits)
                {
                    // The cast truncates toward zero. inIn keeps only the fractional inch, in the
                    // range 0 to under 1 for non-negative input.
                    int iIn = (int)inIn;     // whole inches
                    inIn -= iIn;
                    // Each limit is the midpoint between neighbouring sixteenths, so the fraction
                    // rounds to the nearest 1/16. Example: 3.3 in has a fraction of 0.3, which is
                    // below 0.34375, so it shows as 3 5/16".
                    if (inIn < 0.03125)          // <1/32
                    { fmtdStr = ""; }
                    else if (inIn < 0.09375)   // 1/16
                    { fmtdStr = " 1/16"; }
                    else if (inIn < 0.15625)   // 1/8
                    { fmtdStr = " 1/8"; }
                    else if (inIn < 0.21875)   // 3/16
                    { fmtdStr = " 3/16"; }
                    else if (inIn < 0.28125)   // 1/4
                    { fmtdStr = " 1/4"; }
                    else if (inIn < 0.34375)   // 5/16
                    { fmtdStr = " 5/16"; }
                    else if (inIn < 0.40625)   // 3/8
                    { fmtdStr = " 3/8"; }
                    else if (inIn < 0.46875)   // 7/16
                    { fmtdStr = " 7/16"; }
                    else if (inIn < 0.53125)   // 1/2
                    { fmtdStr = " 1/2"; }
                    else if (inIn < 0.59375)   // 9/16
                    { fmtdStr = " 9/16"; }
                    else if (inIn < 0.65625)   // 5/8
                    { fmtdStr = " 5/8"; }
                    else if (inIn < 0.71875)   // 11/16
                    { fmtdStr = " 11/16"; }
                    else if (inIn < 0.78125)   // 3/4
                    { fmtdStr = " 3/4"; }
                    else if (inIn < 0.84375)   // 13/16
                    { fmtdStr = " 13/16"; }
                    else if (inIn < 0.90625)   // 7/8
                    { fmtdStr = " 7/8"; }
                    else if (inIn < 0.96875)   // 15/16
                    { fmtdStr = " 15/16"; }
                    else
                    {
                        // A fraction of 0.96875 or more (within 1/32 of the next inch) rounds up
                        // to the next whole inch with no fraction shown. Example: 4.98 in shows as
                        // 5".
                        fmtdStr = ""; iIn++;
                    }
                    // The whole number is written when it is not zero, or when there is no
                    // fraction, so zero shows as 0". A pure fraction keeps its leading space and
                    // has no 0 in front. Example: 0.5 in gives " 1/2\"".
                    if (iIn != 0 || fmtdStr == "")
                    { fmtdStr = iIn.ToString() + fmtdStr + "\""; }
                    else
                    {
                        fmtdStr += "\"";
                    }
                }
                else
                { double mm = inIn * in_to_mm; fmtdStr = mm.ToString("f0") + " mm"; }
            }
            return fmtdStr;
        }
        //
        /// <summary>
        /// Method to convert inches to ft-in format (or m). Results in 1/8 inch or better description.
        /// </summary>
        /// <param name="inIn">Input value, inches.</param>
        public string dInStr8ths(double inIn)
        {
            string fmtdStr = "";
            
            // Values of 12 in or more go to dFtInMstr, not dFtInMstr8ths, so the inch part of
            // feet-and-inches text from this path is rounded to sixteenths.
            if (inIn >= 12.0)
            {
                fmtdStr = dFtInMstr(inIn / 12.0, 2);
            }
            else
            {
                if (UseCustomaryUnits)
                {
                    int iIn = (int)inIn;     // whole inches
                    inIn -= iIn;
                    // Each limit is the midpoint between neighbouring eighths, so the fraction
                    // rounds to the nearest 1/8. Example: a fraction of 0.3 is below 0.3125, so it
                    // shows as 1/4.
                    if (inIn < 0.0625)          // <1/16
                    { fmtdStr = ""; }
                    else if (inIn < 0.1875)   // 1/8
                    { fmtdStr = " 1/8"; }
                    else if (inIn < 0.3125)   // 1/4
                    { fmtdStr = " 1/4"; }
                    else if (inIn < 0.4375)   // 3/8
                    { fmtdStr = " 3/8"; }
                    else if (inIn < 0.5625)   // 1/2
                    { fmtdStr = " 1/2"; }
                    else if (inIn < 0.6875)   // 5/8
                    { fmtdStr = " 5/8"; }
                    else if (inIn < 0.8125)   // 3/4
                    { fmtdStr = " 3/4"; }
                    else if (inIn < 0.9375)   // 7/8
                    { fmtdStr = " 7/8"; }
                    else
                    {
                        // A fraction of 0.9375 or more (within 1/16 of the next inch) rounds up to
                        // the next whole inch.
                        fmtdStr = ""; iIn++;
                    }
                    // This uses the same rule as dInStr: zero shows as 0", and a pure fraction
                    // such as " 3/8\"" keeps its leading space.
                    if (iIn != 0 || fmtdStr == "")
                    { fmtdStr = iIn.ToString() + fmtdStr + "\""; }
                    else
                    {
                        fmtdStr += "\"";
                    }
                }
                else
                { double mm = inIn * in_to_mm; fmtdStr = mm.ToString("f0") + " mm"; }
            }
            return fmtdStr;
        }
        // KipsPerSqInchAndMPa |---------------------------------------------
        /// <summary>
        /// Return the sting value of re-bar strength in ksi or MPa, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string ksi_mpa { get { return (UseCustomaryUnits == true) ? "ksi" : "MPa"; } }
        /// <summary>
        /// Retrun a string to show PSI or kPa, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string psi_kpa { get { return (UseCustomaryUnits == true) ? "psi" : "kPa"; } }
        /// <summary>
        /// Return a sting for PSI/Mpa
        /// </summary>
        public string psi_Mpa { get { return (UseCustomaryUnits == true) ? "psi" : "MPa"; } }
        /// <summary>
        /// Return the the correct 'ksi to MPa' scale value. 1.0 for US units or 6.89 for metric units.
        /// </summary>
        public double ksi_to_mpa { get { return (UseCustomaryUnits == true) ? 1.0D : 6.894800186157227D; } }
        /// <summary>
        /// Return the the correct 'psi to MPa' scale value. 1.0 for US units or 0.006894 for metric units.
        /// </summary>
        public double psi_to_mpa { get { return (UseCustomaryUnits == true) ? 1.0D : 0.006894799880683422D; } }
        /// <summary>
        ///  Method to convert value "inKsi" to "MPa"
        /// </summary>
        /// <param name="inKsi">Input value, ksi.</param>
        public string dKsiMpa(double inKsi, int decPlaces)  // for back converting into the native
        { double r = inKsi * ksi_to_mpa; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// The metric factor is the single-precision ksi-to-MPa value widened to double. Example:
        /// 60 ksi at 0 metric places gives "414".
        /// </summary>
        public string dKsiMpa(double inKsi, int decUS, int decMetric) // for back converting into the native
        { double r = inKsi * ksi_to_mpa; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// psi goes to MPa here, not kPa, so psi_Mpa is the matching label. Example: 4000 psi at 1
        /// metric place gives "27.6".
        /// </summary>
        public string dPsiMpa(double inPsi, int decUS, int decMetric) // for back converting into the native
        { double r = inPsi * psi_to_mpa; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Method to convert value "inKsi" to "MPa" and format for graphics insertion
        /// </summary>
        /// <param name="inKsi">Input value, ksi.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dKsiMpa(double inKsi, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // The conversion and alignment match the other five-argument formatters. The field
            // width applies to the already-rounded text.
            double r = inKsi * ksi_to_mpa;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        // KipsPerCubuicFootAndKgPerCubicMetre |-----------------------------
        /// <summary>
        /// Return the the correct pcf or kgm3 string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string kcf_kgm3 { get { return (UseCustomaryUnits == true) ? "kcf" : "kg/m3"; } }
        /// <summary>
        /// Return the the correct pcf or kgm3 string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string kcf_kgm3_CH { get { return (UseCustomaryUnits == true) ? " kcf " : "kg/m3"; } }
        /// <summary>
        /// Return the the correct 'kcf to kg/m3' scale value. 1.0 for US units or 16018.7 for metric units.
        /// </summary>
        public double kcf_to_kgm3 { get { return (UseCustomaryUnits == true) ? 1.0D : 16018.73046875D; } }
        /// <summary>
        /// Method to convert value "inKcf" to "Kg/m3"
        /// </summary>
        public string dKcfKgm3(double inKcf, int decPlaces) // for back converting into the native
        { double r = inKcf * kcf_to_kgm3; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// Example: 0.15 kcf at 0 metric places gives about "2403" kg/m3.
        /// </summary>
        public string dKcfKgm3(double inKcf, int decUS, int decMetric) // for back converting into the native
        { double r = inKcf * kcf_to_kgm3; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Method to convert value "inKcf" to "Kg/m3" and format for graphics insertion
        /// </summary>
        /// <param name="inKcf">Input value, kcf.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dKcfKgm3(double inKcf, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // The kcf factor is 1000 times the pcf factor in scale, so a kcf value must not be
            // passed to dPcfKgm3.
            double r = inKcf * kcf_to_kgm3;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        // kips and kN |-----------------------------------
        /// <summary>
        /// Return the the correct 'kip' or 'kN' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string k_kN { get { return (UseCustomaryUnits == true) ? "k" : "kN"; } }
        /// <summary>
        /// Return the the correct 'kip' or 'kN' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string k_kN_CH { get { return (UseCustomaryUnits == true) ? " k" : "kN"; } }
        /// <summary>
        /// Return the the correct 'kip' or 'kN' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string kip_kN { get { return (UseCustomaryUnits == true) ? "kip" : "kN"; } }
        /// <summary>
        /// Return the the correct 'kip' or 'kN' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string kip_kN_CH { get { return (UseCustomaryUnits == true) ? "kip" : " kN"; } }
        /// <summary>
        /// Return the the correct 'lbs' or 'N' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string lbs_N { get { return (UseCustomaryUnits == true) ? "lbs" : "N"; } }
        /// <summary>
        /// Return the the correct 'lbs' or 'N' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string lbs_N_CH { get { return (UseCustomaryUnits == true) ? "lbs" : " N "; } }
        /// <summary>
        /// Return the the correct 'k to kN' scale value. 1.0 for US units or 4.448200 for metric units.
        /// </summary>
        public double k_to_kN { get { return (UseCustomaryUnits == true) ? 1.0D : 4.448200225830078D; } }
        /// <summary>
        /// Method to convert value "inK" to "kN"
        /// </summary>
        public string dKKn(double inK, int decPlaces) // for back converting into the native
        { double r = inK * k_to_kN; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// Method to convert value "inK" to "kN"
        /// </summary>
        public string dKKn(double inK, int decUS, int decMetric) // for back converting into the native
        { double r = inK * k_to_kN; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Method to convert value "inK" to "kN" and format for graphics insertion
        /// </summary>
        /// <param name="inK">Input value, kips.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dKKn(double inK, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // Example: 10 k at 1 metric place gives "44.5" kN.
            double r = inK * k_to_kN;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        // lb and kg |-----------------------------------
        /// <summary>
        /// Return the the correct 'lb' or 'kg' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string lb_kg { get { return (UseCustomaryUnits == true) ? "lb" : "kg"; } }
        /// <summary>
        /// Return the the correct 'lbs' or 'kg' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string lbs_kg { get { return (UseCustomaryUnits == true) ? "lbs" : "kg"; } }
        /// <summary>
        /// Return the the correct 'lbs' or 'kg' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string lbs_kg_CH { get { return (UseCustomaryUnits == true) ? "lbs" : " kg"; } }
        /// <summary>
        /// Return the the correct 'Wgt' or 'Mass' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string Wgt_Mass { get { return (UseCustomaryUnits == true) ? "Wgt" : "Mass"; } }
        /// <summary>
        /// Return the the correct 'Wgt' or 'Mass' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string Wgt_Mass_CH { get { return (UseCustomaryUnits == true) ? " Wgt" : "Mass"; } }
        /// <summary>
        /// Return the the correct 'lb to kg' scale value. 1.0 for US units or 0.4535 for metric units.
        /// </summary>
        public double lb_to_kg { get { return (UseCustomaryUnits == true) ? 1.0D : 0.4535923898220062D; } }
        /// <summary>
        /// Method to convert value "inLb" to "kg"
        /// </summary>
        public string dLbKg(double inLb, int decPlaces) // for back converting into the native
        { double r = inLb * lb_to_kg; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// Method to convert value "inLb" to "kg"
        /// </summary>
        public string dLbKg(double inLb, int decUS, int decMetric) // for back converting into the native
        { double r = inLb * lb_to_kg; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Method to convert value "inLb" to "kg and format for graphics insertion
        /// </summary>
        /// <param name="inLb">Input value, lb or lbs.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dLbKg(double inLb, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // Example: 100 lb at 1 metric place gives "45.4" kg.
            double r = inLb * lb_to_kg;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        // klf kN/m |-----------------------------------
        /// <summary>
        /// Return the the correct 'klf' or 'kN/m' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string klf_kNm { get { return (UseCustomaryUnits == true) ? "klf" : "kN/m"; } }
        /// <summary>
        /// Return the the correct 'klf' or 'kN/m' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string klf_kNm_CH { get { return (UseCustomaryUnits == true) ? " klf" : "kN/m"; } }
        /// <summary>
        /// Return the the correct 'klf' or 'kN/m' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string plf_Nm { get { return (UseCustomaryUnits == true) ? "plf" : "N/m"; } }
        /// <summary>
        /// Return the the correct 'lbft' or 'kg/m' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string lbft_Nm { get { return (UseCustomaryUnits == true) ? "lb/ft" : "N/m"; } }
        /// <summary>
        /// Return the the correct 'lbft' or 'kg/m' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string lbft_Nm_CH { get { return (UseCustomaryUnits == true) ? "lb/ft" : " N/m "; } }
        /// <summary>
        /// Return the the correct 'kft' or 'kNm' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string kFt_kNm { get { return (UseCustomaryUnits == true) ? "k/ft" : "kN/m"; } }
        /// <summary>
        /// Return the the correct 'klf to kN/m' scale value. 1.0 for US units or 14.59 for metric units.
        /// </summary>
        public double klf_to_kNm { get { return (UseCustomaryUnits == true) ? 1.0D : 14.593899726867676D; } }
        /// <summary>
        /// Method to convert value "inKlf" to "kN/m"
        /// </summary>
        public string dKlfKnm(double inKlf, int decPlaces) // for back converting into the native
        { double r = inKlf * klf_to_kNm; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// Method to convert value "inKlf" to "kN/m"
        /// </summary>
        public string dKlfKnm(double inKlf, int decUS, int decMetric) // for back converting into the native
        { double r = inKlf * klf_to_kNm; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Method to convert value "inKlf" to "kN/m" and format for graphics insertion
        /// </summary>
        /// <param name="inPlf">Input value, plf.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dKlfKnm(double inKlf, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // Example: 1 klf at 2 metric places gives "14.59" kN/m.
            double r = inKlf * klf_to_kNm;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        /// <summary>
        /// Return the the correct 'klff to kNmm' scale value. 1.0 for US units or 47.88 for metric units.
        /// </summary>
        public double klff_to_kNmm { get { return (UseCustomaryUnits == true) ? 1.0D : 47.880001068115234D; } }
        /// <summary>
        /// Method to convert value "inKlf" to "kN/m"
        /// </summary>
        public string dKlffKnmm(double inKlff, int decPlaces) // for back converting into the native
        { double r = inKlff * klff_to_kNmm; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// Method to convert value "inKlf" to "kN/m"
        /// </summary>
        public string dKlffKnmm(double inKlff, int decUS, int decMetric) // for back converting into the native
        { double r = inKlff * klff_to_kNmm; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Method to convert value "inKlf" to "kN/m" and format for graphics insertion
        /// </summary>
        /// <param name="inPlf">Input value, plf.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dKlffKnmm(double inKlff, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // The factor 47.88 is the same one that psf_to_kPa uses scaled by 1000. Its meaning
            // here follows from its callers.
            double r = inKlff * klff_to_kNmm;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        // plf kg/m |-----------------------------------
        /// <summary>
        /// Return the the correct 'lbft' or 'kgm' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string lbft_kgm { get { return (UseCustomaryUnits == true) ? "lb/ft" : "kg/m"; } }
        /// <summary>
        /// Return the the correct 'lbft' or 'kgm' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string lbft_kgm_CH { get { return (UseCustomaryUnits == true) ? "lb/ft" : " kg/m"; } }
        /// <summary>
        /// Return the the correct 'plf to kg/m' scale value. 1.0 for US units or 1.488163 for metric units.
        /// </summary>
        public double plf_to_kgm { get { return (UseCustomaryUnits == true) ? 1.0D : 1.488163948059082D; } }
        /// <summary>
        /// Method to convert value "inPlf" to "kg/m"
        /// </summary>
        public string dPlfKgm(double inPlf, int decPlaces) // for back converting into the native
        { double r = inPlf * plf_to_kgm; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// Method to convert value "inPlf" to "kg/m"
        /// </summary>
        public string dPlfKgm(double inPlf, int decUS, int decMetric) // for back converting into the native
        { double r = inPlf * plf_to_kgm; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Method to convert value "inPlf" to "kg/m" and format for graphics insertion
        /// </summary>
        /// <param name="inPlf">Input value, plf.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dPlfKgm(double inPlf, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // Example: 10 lb/ft at 2 metric places gives "14.88" kg/m.
            double r = inPlf * plf_to_kgm;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        // kin and kN/mm |-----------------------------------
        /// <summary>
        /// Return the the correct 'kip/in' or 'kN/mm' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string kin_kNmm { get { return (UseCustomaryUnits == true) ? "k/in" : "kN/mm"; } }
        /// <summary>
        /// Return the the correct 'kip/in' or 'kN/mm' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string kin_kNmm_CH { get { return (UseCustomaryUnits == true) ? " k/in" : "kN/mm"; } }
        /// <summary>
        /// Return the the correct 'kin to kN/mm' scale value. 1.0 for US units or 0.1750 for metric units.
        /// </summary>
        public double kin_to_kNmm { get { return (UseCustomaryUnits == true) ? 1.0D : 0.17499999701976776D; } }
        /// <summary>
        /// Method to convert value "inKin" to "kN/mm"
        /// </summary>
        public string dKinKnmm(double inKin, int decPlaces) // for back converting into the native
        { double r = inKin * kin_to_kNmm; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// Method to convert value "inKin" to "kN/mm"
        /// </summary>
        public string dKinKnmm(double inKin, int decUS, int decMetric) // for back converting into the native
        { double r = inKin * kin_to_kNmm; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        ///  Method to convert value "inKin" to "kN/mm" and format for graphics insertion
        /// </summary>
        /// <param name="inKin">Input value, k/in.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dKinKnmm(double inKin, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // Example: 10 k/in at 2 metric places gives "1.75" kN/mm.
            double r = inKin * kin_to_kNmm;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        // in2/ft and mm2/m |-----------------------------------
        /// <summary>
        /// Return the the correct 'in2ft' or 'mm2m' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string in2ft_mm2m { get { return (UseCustomaryUnits == true) ? "in2/ft" : "mm2/m"; } }
        /// <summary>
        /// Return the the correct 'in2/ft' or 'mm2m' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string in2ft_mm2m_CH { get { return (UseCustomaryUnits == true) ? "in2/ft" : " mm2/m"; } }
        /// <summary>
        /// Return the the correct 'in2ft to mm2m' scale value. 1.0 for US units or 2116 for metric units.
        /// </summary>
        public double in2ft_to_mm2m { get { return (UseCustomaryUnits == true) ? 1.0D : 2116.6669921875D; } }

        // Specifically for rebar
        /// <summary>
        /// Method to convert value "inIn2ft" to "mm2m"
        /// </summary>
        /// <param name="inIn2ft">Input value, in2ft.</param>
        public string dIn2ftMm2m(double inIn2ft, int decPlaces)  // for back converting into the native
        { double r = inIn2ft * in2ft_to_mm2m; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// Method to convert value "inIn2ft" to "mm2m"
        /// </summary>
        /// <param name="inIn2ft">Input value, in2ft.</param>
        public string dIn2ftMm2m(double inIn2ft, int decUS, int decMetric) // for back converting into the native
        { double r = inIn2ft * in2ft_to_mm2m; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Method to convert value "inIn2ft" to "mm2m" and format for graphics insertion
        /// </summary>
        /// <param name="inIn2ft">Input value, in2ft.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dIn2ftMm2m(double inIn2ft, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // Bar area per foot of width goes to mm2 per metre of width. Example: 0.31 in2/ft at 0
            // metric places gives about "656".
            double r = inIn2ft * in2ft_to_mm2m;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        // in2 and mm2 |-----------------------------------
        /// <summary>
        /// Return the the correct 'in-2' or 'mm-2' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string in2_mm2a { get { return (UseCustomaryUnits == true) ? "in-2" : "mm-2"; } }
        /// <summary>
        /// Return the the correct 'in2' or 'mm2' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string in2_mm2 { get { return (UseCustomaryUnits == true) ? "in2" : "mm2"; } }
        /// <summary>
        /// Return the the correct 'in2 to mm2' scale value. 1.0 for US units or 645.16 for metric units.
        /// </summary>
        public double in2_to_mm2 { get { return (UseCustomaryUnits == true) ? 1.0D : 645.1599731445312D; } }

        /// <summary>
        /// Method to convert value "inIn2" to "mm2"
        /// </summary>
        /// <param name="inIn2">Input value, in2.</param>
        public string dIn2Mm2(double inIn2, int decPlaces)  // for back converting into the 
        { double r = inIn2 * in2_to_mm2; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// Method to convert value "inIn2" to "mm2"
        /// </summary>
        /// <param name="inIn2">Input value, in2.</param>
        public string dIn2Mm2(double inIn2, int decUS, int decMetric) // for back converting into the native
        { double r = inIn2 * in2_to_mm2; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Method to convert value "inIn2" to "mm2"  and format for graphics insertion
        /// </summary>
        /// <param name="inIn2">Input value, in2.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dIn2Mm2(double inIn2, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // Example: 0.31 in2 at 0 metric places gives "200" mm2.
            double r = inIn2 * in2_to_mm2;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        // pcf and kg/m3 |-----------------------------------
        /// <summary>
        /// Return the the correct pcf or kgm3 string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string pcf_kgm3 { get { return (UseCustomaryUnits == true) ? "pcf" : "kg/m3"; } }
        /// <summary>
        /// Return the the correct pcf or kgm3 string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string pcf_kgm3_CH { get { return (UseCustomaryUnits == true) ? " pcf " : "kg/m3"; } }
        /// <summary>
        /// Return the the correct 'pcf to kg/m3' scale value. 1.0 for US units or 16.018 for metric units.
        /// </summary>
        public double pcf_to_kgm3 { get { return (UseCustomaryUnits == true) ? 1.0D : 16.01799964904785D; } }
        /// <summary>
        /// Method to convert value "inPcf" to "Kg/m3"
        /// </summary>
        /// <param name="inPcf">Input value, pcf.</param>
        public string dPcfKgm3(double inPcf, int decPlaces) // for back converting into the native
        { double r = inPcf * pcf_to_kgm3; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// Example: 150 pcf at 0 metric places gives "2403" kg/m3.
        /// </summary>
        public string dPcfKgm3(double inPcf, int decUS, int decMetric) // for back converting into the native
        { double r = inPcf * pcf_to_kgm3; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Method to convert value "inPcf" to "Kg/m3" and format for graphics insertion
        /// </summary>
        /// <param name="inPcf">Input value, pcf.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dPcfKgm3(double inPcf, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // The field width applies after rounding, as in the other five-argument formatters.
            double r = inPcf * pcf_to_kgm3;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        // psf and kPa |-----------------------------------
        /// <summary>
        /// Return the the correct 'psf' or 'kPa' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string psf_kPa { get { return (UseCustomaryUnits == true) ? "psf" : "kPa"; } }
        /// <summary>
        /// Return the the correct 'psf to kPa' scale value. 1.0 for US units or 0.04788 for metric units.
        /// </summary>
        public double psf_to_kPa { get { return (UseCustomaryUnits == true) ? 1.0D : 0.04788000136613846D; } }
        /// <summary>
        /// Method to convert value "inPsf" to "kN/m2"
        /// </summary>
        /// <param name="inPsf">Input value, psf.</param>
        public string dPsfKpa(double inPsf, int decPlaces) // for back converting into the native
        { double r = inPsf * psf_to_kPa; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// Example: 100 psf at 2 metric places gives "4.79" kPa.
        /// </summary>
        public string dPsfKpa(double inPsf, int decUS, int decMetric) // for back converting into the native
        { double r = inPsf * psf_to_kPa; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Method to convert value "inPsf" to "KN/m2" and format for graphics insertion
        /// </summary>
        /// <param name="inPsf">Input value, psf.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dPsfKpa(double inPsf, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // The conversion and alignment match the other five-argument formatters.
            double r = inPsf * psf_to_kPa;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        // cy/m3-ft and m3/m |-----------------------------------
        /// <summary>
        /// Return the the correct 'cyft' or 'm3m' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string cyft_m3m { get { return (UseCustomaryUnits == true) ? "cy/ft" : "m3/m"; } }
        /// <summary>
        /// Return the the correct 'cyft' or 'm3m' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string cyft_m3m_CH { get { return (UseCustomaryUnits == true) ? "cy/ft" : " m3/m"; } }
        /// <summary>
        /// Return the the correct 'cyft to m3m' scale value. 1.0 for US units or 2.5084 for metric units.
        /// </summary>
        public double cyft_to_m3m { get { return (UseCustomaryUnits == true) ? 1.0D : 2.5083999633789062D; } }
        /// <summary>
        /// Method to convert value "inCyft" to "m3/m"
        /// </summary>
        /// <param name="inCyft">Input value, cyft.</param>
        public string dCyftM3m(double inCyft, int decPlaces) // for back converting into the native
        { double r = inCyft * cyft_to_m3m; return r.ToString("f" + decPlaces); }
        /// <summary>
        ///  Method to convert value "inCyft" to "m3/m" and format for graphics insertion
        /// </summary>
        public string dCyftM3m(double inCyft, int decUS, int decMetric) // for back converting into the native
        { double r = inCyft * cyft_to_m3m; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Method to convert value "inCyft" to "m3/m" and format for graphics insertion
        /// </summary>
        /// <param name="inCyft">Input value, cy/ft.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dCyftM3m(double inCyft, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // Example: 1 cy/ft at 3 metric places gives "2.508" m3/m.
            double r = inCyft * cyft_to_m3m;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        // cy  and m3 |-----------------------------------
        /// <summary>
        /// Return the the correct 'cyft' or 'm3m' string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string cy_m3 { get { return (UseCustomaryUnits == true) ? "cy" : "m3"; } }
        /// <summary>
        /// Return the the correct 'cy to m3' scale value. 1.0 for US units or 0.7645549 for metric units.
        /// </summary>
        public double cy_to_m3 { get { return (UseCustomaryUnits == true) ? 1.0D : 0.7645549178123474D; } }
        /// <summary>
        /// Method to convert value "inCy" to "m3"
        /// </summary>
        /// <param name="inCy">Input value, cy.</param>
        public string dCyM3(double inCy, int decPlaces) // for back converting into the native
        { double r = inCy * cy_to_m3; return r.ToString("f" + decPlaces); }
        /// <summary>
        ///  Method to convert value "inCy" to "m3" and format for graphics insertion
        /// </summary>
        public string dCyM3(double inCy, int decUS, int decMetric) // for back converting into the native
        { double r = inCy * cy_to_m3; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Method to convert value "inCy" to "m3" and format for graphics insertion
        /// </summary>
        /// <param name="inCy">Input value, cy.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dCyM3(double inCy, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // Example: 10 cy at 2 metric places gives "7.65" m3.
            double r = inCy * cy_to_m3;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        // kft |-----------------------------------
        /// <summary>
        /// Return the the correct kft or kNm string value, depending on customerPref USCustomary units (true) or other SI metric units (false).
        /// </summary>
        public string kft_kNm { get { return (UseCustomaryUnits == true) ? "k-ft" : "kN-m"; } }
        /// <summary>
        /// Return the the correct 'kft to kNm' scale value. 1.0 for US units or 1.3558199405670166 for metric units.
        /// </summary>
        public double kft_to_kNm { get { return (UseCustomaryUnits == true) ? 1.0D : 1.3558199405670166D; } }
        /// <summary>
        /// Method to convert value "inKft" to "kN-m"
        /// </summary>
        /// <param name="inKft">Input value, k-ft.</param>
        public string dKftKnm(double inKft, int decPlaces) // for back converting into the native
        { double r = inKft * kft_to_kNm; return r.ToString("f" + decPlaces); }
        /// <summary>
        /// Example: 100 k-ft at 1 metric place gives "135.6" kN-m.
        /// </summary>
        public string dKftKnm(double inKft, int decUS, int decMetric) // for back converting into the native
        { double r = inKft * kft_to_kNm; return r.ToString(((UseCustomaryUnits == true) ? "f" + decUS : "f" + decMetric)); }
        /// <summary>
        /// Method to convert value "inKft" to "kN-m" and format for graphics insertion
        /// </summary>
        /// <param name="inKft">Input value, k-ft.</param>
        /// <param name="decPlaces">Number of decimal places in the result.</param>
        public string dKftKnm(double inKft, int decUS, int formatUS, int decMetric, int formatMetric)
        {
            // The conversion and alignment match the other five-argument formatters.
            double r = inKft * kft_to_kNm;  // and do conversion
            string ds, s;
            if (UseCustomaryUnits)
            { ds = "f" + decUS; s = formatUS.ToString(); }
            else { ds = "f" + decMetric; s = formatMetric.ToString(); }
            return string.Format("{0," + s + "}", r.ToString(ds));
        }
        // sundries |-------------------------------------------------------
        public string space(int ifUS, int ifMetric)
        {
            string s = "";
            // The spacing count is chosen by unit system so that the shorter unit text can be
            // padded to line up.
            int n; if (UseCustomaryUnits) { n = ifUS; } else { n = ifMetric; }
            int j = 0;
            // A count of zero or less gives an empty string.
            while (j < n)
            {
                s += " ";
                j++;
            }
            return s;
        }
        //  universal method calls, for justification //--------------------
        #region PortActions
        public static Converter Read(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // Read expects one leading boolean ahead of the block that WriteFile writes. When it
            // is false, nothing more is read for this object.
            bool newReferences = reader.ReadBoolean();
            // A converter is created in customary units up front so that a stored flag of false
            // still returns a usable object; only a true flag reads the stored unit choice over
            // it.
            Converter converter = new Converter(true);
            if (newReferences)
                converter = converter.ReadFile(ref reader, ref references, checkReferences);

            return converter;
        }

        /// <summary>
        /// The read order must mirror WriteFile exactly: the reference id (only when
        /// checkReferences is true), the type name, the assembly version, then the unit flag.
        /// Reordering either side misaligns every field that follows in the stream.
        /// </summary>
        public Converter ReadFile(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            int referenceId = -1;
            if (checkReferences)
                referenceId = reader.ReadInt32();
            // An id seen before returns the instance already built for it, so one converter shared
            // by several owners in the file is restored as a single shared object. Because of the
            // non-short-circuit &, ContainsKey runs even when checkReferences is false, but with
            // referenceId left at -1 the result is only used when checking is on.
            if (references.ContainsKey(referenceId) & checkReferences)
                return (Converter)references[referenceId];
            // The object is registered before its fields are read, so a later reference to the
            // same id resolves to this instance.
            if (checkReferences)
                references.Add(referenceId, (object)this);
            // The type name and version are read only to advance the stream; their values are not
            // checked.
            reader.ReadString(); // type name
            reader.ReadString(); // assembly version
            UseCustomaryUnits = reader.ReadBoolean();
            return this;
        }

        public void WriteFile(ref Renledex.Utilities.RenledexWriter writer, ref System.Collections.Generic.Dictionary<object, int> references, bool checkReferences = true)
        {
            // An object already written is stored as its id alone, and ReadFile then returns the
            // matching earlier instance without reading any fields.
            if (references.ContainsKey((object)this) & checkReferences)
            {
                writer.Write(references[(object)this]);
                return;
            }
            if (checkReferences)
            { int count = references.Count; references.Add((object)this, count); writer.Write(count); }
            System.Type type = typeof(Converter);
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());


            // The unit flag must stay the last field written, because ReadFile reads it last.
            writer.Write(UseCustomaryUnits);
        }
        #endregion
    }
}
