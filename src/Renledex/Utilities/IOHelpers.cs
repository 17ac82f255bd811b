/*
 * Writes length-prefixed collections to a RenledexWriter and reads them back from a BinaryReader.
 * It also compares dotted version strings. Each Write method emits an Int32 count, or rows then
 * columns for 2D arrays, followed by the elements in order, and the matching Read method must
 * consume exactly that layout. Null arrays are written as empty, so they come back as zero-length
 * arrays rather than null. The array readers call CheckLength before allocating, so a bad count
 * fails before any large allocation.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;

namespace Renledex.Utilities {
    public static class IOHelpers {
        /// <summary>
        /// Returns true only when v1 is strictly newer than v2, comparing the dot-separated parts
        /// as integers from left to right. A missing part counts as 0, so "1.2" equals "1.2.0", and
        /// equal versions fall through to false. Example: "1.10" against "1.9" gives 1 = 1, then 10
        /// &gt; 9, so the result is true.
        /// </summary>
        public static bool IsVersionNewer(string v1, string v2) {
            string[] parts1 = v1.Split(new[] { '.' });
            string[] parts2 = v2.Split(new[] { '.' });
            int count = Math.Max(parts1.Count<string>(), parts2.Count<string>());
            for (int index = 0; index < count; index++) {
                int value1 = 0;
                if (index < parts1.Count<string>()) {
                    // TryParse leaves value1 at 0 when parsing fails, so ignoring its result makes
                    // a non-numeric part such as "x" in "1.x" count as zero.
                    int.TryParse(parts1[index], out value1);
                }
                int value2 = 0;
                if (index < parts2.Count<string>()) {
                    int.TryParse(parts2[index], out value2);
                }
                if (value1 > value2) {
                    return true;
                }
                if (value1 < value2) {
                    return false;
                }
            }
            return false;
        }

        // Function to write Arraylist using floats rather than doubles
        public static void WriteFloatArrayList(ArrayList output, ref RenledexWriter writer) {
            // Each element is unboxed with a (float) cast, so the list must hold boxed floats; a
            // boxed double or int throws InvalidCastException.
            int count = output.Count;
            writer.Write(count);
            // The cast selects BinaryWriter's float overload, storing a 4-byte single that
            // ReadFloatArrayList reads back with ReadSingle.
            for (int index = 0; index < count; index++) {
                ((BinaryWriter)writer).Write((float)output[index]);
            }
        }

        /// <summary>
        /// Reads the Int32 count and then that many singles into a list of boxed floats. A count of
        /// zero or less yields an empty list because the loop never runs.
        /// </summary>
        public static ArrayList ReadFloatArrayList(ref BinaryReader reader) {
            int capacity = reader.ReadInt32();
            ArrayList list = new ArrayList();
            for (int index = 0; index < capacity; index++) {
                list.Add(reader.ReadSingle());
            }
            return list;
        }

        /// <summary>
        /// Elements are cast to string, so a non-string element throws InvalidCastException partway
        /// through writing.
        /// </summary>
        public static void WriteStringArrayList(ArrayList output, ref RenledexWriter writer) {
            int count = output.Count;
            writer.Write(count);
            for (int index = 0; index < count; index++) {
                writer.Write((string)output[index]);
            }
        }

        public static ArrayList ReadStringArrayList(ref BinaryReader reader) {
            int capacity = reader.ReadInt32();
            ArrayList list = new ArrayList();
            for (int index = 0; index < capacity; index++) {
                list.Add(reader.ReadString());
            }
            return list;
        }

        public static void WriteDoubleArray(double[] output, ref RenledexWriter writer) {
            // Replacing null with an empty array writes a count of 0, so ReadDoubleArray returns a
            // zero-length array for it.
            if (output == null) {
                output = new double[0];
            }
            int length = output.Length;
            writer.Write(length);
            for (int index = 0; index < length; index++) {
                writer.Write(output[index]);
            }
        }

        /// <summary>
        /// Throws InvalidDataException for a negative count. On a seekable stream it also throws
        /// EndOfStreamException when count * elementSize exceeds the bytes left after the current
        /// position. Example: 10 doubles need 80 bytes, so with 50 bytes left it throws before the
        /// caller allocates. Non-seekable streams get only the negative check.
        /// </summary>
        private static void CheckLength(BinaryReader reader, long count, int elementSize) {
            if (count < 0) {
                throw new InvalidDataException("Negative length in stream.");
            }
            Stream stream = reader.BaseStream;
            if (stream.CanSeek && count * elementSize > stream.Length - stream.Position) {
                throw new EndOfStreamException();
            }
        }

        public static double[] ReadDoubleArray(ref BinaryReader reader) {
            int length = reader.ReadInt32();
            // The check runs before new double[length], so a corrupt count cannot trigger a huge
            // allocation on a seekable stream.
            CheckLength(reader, length, sizeof(double));
            double[] output = new double[length];
            for (int index = 0; index < length; index++) {
                output[index] = reader.ReadDouble();
            }
            return output;
        }

        public static void WriteDouble2DArray(double[,] output, ref RenledexWriter writer) {
            if (output == null) {
                output = new double[0, 0];
            }
            int rows = output.GetLength(0);
            int columns = output.GetLength(1);
            writer.Write(rows);
            writer.Write(columns);
            // Elements are written row by row, which is the same order ReadDouble2DArray fills
            // them.
            for (int row = 0; row < rows; row++) {
                for (int column = 0; column < columns; column++) {
                    writer.Write(output[row, column]);
                }
            }
        }

        public static double[,] ReadDouble2DArray(ref BinaryReader reader) {
            int rows = reader.ReadInt32();
            int columns = reader.ReadInt32();
            // An elementSize of 0 makes these two calls check only that each dimension is
            // non-negative; the byte check is done on the product below.
            CheckLength(reader, rows, 0);
            CheckLength(reader, columns, 0);
            // The product is taken as long so large dimensions don't wrap in int before the
            // comparison. Example: 3 rows by 4 columns need 12 * 8 = 96 remaining bytes.
            CheckLength(reader, (long)rows * columns, sizeof(double));
            double[,] output = new double[rows, columns];
            for (int row = 0; row < rows; row++) {
                for (int column = 0; column < columns; column++) {
                    output[row, column] = reader.ReadDouble();
                }
            }
            return output;
        }

        // Function to read & write float arrays rather than double arrays
        public static void WriteFloatArray(float[] output, ref RenledexWriter writer) {
            if (output == null) {
                output = new float[0];
            }
            int length = output.Length;
            writer.Write(length);
            // As in WriteFloatArrayList, casting to BinaryWriter picks the 4-byte float overload
            // that ReadFloatArray pairs with ReadSingle.
            for (int index = 0; index < length; index++) {
                ((BinaryWriter)writer).Write(output[index]);
            }
        }

        public static float[] ReadFloatArray(ref BinaryReader reader) {
            int length = reader.ReadInt32();
            CheckLength(reader, length, sizeof(float));
            float[] output = new float[length];
            for (int index = 0; index < length; index++) {
                output[index] = reader.ReadSingle();
            }
            return output;
        }

        public static void WriteFloat2DArray(float[,] output, ref RenledexWriter writer) {
            if (output == null) {
                output = new float[0, 0];
            }
            int rows = output.GetLength(0);
            int columns = output.GetLength(1);
            writer.Write(rows);
            writer.Write(columns);
            for (int row = 0; row < rows; row++) {
                for (int column = 0; column < columns; column++) {
                    ((BinaryWriter)writer).Write(output[row, column]);
                }
            }
        }

        public static float[,] ReadFloat2DArray(ref BinaryReader reader) {
            int rows = reader.ReadInt32();
            int columns = reader.ReadInt32();
            CheckLength(reader, rows, 0);
            CheckLength(reader, columns, 0);
            // Same dimension and byte checks as ReadDouble2DArray, using 4 bytes per float.
            CheckLength(reader, (long)rows * columns, sizeof(float));
            float[,] output = new float[rows, columns];
            for (int row = 0; row < rows; row++) {
                for (int column = 0; column < columns; column++) {
                    output[row, column] = reader.ReadSingle();
                }
            }
            return output;
        }

        public static void WriteIntArray(int[] output, ref RenledexWriter writer) {
            if (output == null) {
                output = new int[0];
            }
            int length = output.Length;
            writer.Write(length);
            for (int index = 0; index < length; index++) {
                writer.Write(output[index]);
            }
        }

        public static int[] ReadIntArray(ref BinaryReader reader) {
            int length = reader.ReadInt32();
            CheckLength(reader, length, sizeof(int));
            int[] output = new int[length];
            for (int index = 0; index < length; index++) {
                output[index] = reader.ReadInt32();
            }
            return output;
        }

        public static void WriteUIntArray(uint[] output, ref RenledexWriter writer) {
            if (output == null) {
                output = new uint[0];
            }
            int length = output.Length;
            writer.Write(length);
            // The cast selects BinaryWriter's uint overload, which ReadUIntArray reads back with
            // ReadUInt32.
            for (int index = 0; index < length; index++) {
                ((BinaryWriter)writer).Write(output[index]);
            }
        }

        public static uint[] ReadUIntArray(ref BinaryReader reader) {
            int length = reader.ReadInt32();
            CheckLength(reader, length, sizeof(uint));
            uint[] output = new uint[length];
            for (int index = 0; index < length; index++) {
                output[index] = reader.ReadUInt32();
            }
            return output;
        }

        public static void WriteStringArray(string[] output, ref RenledexWriter writer) {
            if (output == null) {
                output = new string[0];
            }
            int length = output.Length;
            writer.Write(length);
            for (int index = 0; index < length; index++) {
                writer.Write(output[index]);
            }
        }

        public static string[] ReadStringArray(ref BinaryReader reader) {
            int length = reader.ReadInt32();
            // Each string read by ReadString consumes at least one length byte, so 1 is the
            // smallest possible element size. This only rejects counts larger than the bytes
            // remaining.
            CheckLength(reader, length, 1);
            string[] output = new string[length];
            for (int index = 0; index < length; index++) {
                output[index] = reader.ReadString();
            }
            return output;
        }
    }
}
