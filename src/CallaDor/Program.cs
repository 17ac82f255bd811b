/*
 * A trace listener that accepts messages and discards them, since both overrides have empty
 * bodies.
 */
namespace CallaDor
{
    using System.Diagnostics;

    public class DebugTraceListener : TraceListener
    {
        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
        }
    }
}
