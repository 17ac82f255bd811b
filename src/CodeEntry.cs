/// <summary>
/// Pairs an offset with a code bit length; the reader fills in only Length.
/// </summary>
internal struct CodeEntry {
	public int Offset;
	public int Length;
}
