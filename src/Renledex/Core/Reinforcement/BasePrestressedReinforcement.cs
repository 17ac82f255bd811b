/*
 * Holds the data for a group of prestressing strands in a girder and turns it into a prestress
 * force. That data covers size, count, area, diameter, pull ratio, debonding, development and
 * transfer values, and a Prestress material. Choosing a Size fills diameter and area from a fixed
 * table through SetStrandSize. The force methods multiply count, area, the material's Ultimate,
 * pull ratio and a loss fraction, and GetForcePreLosses splits that force into x, y and z parts
 * from two slopes. Changes inside the material are re-raised as a Material change, and Copy and
 * Interpolate build new instances field by field.
 */
using System;
using Renledex.Core.Interfaces;
using Renledex.Core.Material;

namespace Renledex.Core.Reinforcement
{
    /// <summary>
    /// Class for storing information for primary prestressed reinforcement
    /// in a concrete girder.
    /// </summary>
    [Serializable]
    public class BasePrestressedReinforcement : Entity.StaticEntity, IInteroperable<BasePrestressedReinforcement>,
                                            ICopy<BasePrestressedReinforcement>
    {
        #region Fields

        private double developmentLengthEnd;
        private double developmentLengthStart;
        private double effectivePrestressArea;
        private double effectivePullRatio;
        private double lengthDebondBot;
        private double lengthDebondTop;
        private Prestress material;
        private double nominalStrandDiameter;
        private double numberStrands;
        private StrandSizes size;
        private double strandArea;
        private EndAnchorages _StartCondition;
        private EndAnchorages _EndCondition;
        #endregion

        #region Constructors

        /// <summary>
        /// Only the material is created, so size-derived diameter and area, pull ratio and strand
        /// count stay zero and the strand carries no force until they are set.
        /// </summary>
        public BasePrestressedReinforcement()
        {
            Material = new Prestress();
        }

        public BasePrestressedReinforcement(StrandSizes s)
        {
            Material = new Prestress();
            // Size is assigned first so its setter fills NominalStrandDiameter and StrandArea from
            // the table; the pull ratio then defaults to 0.75 and the count to one strand.
            Size = s;
            EffectivePullRatio = 0.75;
            NumberStrands = 1;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Development Length for Reinforcement beyond the "end" of
        /// the girder.
        /// </summary>
        public double DevelopmentLengthEnd
        {
            get { return developmentLengthEnd; }
            set { SetField<double>(ref developmentLengthEnd, value, nameof(DevelopmentLengthEnd)); }
        }

        /// <summary>
        /// Development Length for Reinforcement beyond the "start" of the
        /// girder.
        /// </summary>
        public double DevelopmentLengthStart
        {
            get { return developmentLengthStart; }
            set { SetField<double>(ref developmentLengthStart, value, nameof(DevelopmentLengthStart)); }
        }

        /// <summary>
        /// Prestress Area used for Design calculations
        /// </summary>
        public double EffectivePrestressArea
        {
            get { return effectivePrestressArea; }
            set { SetField<double>(ref effectivePrestressArea, value, nameof(EffectivePrestressArea)); }
        }

        /// <summary>
        /// The Ratio for the force at which the strand is stressed
        /// at the time of stressing, as a proportion of the nominal
        /// strand capacity
        /// </summary>
        public double EffectivePullRatio
        {
            get { return effectivePullRatio; }
            set { SetField<double>(ref effectivePullRatio, value, nameof(EffectivePullRatio)); }
        }

        public EndAnchorages EndCondition
        {
            get { return _EndCondition; }
            set { SetField(ref _EndCondition, value, nameof(EndCondition)); }
        }

        /// <summary>
        /// The amount of length at the bottom flange end that the Reinforcement
        /// is debonded.
        /// </summary>
        public double LengthDebondingBot
        {
            get { return lengthDebondBot; }
            set { SetField<double>(ref lengthDebondBot, value, nameof(LengthDebondingBot)); }
        }

        /// <summary>
        /// The amount of length at the top flange end that the Reinforcement
        /// is debonded.
        /// </summary>
        public double LengthDebondingTop
        {
            get { return lengthDebondTop; }
            set { SetField<double>(ref lengthDebondTop, value, nameof(LengthDebondingTop)); }
        }

        /// <summary>
        /// <see cref="Prestress"/> Material for the model.
        /// </summary>
        public Prestress Material
        {
            get { return material; }
            // Passes material_PropertyChanged to SetField so that edits inside the Prestress
            // object surface as a change of Material on this object.
            set { SetField(ref material, value, material_PropertyChanged, nameof(Material)); }
        }

        /// <summary>
        /// Nominal (full) unfactored, unreduced diamater of the model Reinforcement
        /// </summary>
        public double NominalStrandDiameter
        {
            get { return nominalStrandDiameter; }
            set { SetField<double>(ref nominalStrandDiameter, value, nameof(NominalStrandDiameter)); }
        }

        /// <summary>
        /// The number of active Reinforcement.
        /// </summary>
        public double NumberStrands
        {
            get { return numberStrands; }
            set { SetField<double>(ref numberStrands, value, nameof(NumberStrands)); }
        }

        /// <summary>
        /// AASHTO size of model Reinforcement
        /// </summary>
        public StrandSizes Size
        {
            get { return size; }
            // SetStrandSize runs only when SetField returns true; it overwrites
            // NominalStrandDiameter and StrandArea through their setters, so values set by hand
            // are replaced when the size changes.
            set { if (SetField<StrandSizes>(ref size, value, "Size")) SetStrandSize(size); }
        }

        public EndAnchorages StartCondition
        {
            get { return _StartCondition; }
            set { SetField(ref _StartCondition, value, nameof(StartCondition)); }
        }

        /// <summary>
        /// Unreduced, Unfactored Area of a single model Reinforcement.
        /// </summary>
        public double StrandArea
        {
            get { return strandArea; }
            set { SetField<double>(ref strandArea, value, nameof(StrandArea)); }
        }

        /// <summary>
        /// Radius of a circle whose area equals StrandArea, not half the nominal diameter: an area
        /// of 0.153 gives sqrt(0.153 / π) ≈ 0.221, while half of the 0.5 diameter is 0.25.
        /// </summary>
        [Utilities.DependsOn(nameof(StrandArea))]
        public double StrandRadius
        {
            get { return System.Math.Sqrt(strandArea / System.Math.PI); }
        }

        /// <summary>
        /// Plain auto-properties: unlike the other values they go through no SetField call and
        /// raise no change notification.
        /// </summary>
        public double TransferLength { get; set; }
        public double TransferStrength { get; set; }
        #endregion

        #region Methods

        public BasePrestressedReinforcement Copy()
        {
            // Material goes through its property, so the copy's setter runs with its change
            // handler. Every other value is written straight to its backing field, so assigning
            // size here does not re-run SetStrandSize and the copied diameter and area are kept.
            return new BasePrestressedReinforcement
            {
                Material = Material,
                lengthDebondTop = lengthDebondTop,
                lengthDebondBot = lengthDebondBot,
                effectivePullRatio = effectivePullRatio,
                effectivePrestressArea = effectivePrestressArea,
                developmentLengthStart = developmentLengthStart,
                developmentLengthEnd = developmentLengthEnd,
                nominalStrandDiameter = nominalStrandDiameter,
                numberStrands = numberStrands,
                strandArea = strandArea,
                size = size,
                _StartCondition = _StartCondition,
                _EndCondition = _EndCondition,
                TransferLength = TransferLength,
                TransferStrength = TransferStrength
            };
        }

        /// <summary>
        /// Blends the strand count, area, diameter, pull ratio and material between this strand at
        /// loc1 and val2 at loc2; size and end conditions are taken from this strand.
        /// </summary>
        public BasePrestressedReinforcement Interpolate(double loc1, BasePrestressedReinforcement val2, double loc2,
            double loc, Math.InterpolationTypes method)
        {
            // Members not set here keep their defaults in the result: debond lengths, development
            // lengths, effective prestress area, and transfer length and strength. Size is written
            // to the field, so the blended area and diameter are not replaced by the table values
            // for that size.
            return new BasePrestressedReinforcement
            {
                size = size,
                _StartCondition = _StartCondition,
                _EndCondition = _EndCondition,
                numberStrands = Math.Interpolation<double>.Interpolate(loc1, numberStrands, loc2, val2.numberStrands, loc, method),
                strandArea = Math.Interpolation<double>.Interpolate(loc1, strandArea, loc2, val2.strandArea, loc, method),
                nominalStrandDiameter = Math.Interpolation<double>.Interpolate(loc1, nominalStrandDiameter, loc2, val2.nominalStrandDiameter, loc, method),
                effectivePullRatio = Math.Interpolation<double>.Interpolate(loc1, effectivePullRatio, loc2, val2.effectivePullRatio, loc, method),
                Material = Material.Interpolate(loc1, val2.Material, loc2, loc, method)
            };
        }

        /// <summary>
        /// Losses is a fraction. For example, 10 strands of area 0.153 with an Ultimate of 270, a
        /// pull ratio of 0.75 and losses of 0.2 give 10 × 0.153 × 270 × 0.75 × 0.8 ≈ 247.9. Losses
        /// of 0 give the force at stressing, which GetForcePreLosses uses.
        /// </summary>
        public double GetForceAfterLosses(double losses)
        {
            return NumberStrands * StrandArea * Material.Ultimate * EffectivePullRatio * (1.0 - losses);
        }

        /// <summary>
        /// Same product with the strand area scaled by AreaReductionFactor; a factor of 1 gives the
        /// one-argument result.
        /// </summary>
        public double GetForceAfterLosses(double losses, double AreaReductionFactor)
        {
            return NumberStrands * StrandArea * AreaReductionFactor *
                   Material.Ultimate * EffectivePullRatio * (1.0 - losses);
        }

        /// <summary>
        /// Assigns the tabulated values through the properties so both raise change notifications.
        /// A size missing from the table sets both to zero, which also makes StrandRadius and every
        /// force zero.
        /// </summary>
        public void SetStrandSize(StrandSizes s)
        {
            double StrandDia;
            double StrandCrossSectionalArea;
            GetStrandProperties(s, out StrandDia, out StrandCrossSectionalArea);
            NominalStrandDiameter = StrandDia;
            StrandArea = StrandCrossSectionalArea;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Takes tz and ty as slopes and returns a point load at cent carrying the zero-loss force
        /// split into components.
        /// </summary>
        internal Force.PointLoad GetForcePreLosses(Geometry.Point3D cent, double tz, double ty)
        {
            // Convert from slopes to radians
            tz = System.Math.Atan(tz);
            ty = System.Math.Atan(ty);
            var tendonLoad = new Force.PointLoad { Location = cent };
            double fp = GetForceAfterLosses(0);
            // fpz is fp scaled by the cosine of the tz angle; Fx and Fy then split it by the ty
            // angle.
            double fpz = System.Math.Cos(tz) * fp;

            double fpx = System.Math.Cos(ty) * fpz;
            double fpy = System.Math.Sin(ty) * fpz;
            // Fz is built from fp scaled by cos(ty) and then by sin(tz), not from fpz.
            double fpzz = System.Math.Cos(ty) * fp;
            double fpzzz = System.Math.Sin(tz) * fpzz;
            // Example: fp = 100 with slopes tz = 0.1 and ty = 0 gives an angle of about 0.0997 for
            // tz, so Fx ≈ 99.5, Fy = 0 and Fz ≈ 9.95. With both slopes zero the whole force goes
            // to Fx.
            tendonLoad.Fx = fpx;
            tendonLoad.Fy = fpy;
            tendonLoad.Fz = fpzzz;
            return tendonLoad;
        }

        #endregion

        /// <summary>
        /// Nominal (unreduced, unfactored) diamater and area of a single model Reinforcement
        /// </summary>
        private void GetStrandProperties(StrandSizes size, out double d, out double a)
        {
            // Each _250 member shares its diameter with a _270 counterpart but has a smaller area,
            // for example 0.080 against 0.085 at 0.375. Any unlisted value yields zero for both.
            switch (size)
            {
                case StrandSizes._375_270:
                    d = 0.375; a = 0.085;
                    break;
                case StrandSizes._438_270:
                    d = 0.438; a = 0.115;
                    break;
                case StrandSizes._500_270:
                    d = 0.5; a = 0.153;
                    break;
                case StrandSizes._520_270:
                    d = 0.52; a = 0.167;
                    break;
                case StrandSizes._563_270:
                    d = 0.563; a = 0.192;
                    break;
                case StrandSizes._600_270:
                    d = 0.6; a = 0.217;
                    break;
                case StrandSizes._700_270:
                    d = 0.7; a = 0.294;
                    break;

                case StrandSizes._375_250:
                    d = 0.375; a = 0.080;
                    break;
                case StrandSizes._438_250:
                    d = 0.438; a = 0.108;
                    break;
                case StrandSizes._500_250:
                    d = 0.500; a = 0.144;
                    break;
                default:
                    d = 0; a = 0;
                    break;
            }
        }

        /// <summary>
        /// Raises a change for Material whichever property of the material changed, so listeners on
        /// this object see nested edits.
        /// </summary>
        private void material_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Material");
        }
    }
}
