/*
 * Computes development lengths for deformed and plain mesh, deformed bars and strands, plus strand
 * transfer length, from concrete strength, steel stress and bar geometry. Each public path takes
 * the square root of fc (capped at 100), gathers factors from the table helpers, passes them to an
 * equation helper and applies a minimum length. All members are static and stateless, so calls can
 * happen in any order. Mesh compression and rebar compression follow the identical path.
 */
using System;
namespace Renledex.Core.Members
{
    using Math = System.Math;
	public static class ACI318_14_DevelopmentLength
	{
		public static double DevelopmentLength_Mesh_Deformed_Compression(double fc, double fy, double diam)
		{
			double sqrt_fc = ACI318_14_DevelopmentLength.Sec_25_4_1_4(fc);
			double lambda = ACI318_14_DevelopmentLength.Table_25_4_9_3_lambda();
			double Psi_r = ACI318_14_DevelopmentLength.Table_25_4_9_3_Psi_r();
			return ACI318_14_DevelopmentLength.Sec_25_4_9_1(fy, Psi_r, lambda, sqrt_fc, diam);
		}
		/// <summary>
		/// Same as rebar tension except the result is multiplied by the Cw factor from Sec_25_4_6_3
		/// and floored at 8 instead of 12.
		/// </summary>
		public static double DevelopmentLength_Mesh_Deformed_Tension(double fc, double fy, double diam, double cover, double spacing, bool epoxy, double barArea)
		{
			double sqrt_fc = ACI318_14_DevelopmentLength.Sec_25_4_1_4(fc);
			double lambda = ACI318_14_DevelopmentLength.Table_25_4_2_4_lambda();
			double Psi_e = ACI318_14_DevelopmentLength.Table_25_4_2_4_Psi_e(diam, cover, spacing, epoxy);
			double Psi_s = ACI318_14_DevelopmentLength.Table_25_4_2_4_Psi_s(barArea);
			double Psi_t = ACI318_14_DevelopmentLength.Table_25_4_2_4_Psi_t();
			// Cb is the smaller of cover and half the spacing; for example, cover 2 and spacing 3
			// give Cb 1.5.
			double Cb = Math.Min(cover, 0.5 * spacing);
			return Math.Max(ACI318_14_DevelopmentLength.Sec_25_4_6_2(lambda, Psi_e, Psi_s, Psi_t, sqrt_fc, fy, diam, Cb, spacing), 8.0);
		}
		public static double DevelopmentLength_Mesh_Plain(double CWspacing, double fy, double fc, double area)
		{
			double sqrt_fc = ACI318_14_DevelopmentLength.Sec_25_4_1_4(fc);
			return ACI318_14_DevelopmentLength.Sec_25_4_7_1(CWspacing, fy, sqrt_fc, area);
		}
		public static double DevelopmentLength_Rebar_Compression(double fc, double fy, double diam)
		{
			double sqrt_fc = ACI318_14_DevelopmentLength.Sec_25_4_1_4(fc);
			double lambda = ACI318_14_DevelopmentLength.Table_25_4_9_3_lambda();
			double Psi_r = ACI318_14_DevelopmentLength.Table_25_4_9_3_Psi_r();
			return ACI318_14_DevelopmentLength.Sec_25_4_9_1(fy, Psi_r, lambda, sqrt_fc, diam);
		}
		public static double DevelopmentLength_Rebar_Tension(double fc, double fy, double diam, double cover, double spacing, bool epoxy, double barArea)
		{
			double sqrt_fc = ACI318_14_DevelopmentLength.Sec_25_4_1_4(fc);
			double lambda = ACI318_14_DevelopmentLength.Table_25_4_2_4_lambda();
			double Psi_e = ACI318_14_DevelopmentLength.Table_25_4_2_4_Psi_e(diam, cover, spacing, epoxy);
			double Psi_s = ACI318_14_DevelopmentLength.Table_25_4_2_4_Psi_s(barArea);
			double Psi_t = ACI318_14_DevelopmentLength.Table_25_4_2_4_Psi_t();
			double Cb = Math.Min(cover, 0.5 * spacing);
			return Math.Max(ACI318_14_DevelopmentLength.Eq_25_4_2_3a(lambda, Psi_e, Psi_s, Psi_t, sqrt_fc, fy, diam, Cb), 12.0);
		}
		/// <summary>
		/// Example: diam 0.5, Fse 150000, Fps 270000 gives 25 + 60 = 85; debonded doubles that to
		/// 170.
		/// </summary>
		public static double DevelopmentLength_Strand_Tension(double diam, double Fse, double Fps, bool debonded)
		{
			double result = ACI318_14_DevelopmentLength.Eq_25_4_8_1(Fse, Fps, diam);
			if (debonded)
			{
				return result * 2.0;
			}
			return result;
		}
		public static double TransferLength(double diam, double Fse)
		{
			// Equals the first term of Eq_25_4_8_1.
			return Fse / 3000.0 * diam;
		}
		private static double Eq_25_4_2_3a(double lambda, double Psi_e, double Psi_s, double Psi_t, double sqrt_fc, double fy, double diam, double Cb)
		{
			double constant = 0.075;
			// Example: fy 60000, fc 5000 (sqrt about 70.71), all factors 1, diam 0.75, Cb 1.5
			// gives left about 848.5, right 0.5 and a length of about 23.9.
			double left = fy / (lambda * sqrt_fc);
			// Cb / diam is used as the confinement term, capped at 2.5, so cover beyond that
			// no longer shortens the length.
			double right = Psi_e * Psi_s * Psi_t / Math.Min(Cb / diam, 2.5);
			return constant * left * right * diam;
		}
		private static double Eq_25_4_8_1(double Fse, double Fps, double diam)
		{
			return Fse / 3000.0 * diam + (Fps - Fse) / 1000.0 * diam;
		}
		private static double Sec_25_4_1_4(double fc)
		{
			// Above fc 10000 the root stops growing, so stronger concrete no longer shortens any
			// length.
			return Math.Min(Math.Sqrt(fc), 100.0);
		}
		private static double Sec_25_4_6_2(double lambda, double Psi_e, double Psi_s, double Psi_t, double sqrt_fc, double fy, double diam, double Cb, double spacing)
		{
			double dl = ACI318_14_DevelopmentLength.Eq_25_4_2_3a(lambda, Psi_e, Psi_s, Psi_t, sqrt_fc, fy, diam, Cb);
			double Cw = ACI318_14_DevelopmentLength.Sec_25_4_6_3(fy, diam, spacing);
			return dl * Cw;
		}
		private static double Sec_25_4_6_3(double fy, double diam, double spacing)
		{
			// Cw is the larger of (fy - 35000) / fy and 5 * diam / spacing, capped at 1. For fy
			// 60000, diam 0.25 and spacing 4 these are about 0.417 and 0.3125, so Cw is about
			// 0.417.
			double become35 = (fy - 35000.0) / fy;
			double Xs_diamPerSpacing = 5.0 * diam / spacing;
			return Math.Min(Math.Max(become35, Xs_diamPerSpacing), 1.0);
		}
		private static double Sec_25_4_7_1(double spacing, double fy, double sqrt_fc, double Ab)
		{
			return Math.Max(ACI318_14_DevelopmentLength.Sec_25_4_7_2(spacing, fy, sqrt_fc, Ab), 6.0);
		}
		private static double Sec_25_4_7_2(double spacing, double fy, double sqrt_fc, double Ab)
		{
			// Example: spacing 6, fy 60000, sqrt_fc about 70.71, Ab 0.04 gives about 1.53 from the
			// formula, so spacing + 2 = 8 governs.
			double ls_use1 = spacing + 2.0;
			double lambda = ACI318_14_DevelopmentLength.Table_25_4_2_4_lambda();
			double ls_use2 = 0.27 * (fy / (lambda * sqrt_fc)) * (Ab / spacing);
			return Math.Max(ls_use1, ls_use2);
		}
		private static double Sec_25_4_9_1(double fy, double Psi_r, double lambda, double sqrt_fc, double diam)
		{
			return Math.Max(ACI318_14_DevelopmentLength.Sec_25_4_9_2(fy, Psi_r, lambda, sqrt_fc, diam), 8.0);
		}
		private static double Sec_25_4_9_2(double fy, double Psi_r, double lambda, double sqrt_fc, double diam)
		{
			// Example: fy 60000, sqrt_fc about 63.25, diam 0.75 gives about 14.23 here against
			// 13.5 below, so 14.23 is kept and the floor of 8 in Sec_25_4_9_1 does not apply.
			double ls_use1 = fy * Psi_r / (50.0 * lambda * sqrt_fc) * diam;
			double ls_use2 = 0.0003 * fy * Psi_r * diam;
			return Math.Max(ls_use1, ls_use2);
		}
		/// <summary>
		/// This, Psi_t, Table_25_4_9_3_lambda and Psi_r all return 1.0, so they never change any
		/// result.
		/// </summary>
		private static double Table_25_4_2_4_lambda()
		{
			return 1.0;
		}
		private static double Table_25_4_2_4_Psi_e(double diam, double cover, double spacing, bool epoxy)
		{
			double ans = 1.0;
			if (!epoxy)
			{
				return ans;
			}
			// Epoxy bars get 1.5 when cover is under 3 diameters or spacing under 6 diameters,
			// otherwise 1.2.
			if (cover < 3.0 * diam || spacing < 6.0 * diam)
			{
				ans = 1.5;
			}
			else
			{
				ans = 1.2;
			}
			return ans;
		}
		private static double Table_25_4_2_4_Psi_s(double barArea)
		{
			double ans = 0.8;
			// Bar areas below 0.6 take 0.8; 0.6 and above take 1.0.
			if (barArea >= 0.6)
			{
				ans = 1.0;
			}
			return ans;
		}
		private static double Table_25_4_2_4_Psi_t()
		{
			return 1.0;
		}
		private static double Table_25_4_9_3_lambda()
		{
			return 1.0;
		}
		private static double Table_25_4_9_3_Psi_r()
		{
			return 1.0;
		}
	}
}
