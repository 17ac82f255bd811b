/// <summary>
/// Holds the two Huffman trees the reader decodes a block with: literal/length symbols and
/// distances.
/// </summary>
internal sealed class BlockTrees {
    internal HuffmanNode LiteralTree;
    internal HuffmanNode DistanceTree;

    public BlockTrees() {
    }
}
