/*
 * Holds one scale factor per load type and applies them to loads: FactorLoads looks up each
 * AppliedLoad's factor through GetFactor and multiplies its force by it, and a second overload
 * scales temperature gradients by T. SetFactors copies all ten factors from another combination,
 * while GetFactor and SetFactor map an ACI318_14_LoadTypes value to one property. ToString renders
 * the nonzero factors as a readable sum. WriteFile and ReadFile store the same ten doubles in the
 * same fixed order, so any change to one must be mirrored in the other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Utilities;
using Renledex.Core.Members;

namespace Renledex.Core.Force
{
    using Math = System.Math;
    /// <summary>
    /// A set of load factors (D, E, H_Max, H_Min, L, R, T, W, Wp, Ws) used to scale loads; it is
    /// persisted through the IRenledexRead and IRenledexWrite reference scheme.
    /// </summary>
    [Serializable]
    public class LoadCombination : StaticEntity, IRenledexRead<LoadCombination>, IRenledexWrite
    {
        #region Constructors

        public LoadCombination()
        {

        }

        /// <summary>
        /// Sets every factor except Wp, Ws and H_Min to the same value; Wp and Ws keep their
        /// default 0 and H_Min is forced to 0. For example, new LoadCombination(1.0) prints as "1.0
        /// D+1.0 L+1.0 E+1.0 R+1.0 T+1.0 W+1.0 He".
        /// </summary>
        public LoadCombination(double factor)
        {
            this.D = factor;
            this.L = factor;
            this.R = factor;
            this.T = factor;
            this.H_Max = factor;
            this.W = factor;
            this.E = factor;
            this.H_Min = 0d;
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// Each factor property stores its value through the base SetField, passing the property
        /// name as a string, so renaming a property means updating that literal too.
        /// </summary>
        private double _D;
        public double D
        {
            get { return this._D; }
            set { SetField(ref this._D, value, "D"); }
        }

        private double _E;
        public double E
        {
            get { return this._E; }
            set { SetField(ref this._E, value, "E"); }
        }

        private double _H_Max;
        public double H_Max
        {
            get { return this._H_Max; }
            set { SetField(ref this._H_Max, value, "H_Max"); }
        }
        
        private double _H_Min;
        public double H_Min
        {
            get { return this._H_Min; }
            set { SetField(ref this._H_Min, value, "H_Min"); }
        }

        private double _L;
        public double L
        {
            get { return this._L; }
            set { SetField(ref this._L, value, "L"); }
        }

        private double _R;
        public double R
        {
            get { return this._R; }
            set { SetField(ref this._R, value, "R"); }
        }

        private double _T;
        public double T
        {
            get { return this._T; }
            set { SetField(ref this._T, value, "T"); }
        }

        private double _W;
        public double W
        {
            get { return this._W; }
            set { SetField(ref this._W, value, "W"); }
        }

        private double _Wp;
        public double Wp
        {
            get { return this._Wp; }
            set { SetField(ref this._Wp, value, "Wp"); }
        }

        private double _Ws;
        public double Ws
        {
            get { return this._Ws; }
            set { SetField(ref this._Ws, value, "Ws"); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Replaces each element's Force with a scaled copy, using the factor that GetFactor
        /// returns for the element's LoadType. An empty list does nothing, and a LoadType outside
        /// the ten handled types makes GetFactor throw. Because the scaled force is written back
        /// into the same AppliedLoad objects, calling this twice on the same list compounds the
        /// factor (1.2 then 1.2 gives 1.44).
        /// </summary>
        internal void FactorLoads(ref List<AppliedLoad> rtn)
        {
            for(int i = 0; i < rtn.Count; i++)
            {
                double factor = this.GetFactor((ACI318_14_LoadTypes)rtn[i].LoadType);

                // Only DistributedLoad and PointLoad have a multiply operator here; a force of any
                // other type is left unscaled.
                if (rtn[i].Force is DistributedLoad)
                {
                    rtn[i].Force = (DistributedLoad)rtn[i].Force * factor;
                }
                else if (rtn[i].Force is PointLoad)
                {
                    rtn[i].Force = (PointLoad)rtn[i].Force * factor;
                }
            }
        }

        /// <summary>
        /// Apply scale factor to temperature gradiens based on the Load Combination
        /// </summary>
        internal void FactorLoads(ref List<TemperatureGradient> tempLoads)
        {
            // Scales each gradient in place by T, so a gradient of 20 with T = 1.2 becomes 24. A
            // second call on the same objects would scale them again.
            foreach (TemperatureGradient t in tempLoads)
            {
                double TgradNew = t.Gradient * this.T;
                t.Gradient = TgradNew;
            }
        }

        /// <summary>
        /// Copies all ten factors from item, overwriting every factor on this instance; a null item
        /// throws before anything is changed.
        /// </summary>
        internal void SetFactors(LoadCombination item)
        {
            this.D = item.D;
            this.L = item.L;
            this.R = item.R;
            this.Ws = item.Ws;
            this.W = item.W;
            this.H_Min = item.H_Min;
            this.Wp = item.Wp;
            this.H_Max = item.H_Max;
            this.E = item.E;
            this.T = item.T;
        }

        /// <summary>
        /// Returns the property matching loadType, so GetFactor(ACI318_14_LoadTypes.H_Max) returns
        /// H_Max. Any value not covered by the ten cases throws a plain Exception. ToString and
        /// FactorLoads both depend on this lookup.
        /// </summary>
        public double GetFactor(ACI318_14_LoadTypes loadType)
        {
            switch(loadType)
            {
                case ACI318_14_LoadTypes.D:
                    return this.D;
                case ACI318_14_LoadTypes.L:
                    return this.L;
                case ACI318_14_LoadTypes.R:
                    return this.R;
                case ACI318_14_LoadTypes.W:
                    return this.W;
                case ACI318_14_LoadTypes.Wp:
                    return this.Wp;
                case ACI318_14_LoadTypes.Ws:
                    return this.Ws;
                case ACI318_14_LoadTypes.E:
                    return this.E;
                case ACI318_14_LoadTypes.T:
                    return this.T;
                case ACI318_14_LoadTypes.H_Max:
                    return this.H_Max;
                case ACI318_14_LoadTypes.H_Min:
                    return this.H_Min;
                default:
                    throw new Exception("Invalid load type");
            }
        }

        /// <summary>
        /// The reverse of GetFactor: the boxed Enum is cast to ACI318_14_LoadTypes and the matching
        /// property is set. Unmatched values throw, and when that happens no factor is changed.
        /// </summary>
        public void SetFactor(Enum loadType, double value)
        {
            switch ((ACI318_14_LoadTypes)loadType)
            {
                case ACI318_14_LoadTypes.D:
                    this.D = value;
                    break;
                case ACI318_14_LoadTypes.L:
                    this.L = value;
                    break;
                case ACI318_14_LoadTypes.R:
                    this.R = value;
                    break;
                case ACI318_14_LoadTypes.W:
                    this.W = value;
                    break;
                case ACI318_14_LoadTypes.Wp:
                    this.Wp = value;
                    break;
                case ACI318_14_LoadTypes.Ws:
                    this.Ws = value;
                    break;
                case ACI318_14_LoadTypes.E:
                    this.E = value;
                    break;
                case ACI318_14_LoadTypes.T:
                    this.T = value;
                    break;
                case ACI318_14_LoadTypes.H_Max:
                    this.H_Max = value;
                    break;
                case ACI318_14_LoadTypes.H_Min:
                    this.H_Min = value;
                    break;
                default:
                    throw new Exception("Invalid load type");
            }
        }

        /// <summary>
        /// Appends every factor whose magnitude is at least 1e-6, in the fixed order D, L, E, R, T,
        /// W, Ws, Wp, He (H_Max), Hi (H_Min), joining terms with "+" and formatting each as "0.0#"
        /// (1.2 gives "1.2", 1.25 gives "1.25", 0.333 gives "0.33"). If every factor is zero, the
        /// result is an empty string.
        /// </summary>
        public override string ToString()
        {
            string example = string.Empty;

            if (Math.Abs(this.GetFactor(ACI318_14_LoadTypes.D)) >= 1e-6)
                example += string.Format("{0}{1} D", (example == string.Empty ? "" : "+"), this.GetFactor(ACI318_14_LoadTypes.D).ToString("0.0#"));


            if (Math.Abs(this.GetFactor(ACI318_14_LoadTypes.L)) >= 1e-6)
                example += string.Format("{0}{1} L", (example == string.Empty ? "" : "+"), this.GetFactor(ACI318_14_LoadTypes.L).ToString("0.0#"));
            

            // E alone takes its sign as the joining symbol and prints its magnitude, so D = 0.9
            // and E = -1.0 give "0.9 D-1.0 E". When E is the first term there is no joiner, so a
            // negative E prints without a minus sign.
            if (Math.Abs(this.GetFactor(ACI318_14_LoadTypes.E)) >= 1e-6)
                example += string.Format("{0}{1} E", (example == string.Empty ? "" : string.Format("{0}",(this.E < 0 ? "-" : "+"))), this.GetFactor(ACI318_14_LoadTypes.E).Abs().ToString("0.0#"));
            

            if (Math.Abs(this.GetFactor(ACI318_14_LoadTypes.R)) >= 1e-6)
                example += string.Format("{0}{1} R", (example == string.Empty ? "" : "+"), this.GetFactor(ACI318_14_LoadTypes.R).ToString("0.0#"));

            if (Math.Abs(this.GetFactor(ACI318_14_LoadTypes.T)) >= 1e-6)
                example += string.Format("{0}{1} T", (example == string.Empty ? "" : "+"), this.GetFactor(ACI318_14_LoadTypes.T).ToString("0.0#"));

            if (Math.Abs(this.GetFactor(ACI318_14_LoadTypes.W)) >= 1e-6)
                example += string.Format("{0}{1} W", (example == string.Empty ? "" : "+"), this.GetFactor(ACI318_14_LoadTypes.W).ToString("0.0#"));

            if (Math.Abs(this.Ws) >= 1e-6)
                example += string.Format("{0}{1} Ws", (example == string.Empty ? "" : "+"), this.GetFactor(ACI318_14_LoadTypes.Ws).ToString("0.0#"));

            if (Math.Abs(this.Wp) >= 1e-6)
                example += string.Format("{0}{1} Wp", (example == string.Empty ? "" : "+"), this.GetFactor(ACI318_14_LoadTypes.Wp).ToString("0.0#"));

            if(Math.Abs(this.GetFactor(ACI318_14_LoadTypes.H_Max)) >= 1e-6)
                example += string.Format("{0}{1} He", (example == string.Empty ? "" : "+"), this.GetFactor(ACI318_14_LoadTypes.H_Max).ToString("0.0#"));

            if(Math.Abs(this.GetFactor(ACI318_14_LoadTypes.H_Min)) >= 1e-6)
                example += string.Format("{0}{1} Hi", (example == string.Empty ? "" : "+"), this.GetFactor(ACI318_14_LoadTypes.H_Min).ToString("0.0#"));

            return example;
        }

        /// <summary>
        /// Reads a leading validity flag. When it is false, a fresh all-zero combination is
        /// returned and nothing more is consumed. When it is true, ReadFile may return an instance
        /// that was already read from references instead of the new one.
        /// </summary>
        public static LoadCombination Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            bool valid = reader.ReadBoolean();
            LoadCombination item = new LoadCombination();

            if (valid)
                 item = item.ReadFile(ref reader, ref references, checkReferences);

            return item;
        }

        /// <summary>
        /// The reference id is read only when checkReferences is true. If that id is already in
        /// references, the cached object is returned and this instance's fields stay untouched.
        /// </summary>
        public LoadCombination ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            int reference = -1;

            if (checkReferences)
                reference = reader.ReadInt32();

            if (references.ContainsKey(reference) && checkReferences)
            {
                return (LoadCombination)references[reference];
            }
            else
            {
                // The instance is registered before its fields are read, so any nested reference
                // to the same id that appears while reading resolves to this object.
                if(checkReferences)
                    references.Add(reference, this);

                // These two reads skip the type name and assembly version strings that WriteFile
                // emits; the values are not checked.
                reader.ReadString();
                reader.ReadString();

                base.ReadFile(ref reader, ref references, false);

                // This must be the exact order WriteFile uses: D, E, H_Max, H_Min, L, R, T, W, Wp,
                // Ws. Any mismatch silently misassigns factors.
                this.D = reader.ReadDouble();
                this.E = reader.ReadDouble();
                this.H_Max = reader.ReadDouble();
                this.H_Min = reader.ReadDouble();
                this.L = reader.ReadDouble();
                this.R = reader.ReadDouble();
                this.T = reader.ReadDouble();
                this.W = reader.ReadDouble();
                this.Wp = reader.ReadDouble();
                this.Ws = reader.ReadDouble();

                return this;
            }
        }

        /// <summary>
        /// When this object is already in references, only its id is written and the method
        /// returns. Otherwise the next id is references.Count, so the third distinct object written
        /// gets id 2, and the id is written before the body so that ReadFile can register it first.
        /// </summary>
        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }
            else
            {
                if (checkReferences)
                {
                    int reference = references.Count;
                    references.Add(this, reference);
                    writer.Write(reference);
                }

                // The type name and assembly version are written for the reader to skip. The base
                // data follows with checkReferences false, because the id has already been handled
                // here.
                Type type = typeof(LoadCombination);
                writer.Write(type.FullName);
                writer.Write(type.Assembly.GetName().Version.ToString());

                base.WriteFile(ref writer, ref references, false);
                
                // The backing fields are written directly, bypassing SetField, in the order
                // ReadFile expects.
                writer.Write(this._D);
                writer.Write(this._E);
                writer.Write(this._H_Max);
                writer.Write(this._H_Min);
                writer.Write(this._L);
                writer.Write(this._R);
                writer.Write(this._T);
                writer.Write(this._W);
                writer.Write(this._Wp);
                writer.Write(this._Ws);
            }
        }
        #endregion
    }
}
