/*
 * Holds fifteen Result components (Dr, Dx, Dy, Dz, Fr, Fx, Fy, Fz, Mr, Mx, My, Mz, Tx, Ty, Tz) and
 * provides component-wise addition, scaling, copying, interpolation, lookup by basis and binary
 * persistence. Both constructors fill every component with a fresh Result, and operator + relies
 * on that to set values in place. WriteFile and ReadFile share a reference table keyed by integer
 * index, so an object already seen is written as a bare index and read back as the same instance.
 * Both methods must list the fields in the same order. The static Read wraps ReadFile behind a
 * leading boolean flag.
 */
using System;
using System.Collections.Generic;
using Renledex.Core.Math;
using Renledex.Core.Force;
using System.Xml.Serialization;
using Renledex.Core.Geometry;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Utilities;

namespace Renledex.Core.Members
{
    [Serializable]
    public partial class InternalForce : StaticEntity, IInteroperable<InternalForce>, IRenledexRead<InternalForce>, IRenledexWrite
    {
        /// <summary>
        /// Backing fields for the fifteen properties. WriteFile passes them by ref straight to the
        /// writer, and the property setters store into them through SetField.
        /// </summary>
        private Result dr;
        private Result dx;
        private Result dy;
        private Result dz;
        private Result fr;
        private Result fx;
        private Result fy;
        private Result fz;
        private Result mr;
        private Result mx;
        private Result my;
        private Result mz;
        private Result tx;
        private Result ty;
        private Result tz;

        /// <summary>
        /// Chains to the value constructor with 0, so a default instance has every component
        /// present with Value 0 rather than null.
        /// </summary>
        public InternalForce() : this(0)
        {
        }

        /// <summary>
        /// Gives every component its own new Result carrying val, so no two components share an
        /// instance. With val = 2.5, Fx.Value and Dr.Value both read 2.5 but are separate objects.
        /// </summary>
        public InternalForce(double val)
        {
            Fx = new Result() { Value = val };
            Fy = new Result() { Value = val };
            Fz = new Result() { Value = val };
            Fr = new Result() { Value = val };
            Mx = new Result() { Value = val };
            My = new Result() { Value = val };
            Mz = new Result() { Value = val };
            Mr = new Result() { Value = val };
            Tx = new Result() { Value = val };
            Ty = new Result() { Value = val };
            Tz = new Result() { Value = val };
            Dx = new Result() { Value = val };
            Dy = new Result() { Value = val };
            Dz = new Result() { Value = val };
            Dr = new Result() { Value = val };
        }
        #region Properties
        /// <summary>
        /// Each component property stores through the base type's SetField rather than writing the
        /// field directly. The other fourteen follow the same pattern.
        /// </summary>
        public Result Dr
        {
            get
            {
                return dr;
            }
            set
            {
                SetField(ref dr, value);
            }
        }
        public Result Dx
        {
            get
            {
                return dx;
            }
            set
            {
                SetField(ref dx, value);
            }
        }
        public Result Dy
        {
            get
            {
                return dy;
            }
            set
            {
                SetField(ref dy, value);
            }
        }
        public Result Dz
        {
            get
            {
                return dz;
            }
            set
            {
                SetField(ref dz, value);
            }
        }
        public Result Fr
        {
            get
            {
                return fr;
            }
            set
            {
                SetField(ref fr, value);
            }
        }
        public Result Fx
        {
            get
            {
                return fx;
            }
            set
            {
                SetField(ref fx, value);
            }
        }
        public Result Fy
        {
            get
            {
                return fy;
            }
            set
            {
                SetField(ref fy, value);
            }
        }
        public Result Fz
        {
            get
            {
                return fz;
            }
            set
            {
                SetField(ref fz, value);
            }
        }
        public Result Mr
        {
            get
            {
                return mr;
            }
            set
            {
                SetField(ref mr, value);
            }
        }
        public Result Mx
        {
            get
            {
                return mx;
            }
            set
            {
                SetField(ref mx, value);
            }
        }
        public Result My
        {
            get
            {
                return my;
            }
            set
            {
                SetField(ref my, value);
            }
        }
        public Result Mz
        {
            get
            {
                return mz;
            }
            set
            {
                SetField(ref mz, value);
            }
        }
        public Result Tx
        {
            get
            {
                return tx;
            }
            set
            {
                SetField(ref tx, value);
            }
        }
        public Result Ty
        {
            get
            {
                return ty;
            }
            set
            {
                SetField(ref ty, value);
            }
        }
        public Result Tz
        {
            get
            {
                return tz;
            }
            set
            {
                SetField(ref tz, value);
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Adds two instances component by component. The nested initializer syntax sets Value on
        /// the Results the default constructor already created, so only Value comes from the
        /// operands. For example, f1.Fx.Value 2 plus f2.Fx.Value 3 gives 5. A null operand throws
        /// NullReferenceException when its components are read.
        /// </summary>
        public static InternalForce operator +(InternalForce f1, InternalForce f2)
        {
            return new InternalForce()
            {
                Fx = { Value = f1.Fx.Value + f2.Fx.Value },
                Fy = { Value = f1.Fy.Value + f2.Fy.Value },
                Fz = { Value = f1.Fz.Value + f2.Fz.Value },
                Fr = { Value = f1.Fr.Value + f2.Fr.Value },
                Mx = { Value = f1.Mx.Value + f2.Mx.Value },
                My = { Value = f1.My.Value + f2.My.Value },
                Mz = { Value = f1.Mz.Value + f2.Mz.Value },
                Mr = { Value = f1.Mr.Value + f2.Mr.Value },
                Tx = { Value = f1.Tx.Value + f2.Tx.Value },
                Ty = { Value = f1.Ty.Value + f2.Ty.Value },
                Tz = { Value = f1.Tz.Value + f2.Tz.Value },
                Dx = { Value = f1.Dx.Value + f2.Dx.Value },
                Dy = { Value = f1.Dy.Value + f2.Dy.Value },
                Dz = { Value = f1.Dz.Value + f2.Dz.Value },
                Dr = { Value = f1.Dr.Value + f2.Dr.Value },
            };
        }

        /// <summary>
        /// Reads one boolean first: true means a serialized object follows and is loaded through
        /// ReadFile. False returns a new all-zero instance instead of null. The result of ReadFile
        /// is kept because it may be a previously registered instance rather than inF.
        /// </summary>
        public static InternalForce Read(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            bool null_reference = reader.ReadBoolean();
            var inF = new InternalForce();
            if (null_reference)
            {
                inF = inF.ReadFile(ref reader, ref references, checkReferences);
            }
            return inF;
        }

        /// <summary>
        /// Maps X, Y and Z to Fx, Fy and Fz by reference, so changing the returned Result changes
        /// this object. Any other basis value throws NotImplementedException. Fr is never returned
        /// here.
        /// </summary>
        public Result GetAxial(Bases basis)//get the internal axial force
        {
            switch (basis)
            {
                case Bases.X:
                    return Fx;
                case Bases.Y:
                    return Fy;
                case Bases.Z:
                    return Fz;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Same basis mapping as GetAxial, but over Dx, Dy and Dz. Dr is not reachable through it,
        /// and other basis values throw.
        /// </summary>
        public Result GetDeflection(Bases basis)
        {
            switch (basis)
            {
                case Bases.X:
                    return Dx;
                case Bases.Y:
                    return Dy;
                case Bases.Z:
                    return Dz;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns Mx, My or Mz for X, Y or Z. Any other basis value throws
        /// NotImplementedException, and Mr is only reachable through its property.
        /// </summary>
        public Result GetMoment(Bases basis)
        {
            switch (basis)
            {
                case Bases.X:
                    return Mx;
                case Bases.Y:
                    return My;
                case Bases.Z:
                    return Mz;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns the T component for the basis: Tx, Ty or Tz. There is no r-suffixed T member, so
        /// this covers all three T components.
        /// </summary>
        public Result GetSlope(Bases basis)
        {
            switch (basis)
            {
                case Bases.X:
                    return Tx;
                case Bases.Y:
                    return Ty;
                case Bases.Z:
                    return Tz;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Builds a new instance whose every component comes from
        /// Interpolation&lt;Result&gt;.Interpolate. This object is treated as the value at loc1 and
        /// val2 as the value at loc2, both evaluated at loc using the given method. The initializer
        /// replaces the constructor's Results with the interpolated ones. Neither input is
        /// reassigned.
        /// </summary>
        public InternalForce Interpolate(double loc1, InternalForce val2, double loc2, double loc, InterpolationTypes method)
        {
            return new InternalForce()
            {
                Fx = Interpolation<Result>.Interpolate(loc1, Fx, loc2, val2.Fx, loc, method),
                Fy = Interpolation<Result>.Interpolate(loc1, Fy, loc2, val2.Fy, loc, method),
                Fz = Interpolation<Result>.Interpolate(loc1, Fz, loc2, val2.Fz, loc, method),
                Fr = Interpolation<Result>.Interpolate(loc1, Fr, loc2, val2.Fr, loc, method),
                Mx = Interpolation<Result>.Interpolate(loc1, Mx, loc2, val2.Mx, loc, method),
                My = Interpolation<Result>.Interpolate(loc1, My, loc2, val2.My, loc, method),
                Mz = Interpolation<Result>.Interpolate(loc1, Mz, loc2, val2.Mz, loc, method),
                Mr = Interpolation<Result>.Interpolate(loc1, Mr, loc2, val2.Mr, loc, method),
                Tx = Interpolation<Result>.Interpolate(loc1, Tx, loc2, val2.Tx, loc, method),
                Ty = Interpolation<Result>.Interpolate(loc1, Ty, loc2, val2.Ty, loc, method),
                Tz = Interpolation<Result>.Interpolate(loc1, Tz, loc2, val2.Tz, loc, method),
                Dx = Interpolation<Result>.Interpolate(loc1, Dx, loc2, val2.Dx, loc, method),
                Dy = Interpolation<Result>.Interpolate(loc1, Dy, loc2, val2.Dy, loc, method),
                Dz = Interpolation<Result>.Interpolate(loc1, Dz, loc2, val2.Dz, loc, method),
                Dr = Interpolation<Result>.Interpolate(loc1, Dr, loc2, val2.Dr, loc, method),
            };
        }

        /// <summary>
        /// Restores this object in place and returns the instance the caller should keep. When
        /// checkReferences is true, a leading int key is read first. If that key is already in
        /// references, the stored object is returned at once and nothing else is read. Otherwise
        /// this object is registered before its fields are read, so nested data pointing at the
        /// same key resolves to it.
        /// </summary>
        public InternalForce ReadFile(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // The key stays -1 when checkReferences is false; nothing is looked up or registered
            // in that case.
            System.Int32 key = -1;
            if (checkReferences == true)
            {
                int reference = reader.ReadInt32();
                key = reference;
            }

            if (checkReferences == true && references.ContainsKey(key))
            {
                return (InternalForce)references[key];
            }
            if (checkReferences == true) { references.Add(key, this); }

            // Consumes the type name and version strings that WriteFile emits, keeping the stream
            // aligned for the base part and the components.
            var typeName = reader.ReadString();
            var version = reader.ReadString();
            // The base part is read with checkReferences false because it belongs to this same
            // object and its already-handled key; no second key is in the stream for it.
            base.ReadFile(ref reader, ref references, false);
            // Component order must match WriteFile exactly: Dr, Dx, Dy, Dz, Fr, Fx, Fy, Fz, Mr,
            // Mx, My, Mz, Tx, Ty, Tz. Any mismatch assigns values to the wrong fields.
            Dr = Result.Read(ref reader, ref references, checkReferences);
            Dx = Result.Read(ref reader, ref references, checkReferences);
            Dy = Result.Read(ref reader, ref references, checkReferences);
            Dz = Result.Read(ref reader, ref references, checkReferences);
            Fr = Result.Read(ref reader, ref references, checkReferences);
            Fx = Result.Read(ref reader, ref references, checkReferences);
            Fy = Result.Read(ref reader, ref references, checkReferences);
            Fz = Result.Read(ref reader, ref references, checkReferences);
            Mr = Result.Read(ref reader, ref references, checkReferences);
            Mx = Result.Read(ref reader, ref references, checkReferences);
            My = Result.Read(ref reader, ref references, checkReferences);
            Mz = Result.Read(ref reader, ref references, checkReferences);
            Tx = Result.Read(ref reader, ref references, checkReferences);
            Ty = Result.Read(ref reader, ref references, checkReferences);
            Tz = Result.Read(ref reader, ref references, checkReferences);
            return this;
        }

        /// <summary>
        /// With the non-short-circuit &amp;, ContainsKey runs even when checkReferences is false,
        /// so references must not be null in either mode. An object already in the table is written
        /// as its index alone.
        /// </summary>
        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            if (checkReferences & references.ContainsKey(this))
            {
                writer.Write(references[this]);
                return;
            }
            if (checkReferences)
            {
                // Indexes are handed out in first-write order from the table's size. The first new
                // object gets 0, and if two objects are already recorded, this one gets 2.
                // ReadFile uses the same number as its key.
                int index = references.Count;
                references.Add(this, index);
                writer.Write(index);
            }
            // Writes the full type name and the assembly version string. ReadFile reads both back
            // in the same order.
            Type type = typeof(InternalForce);
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());
            // The base part is written without its own reference entry because it shares this
            // object's index.
            base.WriteFile(ref writer, ref references, false);
            writer.Write(ref dr, ref references, checkReferences);
            writer.Write(ref dx, ref references, checkReferences);
            writer.Write(ref dy, ref references, checkReferences);
            writer.Write(ref dz, ref references, checkReferences);
            writer.Write(ref fr, ref references, checkReferences);
            writer.Write(ref fx, ref references, checkReferences);
            writer.Write(ref fy, ref references, checkReferences);
            writer.Write(ref fz, ref references, checkReferences);
            writer.Write(ref mr, ref references, checkReferences);
            writer.Write(ref mx, ref references, checkReferences);
            writer.Write(ref my, ref references, checkReferences);
            writer.Write(ref mz, ref references, checkReferences);
            writer.Write(ref tx, ref references, checkReferences);
            writer.Write(ref ty, ref references, checkReferences);
            writer.Write(ref tz, ref references, checkReferences);
        }
        #endregion

		#region Internal Methods
		/// <summary>
		/// Builds a new instance holding Result.Copy of each component in place of the
		/// constructor's fresh ones. Use this instead of reusing this object's Results when the
		/// copy must not share component objects.
		/// </summary>
		internal InternalForce Copy()
        {
            return new InternalForce()
            {
                Fx = Fx.Copy(),
                Fy = Fy.Copy(),
                Fz = Fz.Copy(),
                Fr = Fr.Copy(),
                Mx = Mx.Copy(),
                My = My.Copy(),
                Mz = Mz.Copy(),
                Mr = Mr.Copy(),
                Tx = Tx.Copy(),
                Ty = Ty.Copy(),
                Tz = Tz.Copy(),
                Dx = Dx.Copy(),
                Dy = Dy.Copy(),
                Dz = Dz.Copy(),
                Dr = Dr.Copy(),
            };
        }

        /// <summary>
        /// Multiplies every component by val through the Result-by-double operator and returns a
        /// new instance. For example, Fx.Value 4 with val 0.5 gives 2 for Fx. The receiving
        /// object's fields are not reassigned.
        /// </summary>
        internal InternalForce Scale(double val)
        {
            return new InternalForce()
            {
                Fx = Fx * val,
                Fy = Fy * val,
                Fz = Fz * val,
                Fr = Fr * val,
                Mx = Mx * val,
                My = My * val,
                Mz = Mz * val,
                Mr = Mr * val,
                Tx = Tx * val,
                Ty = Ty * val,
                Tz = Tz * val,
                Dx = Dx * val,
                Dy = Dy * val,
                Dz = Dz * val,
                Dr = Dr * val,
            };
        }

        /// <summary>
        /// Assigns the same LoadCombination to the Combo of all fifteen components in place, so
        /// they all share one lc reference. Instances made by operator +, Interpolate, Copy or
        /// Scale need their own call if they must carry it.
        /// </summary>
        internal void SetLoadCombination(LoadCombination lc)
        {
            Fx.Combo = lc;
            Fy.Combo = lc;
            Fz.Combo = lc;
            Fr.Combo = lc;
            Mx.Combo = lc;
            My.Combo = lc;
            Mz.Combo = lc;
            Mr.Combo = lc;
            Tx.Combo = lc;
            Ty.Combo = lc;
            Tz.Combo = lc;
            Dx.Combo = lc;
            Dy.Combo = lc;
            Dz.Combo = lc;
            Dr.Combo = lc;
        }
        #endregion
    }
}
