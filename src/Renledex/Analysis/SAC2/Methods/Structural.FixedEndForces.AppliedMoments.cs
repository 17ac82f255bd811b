/*
 * Builds the local 12×12 stiffness matrix of a straight 3D frame element, and computes the 12
 * fixed-end forces produced by concentrated moments applied along an element. Both use one
 * degree-of-freedom order: axial, shear y, shear z, torsion, rotation about y and rotation about z
 * at the first node (0–5), repeated for the second node (6–11). The fixed-end methods walk the
 * element's rows in inputData.MemSections. For every section, they integrate each moment's effect
 * with Integral_1 over the part of the section past the moment's position. They then turn the sums
 * into end reactions through entries of the supplied flexibility matrix.
 * FixedEndForce_AppliedMoments handles up to three axes with four moments each; the _X and _Y
 * methods repeat a single axis for a caller-given moment count.
 */
using System;
using Renledex.Core;
using Renledex.Analysis.SAC2.Results;

namespace Renledex.Analysis.SAC2.Methods
{
	public static partial class Structural
	{
		/// <summary>
		/// <para>The method creates and assigns stiffness of an element that is defined as a static equivalent force P</para>
		/// <para> for unit displacement δ along the stiffness direction, k = P/δ </para>
		/// </summary>
		public static double[,] ElementStiffness(double A, double E, double Iy, double Iz, double L, double G, double J)
		{
			// Entries not set below stay zero, so no axial–shear, torsion–bending or y–z bending
			// coupling is stored.
			var k = new double[12,12];

			// L must be nonzero: every term divides by L, L2 or L3, and with doubles a zero length
			// yields infinities or NaN rather than an exception.
			double EIz, EIy, L2, L3, EA_L, GJ_L;
			EIy = E * Iy;
			EIz = E * Iz;
			EA_L = A * E / L;
			GJ_L = G * J / L;
			L2   = L * L;
			L3   = L2 * L;

			double a2y, a2z, a4y, a4z, a6y, a6z, a12y, a12z;

			// Uniform-beam bending terms; for example E = 200, Iz = 2, L = 2 gives EIz = 400, a2z
			// = 400, a4z = 800, a6z = 400·6/4 = 600 and a12z = 400·12/8 = 600.
			a2y  = EIy*2.0/L;   a2z  = EIz*2.0/L;   a4y  = EIy*4.0/L;   a4z  = EIz*4.0/L;
			a6y  = EIy*6.0/L2;  a6z  = EIz*6.0/L2;
			a12y = EIy*12.0/L3; a12z = EIz*12.0/L3;

			// Indices 6–11 on the diagonal repeat the terms of 0–5, since both nodes carry the
			// same direct stiffness.
			k[0,0] = EA_L; k[1,1] = a12z; k[2,2] = a12y; k[3,3] = GJ_L;
			k[4,4] = a4y; k[5,5] = a4z; k[6,6] = EA_L; k[7,7] = a12z;
			k[8,8] = a12y; k[9,9] = GJ_L; k[10,10] = a4y; k[11,11] = a4z;

			// Only the upper triangle is written here; the y-plane coupling terms carry the
			// opposite sign to the z-plane ones (k[1,5] = +a6z but k[2,4] = −a6y), as in the usual
			// right-handed frame convention.
			k[0,6] = - EA_L;
			k[1,5] = a6z; k[1,7] = - a12z; k[1,11] = a6z;
			k[2,4] = - a6y; k[2,8] = - a12y; k[2,10] = - a6y;
			k[3,9] = - GJ_L;
			k[4,8] = a6y; k[4,10] = a2y;
			k[5,7] = - a6z; k[5,11] = a2z; k[7,11] = - a6z;
			k[8,10] = a6y;

			// Mirrors every upper-triangle entry so the returned matrix is symmetric; a new
			// off-diagonal term above needs its own mirror line here.
			k[6,0] = k[0,6]; k[5,1] = k[1,5]; k[7,1] = k[1,7]; k[11,1] = k[1,11];
			k[4,2] = k[2,4]; k[8,2] = k[2,8]; k[10,2] = k[2,10]; k[9,3] = k[3,9];
			k[8,4] = k[4,8]; k[10,4] = k[4,10]; k[7,5] = k[5,7]; k[11,5] = k[5,11];
			k[11,7] = k[7,11]; k[10,8] = k[8,10];

			return k;
		}

		/// <summary>
		/// Determine the fixed end forces due applied moments to an element
		/// </summary>
		public static double[] FixedEndForce_AppliedMoments(double[,] q, int momentnoX, int momentnoY, int momentnoZ, double[] bx, double[] by, double[] bz, double len, double[,] flexibility, InputData inputData, int elem)
		{
			int j, nSections;
			double fex = 0, fey = 0, fez = 0;		// FixedEndForce due to external loads

			double n_moment;
			double tBar, pBar;
			double secEnd, secStart;							// end and start of individual sections
			bool invertible;
			
			// Row CON[elem, 4] of MemSections is the element's header, whose column 0 holds the
			// section count; the sections follow in the next nSections rows. Convert.ToInt16
			// rounds the stored double and throws OverflowException outside the Int16 range.
			nSections = Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4], 0]);

			// Entries for an axis stay zero when that axis's moment number is −1 or its 2×2
			// flexibility block is not invertible.
			double[] fe = new double[12];

			// ************************************************************
			// AXIAL TORSIONAL ONLY EXISTS FOR MOMENT AROUND X AXIS
			// Torqual Moment Forces
			// ************************************************************

			if (momentnoX != -1)
			{
				double jStart, dFi = 0, momentSum = 0;	// jStart, jEnd: torsion constants at the section ends
				double shearMod, jEnd, secLen;			// shear modulus of the section
				int sectionNo;					// section-property index of that section

				// Exactly four moments are read per axis from rows 0–3 of q and of bx, so both
				// need at least four entries whatever the real count.
				for (int moment = 0; moment < 4; moment++)
				{
					n_moment = q[moment, 0];
					pBar = bx[moment];
					
					for (j = 0; j < nSections; j++)
					{
						// secStart, secEnd: distance of the section ends from the first node of the element
						secStart = inputData.MemSections[inputData.CON[elem, 4]+ 1 + j, 0];
						// Column 0 is the section start and column 1 its end, both measured from
						// the first node, so secLen is positive only when column 1 exceeds column 0.
						secEnd = inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 1];
						secLen = secEnd - secStart;		// length of the section
						sectionNo = Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 2]);
						// Shear modulus from the section's material, G = E / (2(1 + ν)), with E in
						// MatProp column 0 and ν in column 1; for example E = 200, ν = 0.25 gives
						// G = 80.
						shearMod = inputData.MatProp[Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 3]), 0] / (2*(1+inputData.MatProp[Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 3]), 1]));
						// Pointer columns 0 and 1 select the Data rows for the section's start and
						// end; Data column 2 supplies the torsion constant.
						jStart = inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 0], 2];
						jEnd = inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 1], 2];

						// Integration always runs to secEnd, starting at secStart or at the moment
						// position, whichever is later; a section ending at or before pBar adds
						// nothing. For pBar = 3, a section from 2 to 5 is integrated over 3–5 and
						// one from 0 to 3 is skipped.
						if (pBar <= secStart)
						{
							// the whole section lies beyond the moment
							dFi += Integral_1(secStart, secEnd, n_moment, 0, 0, 0, 1, shearMod, Torsion, jStart, jEnd, secLen);
						}
						else if (pBar > secStart && pBar < secEnd)
						{
							// the moment is inside the range of the section 
							dFi += Integral_1(pBar, secEnd, n_moment, 0, 0, 0, 1, shearMod, Torsion, jStart, jEnd, secLen);
						}
					}
					momentSum += n_moment;
				}
				// The far-end torque comes from the single torsional flexibility term, which must
				// be nonzero; the near-end torque then balances it so that fe[3] + fe[9] +
				// momentSum = 0. For example momentSum = 10, dFi = 4 and flexibility[3,3] = 2 give
				// fe[9] = −2 and fe[3] = −8.
				fe[9] = -dFi / flexibility[3, 3];
				fe[3] = -1 * (momentSum + fe[9]);
			}

			// ************************************************************
			// BENDING ONLY EXISTS FOR MOMENT AROUND Y AXIS
			// Bending Moment about Y axis
			// ************************************************************

			if (momentnoY != -1)
			{
				double bendIp = 0, bendIpi = 0, momentSum = 0, elastMod, inertiaStart, inertiaEnd, secLen;	// integrals of the applied moments over the sections
				int sectionNo, inertiaExponent;																// section-property index of that section

				for (int moment = 0; moment < 4; moment++)
				{
					// Column 1 of q holds the y-axis moments, matching column 0 for x and column 2
					// for z.
					n_moment = q[moment, 1];	

					pBar = by[moment];
					momentSum += n_moment;

					for (j = 0; j < nSections; j++)
					{
						secStart = inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 0];
						secEnd = inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 1];
						secLen = secEnd - secStart;

						sectionNo = Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 2]);
						elastMod = inputData.MatProp[Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 3]), 0];
						// Column 0 of secProps.Data is read as the inertia passed with InertiaY;
						// the z branch reads column 1 instead.
						inertiaStart = (inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 0], 0]);
						inertiaEnd = (inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 1], 0]);
						// A zero exponent is replaced by 1 so Integral_1 always gets a valid
						// variation type between the end properties inertiaStart and inertiaEnd.
						inertiaExponent = (inputData.secProps.Pointer[sectionNo, 2]);
						if (inertiaExponent == 0)
							inertiaExponent = 1;

						if (pBar <= secStart)
						{
							// The two calls differ only in their sixth argument (1 versus 0);
							// their separate sums, bendIpi and bendIp, become the two right-hand
							// entries of the 2×2 solve below.
							bendIpi += Integral_1(secStart, secEnd, n_moment, 0, 0, 1, 1, elastMod, InertiaY, inertiaStart, inertiaEnd, secLen, inertiaExponent);
							bendIp += Integral_1(secStart, secEnd, n_moment, 0, 0, 0, 1, elastMod, InertiaY, inertiaStart, inertiaEnd, secLen, inertiaExponent);
						}
						else if (pBar > secStart && pBar < secEnd)
						{
							bendIpi += Integral_1(pBar, secEnd, n_moment, 0, 0, 1, 1, elastMod, InertiaY, inertiaStart, inertiaEnd, secLen, inertiaExponent);
							bendIp += Integral_1(pBar, secEnd, n_moment, 0, 0, 0, 1, elastMod, InertiaY, inertiaStart, inertiaEnd, secLen, inertiaExponent);
						}
					}
				}

				double dFi = bendIpi;

				// Symmetric block of the flexibility terms coupling DOF 2 and DOF 4; when
				// Inverse2x2 reports it singular, this axis leaves fe untouched.
				double[,] temp_Moment = {{flexibility[2, 2], flexibility[2, 4]},
																	{flexibility[2, 4], flexibility[4, 4]}};
				double[,] temp_Inv = new double[2, 2];
				temp_Inv = Inverse2x2(temp_Moment, out invertible);
				// fixed end force
				if (invertible)
				{
					double[] vector = { -dFi, bendIp };

					vector = mvMultiply(temp_Inv, vector);

					tBar = -vector[0];
					// pBar is reused as the far-end moment, since its role as a moment position
					// ended with the loop.
					pBar = -vector[1];
					fe[2] = -tBar;
					// fe[2] and fe[8] are equal and opposite, and fe[4] closes moment equilibrium
					// with the lever arm len; for example momentSum = 10, pBar = −4, tBar = 1 and
					// len = 3 give fe[4] = −(10 − 4 − 3) = −3.
					fe[4] = -1 * (momentSum + pBar - tBar * len);
					fe[8] = tBar;
					fe[10] = pBar;
				}
			}

			// ************************************************************
			// BENDING ONLY EXISTS FOR MOMENT AROUND Z AXIS
			// Bending Moment about z axis
			// ************************************************************

			if (momentnoZ != -1)
			{
				double bendIp = 0, bendIpi = 0, momentSum = 0, elastMod, inertiaStart, inertiaEnd, secLen;
				int sectionNo, inertiaExponent;

				for (int moment = 0; moment < 4; moment++)
				{
					// Column 2 of q and bz supply the z-axis moments and their positions.
					n_moment = q[moment, 2];
					pBar = bz[moment];

					momentSum += n_moment;

					for (j = 0; j < nSections; j++)
					{
						secStart = inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 0];
						secEnd = inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 1];
						secLen = secEnd - secStart;

						sectionNo = Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 2]);
						elastMod = inputData.MatProp[Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 3]), 0];
						inertiaStart = (inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 0], 1]);
						inertiaEnd = (inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 1], 1]);
						// Pointer column 3 holds the z-bending exponent, while the y branch uses
						// column 2.
						inertiaExponent = (inputData.secProps.Pointer[sectionNo, 3]);
						if (inertiaExponent == 0)
							inertiaExponent = 1;

						if (pBar <= secStart)
						{
							bendIpi += Integral_1(secStart, secEnd, n_moment, 0, 0, 1, 1, elastMod, InertiaZ, inertiaStart, inertiaEnd, secLen, inertiaExponent);
							bendIp += Integral_1(secStart, secEnd, n_moment, 0, 0, 0, 1, elastMod, InertiaZ, inertiaStart, inertiaEnd, secLen, inertiaExponent);
						}
						else if (pBar > secStart && pBar < secEnd)
						{
							bendIpi += Integral_1(pBar, secEnd, n_moment, 0, 0, 1, 1, elastMod, InertiaZ, inertiaStart, inertiaEnd, secLen, inertiaExponent);
							bendIp += Integral_1(pBar, secEnd, n_moment, 0, 0, 0, 1, elastMod, InertiaZ, inertiaStart, inertiaEnd, secLen, inertiaExponent);
						}
					}
				}

				double dFi = bendIpi;

				// Block of the flexibility terms coupling DOF 1 and DOF 5, inverted in the same
				// way as the y branch.
				double[,] temp_Moment = new double[,]{{flexibility[1, 1], flexibility[1, 5]},
																		{flexibility[1, 5], flexibility[5, 5]}};
				double[,] temp_Inv = new double[2, 2];
				temp_Inv = Inverse2x2(temp_Moment, out invertible);
				// fixed end force
				if (invertible)
				{
					// Unlike the y branch, dFi enters without negation and the lever term in fe[5]
					// is added rather than subtracted; the shear pair fe[1] and fe[7] stays equal
					// and opposite through fez = −fex.
					double[] vector = { dFi, bendIp };

					vector = mvMultiply(temp_Inv, vector);

					fex = -vector[0];
					fey = -vector[1];
					fez = -fex;

					fe[1] = fez;
					// For example momentSum = 10, fey = −4, fex = 1 and len = 3 give fe[5] = −(10
					// − 4 + 3) = −9.
					fe[5] = -1 * (momentSum + fey + fex * len);
					fe[7] = fex;
					fe[11] = fey;
				}
			}
			return fe;
		}

		/// <summary>
		/// Torsion-only counterpart of the x branch above: it reads a one-dimensional q and takes
		/// the moment count nMoments instead of a fixed four, so q and bx need at least nMoments
		/// entries. Only fe[3] and fe[9] are set.
		/// </summary>
		public static double[] FixedEndForce_AppliedMoments_X(double[] q, double[] bx, double len, double[,] flexibility, InputData inputData, int elem, int nMoments)
		{
			int j;
			// Same header-row lookup as the combined method: column 0 of row CON[elem, 4] holds
			// the section count.
			int nSections = Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4], 0]);
			double momentSum = 0;	
			double secEnd, secStart, secLen;				

			double[] fe = new double[12];
			double jStart, dFi = 0;				
			double shearMod, jEnd;
			int sectionNo;

			for (int moment = 0; moment < nMoments; moment++)
			{
				double n_moment = q[moment];
				double pBar = bx[moment];
					
				for (j = 0; j < nSections; j++)
				{
					secStart = inputData.MemSections[inputData.CON[elem, 4]+ 1 + j, 0];
					secEnd = inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 1];
					secLen = secEnd - secStart;
					sectionNo = Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 2]);
					shearMod = inputData.MatProp[Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 3]), 0] / (2*(1+inputData.MatProp[Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 3]), 1]));
					jStart = inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 0], 2];
					jEnd = inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 1], 2];
						
					if (pBar <= secStart)
					{
						dFi += Integral_1(secStart, secEnd, n_moment, 0, 0, 0, 1, shearMod, Torsion, jStart, jEnd, secLen);
					}
					else if (pBar > secStart && pBar < secEnd)
					{
						dFi += Integral_1(pBar, secEnd, n_moment, 0, 0, 0, 1, shearMod, Torsion, jStart, jEnd, secLen);
					}
				}
				momentSum += n_moment;
			}
			// With nMoments = 0 both sums stay zero, so both torques come out zero whenever
			// flexibility[3,3] is nonzero.
			fe[9] = -dFi / flexibility[3, 3];
			fe[3] = -1 * (momentSum +fe[9]);

			return fe;
		}

		/// <summary>
		/// Y-bending counterpart of the combined method's second branch for nMoments moments taken
		/// from a one-dimensional q and by. Only fe[2], fe[4], fe[8] and fe[10] can become nonzero,
		/// and all stay zero when the flexibility block is singular.
		/// </summary>
		public static double[] FixedEndForce_AppliedMoments_Y(double[] q, double[] by, double len, double[,] flexibility, InputData inputData, int elem, int nMoments)
		{
			int j;
			double momentSum = 0;
			int nSections = Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4], 0]);
			double[,] temp_Moment;
			double[,] temp_Inv = new double[2, 2];
			double secEnd, secStart, secLen;
			bool invertible;

			double[] fe = new double[12];
			double bendIp = 0, bendIpi = 0, dFi;		// integrals of the applied moments over the sections
			double elastMod, inertiaStart, inertiaEnd;	// section stiffness properties
			int sectionNo, inertiaExponent;

			for (int moment = 0; moment < nMoments; moment++)
			{
				double n_moment = q[moment];	
				double pBar = by[moment];
				
				momentSum += n_moment;

				for (j = 0; j < nSections; j++)
				{
					secStart = inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 0];
					secEnd = inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 1];
					secLen = secEnd - secStart;

					sectionNo = Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 2]);
					elastMod = inputData.MatProp[Convert.ToInt16(inputData.MemSections[inputData.CON[elem, 4] + 1 + j, 3]), 0];

					inertiaStart = (inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 0], 0]);
					inertiaEnd = (inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 1], 0]);
					// Pointer column 2 is the y-bending exponent, and zero is mapped to 1 as in
					// the combined method.
					inertiaExponent = (inputData.secProps.Pointer[sectionNo, 2]);
					if (inertiaExponent == 0)
						inertiaExponent = 1;

					if (pBar <= secStart)
					{
						bendIpi += Integral_1(secStart, secEnd, n_moment, 0, 0, 1, 1, elastMod, InertiaY, inertiaStart, inertiaEnd, secLen, inertiaExponent);
						bendIp += Integral_1(secStart, secEnd, n_moment, 0, 0, 0, 1, elastMod, InertiaY, inertiaStart, inertiaEnd, secLen, inertiaExponent);
					}
					else if (pBar > secStart && pBar < secEnd)
					{
						bendIpi += Integral_1(pBar, secEnd, n_moment, 0, 0, 1, 1, elastMod, InertiaY, inertiaStart, inertiaEnd, secLen, inertiaExponent);
						bendIp += Integral_1(pBar, secEnd, n_moment, 0, 0, 0, 1, elastMod, InertiaY, inertiaStart, inertiaEnd, secLen, inertiaExponent);
					}
				}
			}

			dFi = bendIpi;

			temp_Moment = new double[,]{{flexibility[2, 2], flexibility[2, 4]},
																	{flexibility[2, 4], flexibility[4, 4]}};

			temp_Inv = Inverse2x2(temp_Moment, out invertible);
			// fixed end force
			if (invertible)
			{
				// Same sign pattern as the combined y branch: −dFi first and bendIp second,
				// multiplied by the inverted block.
				double[] vector = { -dFi, bendIp };

				vector = mvMultiply(temp_Inv, vector);

				double tBar = -vector[0];
				// This pBar is a new local scoped to the if block, separate from the
				// moment-position variable declared inside the loop.
				double pBar = -vector[1];

				fe[2] = -tBar;
				// Same moment balance as the combined method, so fe[4] = −(momentSum + pBar −
				// tBar·len).
				fe[4] = -1 * (momentSum + pBar - tBar * len);
				fe[8] = tBar;
				fe[10] = pBar;
			}
			return fe;
		}
	}
}
