/*
 * Builds ordered lists of per-location force, moment and deformation results for a structural
 * member. There are two routes: stepping through the member's analysis points and asking
 * IntermediateResultsAtLocation for values at each one, or reading per-node output from a static
 * solve and ordering it by location normalized by Length. FindAnalysisMember maps a location to an
 * element row in the connectivity table and to a row of the member-section table. One overload
 * also scales My and Mz by moment magnification when the compliance selects that second-order
 * method. Every route computes the resultants Fr and Mr from the y and z components only.
 */
#pragma warning disable 108
using System;
using System.Collections.Generic;
using System.Linq;

using Renledex.Core;
using Renledex.Utilities;
using Renledex.Core.Force;
using static Renledex.Analysis.SAC2.Methods.Structural;
using Renledex.Analysis.SAC2.Postprocessing;
using Renledex.Core.Entity;
using Renledex.Core.Connection;
using Renledex.Analysis.SAC2;
using Renledex.Core.Section;
using Renledex.Core.Voids;
using Renledex.Core.Reinforcement;
using Renledex.Core.Math;

namespace Renledex.Core.Members
{
    public partial class StructuralMember : StaticEntity
    {
        public void FindAnalysisMember(InputData inputData, double loc, out int mem, out int memsecrow)
        {
            // Both outputs default to 0. If no element brackets loc, mem stays 0 and element 0's
            // section rows are searched; if no section row matches, memsecrow stays 0.
            memsecrow = mem = 0;
            // The first element whose end-node x values bracket loc wins, so with elements [0,3]
            // and [3,6] a loc of 3 picks the first. A match needs the x of CON[j,0] to be no
            // larger than that of CON[j,1].
            for (int j = 0; j < inputData.CON.GetLength(0); j++)
            {
                double x1, x2;
                x1 = inputData.XYZ[inputData.CON[j, 0], 0];
                x2 = inputData.XYZ[inputData.CON[j, 1], 0];
                if (x1 <= loc && loc <= x2)
                {
                    mem = j;
                    break;
                }
            }

            // CON column 4 is a starting row in MemSections. That row's column 0 holds how many
            // rows follow it, and each following row holds a start and end location in columns 0
            // and 1.
            int numMemSection = inputData.CON[mem, 4];

            // For example, numMemSection 5 with MemSections[5,0] equal to 2 checks rows 6 and 7
            // and returns the first whose range contains loc.
            for (int i = 1; i <= inputData.MemSections[numMemSection, 0]; i++)
            {
                if (inputData.MemSections[numMemSection + i, 0] <= loc && loc <= inputData.MemSections[numMemSection + i, 1])
                {
                    memsecrow = numMemSection + i;
                    return;
                }
            }
        }

        public AnalysisResult GenerateAnalysisResult(List<PointLoad> pls, List<DistributedLoad> dls, List<PointLoad> appliedMoments, InputData inputData)
        {
            AnalysisResult toReturn = new AnalysisResult();

            // One DesignParameters is produced per analysis point, in the order this list gives.
            List<double> analysisPoints = GetAnalysisPoints();

            // previous begins as a fresh DesignParameters and after each point becomes the one
            // just built, so IntermediateResultsAtLocation always sees the preceding point's
            // results.
            DesignParameters previous = new DesignParameters();

            DesignParameters current;
            double loc;
            int i;
            for (i = 0; i < analysisPoints.Count; i++)
            {
                loc = analysisPoints[i];
                current = new DesignParameters() { Location = loc };

                // The six entries are read in the order Fx, Fy, Fz, Mx, My, Mz.
                double[] data = IntermediateResultsAtLocation(loc, pls, dls, appliedMoments, inputData, previous);

                current.Forces.Fx.Value = data[0];
                current.Forces.Fy.Value = data[1];
                current.Forces.Fz.Value = data[2];
                current.Forces.Mx.Value = data[3];
                current.Forces.My.Value = data[4];
                current.Forces.Mz.Value = data[5];
                // The axial force Fx is left out of the resultant; Fy 3 and Fz 4 give Fr 5.
                current.Forces.Fr.Value = System.Math.Sqrt(data[1] * data[1] + data[2] * data[2]);
                current.Forces.Mr.Value = System.Math.Sqrt(current.Forces.My.Value * current.Forces.My.Value + current.Forces.Mz.Value * current.Forces.Mz.Value);
                previous = current;
                toReturn.Add(current);
            }

            return toReturn;
        }

        /// <summary>
        /// Unlike the first overload, this one treats the returned moments as increments added to
        /// the previous point's moments, while forces are still taken as returned.
        /// </summary>
        public AnalysisResult GenerateAnalysisResult(List<PointLoad> pls, List<DistributedLoad> dls, List<PointLoad> appliedMoments, InputData inputData, Dictionary<double, BaseSection> I,  double initialDeflection, double initialCurvature)
        {
            AnalysisResult toReturn = new AnalysisResult();

            List<double> analysisPoints = GetAnalysisPoints();

            DesignParameters previous = new DesignParameters();

            DesignParameters current;
            double loc;
            int i;
            for (i = 0; i < analysisPoints.Count; i++)
            {
                loc = analysisPoints[i];
                current = new DesignParameters() { Location = loc };

                double[] data = IntermediateResultsAtLocation(loc, pls, dls, appliedMoments, inputData, previous);

                current.Forces.Fx.Value = data[0];
                current.Forces.Fy.Value = data[1];
                current.Forces.Fz.Value = data[2];
                // With moment increments of 2 and then 3, Mz becomes 2 and then 5 over the default
                // value of a new DesignParameters. Mr below uses these accumulated totals.
                current.Forces.Mx.Value = previous.Forces.Mx.Value + data[3];
                current.Forces.My.Value = previous.Forces.My.Value + data[4];
                current.Forces.Mz.Value = previous.Forces.Mz.Value + data[5];
                current.Forces.Fr.Value = System.Math.Sqrt(data[1] * data[1] + data[2] * data[2]);
                current.Forces.Mr.Value = System.Math.Sqrt(current.Forces.My.Value * current.Forces.My.Value + current.Forces.Mz.Value * current.Forces.Mz.Value);
                previous = current;
                toReturn.Add(current);
            }

            return toReturn;
        }

        public AnalysisResult GenerateAnalysisResult(StructuralMember Member, InputData input, StaticOutput output,  double betaD)
        {
            SortedList<double, DesignParameters> byLocation = new SortedList<double, DesignParameters>();

            // Each list is indexed by node in the same order as the rows of input.XYZ, which lets
            // the loop below pair entry i with node i.
            List<double> fx = NodalResults.Force(output, 0);
            List<double> fy = NodalResults.Force(output, 1);
            List<double> fz = NodalResults.Force(output, 2);

            List<double> mx = NodalResults.Moment(output, 0);
            List<double> my = NodalResults.Moment(output, 1);
            List<double> mz = NodalResults.Moment(output, 2);

            // Displacements are measured against input.XYZ_Datum.
            List<double> dx = NodalResults.Displacements(output, 0, input.XYZ_Datum);
            List<double> dy = NodalResults.Displacements(output, 1, input.XYZ_Datum);
            List<double> dz = NodalResults.Displacements(output, 2, input.XYZ_Datum);

            List<double> tx = NodalResults.Rotations(output, 0);
            List<double> ty = NodalResults.Rotations(output, 1);
            List<double> tz = NodalResults.Rotations(output, 2);

            for (int i = 0; i < input.XYZ.GetLength(0); i++)
            {
                DesignParameters force = new DesignParameters();
                // Node x is divided by Length, so x 3 on a member of length 6 gives location 0.5.
                // SortedList.Add throws on a duplicate key, so two nodes with the same x make this
                // fail.
                force.Location = input.XYZ[i, 0] / Length;
                force.Forces.Fx.Value = fx[i];
                force.Forces.Fy.Value = fy[i];
                force.Forces.Fz.Value = fz[i];
                force.Forces.Mx.Value = mx[i];
                force.Forces.My.Value = my[i];
                force.Forces.Mz.Value = mz[i];
                force.Forces.Dx.Value = dx[i];
                force.Forces.Dy.Value = dy[i];
                force.Forces.Dz.Value = dz[i];
                force.Forces.Tx.Value = tx[i];
                force.Forces.Ty.Value = ty[i];
                force.Forces.Tz.Value = tz[i];
                force.Forces.Mr.Value = System.Math.Sqrt(my[i] * my[i] + mz[i] * mz[i]);
                force.Forces.Fr.Value = System.Math.Sqrt(fy[i] * fy[i] + fz[i] * fz[i]);
                byLocation.Add(force.Location, force);
            }
            AnalysisResult toReturn = new AnalysisResult();
            // Results are copied out in ascending location order, whatever the node order in XYZ
            // was.
            for (int i = 0; i < byLocation.Count; i++)
            {
                toReturn.Add(byLocation.ElementAt(i).Value);
            }

            // The cast throws InvalidCastException when the compliance object is not ACI318_14.
            if (((ACI318_14)Member.Compliance).SecondOrderEffect == SecondOrderEffects.MomentMagnification)
            {
                // The node count equals toReturn's count, so every sorted result is visited once.
                for (int i = 0; i < input.XYZ.GetLength(0); i++)
                {
                    ACI318_14 compliance = (ACI318_14)Compliance;
                    double location = toReturn[i].Location;
                    // Magnification reads moments from toReturn, which is ordered by location, and
                    // location is taken from toReturn[i], so both refer to the same node.
                    Renledex.Core.Math.Vector2D Cm = compliance.GetCm(toReturn, location, this);
                    // Buckling stiffness comes from the section and the mild and prestressed
                    // reinforcement found at this location, together with betaD.
                    Renledex.Core.Math.Vector2D EI = compliance.GetEI_Buckling(GetSection(location), mildReinforcement.GetReinforcement(location), PrestressedReinforcement.GetReinforcement(location), location, betaD);
                    Renledex.Core.Math.Vector2D Pc = compliance.GetP_Critical(EI, this, location);
                    // The factor depends on the axial force Fx at this location. Its Y component
                    // scales My and its X component scales Mz.
                    var magnification = compliance.MomentMagnification(Cm, EI, Pc, toReturn[i].Forces.Fx.Value);
                    toReturn[i].Forces.My.Value *= magnification.Y;
                    toReturn[i].Forces.Mz.Value *= magnification.X;
                }
            }
       
            return toReturn;
        }
     

        /// <summary>
        /// Maps nodal output to results in the same way as the previous overload, but applies no
        /// moment magnification.
        /// </summary>
        public AnalysisResult GenerateAnalysisResult(List<StructuralMember> Members, int AnalysisPanel, InputData input, StaticOutput output)
        {
            SortedList<double, DesignParameters> byLocation = new SortedList<double, DesignParameters>();
            var fx = NodalResults.Force(output, 0);

            List<double> fy = NodalResults.Force(output, 1);
            List<double> fz = NodalResults.Force(output, 2);
            int j;
            List<double> mx = NodalResults.Moment(output, 0);
            List<double> my = NodalResults.Moment(output, 1);
            List<double> mz = NodalResults.Moment(output, 2);

            List<double> dx = NodalResults.Displacements(output, 0, input.XYZ_Datum);
            List<double> dy = NodalResults.Displacements(output, 1, input.XYZ_Datum);
            List<double> dz = NodalResults.Displacements(output, 2, input.XYZ_Datum);

            List<double> tx = NodalResults.Rotations(output, 0);
            List<double> ty = NodalResults.Rotations(output, 1);
            List<double> tz = NodalResults.Rotations(output, 2);

            for (j = 0; j < input.XYZ.GetLength(0); j++)
            {
                DesignParameters force = new DesignParameters();
                force.Location = input.XYZ[j, 0] / Length;
                force.Forces.Fx.Value = fx[j];
                force.Forces.Fy.Value = fy[j];
                force.Forces.Fz.Value = fz[j];
                force.Forces.Mx.Value = mx[j];
                force.Forces.My.Value = my[j];
                force.Forces.Mz.Value = mz[j];
                force.Forces.Dx.Value = dx[j];
                force.Forces.Dy.Value = dy[j];
                force.Forces.Dz.Value = dz[j];
                force.Forces.Tx.Value = tx[j];
                force.Forces.Ty.Value = ty[j];
                force.Forces.Tz.Value = tz[j];
                force.Forces.Mr.Value = System.Math.Sqrt(my[j] * my[j] + mz[j] * mz[j]);
                force.Forces.Fr.Value = System.Math.Sqrt(fy[j] * fy[j] + fz[j] * fz[j]);
                // Nodes that share an x value make Add throw here as well.
                byLocation.Add(force.Location, force);
            }
            AnalysisResult toReturn = new AnalysisResult();
            for (j = 0; j < byLocation.Count; j++)
            {
                toReturn.Add(byLocation.ElementAt(j).Value);
            }
            return toReturn;
        }
    }
}
