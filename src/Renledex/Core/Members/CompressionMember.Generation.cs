/*
 * Turns the member's grid definitions into concrete reinforcement lists and converts the member
 * into a StructuralMember for analysis in either the shipping/handling or the in-place state.
 * CreateReinforcement runs the mesh, mild and strand builders in turn, and each builder replaces
 * its whole list with the items its grids calculate. GenerateStructuralMember copies the geometry,
 * builds sections for the chosen state, adjusts the reinforcement for cutting and debonding, and
 * attaches an ACI318_14 compliance object whose stress limits come from Fci or Fc depending on the
 * state. MassCenterInX averages the section positions along X.
 */
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Interfaces;
using Renledex.Core.Material;
using Renledex.Core.Reinforcement;
using Renledex.Core.Section;
using Renledex.Utilities;
using System;
using System.Collections.Generic;

namespace Renledex.Core.Members
{
    using Math = System.Math;
    public partial class CompressionMember : StaticEntity, IRenledexRead<CompressionMember>, IRenledexWrite
    {
        #region Methods
        public void CreateMeshReinforcement()
        {
            // A fresh list is assigned at the end, so wires from an earlier call are dropped
            // rather than accumulated.
            var locations = new List<LinearLocatedReinforcement<BaseMeshReinforcement>>();
            foreach (var item in MeshGridReinforcement)
            {
                // Height and PanelWidth are multiplied by 12 before being handed to each mesh
                // grid.
                double height = this.Height * 12;
                double width = this.PanelWidth * 12;

                foreach (var wire in item.CalculateWires(height, this.PanelThickness, width))
                {
                    locations.Add(wire);
                }
            }
            MeshReinforcement = locations;
        }

        public void CreateMildReinforcement()
        {
            double excessFromPanelDepth = PanelThickness;

            var locations = new List<LinearLocatedReinforcement<BaseMildReinforcement>>();
            foreach (var item in MildGridReinforcement)
            {
                // The grid item is changed before its bars are calculated: with Height 10,
                // EndFromTop 6 and StartFromBottom 4, Length becomes 120 - 6 - 4 = 110.
                item.Length = Height * 12 - item.EndFromTop - item.StartFromBottom;

                foreach (var rebar in item.CalculateBars(Height, excessFromPanelDepth, PanelWidth))
                {
                    locations.Add(rebar);
                }
            }
            MildReinforcement = locations;
        }

        /// <summary>
        /// Each builder reads its own grid collection and writes its own list, so the three calls
        /// do not depend on each other's results.
        /// </summary>
        public void CreateReinforcement()
        {
            CreateMeshReinforcement();
            CreateMildReinforcement();
            CreateStrandReinforcement();
        }

        public void CreateStrandReinforcement()
        {
            double excessFromPanelDepth = PanelThickness;

            var locations = new List<LinearLocatedReinforcement<BasePrestressedReinforcement>>();
            foreach (var item in StrandGridReinforcement)
            {

                // Strands are calculated with the release strength Fci rather than Fc.
                foreach (var strand in item.CalculateStrands(Height, excessFromPanelDepth, PanelWidth, ConcreteData.Fci))
                {
                    locations.Add(strand);
                }
            }
            StrandReinforcement = locations;
        }

        public StructuralMember GenerateStructuralMember(MemberState state)
        {
            // A positive value means the exterior temperature is higher: 90 exterior and 70
            // interior give 20.
            var thermal = this.tempExterior - this.tempInterior;

            var member = new StructuralMember
            {
                TemperatureGradient = thermal,
            };
            // The point count is the element count plus one, so Twenty elements give 21 points.
            // Any other enum value throws.
            switch (AnalysisPoints)
            {
                case WallAnalysisElements.Twenty: member.AnalysisPoints = 21; break;
                case WallAnalysisElements.Fifty: member.AnalysisPoints = 51; break;
                case WallAnalysisElements.OneHundred: member.AnalysisPoints = 101; break;
                default:
                    throw new NotSupportedException();
            }
            member.MemberState = state;
            member.InitialBow = InitialBow;
            member.Length = Height * 12;
            member.ConcreteType = ConcreteData.ConcreteType;

            // Shipping/handling sections are built from the TopInForm side and in-place sections
            // from the exterior side. For any other state Sections is left unset, and the method
            // later throws.
            if (state == MemberState.ShippingHandling)
            {
                member.Sections = CompressionMemberMethods.BuildSections(this, TopInForm);
            }
            else if (state == MemberState.Inplace)
            {
                member.Sections = CompressionMemberMethods.BuildSections(this, SideLocation.Exterior);
            }
            member.UpdateSurfaceAreaAndVolume();

            //Adjust for debonding and cut reinforcement
            CompressionMemberMethods.CutAndSetReinforcement(this, state, ref member);

            var codeCompliance = new ACI318_14();
            codeCompliance.ManualLosses = LossCalculation == CalculationMethods.UserDefined ? true : false;
            codeCompliance.AllowableDeflection = Compliance.AllowableDeflection;
            codeCompliance.ColumnTiesProvidedOrPrestressed = Compliance.ColumnTiesProvidedOrPrestressed;
            codeCompliance.CompressionControlledPhiFactor = Compliance.CompressionControlledPhiFactor;
            codeCompliance.DebondingLengthMultiplier = Compliance.DebondingLengthMultiplier;
            codeCompliance.DevelopmentLengthMultiplier = Compliance.DevelopmentLengthMultiplier;
            codeCompliance.ManualLosses = Compliance.ManualLosses;
            codeCompliance.ShearPhiFactor = Compliance.ShearPhiFactor;
            codeCompliance.TransferControlledPhiFactor = Compliance.TransferControlledPhiFactor;
            codeCompliance.TensionControlledPhiFactor = Compliance.TensionControlledPhiFactor;
            codeCompliance.IsPrestressed = this.IsPrestressed;
            codeCompliance.ModulusOfRuptureMultiplier = this.ModulusRuptureMultiplier;
            codeCompliance.Humidity = Humidity;
            codeCompliance.BetaDManual = Compliance.BetaDManual;
            codeCompliance.SecondOrderEffect = Compliance.SecondOrderEffect;
            codeCompliance.PDeltaBetaD = Compliance.PDeltaBetaD;
            codeCompliance.ThermalAnalysisType = compliance.ThermalAnalysisType;

            if (state == MemberState.ShippingHandling)
            {
                // Compression limits are stored as negative numbers. Example: a limit of 0.6 with
                // Fci 4000 gives -2400, and a tension limit of 3 gives 3 × √4000 ≈ 189.7.
                codeCompliance.AllowableCompressionStress = -CompressionStressLimitInitial * this.ConcreteData.Fci;
                codeCompliance.AllowableTensileStress = TensionStressLimitInitial * Math.Sqrt(this.ConcreteData.Fci);
            }
            else if (state == MemberState.Inplace)
            {
                // The in-place state uses the same formulas with the final limits and Fc.
                codeCompliance.AllowableCompressionStress = -CompressionStressLimitFinal * this.ConcreteData.Fc;
                codeCompliance.AllowableTensileStress = TensionStressLimitFinal * Math.Sqrt(this.ConcreteData.Fc);
            }
            else
            {
                throw new Exception("Invalid member state: GenerateStructuralMember");
            }

            member.Compliance = codeCompliance;

            var serviceCombos = new LoadCombinationCollection();
            foreach (var combo in StrengthCombinations.Collection)
            {
                LoadCombination serve = new LoadCombination() { D = combo.D, L = combo.L, E = combo.E, H_Max = combo.H_Max, H_Min = combo.H_Min, T = combo.T, R = combo.R };

                if (combo.W != 0)
                {
                    serve.Ws = combo.W;
                    LoadCombination strength = new LoadCombination() { D = combo.D, L = combo.L, E = combo.E, H_Max = combo.H_Max, H_Min = combo.H_Min, T = combo.T, R = combo.R, Wp = combo.W };
                    serviceCombos.Collection.Add(strength);
                }

                serviceCombos.Collection.Add(serve);
            }

            // The service and strength combinations assigned to the member come straight from this
            // member's own properties.
            member.ServiceCombinations = ServiceCombinations;

            member.LoadCombinations = StrengthCombinations;
            return member;
        }

        /// <summary>
        /// Returns a volume-weighted average of the section midpoints along X. Each segment's
        /// volume is taken as the area of its end polygon times its length. With no sections the
        /// result is 0/0, which is NaN.
        /// </summary>
        public double MassCenterInX()
        {
            double areaTimesCenterOfGivity = 0;
            double totalArea = 0;

            foreach (var set in CompressionMemberMethods.BuildSections(this, TopInForm))
            {
                // Example: a segment from 0 to 10 with area 2 and one from 10 to 30 with area 1
                // both have volume 20. Their midpoints are 5 and 20, so the result is (100 + 400)
                // / 40 = 12.5.
                double localArea = set.iEnd.GetPolygon().Area() * (set.End.X - set.Start.X);
                double localMassCenter = (set.Start.X + set.End.X) / 2;
                areaTimesCenterOfGivity += localArea * localMassCenter;
                totalArea += localArea;
            }
            return areaTimesCenterOfGivity / totalArea;
        }
        #endregion Methods
    }
}
