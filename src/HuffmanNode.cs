/// <summary>
/// Decoding tree node: a 0 bit goes Left, a 1 bit Right, and leaves carry Symbol.
/// </summary>
internal sealed class HuffmanNode {

    internal bool IsLeaf;
    internal ushort Symbol;
    internal HuffmanNode Left;
    internal HuffmanNode Right;

    public HuffmanNode() {
    }
}
