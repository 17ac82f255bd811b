/*
 * Builds 12-entry fixed-end force vectors for one member under z point loads, self-weight, imposed
 * strains and curvatures, and temperature gradients. Member sections come from the MemSections row
 * at CON[elem, 4], whose column 0 holds the section count, and from the rows after it, which hold
 * start, end, section pointer and material index. Most cases integrate along those sections and
 * invert a 2x2 block of the caller's flexibility matrix with Inverse2x2. They then solve with
 * mvMultiply and recover the remaining entries by force and moment balance. Self-weight instead
 * sums the trapezoidal methods' vectors and appends each y load to a caller-owned buffer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;

namespace Renledex.Analysis.SAC2.Methods
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using Renledex.Analysis.SAC2;
    using Renledex.Core;

    public static partial class Structural
    {
        /// <summary>
        /// Only the first nPtLoads entries of pz, az and bz are read: pz gives each force, bz the
        /// position where integration starts, and az the lever arm used in the moment sum. Results
        /// land only in entries 2, 4, 8 and 10; the other eight entries stay zero.
        /// </summary>
        public static double[] FixedEndForce_PointLoad_Z(double[] pz, double[] az, double[] bz, double len, double[,] flexibility, Structural.InputData inputData, int elem, int nPtLoads)
        {
            double[] result = new double[12];

            // total_force and cOffset collect the plain force sum and the moment sum about the az
            // offsets, and both feed the balance step after the solve. Example: forces 10 and 5 at
            // az 2 and 4 give total_force 15 and cOffset 40.
            double total_force = 0;
            double cOffset = 0;
            double bL = 0;
            double bV = 0;
            double bv = 0;

            // CON column 4 gives the MemSections header row for this member, and that row's column
            // 0, converted with Convert.ToInt16, is the number of section rows that follow it.
            int ELEMGROUP = inputData.CON[elem, 4];
            int nMemSections = System.Convert.ToInt16(inputData.MemSections[ELEMGROUP, 0]);

            int endRow = 0;
            int startRow = 0;

            int inertiaExponent = 0;

            for (int i = 0; i < nPtLoads; i++)
            {
                double fz = pz[i];
                double ez = bz[i];
                double offset = az[i];

                total_force = total_force + fz;
                cOffset = cOffset + (fz * offset);

                // Every section is visited for every load, so bV, bL and bv gain one contribution
                // per load-and-section pair.
                for (int sect = 0; sect < nMemSections; sect++)
                {
                    // Section rows sit right after the header at ELEMGROUP + 1 + sect, with
                    // columns 0 and 1 giving start and end positions along the member.
                    double sectionStart = inputData.MemSections[ELEMGROUP + 1 + sect, 0];
                    double sectionEnd = inputData.MemSections[ELEMGROUP + 1 + sect, 1];
                    double sectionLength = sectionEnd - sectionStart;

                    int secPtr = System.Convert.ToInt16(inputData.MemSections[ELEMGROUP + 1 + sect, 2]);

                    // Ez is the material's column 0 value, and Gzx comes from E / (2(1 + column
                    // 1)); for column 0 equal to 200 and column 1 equal to 0.25 this gives 80.
                    double Ez = inputData.MatProp[System.Convert.ToInt16(inputData.MemSections[ELEMGROUP + 1 + sect, 3]), 0];
                    
                    double Gzx = (Ez / (2 * (1 + inputData.MatProp[System.Convert.ToInt16(inputData.MemSections[ELEMGROUP + 1 + sect, 3]), 1])));

                    // Pointer columns 0 and 1 name the Data rows for the section's start and end
                    // values: Data column 0 supplies iy and column 4 the shear area.
                    startRow = inputData.secProps.Pointer[secPtr, 0];

                    endRow = inputData.secProps.Pointer[secPtr, 1];

                    double iyStart = inputData.secProps.Data[startRow, 0];
                    double iyEnd = inputData.secProps.Data[endRow, 0];

                    double aszStart = inputData.secProps.Data[startRow, 4];
                    double aszEnd = inputData.secProps.Data[endRow, 4];

                    inertiaExponent = inputData.secProps.Pointer[secPtr, 2];
                    // An inertia exponent of 0 is passed on as 1, so Integral_1 always gets an
                    // exponent of at least 1.
                    if (inertiaExponent == 0)
                        inertiaExponent = 1;

                    // A load at or before sectionStart integrates over the whole section, and one
                    // strictly inside integrates from ez to sectionEnd. A load after sectionStart
                    // and at or past sectionEnd falls through both branches and adds nothing.
                    if (ez <= sectionStart)
                    {
                        bV = bV + Integral_1(sectionStart, sectionEnd, fz, ez, 1, 1, 1, Ez, Structural.InertiaY, iyStart, iyEnd, sectionLength, inertiaExponent); // Mvr
                        // The shear term is skipped when either end's shear area is zero, so
                        // sections without shear area data leave bv unchanged.
                        if (aszStart != 0 && aszEnd != 0)
                            bv = bv + Integral_1(sectionStart, sectionEnd, fz, 0, 0, 0, 1, Gzx, Structural.ShearAreaZ, aszStart, aszEnd, sectionLength); // Vra
                        bL = bL + Integral_1(sectionStart, sectionEnd, fz, ez, 1, 0, 1, Ez, Structural.InertiaY, iyStart, iyEnd, sectionLength, inertiaExponent); // Mvl
                    }
                    else if (ez > sectionStart && ez < sectionEnd)
                    {
                        bV = bV + Integral_1(ez, sectionEnd, fz, ez, 1, 1, 1, Ez, Structural.InertiaY, iyStart, iyEnd, sectionLength, inertiaExponent);// Mvr
                        bL = bL + Integral_1(ez, sectionEnd, fz, ez, 1, 0, 1, Ez, Structural.InertiaY, iyStart, iyEnd, sectionLength, inertiaExponent);// Mvl

                        if (aszStart != 0 && aszEnd != 0)
                            bv = bv + Integral_1(ez, sectionEnd, fz, 0, 0, 0, 1, Gzx, Structural.ShearAreaZ, aszStart, aszEnd, sectionLength);
                    }
                }
            }

            // bH joins the bending and shear integrals so that both enter the first
            // right-hand-side entry of the solve.
            double bH = bV + bv;
            // The block pairs flexibility rows and columns 2 and 4, the same indices written into
            // result below, and is made symmetric by reusing entry [2, 4] twice.
            double[,] tempStorage = new double[,]
			{
				{flexibility[2, 2], flexibility[2, 4]},
				{flexibility[2, 4], flexibility[4, 4]}
			};

            double[,] inversed = new double[2, 2];
            bool invertible = false;
            inversed = Structural.Inverse2x2(tempStorage, out invertible);
            // End forces are written only when Inverse2x2 reports true through invertible;
            // otherwise the z and y-moment entries stay zero.
            if (invertible != false)
            {

                double[] force = { bH, -bL };

                force = mvMultiply(inversed, force);

                double val_Fz6 = -force[0];
                double val_My5 = -force[1];

                // Vertical balance: val_Fz12 makes val_Fz6 + val_Fz12 + total_force equal zero.
                // With total_force 15 and val_Fz6 -6, it is -9.
                double val_Fz12 = -(val_Fz6 + total_force);

                // cOffset turns from the load moment sum into result[4] by subtracting val_My5 and
                // adding val_Fz6 times len. With 40, val_My5 3, val_Fz6 -6 and len 5, this gives
                // 40 - 3 - 30 = 7.
                cOffset = cOffset - val_My5 + (val_Fz6 * len);

                result[2] = val_Fz12;
                result[4] = cOffset;

                result[8] = val_Fz6;
                result[10] = val_My5;
            }
            return result;
        }

        /// <summary>
        /// Turns each section's material column 3 value times its end areas into a linear load over
        /// that section, passes every nonzero component through the trapezoidal methods and sums
        /// their vectors. mlTrapezoidal and mlTrapezoidalIndex are shared with the caller: each
        /// section with a nonzero y component writes one row and advances the index, so the caller
        /// must size the array for those rows.
        /// </summary>
        public static double[] FixedEndForce_SelfWeight(Structural.InputData inputData, int elem, double len, double[,] flexibility, double[,] S, ref double[,] mlTrapezoidal, ref int mlTrapezoidalIndex, ref int[] mlType)
        {


            double[] result = new double[12];

            int ELEMGROUP = inputData.CON[elem, 4];
            int nMemSections = System.Convert.ToInt16(inputData.MemSections[ELEMGROUP, 0]);

            for (int sect = 0; sect < nMemSections; sect++)
            {
                double sectionStart = inputData.MemSections[ELEMGROUP + 1 + sect, 0];
                double secLen = inputData.MemSections[ELEMGROUP + 1 + sect, 1] - sectionStart;

                // Areas come from Data column 5 at the section pointer's start and end rows, so
                // unequal end areas yield a trapezoid rather than a uniform load.
                double areaStart = inputData.secProps.Data[inputData.secProps.Pointer[System.Convert.ToInt16(inputData.MemSections[ELEMGROUP + 1 + sect, 2]), 0], 5];
                double areaEnd = inputData.secProps.Data[inputData.secProps.Pointer[System.Convert.ToInt16(inputData.MemSections[ELEMGROUP + 1 + sect, 2]), 1], 5];

                double gWeight = inputData.MatProp[System.Convert.ToInt16(inputData.MemSections[ELEMGROUP + 1 + sect, 3]), 3];

                int Ptr_xDir = 0;
                int Ptr_yDir = 0;
                int Ptr_zDir = 0;

                // The weight starts as a negative second component and is passed through
                // mvMultiply with S; the three returned components decide which trapezoidal
                // methods run.
                double[] LDir = { 0.0, -gWeight, 0.0 };

                LDir = mvMultiply(S, LDir);

                // loadStart and loadEnd hold the section's start and end positions, so each
                // trapezoidal call loads exactly that section.
                double[] loadStart = new double[3];
                double[] loadEnd = new double[3];
                double[] wStart = new double[3];
                double[] wEnd = new double[3];

                // A component that is exactly 0.0 marks its direction with -1, which skips both
                // the load setup and the trapezoidal call below. Example: if LDir comes back as
                // {0, -25, 0} with areas 0.1 and 0.2, only y runs, with wStart[1] -2.5 and wEnd[1]
                // -5.
                if (LDir[0] == 0.0)
                {
                    Ptr_xDir = -1;
                }

                if (LDir[1] == 0.0)
                {
                    Ptr_yDir = -1;
                }

                if (LDir[2] == 0.0)
                {
                    Ptr_zDir = -1;
                }

                if (Ptr_xDir != -1)
                {
                    wStart[0] = LDir[0] * areaStart;
                    loadStart[0] = sectionStart;
                    loadEnd[0] = sectionStart + secLen;
                    wEnd[0] = LDir[0] * areaEnd;
                }

                if (Ptr_yDir != -1)
                {
                    wStart[1] = LDir[1] * areaStart;
                    loadStart[1] = sectionStart;
                    loadEnd[1] = sectionStart + secLen;
                    wEnd[1] = LDir[1] * areaEnd;
                }

                if (Ptr_zDir != -1)
                {
                    wStart[2] = LDir[2] * areaStart;
                    loadStart[2] = sectionStart;
                    loadEnd[2] = sectionStart + secLen;
                    wEnd[2] = LDir[2] * areaEnd;
                }

                // Each trapezoidal call's return replaces tempStorage before VectorAdd, so this
                // initial zero vector is never added.
                double[] tempStorage = new double[12];

                if (Ptr_xDir != -1)
                {
                    double[] tempLoadVector = { wStart[0], wEnd[0] };
                    tempStorage = FixedEndForce_TrapezoidalLoad_x(loadStart[0], loadEnd[0], tempLoadVector, flexibility, inputData, len, elem);
                    result = VectorAdd(result, tempStorage);
                }

                if (Ptr_yDir != -1)
                {
                    // define the load vector
                    double[] tempLoadVector = { wStart[1], wEnd[1] };
                    // get the fixed end forces
                    tempStorage = FixedEndForce_TrapezoidalLoad_y(loadStart[1], loadEnd[1], tempLoadVector, flexibility, inputData, len, elem);
                    // add result to Q
                    result = VectorAdd(result, tempStorage);
                }

                if (Ptr_zDir != -1)
                {
                    // define the load vector
                    double[] tempLoadVector = { wStart[2], wEnd[2] };
                    // get the fixed end forces
                    tempStorage = FixedEndForce_TrapezoidalLoad_z(loadStart[2], loadEnd[2], tempLoadVector, flexibility, inputData, len, elem);
                    // add result to Q
                    result = VectorAdd(result, tempStorage);
                }

                // Multiple load for shear and axial stresses
                if (Ptr_yDir != -1)
                {
                    // Columns 0 to 3 hold start intensity, start position, end intensity and end
                    // position. mlType[1] is set to 1 for every row written.
                    mlTrapezoidal[mlTrapezoidalIndex, 0] = wStart[1];
                    mlTrapezoidal[mlTrapezoidalIndex, 1] = loadStart[1];
                    mlTrapezoidal[mlTrapezoidalIndex, 2] = wEnd[1];
                    mlTrapezoidal[mlTrapezoidalIndex, 3] = loadEnd[1];

                    mlType[1] = 1;
                    mlTrapezoidalIndex++;
                }

            }
            return result;
        }

        /// <summary>
        /// Columns 0 to 5 of the Strain row feed six blocks, and each block is skipped when its
        /// value is exactly zero. The Ey and Ez blocks assign their entries, while the Ky and Kz
        /// blocks add to those same entries, so the curvature blocks must stay after them or their
        /// contributions would be overwritten.
        /// </summary>
        public static double[] FixedEndForce_Strain(Structural.AnalysisStaticLoads.Mem mem, int load_others_strain_pointer, double[,] flexibility, double len)
        {
            double[] result = new double[12];

            // invertible is reused by every block, and each Inverse2x2 call sets it again, so a
            // singular block skips only its own entries.
            bool invertible = false;

            double Ex = mem.others.Strain[load_others_strain_pointer, 0];
            double Ey = mem.others.Strain[load_others_strain_pointer, 1];
            double Ez = mem.others.Strain[load_others_strain_pointer, 2];

            double Kx = mem.others.Strain[load_others_strain_pointer, 3];
            double Ky = mem.others.Strain[load_others_strain_pointer, 4];
            double Kz = mem.others.Strain[load_others_strain_pointer, 5];

            // Example: Ex 0.001, len 5 and flexibility[0, 0] 0.0002 give result[6] -25 and
            // result[0] 25.
            if (Ex != 0)
            {
                double val_1 = Ex * len;
                result[6] = -val_1 / flexibility[0, 0];
                result[0] = -result[6];
            }

            if (Ey != 0)
            {
                double val_1 = Ey * len;

                // Ey uses the block of flexibility rows and columns 1 and 5, which matches the
                // result entries 1, 5, 7 and 11 it writes.
                double[,] tempStorage = new double[,]
				{
					{flexibility[1, 1], flexibility[1, 5]},
					{flexibility[1, 5], flexibility[5, 5]}
				};

                double[,] inversed = new double[2, 2];

                inversed = Structural.Inverse2x2(tempStorage, out invertible);
                if (invertible != false)
                {
                    double[] force = { val_1, 0.0 };
                    force = mvMultiply(inversed, force);

                    double val_Fy4 = -force[0];
                    double val_Mz6 = -force[1];

                    // The far entries follow from balance: val_Fy10 cancels val_Fy4, and val_Mz12
                    // = -val_Fy4·len - val_Mz6. For val_Fy4 3, val_Mz6 2 and len 4, that gives -3
                    // and -14.
                    double val_Fy10 = -val_Fy4;
                    double val_Mz12 = (-val_Fy4 * len) - (val_Mz6);

                    result[1] = val_Fy10;
                    result[5] = val_Mz12;

                    result[7] = val_Fy4;
                    result[11] = val_Mz6;
                }
            }

            if (Ez != 0)
            {
                double val_1 = Ez * len;
                double[,] tempStorage = new double[,]
				{
					{flexibility[2, 2], flexibility[2, 4]},
					{flexibility[2, 4], flexibility[4, 4]}
				};

                double[,] inversed = new double[2, 2];

                inversed = Structural.Inverse2x2(tempStorage, out invertible);


                if (invertible != false)
                {
                    double[] force = { val_1, 0.0 };
                    force = mvMultiply(inversed, force);

                    double val_Fz6 = -force[0];
                    double val_My5 = -force[1];

                    double val_Fz12 = -val_Fz6;
                    double val_My11 = (val_Fz6 * len) - (val_My5);

                    result[2] = val_Fz12;
                    result[4] = val_My11;

                    result[8] = val_Fz6;
                    result[10] = val_My5;
                }
            }

            // Kx mirrors the Ex block on entries 3 and 9, using flexibility[3, 3].
            if (Kx != 0)
            {
                double val_1 = Kx * len;
                result[9] = -val_1 / flexibility[3, 3];
                result[3] = -result[9];
            }

            // Ky shares the Ez block's rows, columns and result entries but adds to them. Its
            // right-hand side is {-Ky·len²/2, Ky·len}, and the solved values are used without
            // negation; for Ky 0.002 and len 4, val_1 is 0.008 and val_2 is 0.016.
            if (Ky != 0)
            {
                double val_1 = Ky * len;
                double val_2 = val_1 * len / 2d;
                double[,] tempStorage = new double[,]
				{
					{flexibility[2, 2], flexibility[2, 4]},
					{flexibility[2, 4], flexibility[4, 4]}
				};

                double[,] inversed = new double[2, 2];

                inversed = Structural.Inverse2x2(tempStorage, out invertible);

                if (invertible != false)
                {
                    double[] force = { -val_2, val_1 };
                    force = mvMultiply(inversed, force);

                    double val_Fz6 = force[0];
                    double val_My5 = force[1];

                    double val_Fz12 = -val_Fz6;
                    double val_My11 = (val_Fz6 * len) - (val_My5);

                    result[2] = result[2] + val_Fz12;
                    result[4] = result[4] + val_My11;

                    result[8] = result[8] + val_Fz6;
                    result[10] = result[10] + val_My5;

                }
            }

            // Kz adds into the Ey entries with right-hand side {Kz·len²/2, Kz·len} and, like Ey,
            // negates the solved values before the balance step.
            if (Kz != 0)
            {
                double val_1 = Kz * len;
                double val_2 = val_1 * len / 2d;
                double[,] tempStorage = new double[,]
				{
					{flexibility[1, 1], flexibility[1, 5]},
					{flexibility[1, 5], flexibility[5, 5]}
				};

                double[,] inversed = new double[2, 2];

                inversed = Structural.Inverse2x2(tempStorage, out invertible);

                if (invertible != false)
                {
                    double[] force = { val_2, val_1 };
                    force = mvMultiply(inversed, force);

                    double val_Fy4 = -force[0];
                    double val_Mz6 = -force[1];

                    double val_Fy10 = -val_Fy4;
                    double val_Mz12 = (-val_Fy4 * len) - (val_Mz6);

                    result[1] = result[1] + val_Fy10;
                    result[5] = result[5] + val_Mz12;

                    result[7] = result[7] + val_Fy4;
                    result[11] = result[11] + val_Mz6;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads three gradient values from row load_others_temperature_pointer of mem.others.Temp,
        /// and each nonzero value fills its own entries: 0 and 6, then 1, 5, 7, 11, then 2, 4, 8,
        /// 10. The sets don't overlap and every block assigns, so block order has no effect on the
        /// result.
        /// </summary>
        public static double[] FixedEndForce_Temperature(Structural.AnalysisStaticLoads.Mem mem, int load_others_temperature_pointer, double[,] flexibility, Structural.InputData inputData, double len, int elem)
        {
            double[] result = new double[12];

            double TGx = mem.others.Temp[load_others_temperature_pointer, 0];
            double TGy = mem.others.Temp[load_others_temperature_pointer, 1];
            double TGz = mem.others.Temp[load_others_temperature_pointer, 2];
            bool invertible = false;

            int ELEMGROUP = inputData.CON[elem, 4];
            int nMemSections = System.Convert.ToInt16(inputData.MemSections[ELEMGROUP, 0]);


            // Only section lengths enter this sum, not positions. Example: lengths 2 and 3 with
            // coefficient 1e-5 and TGx 20 sum to 0.001, and with flexibility[0, 0] equal to 1e-5,
            // result[0] becomes 100 and result[6] -100.
            if (TGx != 0)
            {
                for (int sect = 0; sect < nMemSections; sect = sect + 1)
                {
                    double sectionStart = inputData.MemSections[ELEMGROUP + 1 + sect, 0];
                    double sectionLength = inputData.MemSections[ELEMGROUP + 1 + sect, 1] - sectionStart;
                    double thermalCoeff = inputData.MatProp[System.Convert.ToInt16(inputData.MemSections[ELEMGROUP + 1 + sect, 3]), 2];

                    result[0] = result[0] + (thermalCoeff * TGx * sectionLength);
                }
                result[0] = result[0] / flexibility[0, 0];
                result[6] = -result[0];
            }

            if (TGy != 0)
            {
                double vVl = 0;
                double vVr = 0;

                for (int sect = 0; sect < nMemSections; sect = sect + 1)
                {

                    double sectionStart = inputData.MemSections[ELEMGROUP + 1 + sect, 0];
                    double sectionEnd = inputData.MemSections[ELEMGROUP + 1 + sect, 1];
                    double sectionLength = sectionEnd - sectionStart;
                    double thermalCoeff = inputData.MatProp[System.Convert.ToInt16(inputData.MemSections[ELEMGROUP + 1 + sect, 3]), 2];

                    int sectionNo = System.Convert.ToInt16(inputData.MemSections[ELEMGROUP + 1 + sect, 2]);

                    // Both depth values come from Data column 6 of the end row named by Pointer
                    // column 1, so depth_si and depth_sj are equal.
                    double depth_si = inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 1], 6];
                    double depth_sj = inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 1], 6];

                    Func<double, double> TX = X => ((0.5 * TGy * Depth(depth_si, depth_sj, sectionLength, X)));

                    // TXX divides by the same Depth call that TX multiplies by. Wherever Depth
                    // returns a finite nonzero value, TXX therefore equals thermalCoeff·TGy and
                    // does not vary along the section.
                    Func<double, double> TXX = X => ((2 * thermalCoeff * TX(X) / Depth(depth_si, depth_sj, sectionLength, X)));

                    // vVl and vVr differ only in the fourth argument, 1 versus 0, and are summed
                    // over all sections before the single solve.
                    vVl = vVl + Integral_2(sectionStart, sectionEnd, 1d, 1d, 1d, TXX, Area, 1, 1, 1); //Vl
                    vVr = vVr + Integral_2(sectionStart, sectionEnd, 1d, 0d, 1d, TXX, Area, 1, 1, 1); //Vr -NEGATIVE

                }
                double[,] tempStorage = new double[,]
				{
					{flexibility[1, 1], flexibility[1, 5]},
					{flexibility[1, 5], flexibility[5, 5]}
				};

                // Compute the inverse
                double[,] inversed = new double[2, 2];
                inversed = Structural.Inverse2x2(tempStorage, out invertible);

                if (invertible != false)
                {
                    // Both integrals enter negated and the solved values are negated again. The
                    // far entries then follow by the same balance as the Ey strain block.
                    double[] force = { -vVl, -vVr };

                    force = mvMultiply(inversed, force);
                    double val_Fy4 = -force[0];
                    double val_Mz6 = -force[1];

                    double val_Fy10 = -val_Fy4;
                    double val_Mz12 = (-val_Fy4 * len) - (val_Mz6);

                    result[1] = val_Fy10;
                    result[5] = val_Mz12;

                    result[7] = val_Fy4;
                    result[11] = val_Mz6;

                }
            }


            if (TGz != 0)
            {
                double vWl = 0;
                double vWr = 0;

                for (int sect = 0; sect < nMemSections; sect = sect + 1)
                {

                    double sectionStart = inputData.MemSections[ELEMGROUP + 1 + sect, 0];
                    double sectionEnd = inputData.MemSections[ELEMGROUP + 1 + sect, 1];
                    double sectionLength = sectionEnd - sectionStart;
                    double thermalCoeff = inputData.MatProp[System.Convert.ToInt16(inputData.MemSections[ELEMGROUP + 1 + sect, 3]), 2];

                    int sectionNo = System.Convert.ToInt16(inputData.MemSections[ELEMGROUP + 1 + sect, 2]);

                    // Both width values come from Data column 7 of the end row, so, as with depth,
                    // TXX reduces to thermalCoeff·TGz wherever Width is finite and nonzero.
                    double width_si = inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 1], 7];
                    double width_sj = inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 1], 7];

                    Func<double, double> TX = X => ((0.5 * TGz * Width(width_si, width_sj, sectionLength, X)));

                    Func<double, double> TXX = X => ((2 * thermalCoeff * TX(X) / Width(width_si, width_sj, sectionLength, X)));

                    vWl = vWl + Integral_2(sectionStart, sectionEnd, 1d, 1d, 1d, TXX, Area, 1, 1, 1); //Wl
                    vWr = vWr + Integral_2(sectionStart, sectionEnd, 1d, 0d, 1d, TXX, Area, 1, 1, 1); //Wr - .NEGATIVE
                }

                double[,] tempStorage = new double[,]
				{
					{flexibility[2, 2], flexibility[2, 4]},
					{flexibility[2, 4], flexibility[4, 4]}
				};

                // Compute the inverse
                double[,] inversed = new double[2, 2];
                inversed = Structural.Inverse2x2(tempStorage, out invertible);

                if (invertible != false)
                {
                    // Unlike the TGy case, vWl enters positive and only vWr is negated, and the
                    // solved values are used without negation.
                    double[] force = { vWl, -vWr };
                    force = mvMultiply(inversed, force);

                    double val_Fz6 = force[0];
                    double val_My5 = force[1];

                    double val_Fz12 = -val_Fz6;
                    // This is the same moment balance as the Ez strain block: val_Fz6 times len,
                    // minus val_My5.
                    double val_My11 = (val_Fz6) * len - val_My5;
                    result[2] = val_Fz12;
                    result[4] = val_My11;
                    result[8] = val_Fz6;
                    result[10] = val_My5;
                }
            }

            return result;
        }
    }

}
