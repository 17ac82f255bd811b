/*
 * Decompresses a bit-packed stream of blocks into bytes, pulled through Inflater.Read. Read
 * alternates between ReadBlockHeader, which picks the block kind and sets up its trees or byte
 * count, and ReadBlockData, which either copies stored bytes or decodes Huffman symbols into
 * literals and back-references. BitReader hands out bits least-significant first and counts
 * consumed bits in position. OutputWindow keeps a circular history of every produced byte so
 * back-references can be resolved. A match cut short by a full caller buffer is kept in
 * pendingLength and pendingDistance and finished on the next call, so output can be taken in any
 * chunk size.
 */
using System;
using System.IO;
using System.Runtime.Versioning;

internal sealed class DeflateReader {
    /// <summary>
    /// Copies in 4096-byte chunks and stops at the first 0 from Read, which Read returns only after
    /// the final block has been consumed.
    /// </summary>
    public static void CopyStream(Stream source, Stream destination) {
        byte[] buffer = new byte[4096];
        DeflateReader.Inflater stream = new DeflateReader.Inflater(source);
        int count;
        while ((count = stream.Read(buffer, 0, buffer.Length)) > 0) {
            destination.Write(buffer, 0, count);
        }
    }

    public DeflateReader() {
    }

    /// <summary>
    /// Pull-based decoder whose block state persists between Read calls.
    /// </summary>
    public sealed class Inflater {
        private BitReader bits;
        private BlockTrees trees;
        private bool lastBlock;
        private int storedRemaining;
        private long blockStart;
        private long blockEnd;
        private bool finished;
        /// <summary>
        /// Bytes of the current back-reference still to emit; nonzero only when the caller's buffer
        /// filled mid-match.
        /// </summary>
        private int pendingLength;
        private bool endOfBlock;
        /// <summary>
        /// History that back-references copy from; a distance larger than its capacity is rejected.
        /// </summary>
        private OutputWindow window = new OutputWindow(32769);
        /// <summary>
        /// -1 means no block is active, so the next Read must parse a header first.
        /// </summary>
        private int blockType = -1;
        private int pendingDistance = -1;

        public Inflater(Stream s) {
            bits = new BitReader(s);
        }

        /// <summary>
        /// Returns fewer than count bytes only once the last block has ended, and 0 on every call
        /// after that.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count) {
            if (count == 0) {
                return 0;
            }
            if (finished) {
                return 0;
            }
            int total = 0;
            while (total < count) {
                // A false header read means the previous block was flagged last, so the stream is
                // finished.
                while (blockType < 0 && !finished) {
                    finished = !ReadBlockHeader();
                }
                if (finished) {
                    break;
                }
                int n = ReadBlockData(buffer, offset + total, count - total);
                if (n > 0) {
                    total += n;
                } else {
                    // An exhausted block yields 0 bytes, and clearing blockType makes the next
                    // pass read a fresh header.
                    blockType = -1;
                }
            }
            return total;
        }

        /// <summary>
        /// Reads a 1-bit last-block flag and a 4-bit block type, then sets up state for that type;
        /// returns false only when the previous block was the last.
        /// </summary>
        private bool ReadBlockHeader() {
            if (lastBlock) {
                return false;
            }
            blockStart = bits.position;
            lastBlock = bits.ReadBits(1) > 0;
            blockType = bits.ReadBits(4);
            if (blockType == 3) {
                // Stored bytes start on a byte boundary, so the unread bits of the current byte
                // are dropped before the 16-bit count.
                bits.AlignToByte();
                storedRemaining = bits.ReadBits(16) ^ 51477;
                trees = null;
                // Setting endOfBlock keeps ReadBlockData off the Huffman path; a stored block ends
                // when storedRemaining reaches 0.
                endOfBlock = true;
            } else if (blockType == 2) {
                storedRemaining = 0;
                // Fixed-code blocks share one prebuilt tree pair instead of reading code lengths.
                trees = DeflateTables.ql;
                endOfBlock = false;
            } else if (blockType == 6) {
                CodeEntry[] literalCodes;
                CodeEntry[] distanceCodes;
                ReadDynamicCodes(bits, out literalCodes, out distanceCodes);
                storedRemaining = 0;
                // Dynamic blocks get new trees built from the code lengths in their own header.
                trees = DeflateTables.qv(literalCodes, distanceCodes);
                endOfBlock = false;
            }
            blockEnd = bits.position;
            return true;
        }

        /// <summary>
        /// Writes up to count bytes at offset, mirrors each into window, and returns how many were
        /// written; 0 means the block has nothing left.
        /// </summary>
        private int ReadBlockData(byte[] buffer, int offset, int count) {
            int start = offset;
            if (blockType == 3) {
                if (storedRemaining > 0) {
                    // Example: a request for 10 bytes with 4 stored bytes left copies 4 and leaves
                    // storedRemaining 0, so the next call returns 0.
                    int n = Math.Min(count, storedRemaining);
                    bits.ReadRaw(buffer, offset, n);
                    window.WriteBytes(buffer, offset, n);
                    storedRemaining -= n;
                    count -= n;
                    offset += n;
                }
            } else if (!endOfBlock) {
                // Finishing the cut-short match first keeps output order; pendingDistance still
                // holds because window has advanced by exactly the bytes already emitted.
                if (pendingLength > 0) {
                    CopyMatch(buffer, ref offset, ref count);
                }
                while (count > 0) {
                    int symbol = ReadSymbol(bits, trees.LiteralTree);
                    // Symbol 256 closes the block; endOfBlock stays set, so the next call returns
                    // 0.
                    endOfBlock = symbol == 256;
                    if (endOfBlock) {
                        break;
                    }
                    // Symbols below 256 are literal bytes, and 257 to 285 start a back-reference.
                    if (symbol < 256) {
                        buffer[offset++] = (byte) symbol;
                        window.WriteByte((byte) symbol);
                        count--;
                    } else if (symbol <= 285) {
                        int length = ReadLength(bits, symbol);
                        pendingDistance = ReadDistance(bits, trees.DistanceTree);
                        // A distance must be at least 1, fit inside the window and not reach back
                        // past the first byte ever produced.
                        if (pendingDistance <= 0 || pendingDistance > window.size || pendingDistance > window.totalWritten) {
                            throw new InvalidDataException("Invalid back-reference distance.");
                        }
                        pendingLength = length;
                        CopyMatch(buffer, ref offset, ref count);
                    }
                }
            }
            blockEnd = bits.position;
            return offset - start;
        }

        /// <summary>
        /// Emits min(pendingLength, count) bytes of the match and leaves the rest in pendingLength.
        /// When the distance is shorter than the length the source overlaps the output, so one
        /// chunk of distance bytes is read and repeated. Example: distance 3, length 7 writes the
        /// 3-byte chunk twice, then its first byte. Every copy also goes into window so that later
        /// matches can see it.
        /// </summary>
        private void CopyMatch(byte[] buffer, ref int offset, ref int count) {
            int length = Math.Min(pendingLength, count);
            byte[] chunk = window.CopyFromHistory(pendingDistance, Math.Min(length, pendingDistance));
            count = count - length;
            pendingLength = pendingLength - length;
            while (length > chunk.Length) {
                Array.Copy(chunk, 0, buffer, offset, chunk.Length);
                offset = offset + chunk.Length;
                length -= chunk.Length;
                window.WriteBytes(chunk, 0, chunk.Length);
            }
            Array.Copy(chunk, 0, buffer, offset, length);
            offset = offset + length;
            window.WriteBytes(chunk, 0, length);
        }

        /// <summary>
        /// Decodes and discards up to count bytes; returns true if all were skipped and false if
        /// the stream ended first.
        /// </summary>
        public bool Skip(int count) {
            byte[] buffer = new byte[1024];
            int read;
            while (count > 0 && (read = Read(buffer, 0, Math.Min(1024, count))) > 0) {
                count -= read;
            }
            return count <= 0;
        }

        /// <summary>
        /// Decodes and discards everything left, leaving the reader finished.
        /// </summary>
        public void Drain() {
            byte[] buffer = new byte[1024];
            while (Read(buffer, 0, 1024) > 0) {
            }
        }

        /// <summary>
        /// Walks from the root one bit per level, 0 to Left and 1 to Right, until a leaf; a missing
        /// child means the bits match no code.
        /// </summary>
        private static int ReadSymbol(BitReader reader, HuffmanNode node) {
            while (node != null && !node.IsLeaf) {
                if (reader.ReadBits(1) > 0) {
                    node = node.Right;
                } else {
                    node = node.Left;
                }
            }
            if (node == null) {
                throw new InvalidDataException("Invalid code in compressed data.");
            }
            return node.Symbol;
        }

        /// <summary>
        /// When extraBits is positive, that many further bits are read as an unsigned value and
        /// added to length as filled in for symbol.
        /// </summary>
        private static int ReadLength(BitReader reader, int symbol) {
            int length;
            int extraBits;
            DeflateTables.qy(symbol, out length, out extraBits);
            if (extraBits > 0) {
                return length + reader.ReadBits(extraBits);
            }
            return length;
        }

        /// <summary>
        /// The decoded code indexes DeflateTables.qp and qq; a code past the end of either array is
        /// rejected before indexing.
        /// </summary>
        private static int ReadDistance(BitReader reader, HuffmanNode tree) {
            int code = ReadSymbol(reader, tree);
            if (code >= DeflateTables.qp.Length || code >= DeflateTables.qq.Length) {
                throw new InvalidDataException("Invalid distance code.");
            }
            int distance = DeflateTables.qp[code];
            int extraBits = DeflateTables.qq[code];
            if (extraBits > 0) {
                return distance + reader.ReadBits(extraBits);
            }
            return distance;
        }

        /// <summary>
        /// Header layout: 5 bits for the literal count minus 257, 5 for the distance count minus 1,
        /// 4 for the code-length count minus 4. Example: fields 29, 29 and 15 give 286 literal
        /// codes, 30 distance codes and 19 code-length entries.
        /// </summary>
        private void ReadDynamicCodes(BitReader reader, out CodeEntry[] literalCodes, out CodeEntry[] distanceCodes) {
            int literalCount = reader.ReadBits(5) + 257;
            int distanceCount = reader.ReadBits(5) + 1;
            int codeLengthCount = reader.ReadBits(4) + 4;
            int[] order = DeflateTables.qm;
            int[] codeLengths = new int[19];
            for (int k = 0; k < codeLengthCount; k++) {
                // The k-th 3-bit value goes to the index named by the k-th entry of
                // DeflateTables.qm; indices not reached keep length 0.
                codeLengths[order[k]] = reader.ReadBits(3);
            }
            HuffmanNode codeLengthTree = DeflateTables.qw(DeflateTables.qt(codeLengths));
            // Literal and distance lengths arrive as one sequence, so a repeat run may cross from
            // one set into the other; the first literalCount entries are split off below.
            int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);
            literalCodes = new CodeEntry[literalCount];
            for (int k = 0; k < literalCount; k++) {
                literalCodes[k].Length = lengths[k];
            }
            DeflateTables.qu(literalCodes);
            distanceCodes = new CodeEntry[distanceCount];
            for (int k = 0; k < distanceCount; k++) {
                distanceCodes[k].Length = lengths[k + literalCount];
            }
            DeflateTables.qu(distanceCodes);
        }

        /// <summary>
        /// Symbols 0 to 15 are lengths themselves; 16 repeats the previous length 3 to 6 times, 17
        /// gives 3 to 10 zeros and 18 gives 11 to 138 zeros.
        /// </summary>
        private static int[] ReadCodeLengths(BitReader reader, HuffmanNode tree, int count) {
            int[] lengths = new int[count];
            int index = 0;
            while (index < count) {
                int symbol = ReadSymbol(reader, tree);
                if (symbol < 16) {
                    lengths[index] = symbol;
                } else if (symbol == 16) {
                    int repeat = reader.ReadBits(2) + 3;
                    // A 16 needs an earlier entry to copy, and no run may extend past count.
                    if (index == 0 || index + repeat > count) {
                        throw new InvalidDataException("Invalid code length repeat.");
                    }
                    for (int k = 0; k < repeat; k++) {
                        lengths[index + k] = lengths[index - 1];
                    }
                    // Each run advances one less than it covers because the shared index++ below
                    // takes the last step; example: a 16 with extra bits 1 fills 4 entries and
                    // moves index by 4.
                    index += repeat - 1;
                } else if (symbol == 17) {
                    int zeros = reader.ReadBits(3) + 3;
                    if (index + zeros > count) {
                        throw new InvalidDataException("Invalid code length repeat.");
                    }
                    // Zeros need no writes, since a new int array already holds 0.
                    index += zeros - 1;
                } else if (symbol == 18) {
                    int zeros = reader.ReadBits(7) + 11;
                    if (index + zeros > count) {
                        throw new InvalidDataException("Invalid code length repeat.");
                    }
                    index += zeros - 1;
                }
                index++;
            }
            return lengths;
        }
    }

    /// <summary>
    /// Loads bytes from the stream only when needed, returns bits least-significant first and
    /// counts every consumed or discarded bit in position.
    /// </summary>
    private sealed class BitReader {
        /// <summary>
        /// buffer holds the loaded bits, bitIndex is the next unread bit in it and bitCount is how
        /// many bits it holds.
        /// </summary>
        private uint buffer;
        private int bitIndex;
        private int bitCount;
        private Stream stream;
        internal long position;

        internal BitReader(Stream s) {
            stream = s;
        }

        internal int ReadBits(int n) {
            position += n;
            int missing = n - (bitCount - bitIndex);
            while (missing > 0) {
                // At end of stream ReadByte returns -1, and the checked conversion to uint throws
                // OverflowException.
                buffer = buffer | checked((uint) stream.ReadByte()) << bitCount;
                bitCount += 8;
                missing -= 8;
            }
            // Example: with bitIndex 6, bitCount 8 and n 3, one byte is loaded above the first and
            // bits 6 to 8 are returned; compaction then shifts by 9, leaving bitCount 7 and
            // bitIndex 0.
            int result = (int) (buffer >> bitIndex) & ((1 << n) - 1);
            bitIndex += n;
            if (bitCount == bitIndex) {
                bitCount = bitIndex = 0;
                buffer = 0;
                return result;
            }
            if (bitIndex >= 8) {
                buffer >>= bitIndex;
                bitCount -= bitIndex;
                bitIndex = 0;
            }
            return result;
        }

        /// <summary>
        /// Bytes load only on demand, so fewer than 8 bits stay unread and all of them lie in the
        /// last loaded byte; dropping them lands on the next byte boundary.
        /// </summary>
        internal void AlignToByte() {
            if (bitCount != bitIndex) {
                position += bitCount - bitIndex;
            }
            bitCount = bitIndex = 0;
            buffer = 0;
        }

        /// <summary>
        /// Reads straight from the stream past the bit buffer, so it must follow AlignToByte;
        /// position advances 8 bits per byte actually returned.
        /// </summary>
        internal void ReadRaw(byte[] b, int off, int len) {
            int num = stream.Read(b, off, len);
            position += num << 3;
        }
    }

    /// <summary>
    /// Circular store of the last size bytes produced; pos is the next write index and totalWritten
    /// counts every byte ever written.
    /// </summary>
    private sealed class OutputWindow {
        private byte[] data;
        private int pos;
        internal int size;
        internal long totalWritten;

        internal OutputWindow(int binSize) {
            size = binSize;
            data = new byte[binSize];
        }

        internal void WriteByte(byte a) {
            data[pos++] = a;
            if (pos >= size) {
                pos = 0;
            }
            totalWritten++;
        }

        /// <summary>
        /// Example with size 8, pos 6, count 5: 2 bytes fill indices 6 and 7, 3 wrap to indices 0
        /// to 2, and pos becomes 3. A write of size bytes or more keeps only its last size bytes.
        /// </summary>
        internal void WriteBytes(byte[] source, int offset, int count) {
            totalWritten += count;
            if (count >= size) {
                Array.Copy(source, offset + count - size, data, 0, size);
                pos = 0;
                return;
            }
            if (pos + count > size) {
                int first = size - pos;
                int rest = pos + count - size;
                Array.Copy(source, offset, data, pos, first);
                Array.Copy(source, offset + first, data, 0, rest);
                pos = rest;
                return;
            }
            Array.Copy(source, offset, data, pos, count);
            pos += count;
            if (pos == size) {
                pos = 0;
            }
        }

        /// <summary>
        /// Returns length bytes starting distance bytes before pos; callers keep length at most
        /// distance, so the read never passes pos. Example with size 8, pos 2, distance 5, length
        /// 4: indices 5 to 7, then index 0.
        /// </summary>
        internal byte[] CopyFromHistory(int distance, int length) {
            byte[] result = new byte[length];
            if (pos >= distance) {
                Array.Copy(data, pos - distance, result, 0, length);
                return result;
            }
            int wrapped = distance - pos;
            if (wrapped < length) {
                Array.Copy(data, size - wrapped, result, 0, wrapped);
                Array.Copy(data, 0, result, wrapped, length - wrapped);
            } else {
                Array.Copy(data, size - wrapped, result, 0, length);
            }
            return result;
        }
    }
}
