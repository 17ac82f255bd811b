/*
 * Unit choice enums for each quantity, plus Spec and Units. An unset field of each enum takes its
 * first member, for example Length.IN or Units.USCustomary, and the members have no Description
 * labels, so their names are their only text.
 */
namespace Renledex.Utilities.Enums
{
    public enum Area { IN2, FT2, M2, MM2 };
    public enum AreaPerLength { IN2PFT, MM2PM };
    public enum Density { PCF, PCY, KCF, KGPM3 };
    public enum Force { LB, K, N, KN };
    public enum Length { IN, FT, M, MM };
    public enum LineLoad { PLF, KLF, NPM, KNPM };
    public enum Moment { LBIN, LBFT, KIPIN, KIPFT, NM, KNM };
    public enum MomentofInertia { IN4, FT4, M4, MM4 };
    public enum Pressure { PSI, PSF, KSI, KSF, KPA, MPA };
    public enum SectionModulus { IN3, FT3, M3, MM3 };
    public enum Spec { AASHTO_LRFD_6th_2013Interim, CSA_CHBDC_2006 };
    public enum Units { USCustomary, Metric };
}
