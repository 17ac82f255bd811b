using System;
using System.Collections.Generic;
using System.Linq;
using Renledex.Core;
using Renledex.Core.Force;
using Renledex.Core.Voids;
using Renledex.Core.Math;
using Renledex.Core.Members;
using Renledex.Core.Reinforcement;
using Renledex.Core.Section;
using Renledex.Utilities;
using Renledex.Analysis.SAC2.Preprocessing;
using Renledex.Analysis.SAC2.Results;


namespace Renledex.Analysis.SAC2.Methods
{
    /// <summary>
    /// Cracked-section support for the frame analysis. Element stiffness is lowered where the
    /// service moment reaches the cracking moment, and the analysis is re-run until nothing
    /// changes.
    /// </summary>
    public static class CrackedSection
    {
        /// <summary>
        /// Calculates the moments along the member, keyed by their location.
        /// </summary>
        /// <param name="Member">The member in question.</param>
        /// <param name="AnalysisInputs">The analysis inputs.</param>
        /// <param name="OutputResults">The output results.</param>
        /// <returns></returns>
        public static Dictionary<double, double> CalculateMoments(StructuralMember Member, Structural.InputData AnalysisInputs, Structural.StaticOutput OutputResults)
        {
            Dictionary<double, double> MomentResults;
            int i;
            // betaD of zero is passed because only moments are read from this result.
            AnalysisResult Results = Member.GenerateAnalysisResult(Member, AnalysisInputs, OutputResults, 0d);

            Results.SetReactions(Member, OutputResults, AnalysisInputs);
            MomentResults = new Dictionary<double, double>();
            for (i = 0; i < Results.results.Count; i++)
            {
                // Dictionary.Add throws if two results share a location.
                MomentResults.Add(Results.results[i].Location, Results.results[i].Forces.Mz.Value);

            }

            return MomentResults;
        }

        /// <summary>
        /// I Cracked - Modifies the segment 2DSecProps matrix if 
        /// the moment falls outside of the uncracked-cracked boundary.
        /// </summary>
        /// <param name="Member">The member in question.</param>
        /// <param name="AnalysisInputs">The analysis inputs to be modified.</param>
        /// <param name="Axial">The list containing axial force values.</param>
        /// <param name="Moment">The list containing moment values.</param>
        /// <returns>Returns true if any modications were made.</returns>
        public static bool ModifyMembersForIcrack(StructuralMember Member, ref Structural.InputData AnalysisInputs, List<double> Axial, List<double> Moment)
        {
            bool SectionModified = false;
            double L;
            double Multiplier = 0;
            double TopMoment, BottomMoment;
            BaseSection Section;
            double x;
            double Ms;
            int i, j;
            List<Renledex.Utilities.LocatedObject<BasePrestressedReinforcement>> Prestressing;
            List<Renledex.Utilities.LocatedObject<BaseMildReinforcement>> Mild;
            double Losses;
            List<Renledex.Utilities.LocatedObject<BasePrestressedReinforcement>> Forces;
            double Mcr1, Mcr2, Mcr3;

            // The span length is the x coordinate of the last node. Dividing by it maps positions
            // to 0..1 when the first node sits at x = 0. For example, a node at 6 on a 12 span
            // gives 0.5.
            L = AnalysisInputs.XYZ[AnalysisInputs.XYZ.GetLength(0) - 1, 0];
            j = AnalysisInputs.CON.GetLength(0);
            for (i = 0; i < j; i++)
            {
                // Get the location of each end of the element, normalized along the span.
                TopMoment = AnalysisInputs.XYZ[AnalysisInputs.CON[i, 0], 0] / L;
                BottomMoment = AnalysisInputs.XYZ[AnalysisInputs.CON[i, 1], 0] / L;
                // The section is taken at the element midpoint, and that one section is used for
                // both ends.
                Section = Member.GetSection((TopMoment + BottomMoment) / 2);
                if (Section != null)
                {
                    // When no section is found, the multiplier keeps its value from the previous
                    // element.
                    Multiplier = ((ACI318_14)Member.Compliance).ModulusOfRuptureMultiplier * ((ACI318_14)Member.Compliance).LightweightConcreteFactor(Member.ConcreteType) * Math.Sqrt(Section.Material.Fc);
                }
                x = Axial[AnalysisInputs.CON[i, 0]];
                Ms = Moment[AnalysisInputs.CON[i, 0]];
                Prestressing = Member.GetReinforcementAt<BasePrestressedReinforcement>(TopMoment, Member.PrestressedReinforcement, Section);
                Mild = Member.GetReinforcementAt<BaseMildReinforcement>(TopMoment, Member.MildReinforcement, Section);
                Losses = Member.GetLosses(TopMoment);
                Forces = Member.GetReinforcementAt<BasePrestressedReinforcement>(TopMoment, Member.PrestressedReinforcement, Section);
                ((ACI318_14)Member.Compliance).CrackingMoment(Section, x, Forces, Member.GetLosses(TopMoment), out Mcr1, out Mcr2);
                // The default cracking moment is Mcr2. Mcr1 is used only for a strictly positive
                // moment, so a zero moment is checked against Mcr2.
                Mcr3 = Mcr2;
                if (Ms > 0) { Mcr3 = Mcr1; }
                // Always use the 2DSecProps Matrix
                double icr;
                // Top
                var topData = AnalysisInputs.secProps.Data[AnalysisInputs.secProps.Pointer[(int)AnalysisInputs.MemSections[AnalysisInputs.CON[i, 4], 2], 0], 1];
                // An element stays uncracked only while the moment is strictly below the cracking
                // moment in magnitude. Equal magnitudes count as cracked.
                bool moved = Section == null || Math.Abs(Ms) < Math.Abs(Mcr3);
                switch (moved)
                {
                    case false:
                        icr = Section.Crack(Prestressing, Mild, Losses, Ms, x);
                        // Stiffness is only ever lowered, never restored. Each pass can only
                        // reduce values, which lets the loop settle.
                        if (icr < topData)
                        {
                            topData = icr;
                            SectionModified = true;
                        }
                        break;
                }
                // Bottom
                x = Axial[AnalysisInputs.CON[i, 1]];
                Ms = Moment[AnalysisInputs.CON[i, 1]];
                Prestressing = Member.GetReinforcementAt<BasePrestressedReinforcement>(BottomMoment, Member.PrestressedReinforcement, Section);
                Mild = Member.GetReinforcementAt<BaseMildReinforcement>(BottomMoment, Member.MildReinforcement, Section);
                Losses = Member.GetLosses(BottomMoment);
                Forces = Member.GetReinforcementAt<BasePrestressedReinforcement>(BottomMoment, Member.PrestressedReinforcement, Section);
                ((ACI318_14)Member.Compliance).CrackingMoment(Section, x, Forces, Member.GetLosses(BottomMoment), out Mcr1, out Mcr2);
                Mcr3 = Mcr2;
                if (Ms > 0) { Mcr3 = Mcr1; }
                var bottomData = AnalysisInputs.secProps.Data[AnalysisInputs.secProps.Pointer[(int)AnalysisInputs.MemSections[AnalysisInputs.CON[i, 4], 2], 1], 1];
                moved = Section == null || Math.Abs(Ms) < Math.Abs(Mcr3);
                switch (moved)
                {
                    case false:
                        icr = Section.Crack(Prestressing, Mild, Losses, Ms, x);
                        if (icr < bottomData)
                        {
                            bottomData = icr;
                            SectionModified = true;
                        }
                        break;
                }
                // Both end entries get the smaller of the two values, so the element carries one
                // uniform stiffness. For example, 800 at the top and 650 at the bottom gives 650
                // at both ends.
                AnalysisInputs.secProps.Data[AnalysisInputs.secProps.Pointer[(int)AnalysisInputs.MemSections[AnalysisInputs.CON[i, 4], 2], 0], 1] = Math.Min(topData, bottomData);
                AnalysisInputs.secProps.Data[AnalysisInputs.secProps.Pointer[(int)AnalysisInputs.MemSections[AnalysisInputs.CON[i, 4], 2], 1], 1] = Math.Min(topData, bottomData);
            }




            return SectionModified;
        }


        /// <summary>
        /// Runs the linear analysis and repeats it, up to six times, while the icr values of the member
        /// are still being modified.
        /// </summary>
        /// <param name="Member">The member in question.</param>
        /// <param name="analysisInputs">The analysis inputs.</param>
        /// <param name="PLs">The list of point loads.</param>
        /// <param name="DLs">The list of distributed loads.</param>
        /// <param name="ImposedDeflections">The imposed deflections to be used.</param>
        /// <param name="betaD">The betaD multiplier to be used.</param>
        /// <param name="success">Whether or not the function succeeds.</param>
        /// <returns>The analysis results.</returns>
        internal static AnalysisResult RunAnalysis(StructuralMember Member, Structural.InputData analysisInputs, List<PointLoad> PLs, List<DistributedLoad> DLs, double[,] ImposedDeflections, double betaD, out bool success)
        {
            Structural.StaticOutput Output;
            bool disableSecondOrder;
            Structural.AnalysisModel Model;
            bool checkNL;
            Structural.AnalysisStaticLoads Loads;
            bool successful;
            List<double> Axial, Moment;
            int count;


            // Loads are built once before the loop and reused unchanged on every pass.
            Loads = BuildLoads.BuildLoadingArrays(Member, analysisInputs, PLs, DLs, null, ImposedDeflections);

            // Restrain the out-of-plane degrees of freedom.
            for (int row = 0; row < analysisInputs.XYZ.GetLength(0); row++)
            {
                analysisInputs.restraints.DOF[row, 2] = 1;
                analysisInputs.restraints.DOF[row, 3] = 1;
                analysisInputs.restraints.DOF[row, 4] = 1;
            }

            success = true;
            successful = true;
            count = 0;
            Output = new Structural.StaticOutput();
            // Stops when no element was changed, when the static analysis reports failure, or
            // after six runs, whichever comes first. The loop always runs at least once.
            while (successful && count < 6 && success)
            {
                Model = new Structural.AnalysisModel();
                disableSecondOrder = false;
                // Second-order effects are turned off only for the None setting. Every other
                // setting runs with them enabled.
                if ((Member.Compliance as ACI318_14).SecondOrderEffect == SecondOrderEffects.None)
                {
                    checkNL = false;
                }
                else
                {
                    checkNL = true;
                }

                if (checkNL == false)
                {
                    disableSecondOrder = true;
                }
                Structural.ThreeD_Frame_Build_AnalysisModel(analysisInputs, ref Model);
                Output = Structural.ThreeD_Frame_Static_Analysis(analysisInputs, Loads, Model, false, disableSecondOrder, out success);
                // Axial force is read from nodal component 0 and moment from component 2.
                // ModifyMembersForIcrack indexes both lists by node number.
                Axial = Renledex.Analysis.SAC2.Postprocessing.NodalResults.Force(Output, 0);
                Moment = Renledex.Analysis.SAC2.Postprocessing.NodalResults.Moment(Output, 2);
                // analysisInputs is changed in place, so the next pass builds its model from the
                // reduced stiffness.
                successful = Renledex.Analysis.SAC2.Methods.CrackedSection.ModifyMembersForIcrack(Member, ref analysisInputs, Axial, Moment);
                count++;
            }

            // Results come from the last pass, built with the stiffness in effect when the loop
            // stopped.
            if (success == true)
            {
                AnalysisResult results = Member.GenerateAnalysisResult(Member, analysisInputs, Output, betaD);
                results.SetReactions(Member, Output, analysisInputs);
                return results;
            }
            else
            {
                // Null means the static analysis failed. The caller must check success or handle
                // null.
                return null;
            }



        }

        /// <summary>
        /// Internal function that creates the crack list for the beam.
        /// </summary>
        /// <param name="Member">The member in question.</param>
        /// <returns></returns>
        private static Dictionary<double, BaseSection> CreateCrackList(StructuralMember Member)
        {
            Dictionary<double, BaseSection> crackList = new Dictionary<double, BaseSection>();
            foreach (double location in Member.GetAnalysisPoints())
            {
                // Throws if GetAnalysisPoints returns the same location twice.
                crackList.Add(location, Member.GetSection(location));
            }
            return crackList;
        }

        /// <summary>
        /// Retrieves the axial force at a specified location.
        /// </summary>
        /// <param name="loc">The location.</param>
        /// <param name="AnalysisInputs">The analysis inputs.</param>
        /// <param name="OutputResults">The static output results.</param>
        /// <returns>The axial force at the specified location</returns>
        private static double GetAxialForce(double loc, Structural.InputData AnalysisInputs, Structural.StaticOutput OutputResults)
        {
            int i;
            // Unlike ModifyMembersForIcrack, this length subtracts the first node's x coordinate.
            double L = AnalysisInputs.XYZ[AnalysisInputs.XYZ.GetLength(0) - 1, 0] - AnalysisInputs.XYZ[0, 0];

            for (i = 0; i < AnalysisInputs.CON.GetLength(0); i++)
            {
                // Both bounds are inclusive, so a location on a shared node matches the first
                // element that contains it.
                if (AnalysisInputs.XYZ[AnalysisInputs.CON[i, 0], 0] / L <= loc && loc <= AnalysisInputs.XYZ[AnalysisInputs.CON[i, 1], 0] / L)
                {
                    double x1, x2;
                    double y1, y2;
                    x1 = AnalysisInputs.XYZ[AnalysisInputs.CON[i, 0], 0] / L;
                    y1 = OutputResults.FElement[0, 0, i];
                    x2 = AnalysisInputs.XYZ[AnalysisInputs.CON[i, 1], 0] / L;
                    // The far-end axial force is negated so that both end values use one sign
                    // before interpolating.
                    y2 = -OutputResults.FElement[6, 0, i];
                    return Interpolation<double>.Interpolate(x1, y1, x2, y2, loc, Renledex.Core.Math.InterpolationTypes.Linear);
                }
            }
            // Zero is returned when the location lies outside every element.
            return 0;
        }
    }
}
