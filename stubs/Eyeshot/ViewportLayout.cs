// Stand-in for devDept Eyeshot's viewport control and its parts (a renderer that is not rebuilt): only the members CallaDor calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace devDept.Eyeshot
{
    /// <summary>
    /// The 3D view, a WPF control that draws nothing. It holds the entities and layers it is given;
    /// view and render calls do nothing. DoWork runs a work unit at once, on the calling thread.
    /// </summary>
    public class ViewportLayout : System.Windows.Controls.Control
    {
        public EntityList Entities { get; } = new EntityList();
        public LayerCollection Layers { get; } = new LayerCollection();
        public List<Viewport> Viewports { get; } = new List<Viewport>();
        public Camera Camera { get; } = new Camera();
        public HiddenLinesSettings HiddenLines { get; } = new HiddenLinesSettings();
        public rendererType Renderer { get; set; }
        public displayType DisplayMode { get; set; }

        /// <summary>Size in pixels for RenderToBitmap; when empty, the control's laid-out size is used.</summary>
        public System.Drawing.Size Size { get; set; }

        public bool AskForHardwareAcceleration { get; set; }
        public bool UseShaders { get; set; }

        public void CreateControl()
        {
        }

        public void InitializeViewports()
        {
        }

        public void SetView(viewType view)
        {
        }

        public void ZoomFit()
        {
        }

        public void Invalidate()
        {
        }

        /// <summary>Takes the licence key and does nothing with it.</summary>
        public void Unlock(string key)
        {
        }

        /// <summary>
        /// Runs the unit's DoWork and then its WorkCompleted(this), both at once on the calling
        /// thread, so the unit's results are there when this returns. An exception from DoWork
        /// goes to the caller and WorkCompleted is not run.
        /// </summary>
        public void DoWork(WorkUnit workUnit)
        {
            using (var worker = new BackgroundWorker())
            {
                workUnit.DoWork(worker, new DoWorkEventArgs(null));
            }
            workUnit.WorkCompleted(this);
        }

        /// <summary>
        /// A blank (white) bitmap of the control's size: Size when set, else the laid-out size,
        /// at least 1 × 1. The factor is taken and not applied.
        /// </summary>
        public System.Drawing.Bitmap RenderToBitmap(int factor)
        {
            int width = Size.Width, height = Size.Height;
            if (width <= 0 || height <= 0)
            {
                width = (int)Math.Round(ActualWidth);
                height = (int)Math.Round(ActualHeight);
            }
            var bitmap = new System.Drawing.Bitmap(Math.Max(1, width), Math.Max(1, height));
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.Clear(System.Drawing.Color.White);
            }
            return bitmap;
        }
    }

    /// <summary>One view inside a ViewportLayout; its settings are kept and not used.</summary>
    public class Viewport
    {
        public Camera Camera { get; } = new Camera();
        public ViewCubeIcon ViewCubeIcon { get; set; } = new ViewCubeIcon();
        public devDept.Graphics.BackgroundSettings Background { get; set; } = new devDept.Graphics.BackgroundSettings();
        public List<ToolBar> ToolBars { get; } = new List<ToolBar>();

        public void UpdateViewportLayout()
        {
        }
    }

    public class Camera
    {
        internal Camera()
        {
        }

        public devDept.Graphics.projectionType ProjectionMode { get; set; }
    }

    /// <summary>The hidden-line display settings of a ViewportLayout.</summary>
    public class HiddenLinesSettings
    {
        internal HiddenLinesSettings()
        {
        }

        public bool DashedHiddenLines { get; set; }
    }

    public class ViewCubeIcon
    {
        public string BackText { get; set; }
        public string FrontText { get; set; }
        public bool Lighting { get; set; }
    }

    public class ToolBar
    {
        private ToolBar()
        {
        }

        public static ToolBar GetDefaultToolBar()
        {
            return new ToolBar();
        }
    }

    public class Layer
    {
        /// <summary>The name is taken and not kept (nobody reads it back).</summary>
        public Layer(string name, System.Drawing.Color color)
        {
            Color = color;
        }

        public System.Drawing.Color Color { get; set; }
        public bool Visible { get; set; } = true;
    }

    /// <summary>The layers of a ViewportLayout; a layer's index is its place in the order they were added.</summary>
    public class LayerCollection
    {
        private readonly List<Layer> _layers = new List<Layer>();

        public Layer this[int index]
        {
            get { return _layers[index]; }
        }

        /// <summary>Adds the layer and returns its index.</summary>
        public int Add(Layer layer)
        {
            _layers.Add(layer);
            return _layers.Count - 1;
        }

        /// <summary>Removes every layer; a non-null defaultLayer is then added back as layer 0.</summary>
        public void Clear(Layer defaultLayer)
        {
            _layers.Clear();
            if (defaultLayer != null) _layers.Add(defaultLayer);
        }
    }

    public enum viewType
    {
        Isometric
    }

    public enum displayType
    {
        HiddenLines
    }

    public enum rendererType
    {
        OpenGL
    }

    public enum sweepMethodType
    {
        RotationalFrenet
    }

    /// <summary>Passed to Solid.DrawEdges; the stand-in never draws, so it carries nothing.</summary>
    public class DrawParams
    {
    }

    /// <summary>Passed to Solid.DrawSilhouettes; the stand-in never draws, so it carries nothing.</summary>
    public class DrawSilhouettesParams
    {
    }
}
