/*
 * Converts engineering quantities between US customary and metric units: length, area, section
 * modulus, moment of inertia, density, force, pressure, line load and moment. A few float math
 * shortcuts sit alongside. Single-step helpers hold the constants, and the composite helpers chain
 * them, force first and then length or area. Each static Convert(from, to) overload uses a pair of
 * enum values from Renledex.Utilities.Enums to pick one helper, and returns the factor for one
 * unit. The extension Convert and ToFormattedString overloads multiply a caller's value by that
 * factor, and ToFormattedString also formats the result. No field is kept, so every result depends
 * only on the arguments.
 */
using Renledex.Utilities.Enums;
using System;

namespace Renledex.Utilities
{
    /// <summary>
    /// Unit-conversion extensions on float. Each helper is named SOURCE_TARGET and multiplies by a
    /// fixed factor. Combined quantities such as pressure, line load and moment are built by
    /// chaining the force, length and area helpers. All arithmetic is in float, so results keep
    /// only about seven significant digits.
    /// </summary>
    public static class FloatExtensionMethods
    {
        #region Math Extensions

        /// <summary>
        /// For example, 180 degrees becomes π, about 3.1415927 in float.
        /// </summary>
        public static float DEG_RAD(this float self) => self * (float)Math.PI / 180;
        /// <summary>
        /// For example, π radians becomes 180 degrees, subject to float rounding.
        /// </summary>
        public static float RAD_DEG(this float self) => self * (float)180 / (float)Math.PI;
        /// <summary>
        /// Math.Pow of a negative base with a fractional power gives NaN.
        /// </summary>
        public static float Power(this float self, float power) => (float)Math.Pow(self, power);
        /// <summary>
        /// A negative input gives NaN.
        /// </summary>
        public static float Sqrt(this float self) => (float)Math.Sqrt(self);
        /// <summary>
        /// If either argument is NaN, Math.Min returns NaN. The same holds for Max below.
        /// </summary>
        public static float Min(this float self, float b) => Math.Min(self, b);
        /// <summary>
        /// Unlike AbsMax, this keeps the sign. For example, Max(-3, 2) is 2 and Max(-3, -5) is -3.
        /// </summary>
        public static float Max(this float self, float b) => Math.Max(self, b);
        /// <summary>
        /// Compares magnitudes and returns a magnitude, so the sign is always dropped. For example,
        /// AbsMin(-3, 2) is 2 and AbsMax(-3, 2) is 3.
        /// </summary>
        public static float AbsMin(this float self, float b) => Math.Min(Math.Abs(self), Math.Abs(b));
        public static float AbsMax(this float self, float b) => Math.Max(Math.Abs(self), Math.Abs(b));
        /// <summary>
        /// For example, -2.5 becomes 2.5, and NaN stays NaN.
        /// </summary>
        public static float Abs(this float self) => Math.Abs(self);

        #endregion

        #region Length Conversions

        #region Source: Inch
        /// <summary>
        /// For example, 18 in becomes 1.5 ft.
        /// </summary>
        public static float IN_FT(this float self) => self * (float)1 / 12;
        /// <summary>
        /// An inch is defined as 0.0254 m, so 10 in becomes 0.254 m. The double literal is rounded
        /// to float before the multiply.
        /// </summary>
        public static float IN_M(this float self) => self * (float)0.0254;
        /// <summary>
        /// 25.4 mm per inch is the IN_M factor times 1000. For example, 2 in becomes 50.8 mm.
        /// </summary>
        public static float IN_MM(this float self) => self * (float)25.4;
        #endregion
        #region Source: Foot
        /// <summary>
        /// A foot is 12 × 0.0254 = 0.3048 m, so 10 ft becomes 3.048 m.
        /// </summary>
        public static float FT_M(this float self) => (float)0.3048 * self;
        /// <summary>
        /// 304.8 is the FT_M factor times 1000. For example, 1 ft becomes 304.8 mm.
        /// </summary>
        public static float FT_MM(this float self) => (float)304.8 * self;
        /// <summary>
        /// This is the inverse of IN_FT. For example, 1.5 ft becomes 18 in.
        /// </summary>
        public static float FT_IN(this float self) => (float)12 * self;
        #endregion
        #region Source: Millimeter
        /// <summary>
        /// For example, 2540 mm becomes 2.54 m.
        /// </summary>
        public static float MM_M(this float self) => (float)0.001 * self;
        /// <summary>
        /// 0.00328084 is 1/304.8 rounded to six significant digits, so 304.8 mm gives about 1 ft
        /// rather than exactly 1.
        /// </summary>
        public static float MM_FT(this float self) => (float)0.00328084 * self;
        /// <summary>
        /// 0.03937008 is 1/25.4 rounded, so 25.4 mm gives about 1 in.
        /// </summary>
        public static float MM_IN(this float self) => (float)0.03937008 * self;
        #endregion
        #region Source: Meter
        /// <summary>
        /// For example, 3.048 m becomes 3048 mm.
        /// </summary>
        public static float M_MM(this float self) => (float)1000 * self;
        /// <summary>
        /// 3.28084 is 1/0.3048 rounded to six significant digits. FT_M followed by M_FT therefore
        /// returns close to the start value, not exactly to it.
        /// </summary>
        public static float M_FT(this float self) => (float)3.28084 * self;
        /// <summary>
        /// 39.37008 is 1/0.0254 rounded. For example, 1 m is about 39.37 in.
        /// </summary>
        public static float M_IN(this float self) => (float)39.37008 * self;
        #endregion

        #endregion

        #region Area Conversions

        #region Source: Inch Squared
        /// <summary>
        /// There are 12² = 144 in² in a ft².
        /// </summary>
        public static float IN2_FT2(this float self) => self / 144;
        /// <summary>
        /// For example, 1550 in² becomes 1 m². The factor 1550 is rounded.
        /// </summary>
        public static float IN2_M2(this float self) => self / 1550;
        /// <summary>
        /// 645.16 is 25.4 squared, so 1 in² becomes 645.16 mm².
        /// </summary>
        public static float IN2_MM2(this float self) => self * (float)645.16;
        #endregion
        #region Source: Feet Squared
        /// <summary>
        /// 0.09290304 is 0.3048 squared, and the f suffix makes it a float literal directly. For
        /// example, 10 ft² is about 0.929 m².
        /// </summary>
        public static float FT2_M2(this float self) => self * 0.09290304f;
        /// <summary>
        /// 92903.04 is 304.8 squared, so 1 ft² becomes about 92903 mm² after float rounding.
        /// </summary>
        public static float FT2_MM2(this float self) => (float)92903.04 * self;
        /// <summary>
        /// 144 = 12², the inverse of IN2_FT2. For example, 0.5 ft² becomes 72 in².
        /// </summary>
        public static float FT2_IN2(this float self) => 144 * self;
        #endregion
        #region Source: Millimeters Squared
        /// <summary>
        /// A metre is 1000 mm in each direction, so one mm² is 10⁻⁶ m². For example, 250000 mm²
        /// becomes 0.25 m².
        /// </summary>
        public static float MM2_M2(this float self) => (float)0.000001 * self;
        /// <summary>
        /// This factor is about 1/92903.04, so 92903.04 mm² gives about 1 ft².
        /// </summary>
        public static float MM2_FT2(this float self) => (float)0.000010763911 * self;
        /// <summary>
        /// This factor is about 1/645.16, so 645.16 mm² gives about 1 in². The M2_IN2 factor below
        /// is this value times a million, rounded to 1550.
        /// </summary>
        public static float MM2_IN2(this float self) => (float)0.0015500031 * self;
        #endregion
        #region Source: Meters Squared
        /// <summary>
        /// 1000² = 1000000. For example, 0.25 m² becomes 250000 mm².
        /// </summary>
        public static float M2_MM2(this float self) => (float)1000000 * self;
        /// <summary>
        /// 10.7639 is 1/0.09290304 rounded to six significant digits, so 1 m² is about 10.76 ft².
        /// </summary>
        public static float M2_FT2(this float self) => (float)10.7639 * self;
        /// <summary>
        /// 1550 is 1/0.00064516 rounded, and it is the same number IN2_M2 divides by. So 1 m²
        /// becomes 1550 in², and IN2_M2 turns that back into 1 m².
        /// </summary>
        public static float M2_IN2(this float self) => (float)1550 * self;
        #endregion

        #endregion

        #region Section Modulus Conversions

        #region Source: Inch Cubed
        /// <summary>
        /// There are 12³ = 1728 in³ in a ft³.
        /// </summary>
        public static float IN3_FT3(this float self) => self / 1728;
        /// <summary>
        /// 0.000016387065 is 0.0254 cubed, so 1000 in³ is about 0.016387 m³.
        /// </summary>
        public static float IN3_M3(this float self) => self * (float)0.000016387065;
        /// <summary>
        /// 16387.064 is 25.4 cubed, so 1 in³ becomes about 16387 mm³.
        /// </summary>
        public static float IN3_MM3(this float self) => self * (float)16387.064;
        #endregion
        #region Source: Foot Cubed
        /// <summary>
        /// This factor is 0.3048 cubed. For example, 100 ft³ is about 2.8317 m³.
        /// </summary>
        public static float FT3_M3(this float self) => self * (float)0.028316846;
        /// <summary>
        /// This factor is 304.8 cubed, so 1 ft³ becomes about 2.83e7 mm³.
        /// </summary>
        public static float FT3_MM3(this float self) => (float)28316846 * self;
        /// <summary>
        /// 1728 = 12³, the inverse of IN3_FT3. For example, 2 ft³ becomes 3456 in³.
        /// </summary>
        public static float FT3_IN3(this float self) => 1728 * self;
        #endregion
        #region Source: Millimeters Cubed
        /// <summary>
        /// One m³ holds 1000³ = 10⁹ mm³, so 5e8 mm³ becomes 0.5 m³.
        /// </summary>
        public static float MM3_M3(this float self) => (float)0.000000001 * self;
        /// <summary>
        /// This factor is about 1/28316846, so 28316846 mm³ gives about 1 ft³.
        /// </summary>
        public static float MM3_FT3(this float self) => (float)0.000000035314667 * self;
        /// <summary>
        /// This factor is about 1/16387.064, so 16387 mm³ is about 1 in³.
        /// </summary>
        public static float MM3_IN3(this float self) => (float)0.000061023744 * self;
        #endregion
        #region Source: Meters Cubed
        /// <summary>
        /// This scales by 10⁹. The result stays within float range, but a large product keeps only
        /// about seven digits.
        /// </summary>
        public static float M3_MM3(this float self) => (float)1000000000 * self;
        /// <summary>
        /// This factor is 1/0.028316846 rounded to six digits, so 1 m³ is about 35.31 ft³.
        /// </summary>
        public static float M3_FT3(this float self) => (float)35.3147 * self;
        /// <summary>
        /// This factor is 1/0.000016387065 rounded, so 1 m³ is about 61024 in³.
        /// </summary>
        public static float M3_IN3(this float self) => (float)61023.7 * self;
        #endregion

        #endregion

        #region Moment of Inertia Conversions

        #region Source: Inch to the Fourth
        /// <summary>
        /// There are 12⁴ = 20736 in⁴ in a ft⁴.
        /// </summary>
        public static float IN4_FT4(this float self) => self / 20736;
        /// <summary>
        /// This factor is 0.0254 to the fourth power. For example, 100 in⁴ is about 0.0000416 m⁴.
        /// </summary>
        public static float IN4_M4(this float self) => self * (float)0.00000041623142;
        /// <summary>
        /// This factor is 25.4 to the fourth power, so 1 in⁴ is about 416231 mm⁴.
        /// </summary>
        public static float IN4_MM4(this float self) => self * (float)416231.44;
        #endregion
        #region Source: Foot to the Fourth
        /// <summary>
        /// This factor is 0.3048 to the fourth power, written as a float literal. For example, 1
        /// ft⁴ is about 0.00863 m⁴.
        /// </summary>
        public static float FT4_M4(this float self) => self * 0.0086309748f;
        /// <summary>
        /// This factor is 304.8 to the fourth power. The cast rounds the integer literal to the
        /// nearest float, which holds only about seven digits.
        /// </summary>
        public static float FT4_MM4(this float self) => (float)8630973952 * self;
        /// <summary>
        /// 20736 = 12⁴, the inverse of IN4_FT4. For example, 2 ft⁴ becomes 41472 in⁴.
        /// </summary>
        public static float FT4_IN4(this float self) => 20736 * self;
        #endregion
        #region Source: Millimeters to the Fourth
        /// <summary>
        /// One m⁴ holds 1000⁴ = 10¹² mm⁴, so 8.33e8 mm⁴ becomes about 0.000833 m⁴.
        /// </summary>
        public static float MM4_M4(this float self) => (float)0.000000000001 * self;
        /// <summary>
        /// This factor is about 1/8630973952, so 8.63e9 mm⁴ gives about 1 ft⁴.
        /// </summary>
        public static float MM4_FT4(this float self) => (float)0.000000000115861765 * self;
        /// <summary>
        /// This factor is about 1/416231.44, so 416231 mm⁴ is about 1 in⁴.
        /// </summary>
        public static float MM4_IN4(this float self) => (float)0.0000024025096 * self;
        #endregion
        #region Source: Meters to the Fourth
        /// <summary>
        /// This scales by 1e12. The result stays within float range, but only about seven digits of
        /// the value are kept.
        /// </summary>
        public static float M4_MM4(this float self) => (float)1000000000000 * self;
        /// <summary>
        /// This factor is about 1/0.0086309748, so 1 m⁴ is about 115.86 ft⁴.
        /// </summary>
        public static float M4_FT4(this float self) => (float)115.86177 * self;
        /// <summary>
        /// This factor is about 1/0.00000041623142, so 1 m⁴ is about 2.4 million in⁴.
        /// </summary>
        public static float M4_IN4(this float self) => (float)2402509.5 * self;
        #endregion

        #endregion

        #region Density Conversions

        #region Source: Pounds per Cubic Foot
        /// <summary>
        /// For example, 150 pcf becomes 0.15 kcf.
        /// </summary>
        public static float PCF_KCF(this float self) => self / 1000;
        /// <summary>
        /// There are 27 ft³ in a yd³, so a per-ft³ density is multiplied by 27 to get a per-yd³
        /// density. For example, 100 pcf becomes 2700 pcy.
        /// </summary>
        public static float PCF_PCY(this float self) => self * 27;
        /// <summary>
        /// There are about 16.018463 kg/m³ per pcf. For example, 150 pcf is about 2402.8 kg/m³.
        /// </summary>
        public static float PCF_KGPM3(this float self) => self * (float)16.018463;
        #endregion
        #region Source: Kips per Cubic Foot
        /// <summary>
        /// This is the inverse of PCF_KCF. For example, 0.15 kcf becomes 150 pcf.
        /// </summary>
        public static float KCF_PCF(this float self) => self * 1000;
        /// <summary>
        /// For example, 1 kcf becomes 1000 pcf and then 27000 pcy.
        /// </summary>
        public static float KCF_PCY(this float self) => self * 1000 * 27;
        /// <summary>
        /// This is the PCF_KGPM3 factor times 1000, since a kip is 1000 lb. For example, 0.15 kcf
        /// is about 2402.8 kg/m³.
        /// </summary>
        public static float KCF_KGPM3(this float self) => self * (float)16018.463;
        #endregion
        #region Source: Pounds per Cubic Yard
        /// <summary>
        /// This is the inverse of PCF_PCY. For example, 4050 pcy becomes 150 pcf.
        /// </summary>
        public static float PCY_PCF(this float self) => self / 27;
        /// <summary>
        /// The divisor 27000 is 27 ft³ per yd³ times 1000 lb per kip. For example, 4050 pcy becomes
        /// 0.15 kcf.
        /// </summary>
        public static float PCY_KCF(this float self) => self / 27000;
        /// <summary>
        /// This divides by 27 to get pcf, then by 1000 to get kcf, then uses the kcf-to-kg/m³
        /// factor. For example, 1 pcy is about 0.5933 kg/m³.
        /// </summary>
        public static float PCY_KGPM3(this float self) => self * (float)16018.463 / 27000;
        #endregion
        #region Source: Kilograms per Cubic Meter
        /// <summary>
        /// This factor is about 1/16.018463. For example, 2400 kg/m³ is about 149.8 pcf.
        /// </summary>
        public static float KGPM3_PCF(this float self) => self * (float)0.06242796;
        /// <summary>
        /// This is the KGPM3_PCF factor divided by 1000. For example, 2400 kg/m³ is about 0.1498
        /// kcf.
        /// </summary>
        public static float KGPM3_KCF(this float self) => self * (float)0.00006242796;
        /// <summary>
        /// This goes through pcf first, then multiplies by 27 ft³ per yd³. For example, 1 kg/m³ is
        /// about 1.6856 pcy.
        /// </summary>
        public static float KGPM3_PCY(this float self) => self * (float)0.06242796 * 27;
        #endregion

        #endregion

        #region Force Conversions

        #region Source: Pounds
        /// <summary>
        /// For example, 2500 lb becomes 2.5 kip.
        /// </summary>
        public static float LB_KIP(this float self) => self / 1000;
        /// <summary>
        /// A pound-force is about 4.4482217 N. For example, 10 lb is about 44.48 N.
        /// </summary>
        public static float LB_N(this float self) => self * (float)4.4482217;
        /// <summary>
        /// This is the newton factor divided by 1000. For example, 1000 lb is about 4.448 kN.
        /// </summary>
        public static float LB_KN(this float self) => self * (float)0.0044482215;
        #endregion
        #region Source: Kips
        /// <summary>
        /// This is the inverse of LB_KIP. For example, 2.5 kip becomes 2500 lb.
        /// </summary>
        public static float KIP_LB(this float self) => self * 1000;
        /// <summary>
        /// This factor is 1000 × 4.4482217. For example, 1 kip is about 4448 N.
        /// </summary>
        public static float KIP_N(this float self) => self * (float)4448.2217;
        /// <summary>
        /// A kip is 1000 lb and a kN is 1000 N, so this uses the same digits as LB_N. For example,
        /// 10 kip is about 44.48 kN.
        /// </summary>
        public static float KIP_KN(this float self) => self * (float)4.4482217;
        #endregion
        #region Source: Newton
        /// <summary>
        /// This factor is about 1/4.4482217. For example, 100 N is about 22.48 lb.
        /// </summary>
        public static float N_LB(this float self) => self * (float)0.22480895;
        /// <summary>
        /// This is the N_LB factor divided by 1000. For example, 1000 N is about 0.2248 kip.
        /// </summary>
        public static float N_KIP(this float self) => self * (float)0.00022480894;
        /// <summary>
        /// For example, 2500 N becomes 2.5 kN.
        /// </summary>
        public static float N_KN(this float self) => self * (float)0.001;
        #endregion
        #region Source: Kilonewton
        /// <summary>
        /// This factor is about 1/0.0044482215. For example, 1 kN is about 224.8 lb.
        /// </summary>
        public static float KN_LB(this float self) => self * (float)224.80894;
        /// <summary>
        /// Both units scale by 1000, so this uses the same digits as N_LB. For example, 1 kN is
        /// about 0.2248 kip.
        /// </summary>
        public static float KN_KIP(this float self) => self * (float)0.22480895;
        /// <summary>
        /// This is the inverse of N_KN. For example, 2.5 kN becomes 2500 N.
        /// </summary>
        public static float KN_N(this float self) => self * (float)1000;
        #endregion

        #endregion

        #region Pressure Conversions

        #region Source: PSI
        /// <summary>
        /// Pressure is force per area, so lb/in² becomes lb/ft² by multiplying by 144, the
        /// in²-per-ft² factor. FT2_IN2 is reused here for that reason.
        /// </summary>
        public static float PSI_PSF(this float self) => FT2_IN2(self);
        /// <summary>
        /// The area stays in², so only lb becomes kip. For example, 1500 psi becomes 1.5 ksi.
        /// </summary>
        public static float PSI_KSI(this float self) => LB_KIP(self);
        /// <summary>
        /// Lb becomes kip, and then each in² is scaled to ft² by multiplying by 144. For example, 1
        /// psi becomes 0.001 * 144 = 0.144 ksf.
        /// </summary>
        public static float PSI_KSF(this float self) => FT2_IN2(LB_KIP(self));
        /// <summary>
        /// psi is lb/in². Multiplying by 1550 in² per m² gives lb/m², and converting lb to kN then
        /// gives kN/m², which is kPa. For example, 1 psi becomes 1550 * 0.0044482215, about 6.895
        /// kPa.
        /// </summary>
        public static float PSI_KPA(this float self) => LB_KN(M2_IN2(self));
        /// <summary>
        /// This is the kPa result divided by 1000. For example, 1 psi is about 0.006895 MPa.
        /// </summary>
        public static float PSI_MPA(this float self) => (LB_KN(M2_IN2(self))) / 1000;
        #endregion
        #region Source: PSF
        /// <summary>
        /// Dividing by 144 turns lb/ft² into lb/in².
        /// </summary>
        public static float PSF_PSI(this float self) => IN2_FT2(self);
        /// <summary>
        /// This is the inverse path of PSI_KSF. For example, 1 psf becomes 0.001 / 144, about
        /// 0.00000694 ksi.
        /// </summary>
        public static float PSF_KSI(this float self) => IN2_FT2(LB_KIP(self));
        /// <summary>
        /// The area stays ft², so only lb becomes kip. For example, 2000 psf becomes 2 ksf.
        /// </summary>
        public static float PSF_KSF(this float self) => LB_KIP(self);
        /// <summary>
        /// Pounds become kN per ft², and multiplying by 10.7639 ft² per m² gives kPa. For example,
        /// 1 psf is about 0.04788 kPa.
        /// </summary>
        public static float PSF_KPA(this float self) => M2_FT2(LB_KN(self));
        /// <summary>
        /// This is the PSF_KPA result divided by 1000. For example, 1000 psf is about 0.04788 MPa.
        /// </summary>
        public static float PSF_MPA(this float self) => (M2_FT2(LB_KN(self))) / 1000;
        #endregion
        #region Source: KSI
        /// <summary>
        /// The area stays in², so only kip becomes lb. For example, 0.5 ksi becomes 500 psi.
        /// </summary>
        public static float KSI_PSI(this float self) => KIP_LB(self);
        /// <summary>
        /// Kip becomes lb, and then the per-in² value is multiplied by 144 in² per ft². For
        /// example, 1 ksi becomes 144000 psf.
        /// </summary>
        public static float KSI_PSF(this float self) => FT2_IN2(KIP_LB(self));
        /// <summary>
        /// For example, 1 ksi becomes 144 ksf.
        /// </summary>
        public static float KSI_KSF(this float self) => FT2_IN2(self);
        /// <summary>
        /// Kip becomes kN per in², and multiplying by 1550 gives kN/m². For example, 1 ksi is about
        /// 6895 kPa.
        /// </summary>
        public static float KSI_KPA(this float self) => M2_IN2(KIP_KN(self));
        /// <summary>
        /// This is the KSI_KPA result divided by 1000. For example, 1 ksi is about 6.895 MPa.
        /// </summary>
        public static float KSI_MPA(this float self) => (M2_IN2(KIP_KN(self))) / 1000;
        #endregion
        #region Source: KSF
        /// <summary>
        /// Kip becomes lb, and then dividing by 144 turns per-ft² into per-in². For example, 1 ksf
        /// is about 6.944 psi.
        /// </summary>
        public static float KSF_PSI(this float self) => IN2_FT2(KIP_LB(self));
        /// <summary>
        /// The area stays ft², so only the force scales. For example, 1 ksf becomes 1000 psf.
        /// </summary>
        public static float KSF_PSF(this float self) => KIP_LB(self);
        /// <summary>
        /// Dividing by 144 in² per ft² gives the per-in² value. For example, 144 ksf becomes 1 ksi.
        /// </summary>
        public static float KSF_KSI(this float self) => IN2_FT2(self);
        /// <summary>
        /// For example, 1 ksf becomes 4.4482217 * 10.7639, about 47.88 kPa.
        /// </summary>
        public static float KSF_KPA(this float self) => M2_FT2(KIP_KN(self));
        /// <summary>
        /// This is the KSF_KPA result divided by 1000. For example, 1 ksf is about 0.04788 MPa.
        /// </summary>
        public static float KSF_MPA(this float self) => (M2_FT2(KIP_KN(self))) / 1000;
        #endregion
        #region Source: KPA
        /// <summary>
        /// A kPa is kN/m². Converting kN to lb and dividing by 1550 in² per m² gives psi. For
        /// example, 1 kPa becomes 224.80894 / 1550, about 0.14504 psi.
        /// </summary>
        public static float KPA_PSI(this float self) => IN2_M2(KN_LB(self));
        /// <summary>
        /// FT2_M2 multiplies by 0.09290304 m² per ft², which turns lb/m² into lb/ft². For example,
        /// 1 kPa is about 20.885 psf.
        /// </summary>
        public static float KPA_PSF(this float self) => FT2_M2(KN_LB(self));
        /// <summary>
        /// kN becomes kip, and dividing by 1550 in² per m² gives ksi. For example, 1000 kPa is
        /// about 0.145 ksi.
        /// </summary>
        public static float KPA_KSI(this float self) => IN2_M2(KN_KIP(self));
        /// <summary>
        /// kN becomes kip, and multiplying by 0.09290304 m² per ft² gives ksf. For example, 100 kPa
        /// is about 2.089 ksf.
        /// </summary>
        public static float KPA_KSF(this float self) => FT2_M2(KN_KIP(self));
        /// <summary>
        /// For example, 2500 kPa becomes 2.5 MPa.
        /// </summary>
        public static float KPA_MPA(this float self) => self / 1000;
        #endregion
        #region Source: MPA
        /// <summary>
        /// The factor of 1000 treats the value as 1000 kPa before the kPa-to-psi path. For example,
        /// 1 MPa is about 145.04 psi.
        /// </summary>
        public static float MPA_PSI(this float self) => IN2_M2(KN_LB(self)) * 1000;
        /// <summary>
        /// This is the KPA_PSF path times 1000. For example, 1 MPa is about 20885 psf.
        /// </summary>
        public static float MPA_PSF(this float self) => FT2_M2(KN_LB(self)) * 1000;
        /// <summary>
        /// This is the KPA_KSI path times 1000. For example, 1 MPa is about 0.145 ksi.
        /// </summary>
        public static float MPA_KSI(this float self) => IN2_M2(KN_KIP(self)) * 1000;
        /// <summary>
        /// For example, 1 MPa becomes 0.22480895 * 0.09290304 * 1000, about 20.885 ksf.
        /// </summary>
        public static float MPA_KSF(this float self) => FT2_M2(KN_KIP(self)) * 1000;
        /// <summary>
        /// This is the inverse of KPA_MPA. For example, 2.5 MPa becomes 2500 kPa.
        /// </summary>
        public static float MPA_KPA(this float self) => self * 1000;
        #endregion

        #endregion

        #region Line Load Conversions

        #region Source: PLF
        /// <summary>
        /// For example, 1500 plf becomes 1.5 klf.
        /// </summary>
        public static float PLF_KLF(this float self) => self / 1000;
        /// <summary>
        /// Pounds become newtons per foot, and multiplying by 3.28084 ft per m gives N/m. For
        /// example, 1 plf is about 14.594 N/m.
        /// </summary>
        public static float PLF_NPM(this float self) => M_FT(LB_N(self));
        /// <summary>
        /// This is the PLF_NPM path with the force in kN. For example, 1000 plf is about 14.59
        /// kN/m.
        /// </summary>
        public static float PLF_KNPM(this float self) => M_FT(LB_KN(self));
        #endregion
        #region Source: KLF
        /// <summary>
        /// This is the inverse of PLF_KLF. For example, 1.5 klf becomes 1500 plf.
        /// </summary>
        public static float KLF_PLF(this float self) => self * 1000;
        /// <summary>
        /// Kip becomes newtons per foot, and 3.28084 ft per m then gives N/m. For example, 1 klf is
        /// about 14594 N/m.
        /// </summary>
        public static float KLF_NPM(this float self) => M_FT(KIP_N(self));
        /// <summary>
        /// For example, 1 klf becomes 4.4482217 * 3.28084, about 14.594 kN/m.
        /// </summary>
        public static float KLF_KNPM(this float self) => M_FT(KIP_KN(self));
        #endregion
        #region Source: NPM
        /// <summary>
        /// Newtons become pounds per metre, and multiplying by 0.3048 m per ft gives plf. For
        /// example, 1 N/m is about 0.06852 plf.
        /// </summary>
        public static float NPM_PLF(this float self) => FT_M(N_LB(self));
        /// <summary>
        /// This is the NPM_PLF path with the force in kip. For example, 1000 N/m is about 0.0685
        /// klf.
        /// </summary>
        public static float NPM_KLF(this float self) => FT_M(N_KIP(self));
        /// <summary>
        /// The length unit is metres on both sides, so only N becomes kN. For example, 1500 N/m
        /// becomes 1.5 kN/m.
        /// </summary>
        public static float NPM_KNPM(this float self) => N_KN(self);
        #endregion
        #region Source: KNPM
        /// <summary>
        /// For example, 1 kN/m becomes 224.80894 * 0.3048, about 68.52 plf.
        /// </summary>
        public static float KNPM_PLF(this float self) => FT_M(KN_LB(self));
        /// <summary>
        /// kN becomes kip per metre, and 0.3048 m per ft then gives klf. For example, 1 kN/m is
        /// about 0.0685 klf.
        /// </summary>
        public static float KNPM_KLF(this float self) => FT_M(KN_KIP(self));
        /// <summary>
        /// Only the force unit changes. For example, 1.5 kN/m becomes 1500 N/m.
        /// </summary>
        public static float KNPM_NPM(this float self) => KN_N(self);
        #endregion

        #endregion

        #region Moment Conversions

        #region Source: LBIN
        /// <summary>
        /// Only the lever arm changes here, and dividing by 12 turns lb·in into lb·ft. For example,
        /// 24 lb·in becomes 2 lb·ft.
        /// </summary>
        public static float LBIN_LBFT(this float self) => IN_FT(self);
        /// <summary>
        /// The lever arm stays in inches, so only lb becomes kip. For example, 12000 lb·in becomes
        /// 12 kip·in.
        /// </summary>
        public static float LBIN_KIPIN(this float self) => LB_KIP(self);
        /// <summary>
        /// For example, 1 lb·in becomes 0.001 / 12, about 0.0000833 kip·ft.
        /// </summary>
        public static float LBIN_KIPFT(this float self) => IN_FT(LB_KIP(self));
        /// <summary>
        /// The force is converted first and then the lever arm. For example, 1 lb·in becomes
        /// 4.4482217 * 0.0254, about 0.11298 N·m.
        /// </summary>
        public static float LBIN_NM(this float self) => IN_M(LB_N(self));
        /// <summary>
        /// This is the LBIN_NM path with the force in kN. For example, 1000 lb·in is about 0.113
        /// kN·m.
        /// </summary>
        public static float LBIN_KNM(this float self) => IN_M(LB_KN(self));
        #endregion
        #region Source: LBFT
        /// <summary>
        /// The lever arm is multiplied by 12. For example, 2 lb·ft becomes 24 lb·in.
        /// </summary>
        public static float LBFT_LBIN(this float self) => FT_IN(self);
        /// <summary>
        /// Lb becomes kip, and then the arm in feet becomes inches. For example, 1000 lb·ft becomes
        /// 12 kip·in.
        /// </summary>
        public static float LBFT_KIPIN(this float self) => FT_IN(LB_KIP(self));
        /// <summary>
        /// Only the force changes. For example, 2500 lb·ft becomes 2.5 kip·ft.
        /// </summary>
        public static float LBFT_KIPFT(this float self) => LB_KIP(self);
        /// <summary>
        /// The force is converted first and then the arm. For example, 1 lb·ft becomes 4.4482217 ×
        /// 0.3048, about 1.3558 N·m.
        /// </summary>
        public static float LBFT_NM(this float self) => FT_M(LB_N(self));
        /// <summary>
        /// This is the LBFT_NM path with the force in kN. For example, 1000 lb·ft is about 1.356
        /// kN·m.
        /// </summary>
        public static float LBFT_KNM(this float self) => FT_M(LB_KN(self));
        #endregion
        #region Source: KIPIN
        /// <summary>
        /// Kip·in becomes kip·ft by dividing by 12, and then lb·ft by multiplying by 1000. For
        /// example, 1 kip·in is about 83.33 lb·ft.
        /// </summary>
        public static float KIPIN_LBFT(this float self) => KIP_LB(IN_FT(self));
        /// <summary>
        /// Only the force changes. For example, 1.2 kip·in becomes 1200 lb·in.
        /// </summary>
        public static float KIPIN_LBIN(this float self) => KIP_LB(self);
        /// <summary>
        /// Only the lever arm changes. For example, 24 kip·in becomes 2 kip·ft.
        /// </summary>
        public static float KIPIN_KIPFT(this float self) => IN_FT(self);
        /// <summary>
        /// Kip becomes N, and then the arm in inches becomes metres. For example, 1 kip·in is about
        /// 4448.2217 × 0.0254 ≈ 112.98 N·m.
        /// </summary>
        public static float KIPIN_NM(this float self) => IN_M(KIP_N(self));
        /// <summary>
        /// This is the KIPIN_NM path with the force in kN. For example, 1 kip·in is about 0.113
        /// kN·m.
        /// </summary>
        public static float KIPIN_KNM(this float self) => IN_M(KIP_KN(self));
        #endregion
        #region Source: KIPFT
        /// <summary>
        /// Only the force changes. For example, 2 kip·ft becomes 2000 lb·ft.
        /// </summary>
        public static float KIPFT_LBFT(this float self) => KIP_LB(self);
        /// <summary>
        /// Kip becomes lb, and then the arm in feet becomes inches. For example, 1 kip·ft becomes
        /// 12000 lb·in.
        /// </summary>
        public static float KIPFT_LBIN(this float self) => FT_IN(KIP_LB(self));
        /// <summary>
        /// Only the lever arm changes. For example, 2 kip·ft becomes 24 kip·in.
        /// </summary>
        public static float KIPFT_KIPIN(this float self) => FT_IN(self);
        /// <summary>
        /// For example, 1 kip·ft becomes 4448.2217 * 0.3048, about 1355.8 N·m.
        /// </summary>
        public static float KIPFT_NM(this float self) => FT_M(KIP_N(self));
        /// <summary>
        /// This is the KIPFT_NM path with the force in kN. For example, 1 kip·ft is about 1.356
        /// kN·m.
        /// </summary>
        public static float KIPFT_KNM(this float self) => FT_M(KIP_KN(self));
        #endregion
        #region Source: NM
        /// <summary>
        /// N becomes lb, and then 3.28084 ft per m scales the arm. For example, 1 N·m is about
        /// 0.7376 lb·ft.
        /// </summary>
        public static float NM_LBFT(this float self) => M_FT(N_LB(self));
        /// <summary>
        /// For example, 1 N·m becomes 0.22480895 * 39.37008, about 8.8507 lb·in.
        /// </summary>
        public static float NM_LBIN(this float self) => M_IN(N_LB(self));
        /// <summary>
        /// This is the NM_LBIN path with the force in kip. For example, 1000 N·m is about 8.85
        /// kip·in.
        /// </summary>
        public static float NM_KIPIN(this float self) => M_IN(N_KIP(self));
        /// <summary>
        /// N becomes kip, and then the arm in metres becomes feet. For example, 1000 N·m is about
        /// 0.7376 kip·ft.
        /// </summary>
        public static float NM_KIPFT(this float self) => M_FT(N_KIP(self));
        /// <summary>
        /// The arm is in metres on both sides. For example, 1500 N·m becomes 1.5 kN·m.
        /// </summary>
        public static float NM_KNM(this float self) => N_KN(self);
        #endregion
        #region Source: KNM
        /// <summary>
        /// kN becomes lb, and then the arm in metres becomes feet. For example, 1 kN·m is about
        /// 737.6 lb·ft.
        /// </summary>
        public static float KNM_LBFT(this float self) => M_FT(KN_LB(self));
        /// <summary>
        /// kN becomes lb, and then the arm in metres becomes inches. For example, 1 kN·m is about
        /// 8851 lb·in.
        /// </summary>
        public static float KNM_LBIN(this float self) => M_IN(KN_LB(self));
        /// <summary>
        /// kN becomes kip, and then the arm in metres becomes inches. For example, 1 kN·m is about
        /// 8.851 kip·in.
        /// </summary>
        public static float KNM_KIPIN(this float self) => M_IN(KN_KIP(self));
        /// <summary>
        /// For example, 1 kN·m becomes 0.22480895 * 3.28084, about 0.7376 kip·ft.
        /// </summary>
        public static float KNM_KIPFT(this float self) => M_FT(KN_KIP(self));
        /// <summary>
        /// This is the inverse of NM_KNM. For example, 1.5 kN·m becomes 1500 N·m.
        /// </summary>
        public static float KNM_NM(this float self) => KN_N(self);
        #endregion

        #endregion

        #region This Mess

        /// <summary>
        /// Returns the size of one unit of the from unit, expressed in the to unit, as a float
        /// factor rather than a converted value. Callers multiply their own value by this factor.
        /// An enum value with no case throws SystemException and names both units. Same-unit pairs
        /// return exactly 1.
        /// </summary>
        public static float Convert(Length from, Length to)
        {
            // Every branch converts this single unit, so the result is a factor that works for any
            // value. For example, IN to MM returns 25.4.
            float val = 1;
            // The outer switch picks the source unit and the inner switch picks the target. Every
            // inner case either returns or throws, so no case runs on into the next.
            switch(from)
            {
                case Length.IN:
                    switch (to)
                    {
                        case Length.IN:
                            return val;
                        case Length.FT:
                            return val.IN_FT();
                        case Length.M:
                            return val.IN_M();
                        case Length.MM:
                            return val.IN_MM();
                        default:
                            // This is reached when to holds a value other than IN, FT, M or MM,
                            // for example an integer cast to Length. Enum.ToString then prints
                            // that number in the message.
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Length.FT:
                    switch (to)
                    {
                        case Length.IN:
                            return val.FT_IN();
                        case Length.FT:
                            return val;
                        case Length.M:
                            return val.FT_M();
                        case Length.MM:
                            return val.FT_MM();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Length.M:
                    switch (to)
                    {
                        case Length.IN:
                            return val.M_IN();
                        case Length.FT:
                            return val.M_FT();
                        case Length.M:
                            return val;
                        case Length.MM:
                            return val.M_MM();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Length.MM:
                    switch (to)
                    {
                        case Length.IN:
                            return val.MM_IN();
                        case Length.FT:
                            return val.MM_FT();
                        case Length.M:
                            return val.MM_M();
                        case Length.MM:
                            return val;
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                default:
                    // This is reached when from is not one of the four handled values. The target
                    // is never examined in that case, but both names still appear in the message.
                    throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
            }
        }

        /// <summary>
        /// Area handles IN2, FT2, M2 and MM2, and any other value throws. Same-unit cases return 1.
        /// </summary>
        public static float Convert(Area from, Area to)
        {
            // val is the one-unit seed passed to each helper. The same-unit cases below return the
            // literal 1 instead, which is the same value.
            float val = 1;

            // This uses the same two-level layout as the Length overload, with the source unit
            // outside and the target unit inside.
            switch (from)
            {
                case Area.IN2:
                    switch (to)
                    {
                        case Area.IN2:
                            return 1;
                        case Area.FT2:
                            return val.IN2_FT2();
                        case Area.M2:
                            // IN2_M2 divides by the rounded 1550, so this factor is about
                            // 0.00064516.
                            return val.IN2_M2();
                        case Area.MM2:
                            return val.IN2_MM2();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Area.FT2:
                    switch (to)
                    {
                        case Area.IN2:
                            return val.FT2_IN2();
                        case Area.FT2:
                            return 1;
                        case Area.M2:
                            // This returns 0.09290304. The reverse pair M2_FT2 returns 10.7639, so
                            // the two factors are reciprocals only to about six digits.
                            return val.FT2_M2();
                        case Area.MM2:
                            return val.FT2_MM2();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Area.M2:
                    switch (to)
                    {
                        case Area.IN2:
                            return val.M2_IN2();
                        case Area.FT2:
                            return val.M2_FT2();
                        case Area.M2:
                            return 1;
                        case Area.MM2:
                            return val.M2_MM2();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Area.MM2:
                    switch (to)
                    {
                        case Area.IN2:
                            return val.MM2_IN2();
                        case Area.FT2:
                            return val.MM2_FT2();
                        case Area.M2:
                            return val.MM2_M2();
                        case Area.MM2:
                            return 1;
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                default:
                    // An unhandled source throws here before the target is examined.
                    throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
            }
        }

        /// <summary>
        /// SectionModulus uses cubic factors, so the in³-to-ft³ factor is 1/1728.
        /// </summary>
        public static float Convert(SectionModulus from, SectionModulus to)
        {
            float val = 1;

            switch (from)
            {
                case SectionModulus.IN3:
                    switch (to)
                    {
                        case SectionModulus.IN3:
                            return val;
                        case SectionModulus.FT3:
                            return val.IN3_FT3();
                        case SectionModulus.M3:
                            // This returns about 0.000016387. For example, once the caller
                            // multiplies, a 100 in³ section becomes about 0.0016387 m³.
                            return val.IN3_M3();
                        case SectionModulus.MM3:
                            return val.IN3_MM3();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case SectionModulus.FT3:
                    switch (to)
                    {
                        case SectionModulus.IN3:
                            return val.FT3_IN3();
                        case SectionModulus.FT3:
                            return val;
                        case SectionModulus.M3:
                            return val.FT3_M3();
                        case SectionModulus.MM3:
                            return val.FT3_MM3();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case SectionModulus.M3:
                    switch (to)
                    {
                        case SectionModulus.IN3:
                            return val.M3_IN3();
                        case SectionModulus.FT3:
                            return val.M3_FT3();
                        case SectionModulus.M3:
                            return val;
                        case SectionModulus.MM3:
                            // This returns 10⁹. Large values multiplied by it keep only about
                            // seven significant digits.
                            return val.M3_MM3();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case SectionModulus.MM3:
                    switch (to)
                    {
                        case SectionModulus.IN3:
                            return val.MM3_IN3();
                        case SectionModulus.FT3:
                            return val.MM3_FT3();
                        case SectionModulus.M3:
                            return val.MM3_M3();
                        case SectionModulus.MM3:
                            return val;
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                default:
                    throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
            }
        }

        /// <summary>
        /// MomentofInertia uses fourth-power factors, so the in⁴-to-ft⁴ factor is 1/20736.
        /// </summary>
        public static float Convert(MomentofInertia from, MomentofInertia to)
        {
            float val = 1;

            switch (from)
            {
                case MomentofInertia.IN4:
                    switch (to)
                    {
                        case MomentofInertia.IN4:
                            return val;
                        case MomentofInertia.FT4:
                            return val.IN4_FT4();
                        case MomentofInertia.M4:
                            return val.IN4_M4();
                        case MomentofInertia.MM4:
                            // This returns about 416231. For example, a 1000 in⁴ section gives
                            // about 4.16e8 mm⁴ once multiplied.
                            return val.IN4_MM4();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case MomentofInertia.FT4:
                    switch (to)
                    {
                        case MomentofInertia.IN4:
                            return val.FT4_IN4();
                        case MomentofInertia.FT4:
                            return val;
                        case MomentofInertia.M4:
                            return val.FT4_M4();
                        case MomentofInertia.MM4:
                            return val.FT4_MM4();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case MomentofInertia.M4:
                    switch (to)
                    {
                        case MomentofInertia.IN4:
                            return val.M4_IN4();
                        case MomentofInertia.FT4:
                            return val.M4_FT4();
                        case MomentofInertia.M4:
                            return val;
                        case MomentofInertia.MM4:
                            // This returns 1e12, the largest factor any Convert overload here
                            // returns.
                            return val.M4_MM4();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case MomentofInertia.MM4:
                    switch (to)
                    {
                        case MomentofInertia.IN4:
                            return val.MM4_IN4();
                        case MomentofInertia.FT4:
                            return val.MM4_FT4();
                        case MomentofInertia.M4:
                            return val.MM4_M4();
                        case MomentofInertia.MM4:
                            return val;
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                default:
                    throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
            }
        }

        /// <summary>
        /// Density handles PCF, PCY, KCF and KGPM3. Any other value throws.
        /// </summary>
        public static float Convert(Density from, Density to)
        {
            float val = 1;

            switch (from)
            {
                case Density.PCF:
                    switch (to)
                    {
                        case Density.PCF:
                            return val;
                        case Density.PCY:
                            // This returns 27. For example, a 150 pcf value becomes 4050 pcy.
                            return val.PCF_PCY();
                        case Density.KCF:
                            return val.PCF_KCF();
                        case Density.KGPM3:
                            return val.PCF_KGPM3();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Density.PCY:
                    switch (to)
                    {
                        case Density.PCF:
                            return val.PCY_PCF();
                        case Density.PCY:
                            return val;
                        case Density.KCF:
                            return val.PCY_KCF();
                        case Density.KGPM3:
                            return val.PCY_KGPM3();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Density.KCF:
                    switch (to)
                    {
                        case Density.PCF:
                            return val.KCF_PCF();
                        case Density.PCY:
                            return val.KCF_PCY();
                        case Density.KCF:
                            return val;
                        case Density.KGPM3:
                            return val.KCF_KGPM3();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Density.KGPM3:
                    switch (to)
                    {
                        case Density.PCF:
                            return val.KGPM3_PCF();
                        case Density.PCY:
                            // This returns about 1.6856, built as the pcf factor times 27.
                            return val.KGPM3_PCY();
                        case Density.KCF:
                            return val.KGPM3_KCF();
                        case Density.KGPM3:
                            return val;
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                default:
                    throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
            }
        }

        /// <summary>
        /// Only IN2PFT and MM2PM are handled, so every other pair throws. The factor is made from an
        /// area factor divided by a length factor.
        /// </summary>
        public static float Convert(AreaPerLength from, AreaPerLength to)
        {
            float val = 1;
            // Unlike the other overloads, the cross-unit factors here are built inline from an
            // area helper and a length helper rather than from one named helper.
            switch (from)
            {
                case AreaPerLength.IN2PFT:
                    switch (to)
                    {
                        case AreaPerLength.IN2PFT:
                            return val;
                        case AreaPerLength.MM2PM:
                            // This is square inches per foot converted to square millimetres per
                            // metre. For example, 645.16 mm² / 0.3048 m is about 2116.7. Dividing
                            // by FT_M(1) turns "per foot" into "per metre".
                            return val.IN2_MM2() / FT_M(1);
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case AreaPerLength.MM2PM:
                    switch (to)
                    {
                        case AreaPerLength.IN2PFT:
                            // This is square millimetres per metre converted to square inches per
                            // foot. For example, 0.0015500031 in² / 3.28084 ft is about 0.000472.
                            return val.MM2_IN2() / M_FT(1);
                        case AreaPerLength.MM2PM:
                            return val;
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                default:
                    throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
            }
        }

        /// <summary>
        /// Pressure factors come from the force and area helpers composed below, not from single
        /// constants, so the result picks up rounding from each float step.
        /// </summary>
        public static float Convert(Pressure from, Pressure to)
        {
            float val = 1;

            // Six units give 36 pairs. Six of them return val unchanged, and each of the other 30
            // calls one composite helper.
            switch (from)
            {
                case Pressure.PSI:
                    switch (to)
                    {
                        case Pressure.PSI:
                            return val;
                        case Pressure.PSF:
                            return val.PSI_PSF();
                        case Pressure.KSI:
                            return val.PSI_KSI();
                        case Pressure.KSF:
                            return val.PSI_KSF();
                        case Pressure.KPA:
                            return val.PSI_KPA();
                        case Pressure.MPA:
                            return val.PSI_MPA();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Pressure.PSF:
                    switch (to)
                    {
                        case Pressure.PSI:
                            return val.PSF_PSI();
                        case Pressure.PSF:
                            return val;
                        case Pressure.KSI:
                            return val.PSF_KSI();
                        case Pressure.KSF:
                            return val.PSF_KSF();
                        case Pressure.KPA:
                            // This returns about 0.04788, composed as 0.0044482215 × 10.7639.
                            return val.PSF_KPA();
                        case Pressure.MPA:
                            return val.PSF_MPA();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Pressure.KSI:
                    switch (to)
                    {
                        case Pressure.PSI:
                            return val.KSI_PSI();
                        case Pressure.PSF:
                            return val.KSI_PSF();
                        case Pressure.KSI:
                            return val;
                        case Pressure.KSF:
                            return val.KSI_KSF();
                        case Pressure.KPA:
                            return val.KSI_KPA();
                        case Pressure.MPA:
                            return val.KSI_MPA();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Pressure.KSF:
                    switch (to)
                    {
                        case Pressure.PSI:
                            return val.KSF_PSI();
                        case Pressure.PSF:
                            return val.KSF_PSF();
                        case Pressure.KSI:
                            return val.KSF_KSI();
                        case Pressure.KSF:
                            return val;
                        case Pressure.KPA:
                            return val.KSF_KPA();
                        case Pressure.MPA:
                            return val.KSF_MPA();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Pressure.KPA:
                    switch (to)
                    {
                        case Pressure.PSI:
                            // This returns about 0.14504, the reverse of the PSI-to-KPA factor of
                            // about 6.895.
                            return val.KPA_PSI();
                        case Pressure.PSF:
                            return val.KPA_PSF();
                        case Pressure.KSI:
                            return val.KPA_KSI();
                        case Pressure.KSF:
                            return val.KPA_KSF();
                        case Pressure.KPA:
                            return val;
                        case Pressure.MPA:
                            return val.KPA_MPA();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Pressure.MPA:
                    switch (to)
                    {
                        case Pressure.PSI:
                            return val.MPA_PSI();
                        case Pressure.PSF:
                            return val.MPA_PSF();
                        case Pressure.KSI:
                            return val.MPA_KSI();
                        case Pressure.KSF:
                            return val.MPA_KSF();
                        case Pressure.KPA:
                            return val.MPA_KPA();
                        case Pressure.MPA:
                            return val;
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                default:
                    throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
            }
        }

        /// <summary>
        /// LineLoad combines a force factor with a length factor. For example, PLF to NPM is about
        /// 14.594.
        /// </summary>
        public static float Convert(LineLoad from, LineLoad to)
        {
            float val = 1;

            // Four units give 16 pairs. The four same-unit pairs return 1, and each cross pair
            // calls one helper.
            switch (from)
            {
                case LineLoad.PLF:
                    switch (to)
                    {
                        case LineLoad.PLF:
                            return val;
                        case LineLoad.KLF:
                            return val.PLF_KLF();
                        case LineLoad.NPM:
                            return val.PLF_NPM();
                        case LineLoad.KNPM:
                            return val.PLF_KNPM();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case LineLoad.KLF:
                    switch (to)
                    {
                        case LineLoad.PLF:
                            return val.KLF_PLF();
                        case LineLoad.KLF:
                            return val;
                        case LineLoad.NPM:
                            return val.KLF_NPM();
                        case LineLoad.KNPM:
                            return val.KLF_KNPM();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case LineLoad.NPM:
                    switch (to)
                    {
                        case LineLoad.PLF:
                            // This returns about 0.06852, the reverse of the PLF-to-NPM factor of
                            // about 14.594.
                            return val.NPM_PLF();
                        case LineLoad.KLF:
                            return val.NPM_KLF();
                        case LineLoad.NPM:
                            return val;
                        case LineLoad.KNPM:
                            return val.NPM_KNPM();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case LineLoad.KNPM:
                    switch (to)
                    {
                        case LineLoad.PLF:
                            return val.KNPM_PLF();
                        case LineLoad.KLF:
                            return val.KNPM_KLF();
                        case LineLoad.NPM:
                            return val.KNPM_NPM();
                        case LineLoad.KNPM:
                            return val;
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                default:
                    throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
            }
        }

        /// <summary>
        /// Force handles LB, K, N and KN. K maps to the kip helpers.
        /// </summary>
        public static float Convert(Force from, Force to)
        {
            float val = 1;

            // Four units give 16 pairs, and only the 12 cross pairs call a helper.
            switch (from)
            {
                case Force.LB:
                    switch (to)
                    {
                        case Force.LB:
                            return val;
                        case Force.K:
                            return val.LB_KIP();
                        case Force.N:
                            return val.LB_N();
                        case Force.KN:
                            return val.LB_KN();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Force.K:
                    switch (to)
                    {
                        case Force.LB:
                            return val.KIP_LB();
                        case Force.K:
                            return val;
                        case Force.N:
                            return val.KIP_N();
                        case Force.KN:
                            return val.KIP_KN();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Force.N:
                    switch (to)
                    {
                        case Force.LB:
                            return val.N_LB();
                        case Force.K:
                            return val.N_KIP();
                        case Force.N:
                            return val;
                        case Force.KN:
                            return val.N_KN();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Force.KN:
                    switch (to)
                    {
                        case Force.LB:
                            return val.KN_LB();
                        case Force.K:
                            return val.KN_KIP();
                        case Force.N:
                            // This returns 1000, since KN_N multiplies by 1000.
                            return val.KN_N();
                        case Force.KN:
                            return val;
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                default:
                    throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
            }
        }

        /// <summary>
        /// Moment combines a force factor with a lever-arm length factor. Each pair of units has
        /// its own helper.
        /// </summary>
        public static float Convert(Moment from, Moment to)
        {
            float val = 1;

            // Six units give 36 pairs. Each cross pair calls its own helper, and that helper
            // converts the force before the lever arm.
            switch (from)
            {
                case Moment.LBIN:
                    switch (to)
                    {
                        case Moment.LBIN:
                            return val;
                        case Moment.LBFT:
                            return val.LBIN_LBFT();
                        case Moment.KIPIN:
                            return val.LBIN_KIPIN();
                        case Moment.KIPFT:
                            return val.LBIN_KIPFT();
                        case Moment.NM:
                            // This returns about 0.11298, the LBIN_NM example value.
                            return val.LBIN_NM();
                        case Moment.KNM:
                            return val.LBIN_KNM();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Moment.LBFT:
                    switch (to)
                    {
                        case Moment.LBIN:
                            return val.LBFT_LBIN();
                        case Moment.LBFT:
                            return val;
                        case Moment.KIPIN:
                            return val.LBFT_KIPIN();
                        case Moment.KIPFT:
                            return val.LBFT_KIPFT();
                        case Moment.NM:
                            return val.LBFT_NM();
                        case Moment.KNM:
                            return val.LBFT_KNM();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Moment.KIPIN:
                    switch (to)
                    {
                        case Moment.LBIN:
                            return val.KIPIN_LBIN();
                        case Moment.LBFT:
                            return val.KIPIN_LBFT();
                        case Moment.KIPIN:
                            return val;
                        case Moment.KIPFT:
                            return val.KIPIN_KIPFT();
                        case Moment.NM:
                            return val.KIPIN_NM();
                        case Moment.KNM:
                            return val.KIPIN_KNM();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Moment.KIPFT:
                    switch (to)
                    {
                        case Moment.LBIN:
                            return val.KIPFT_LBIN();
                        case Moment.LBFT:
                            return val.KIPFT_LBFT();
                        case Moment.KIPIN:
                            return val.KIPFT_KIPIN();
                        case Moment.KIPFT:
                            return val;
                        case Moment.NM:
                            return val.KIPFT_NM();
                        case Moment.KNM:
                            return val.KIPFT_KNM();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Moment.NM:
                    switch (to)
                    {
                        case Moment.LBIN:
                            return val.NM_LBIN();
                        case Moment.LBFT:
                            return val.NM_LBFT();
                        case Moment.KIPIN:
                            return val.NM_KIPIN();
                        case Moment.KIPFT:
                            return val.NM_KIPFT();
                        case Moment.NM:
                            return val;
                        case Moment.KNM:
                            return val.NM_KNM();
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                case Moment.KNM:
                    switch (to)
                    {
                        case Moment.LBIN:
                            return val.KNM_LBIN();
                        case Moment.LBFT:
                            return val.KNM_LBFT();
                        case Moment.KIPIN:
                            return val.KNM_KIPIN();
                        case Moment.KIPFT:
                            return val.KNM_KIPFT();
                        case Moment.NM:
                            return val.KNM_NM();
                        case Moment.KNM:
                            return val;
                        default:
                            throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
                    }
                default:
                    throw new SystemException("Unknown Conversion " + from.ToString() + " to " + to.ToString());
            }
        }

        #endregion

        #region Conversion with To String 
        /// <summary>
        /// Converts the value and formats it in one step: the one-unit factor from Convert(from,
        /// to) is scaled by the value, formatted with float.ToString(format) under the current
        /// culture, and then the prefix text is appended after the number. For example, 2 ft to IN
        /// with "0.0" and " in" gives "24.0 in".
        /// </summary>
        public static string ToFormattedString(this float self, string format, Length from, Length to, string prefix = "")
        {
            // The factor is computed for one unit and then multiplied by self, so this is the same
            // as self.Convert(from, to).
            return (Convert(from, to) * self).ToString(format) + prefix;
        }
        /// <summary>
        /// Each overload in this group differs only in its enum type. That type selects the
        /// matching static Convert overload at compile time.
        /// </summary>
        public static string ToFormattedString(this float self, string format, Area from, Area to, string prefix = "")
        {
            // For example, 2 ft² to IN2 with format "0" and suffix " in²" gives "288 in²".
            return (Convert(from, to) * self).ToString(format) + prefix;
        }
        public static string ToFormattedString(this float self, string format, SectionModulus from, SectionModulus to, string prefix = "")
        {
            // For example, 1 ft³ to IN3 with format "0" gives "1728" followed by the suffix.
            return (Convert(from, to) * self).ToString(format) + prefix;
        }
        public static string ToFormattedString(this float self, string format, MomentofInertia from, MomentofInertia to, string prefix = "")
        {
            // For example, 1 ft⁴ to IN4 with format "0" gives "20736" followed by the suffix.
            return (Convert(from, to) * self).ToString(format) + prefix;
        }
        public static string ToFormattedString(this float self, string format, Density from, Density to, string prefix = "")
        {
            // For example, 0.15 kcf to PCF with format "0" gives "150" followed by the suffix.
            return (Convert(from, to) * self).ToString(format) + prefix;
        }
        public static string ToFormattedString(this float self, string format, Pressure from, Pressure to, string prefix = "")
        {
            // For example, 1 ksi to KPA with format "0" gives "6895", since the factor is about
            // 6894.7.
            return (Convert(from, to) * self).ToString(format) + prefix;
        }
        public static string ToFormattedString(this float self, string format, LineLoad from, LineLoad to, string prefix = "")
        {
            // ToString follows the current culture, so under a culture that uses a decimal comma,
            // 1 klf to KNPM with format "0.00" gives "14,59" rather than "14.59".
            return (Convert(from, to) * self).ToString(format) + prefix;
        }
        public static string ToFormattedString(this float self, string format, Force from, Force to, string prefix = "")
        {
            // For example, 2500 lb to K with format "0.0" gives "2.5" followed by the suffix.
            return (Convert(from, to) * self).ToString(format) + prefix;
        }
        public static string ToFormattedString(this float self, string format, Moment from, Moment to, string prefix = "")
        {
            // For example, 1 kip·ft to NM with format "0" gives "1356", since the factor is about
            // 1355.8.
            return (Convert(from, to) * self).ToString(format) + prefix;
        }
        #endregion

        #region Conversion
        /// <summary>
        /// Scales the value by the one-unit factor from Convert(from, to). For example, 10 ft to M
        /// is 0.3048 * 10 = 3.048. Any unit pair the matching Convert overload rejects throws here
        /// as well.
        /// </summary>
        public static float Convert(this float self, Length from, Length to)
        {
            // The call has no receiver and passes two arguments, so only the static two-parameter
            // overload matches. It does not call back into this extension.
            return Convert(from, to) * self;
        }
        public static float Convert(this float self, Area from, Area to)
        {
            // For example, 2 in² to MM2 gives 645.16 × 2 = 1290.32.
            return Convert(from, to) * self;
        }
        public static float Convert(this float self, SectionModulus from, SectionModulus to)
        {
            // For example, 100 in³ to FT3 gives 100 / 1728, about 0.05787.
            return Convert(from, to) * self;
        }
        public static float Convert(this float self, MomentofInertia from, MomentofInertia to)
        {
            // For example, 41472 in⁴ to FT4 gives 2.
            return Convert(from, to) * self;
        }
        public static float Convert(this float self, Density from, Density to)
        {
            // For example, 0.15 kcf to KGPM3 gives about 2402.8.
            return Convert(from, to) * self;
        }
        public static float Convert(this float self, AreaPerLength from, AreaPerLength to)
        {
            // Only IN2PFT and MM2PM pairs succeed. For example, 1 in²/ft to MM2PM gives about
            // 2116.7.
            return Convert(from, to) * self;
        }
        public static float Convert(this float self, Pressure from, Pressure to)
        {
            // For example, 60 ksi to MPA gives about 413.7.
            return Convert(from, to) * self;
        }
        public static float Convert(this float self, LineLoad from, LineLoad to)
        {
            // For example, 2 klf to KNPM gives about 29.19.
            return Convert(from, to) * self;
        }
        public static float Convert(this float self, Force from, Force to)
        {
            // For example, 10 K to KN gives about 44.48.
            return Convert(from, to) * self;
        }
        public static float Convert(this float self, Moment from, Moment to)
        {
            // For example, 100 kip·ft to KNM gives about 135.6.
            return Convert(from, to) * self;
        }
        #endregion
    }
}
