// Stand-in for devDept Eyeshot's graphics settings (a renderer that is not rebuilt): only the members CallaDor calls.
using System.Windows.Media;

namespace devDept.Graphics
{
    public enum projectionType
    {
        Perspective,
        Orthographic
    }

    public enum backgroundStyleType
    {
        CubicGradient
    }

    /// <summary>A viewport's background; kept and not drawn.</summary>
    public class BackgroundSettings
    {
        public Brush TopColor { get; set; }
        public Brush BottomColor { get; set; }
        public Brush IntermediateColor { get; set; }
        public double IntermediateColorPosition { get; set; }
        public backgroundStyleType StyleMode { get; set; }
    }
}
