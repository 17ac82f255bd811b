/*
 * Holds one numeric result tagged with the load combination that produced it. It offers scaling,
 * addition, interpolation and max/min selection for combining results, plus binary reading and
 * writing through a shared reference table. WriteFile and ReadFile must handle fields in the same
 * order: optional reference index, type name, assembly version, base entity data, pin flag, value.
 * The reference tables let an object written twice be stored once and read back as the same
 * instance.
 */
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Interfaces;
using Renledex.Core.Math;
using Renledex.Core.Reinforcement;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.IO;

namespace Renledex.Core.Members
{
    [Serializable()]
    public class Result : StaticEntity, IInteroperable<Result>, IRenledexRead<Result>, IRenledexWrite
    {
        #region Properties

        public LoadCombination Combo { get; set; }

        bool _PinResult;
        public bool PinResult
        {
            get { return _PinResult; }
            set { SetField(ref _PinResult, value); }
        }

        double _Value;
        public double Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        #endregion Properties

        #region Methods

        static public Result operator *(Result p2, double val)
        {
            return new Result() { Value = p2.Value * val, Combo = p2.Combo };
        }
        /// <summary>
        /// The sum keeps the first operand's combination and drops the second's. Both operators
        /// return a new Result with a default label, ID and pin flag.
        /// </summary>
        static public Result operator +(Result p1, Result p2)
        {
            return new Result()
            {
                Value = p1.Value + p2.Value,
                Combo = p1.Combo
            };
        }

        /// <summary>
        /// A leading false flag yields a fresh default Result and reads nothing further.
        /// </summary>
        public static Result Read(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // If this is the start of a node then create a new object.
            bool start = reader.ReadBoolean();
            Result curves = new Result();
            if (start)
            {
                curves = curves.ReadFile(ref reader, ref references, checkReferences);
            }
            return curves;
        }

        /// <summary>
        /// For example, a value of 2 at location 0 and 4 at location 10 give 3 at location 5 if the
        /// chosen method is linear.
        /// </summary>
        public Result Interpolate(double loc1, Result val2, double loc2, double loc, InterpolationTypes method)
        {
            return new Result() { Value = Interpolation<double>.Interpolate(loc1, this.Value, loc2, val2.Value, loc, method), Combo = this.Combo };
        }

        public Result ReadFile(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // With checkReferences off, type stays -1 and the lookup below cannot match, so no
            // index is read or registered.
            int type = -1;
            if (checkReferences)
                type = reader.ReadInt32();
            if (references.ContainsKey(type) & checkReferences)
                return (Result)references[type];
            // Registering before the fields are read lets later references to this index resolve
            // to this same instance.
            if (checkReferences)
                references.Add(type, this);
            // The type name and version written by WriteFile are read and discarded.
            reader.ReadString();
            reader.ReadString();
            base.ReadFile(ref reader, ref references, false);
            this.PinResult = reader.ReadBoolean();
            Value = reader.ReadDouble();
            return this;
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) & checkReferences)
            {
                writer.Write(references[this]); return;
            }
            if (checkReferences)
            {
                // The next index equals the table's current count, so the first object written
                // gets 0 and the next gets 1.
                int length = references.Count;
                references.Add(this, length); writer.Write(length);
            }
            Type type = typeof(Result);
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());
            base.WriteFile(ref writer, ref references, false);
            writer.Write(_PinResult);
            writer.Write(this._Value);
        }

        internal Result Copy()
        {
            // PinResult is not carried over.
            return new Result() { Label = this.Label, ID = this.ID, Combo = this.Combo, Value = this.Value };
        }

        internal Result Maximum(Result result, LoadCombination lc)
        {
            // Ties keep this. With this at 3 and result at 5, result's Combo is set to lc and
            // result is returned, so the passed object itself changes. With this at 5 and result
            // at 3, this is returned unchanged.
            if (this.Value < result.Value) result.Combo = lc;
            else return this;

            return result;
        }

        internal Result Minimum(Result result, LoadCombination lc)
        {
            // Mirrors Maximum: the smaller value wins, and ties keep this.
            if (this.Value > result.Value) result.Combo = lc;
            else return this;

            return result;
        }

        #endregion Methods
    }
}
