/// <summary>
/// Declares value kinds, an object payload tagged with a kind, two channel modes numbered from 1,
/// and an invoke contract.
/// </summary>
internal enum ValueKind
{
    None = 0,
    Primary,
    Secondary,
    Tertiary
}
internal struct TaggedValue
{
    public ValueKind Kind;
    public object Payload;
}
internal enum ChannelMode
{
    Primary = 1,
    Secondary
}
internal interface IInvoker
{
    object Invoke(object target, object[] args);
}
