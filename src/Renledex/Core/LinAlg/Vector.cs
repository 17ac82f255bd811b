using System;
using System.Collections.Generic;
using System.IO;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Core.Math;
using Renledex.Utilities;

namespace Renledex.Core.LinAlg
{
    /// <summary>
    ///     A numerical n dimensional array container class for use in linear algebra.
    /// </summary>
    [Serializable]
    public class Vector : StaticEntity, IEquatable<Vector>, IRenledexRead<Vector>, IRenledexWrite
    {
        public double[] data;
        private int length;

        /// <summary>
        ///     Initializes a new instance of the <see cref="Vector" /> class.
        /// </summary>
        public Vector()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Vector" /> class.
        /// </summary>
        /// <param name="n">The size.</param>
        public Vector(int n)
        {
            data = new double[n];
            length = n;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Vector" /> class by creating a copy
        ///     of an already existing vector.
        /// </summary>
        /// <param name="v">The vector.</param>
        public Vector(Vector v)
        {
            this.length = v.Length();
            data = new double[length];
            for (var i = 0; i < length; i++)
            {
                data[i] = v.data[i];
            }
        }

        /// <summary>
        ///     Gets or sets the <see cref="System.Double" /> with the specified i.
        /// </summary>
        /// <value>
        ///     The <see cref="System.Double" />.
        /// </value>
        /// <param name="i">The i.</param>
        /// <returns></returns>
        public double this[int i]
        {
            get { return data[i]; }

            set { data[i] = value; }
        }

        /// <summary>
        ///     Gets the length of the vector.
        /// </summary>
        /// <returns></returns>
        public int Length()
        {
            return length;
        }

        /// <summary>
        ///     Sums the specified vector to this instance.
        /// </summary>
        /// <param name="a">A.</param>
        public void Summation(ref Vector a)
        {
            // The loop runs over this vector's length, so a must have at least as many entries.
            for (var i = 0; i < length; i++)
            {
                data[i] += a.data[i];
            }
        }

        /// <summary>
        ///     Zeros this instance.
        /// </summary>
        public void Zero()
        {
            for (var i = 0; i < length; i++)
            {
                data[i] = 0.0;
            }
        }

        /// <summary>
        ///     Calculates cross product and stores it in the calling instance.
        /// </summary>
        /// <param name="v1">The 1st vector.</param>
        /// <param name="v2">The 2nd vector.</param>
        public void CrossProduct(ref Vector v1, ref Vector v2)
        {
            // The components are the 3D cross product v1×v2, so only the first three entries of
            // each vector are used and the result needs at least three entries.
            data[0] = v1.data[1] * v2.data[2] - v2.data[1] * v1.data[2];
            data[1] = v1.data[2] * v2.data[0] - v2.data[2] * v1.data[0];
            data[2] = v1.data[0] * v2.data[1] - v2.data[0] * v1.data[1];
        }

        /// <summary>
        ///     Calulates the triple product of the three vectors, v3·(v1×v2).
        /// </summary>
        /// <param name="v1">The v1.</param>
        /// <param name="v2">The v2.</param>
        /// <returns></returns>
        public double TripleProduct(ref Vector v1, ref Vector v2)
        {
            //
            // Description:     This function calulates the triple product of
            //                  the three vectors, v3·(v1×v2).
            //

            var product = 0.0;
            // The cross product goes into a temporary so that this vector can itself be v1 or v2
            // without being overwritten mid-calculation.
            var v1XV2 = new Vector(3);

            v1XV2.CrossProduct(ref v1, ref v2);

            for (var i = 0; i < 3; i++)
            {
                product += this.data[i] * v1XV2.data[i];
            }

            return product;
        }

        /// <summary>
        ///     Implements the operator -.
        /// </summary>
        /// <param name="pt1">The PT1.</param>
        /// <param name="pt2">The PT2.</param>
        /// <returns></returns>
        public static Vector operator -(Vector pt1, Vector pt2)
        {
            var difference = new Vector(pt1.Length());

            // The result takes the length of pt1, and pt2 must be at least that long.
            for (var i = 0; i < pt1.Length(); i++)
            {
                difference.data[i] = pt1.data[i] - pt2.data[i];
            }

            return difference;
        }

        /// <summary>
        ///     Calculates the 2L-Norm of the vector
        /// </summary>
        /// <returns></returns>
        public double L2Norm()
        {
            var norm = 0.0;

            for (var i = 0; i < length; i++)
            {
                norm += data[i] * data[i];
            }

            return System.Math.Sqrt(norm);
        }

        /// <summary>
        ///     Normalizes this instance.
        /// </summary>
        public void Normalize()
        {
            var norm = L2Norm();

            // A vector of length exactly one is left as it is, which saves the divisions.
            if (norm == 1.0)
            {
                return;
            }

            // A zero vector is left unchanged rather than divided by zero.
            if (norm != 0.0)
            {
                for (var i = 0; i < length; i++)
                {
                    data[i] = data[i] / norm;
                }
            }
        }

        /// <summary>
        ///     Vector dot product.
        /// </summary>
        /// <param name="b">The otherVector.</param>
        /// <returns></returns>
        public double Dot(Vector b)
        {
            var sum = 0.0;

            // Only this vector's length is used, so b must be at least as long.
            for (var i = 0; i < length; i++)
            {
                sum += data[i] * b.data[i];
            }

            return sum;
        }

        /// <summary>
        ///     Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns></returns>
        public bool Equals(Vector other)
        {
            if (other == null)
            {
                return false;
            }

            // A vector with no data is never equal to anything, not even to another empty vector.
            if (data == null)
            {
                return false;
            }

            var thisLength = length;
            var otherLength = other.Length();

            if (thisLength != otherLength)
            {
                return false;
            }

            // Components are compared exactly, with no tolerance, so results of different rounding
            // count as unequal.
            for (var i = 0; i < length; i++)
            {
                if (data[i] != other.data[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///     Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (data == null)
            {
                return false;
            }

            var v = obj as Vector;
            if (v == null)
            {
                return false;
            }

            if (v.data == null)
            {
                return false;
            }

            return Equals(v);
        }

        /// <summary>
        ///     Operator ==.
        /// </summary>
        /// <param name="vector1">The vector1.</param>
        /// <param name="vector2">The vector2.</param>
        /// <returns></returns>
        public static bool operator ==(Vector vector1, Vector vector2)
        {
            // With a null left side the static object Equals decides, which gives true only when
            // both sides are null.
            if (ReferenceEquals(vector1, null))
            {
                return Equals(vector1, vector2);
            }

            return vector1.Equals(vector2);
        }

        /// <summary>
        ///     Operator !=.
        /// </summary>
        /// <param name="vector1">The vector1.</param>
        /// <param name="vector2">The vector2.</param>
        /// <returns></returns>
        public static bool operator !=(Vector vector1, Vector vector2)
        {
            if (vector1 == null)
            {
                return !Equals(vector1, vector2);
            }

            return !vector1.Equals(vector2);
        }

        /// <summary>
        ///     Gets the hashcode.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            var hash = length.GetHashCode();
            if (data == null)
            {
                return hash;
            }

            unchecked
            {
                for (var i = 0; i < length; i++)
                {
                    // Zero and negative zero compare equal, so both hash the same.
                    hash = hash * 31 + (data[i] == 0.0 ? 0.0 : data[i]).GetHashCode();
                }
            }

            return hash;
        }

        /// <summary>
        ///     Linears the interpolate.
        /// </summary>
        /// <param name="vector">The vector.</param>
        /// <param name="percent">The percent.</param>
        /// <returns></returns>
        public Vector LinearInterpolate(Vector vector, double percent)
        {
            // The result takes the length of the given vector, and this vector must be at least
            // that long.
            var tempVector = new Vector(vector.length);

            for (var i = 0; i < vector.length; i++)
            {
                // Each component is blended on its own with the same percent.
                tempVector.data[i] = Interpolation<double>.Linear(data[i], vector.data[i], percent);
            }

            return tempVector;
        }

        /// <summary>
        ///     Determines whether this instance is zero.
        /// </summary>
        /// <returns></returns>
        public bool IsZero()
        {
            //
            // Description:     This function checks if all values are zero.  
            //
            foreach (var d in this.data)
            {
                if (d != 0.0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///     Insert a smaller vector at position p.
        /// </summary>
        /// <param name="tempVector">The temporary vector.</param>
        /// <param name="p">The p.</param>
        internal void InsertVector(Vector tempVector, int p)
        {
            // The entries from p to p plus the inserted length minus one are overwritten, and they
            // must lie inside this vector.
            for (var i = 0; i < tempVector.length; i++)
            {
                this[p + i] = tempVector[i];
            }
        }

        /// <summary>
        ///     Gets a section of the vector.
        /// </summary>
        /// <param name="ent">The ent.</param>
        /// <param name="count">The count.</param>
        /// <returns></returns>
        internal Vector ExtractVector(int ent, int count)
        {
            var tempVector = new Vector(count);

            for (var i = 0; i < count; i++)
            {
                // Reads count entries from position ent onward, for example ent 3 and count 2 give
                // entries 3 and 4.
                tempVector[i] = this[ent + i];
            }

            return tempVector;
        }

        public new static Vector Read(ref BinaryReader reader, ref Dictionary<int, object> references,
            bool checkReferences = true)
        {
            // The flag says whether a vector body follows; when it is false an empty vector with
            // null data is returned.
            var hasData = reader.ReadBoolean();
            var vector = new Vector();
            if (hasData)
            {
                vector = vector.ReadFile(ref reader, ref references, checkReferences);
            }

            return vector;
        }

        public Vector ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references,
            bool checkReferences = true)
        {
            var id = -1;

            if (checkReferences)
            {
                id = reader.ReadInt32();

                // The check on checkReferences is always true here because this block only runs
                // when it is set; a known id returns the instance already read, so shared
                // references come back as one object.
                if (references.ContainsKey(id) && checkReferences)
                {
                    return (Vector)references[id];
                }

                if (checkReferences)
                {
                    // The instance is registered before its contents are read, so a later
                    // reference to the same id inside this record resolves to this object.
                    references.Add(id, this);
                }
            }

            // Type name and version are read only to move the reader past them; they must stay in
            // the same order as WriteFile writes them.
            var typeName = reader.ReadString();
            var version = reader.ReadString();

            // False is passed so the base part writes and reads no id of its own; the id above
            // covers the whole object.
            base.ReadFile(ref reader, ref references, false);

            length = reader.ReadInt32();
            // The array is rebuilt from the stored length, so length and data always agree after
            // reading.
            data = new double[length];

            for (var i = 0; i < length; i++)
            {
                data[i] = reader.ReadDouble();
            }

            return this;
        }

        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references,
            bool checkReferences = true)
        {
            // A vector already written is stored as its id only, which ReadFile turns back into
            // the shared instance.
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }

            if (checkReferences)
            {
                // Ids are handed out in write order starting at zero, so the first new vector gets
                // 0, the next 1, and so on.
                var id = references.Count;

                references.Add(this, id);
                writer.Write(id);
            }

            var type = typeof(Vector);
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());

            base.WriteFile(ref writer, ref references, false);

            writer.Write(length);
            for (var i = 0; i < length; i++)
            {
                writer.Write(data[i]);
            }
        }
    }
}
