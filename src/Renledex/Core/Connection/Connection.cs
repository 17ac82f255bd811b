/*
 * Models a connection in which a jumper plate is welded between two embedded stud plates, holding
 * the plates, welds, joint settings and load components as bindable properties. Each child object
 * is stored through SetField with a handler that re-raises its changes under a prefixed name. Each
 * setter also pushes the new plate or weld into the matching WeldedConnection, once that weld
 * exists. JointOrientation, JumperType and SymmetricConnection change what other getters return:
 * with no joint the jumper always reads as a flat plate, and in symmetric mode the right-side
 * getters return the left-side objects. The Get...Location methods turn these dimensions into
 * axis-aligned boxes in one frame, with the left side ending at x = 0, the right side starting at
 * x = JointWidth and the top surface at z = 0. DrawLoading renders a scaled plan of the right side
 * with load direction symbols onto a WPF canvas.
 */
using Renledex.Core.Entity;
using Renledex.Utilities;
using System;
using System.Xml.Serialization;
using Renledex.Core.Geometry;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Line = System.Windows.Shapes.Line;
using Point = System.Windows.Point;
using Polygon = System.Windows.Shapes.Polygon;

namespace Renledex.Core.Connection
{
    [Serializable]
    public class Connection : StaticEntity
    {
        /// <summary>
        /// The two welded assemblies both use JumperPlate as their small plate, and each takes one
        /// stud plate and one plate weld; the property setters below keep those references current.
        /// </summary>
        WeldedConnection leftWeld;
        WeldedConnection rightWeld;
        JumperTypes jumperType;
        JointOrientations jointOrientation;
        double jointWidth;
        Plate jumperPlate;

        EmbeddedStudPlate leftStudPlate;
        EmbeddedStudPlate rightStudPlate;

        Weld leftPlateWeld;
        Weld rightPlateWeld;
        /// <summary>
        /// Each load array holds the x, y and z components at indexes 0, 1 and 2, exposed through
        /// the DL, LL, WL and EQ properties.
        /// </summary>
        double[] deadLoad = new double[3];
        double[] liveLoad = new double[3];
        double[] windLoad = new double[3];
        double[] earthquakeLoad = new double[3];
        /// <summary>
        /// Starts true, but the constructor sets it to false, so a new connection is asymmetric.
        /// </summary>
        bool symmetricConnection = true;

        /// <summary>
        /// Order matters here. JointOrientation is set before the stud plates exist, which works
        /// only because PerpendicularJoint skips the NoJoint branch that reads LeftStudPlate. The
        /// welds are built last, so the plate and weld setters find LeftWeld and RightWeld null and
        /// skip the hand-off; the WeldedConnection constructors receive the objects directly
        /// instead.
        /// </summary>
        public Connection() : base()
        {
            // Members
            SymmetricConnection = false;

            // Properties
            JointWidth = 0.5;
            JointOrientation = JointOrientations.PerpendicularJoint;
            JumperPlate = new Plate() { Length = 10, Width = 4, Thickness = 0.25 };

            LeftStudPlate = new EmbeddedStudPlate() { Width = 6, Length = 6, Thickness = 0.25 };
            // An infinite cover marks an unbounded edge; the drawing and location methods test for
            // it and substitute a finite value.
            LeftStudPlate.BottomCover = double.PositiveInfinity;
            RightStudPlate = new EmbeddedStudPlate() { Width = 6, Length = 6, Thickness = 0.25 };
            RightStudPlate.BottomCover = 0;

            LeftPlateWeld = new Weld();
            RightPlateWeld = new Weld();

            LeftWeld = new WeldedConnection(LeftStudPlate, JumperPlate, LeftPlateWeld);
            RightWeld = new WeldedConnection(RightStudPlate, JumperPlate, RightPlateWeld);
        }

        public WeldedConnection LeftWeld
        {
            get
            {
                return this.leftWeld;
            }

            set
            {
                // SetField is given the handler that re-raises this weld's own change events as
                // LeftWeld.<name>.
                this.SetField(ref this.leftWeld, value, leftWeld_PropertyChanged);
            }
        }

        public WeldedConnection RightWeld
        {
            get
            {
                return this.rightWeld;
            }
            set
            {
                this.SetField(ref this.rightWeld, value, rightWeld_PropertyChanged);
            }
        }

        public Plate JumperPlate
        {
            get
            {
                return jumperPlate;
            }

            set
            {
                // The new plate is handed to both welds only when SetField reports a change, so
                // assigning the same object again does nothing further.
                if (this.SetField(ref jumperPlate, value, jumperPlate_PropertyChanged))
                {
                    if (LeftWeld != null)
                        LeftWeld.SmallPlate = JumperPlate;

                    if (RightWeld != null)
                        RightWeld.SmallPlate = JumperPlate;
                }
            }
        }

        public JointOrientations JointOrientation
        {
            get
            {
                return this.jointOrientation;
            }

            set
            {
                // The pause flag stays raised while the orientation and any cover reset below are
                // applied. It is lowered afterwards whether or not the value changed.
                PausePropertyChanged = true;
                if (this.SetField(ref jointOrientation, value, "JointOrientation"))
                {                    
                    // With no joint, an infinite bottom cover is replaced by 0, while a finite
                    // cover such as 1.5 is left alone. In symmetric mode RightStudPlate returns
                    // the left plate, so the second check reads the same object.
                    if (jointOrientation == JointOrientations.NoJoint)
                    {
                        if (LeftStudPlate.BottomCover == double.PositiveInfinity)
                            LeftStudPlate.BottomCover = 0;
                        if (RightStudPlate.BottomCover == double.PositiveInfinity)
                            RightStudPlate.BottomCover = 0;
                    }                    
                }
                PausePropertyChanged = false;                
            }
        }

        /// <summary>
        /// The stored jumperType survives while NoJoint is selected and reads back once another
        /// orientation is set; the getter only masks it with FlatPlate.
        /// </summary>
        [DependsOn("JointOrientation")]
        public JumperTypes JumperType
        {
            get
            {
                if(JointOrientation != JointOrientations.NoJoint)
                    return this.jumperType;
                else
                    return JumperTypes.FlatPlate;
            }

            set
            {
                this.SetField(ref jumperType, value);
            }
        }

        public EmbeddedStudPlate LeftStudPlate
        {
            get
            {
                return this.leftStudPlate;
            }

            set
            {
                // LeftWeld takes the stud plate as its large plate.
                if (this.SetField(ref leftStudPlate, value, leftStudPlate_PropertyChanged))
                {
                    if (LeftWeld != null)
                        LeftWeld.LargePlate = LeftStudPlate;
                }
            }
        }

        /// <summary>
        /// When symmetric, the getter returns the left plate and ignores rightStudPlate, although
        /// the setter still stores into rightStudPlate.
        /// </summary>
        [DependsOn("SymmetricConnection")]
        public EmbeddedStudPlate RightStudPlate
        {
            get
            {
                if (SymmetricConnection)
                    return this.leftStudPlate;
                else
                    return this.rightStudPlate;
            }

            set
            {
                // RightWeld receives the getter's result, so in symmetric mode it is handed the
                // left plate rather than the value just set. Toggling SymmetricConnection by
                // itself does not rewire RightWeld.
                if (this.SetField(ref rightStudPlate, value, rightStudPlate_PropertyChanged))
                {
                    if (RightWeld != null)
                        RightWeld.LargePlate = RightStudPlate;
                }
            }
        }

        /// <summary>
        /// Mirrors RightStudPlate: symmetric mode returns the left weld, and the weld handed to
        /// RightWeld below comes from this getter.
        /// </summary>
        [DependsOn("SymmetricConnection")]
        public Weld RightPlateWeld
        {
            get
            {
                if (symmetricConnection)
                    return this.leftPlateWeld;
                else
                    return this.rightPlateWeld;
            }
            set
            {
                if (this.SetField(ref rightPlateWeld, value, rightPlateWeld_PropertyChanged))
                {
                    if (RightWeld != null)
                        RightWeld.PlateWeld = RightPlateWeld;
                }
            }
        }

        public Weld LeftPlateWeld
        {
            get
            {
                return this.leftPlateWeld;
            }

            set
            {
                if (this.SetField(ref leftPlateWeld, value, leftPlateWeld_PropertyChanged))
                {
                    if (LeftWeld != null)
                        LeftWeld.PlateWeld = LeftPlateWeld;
                }
            }
        }

        public bool SymmetricConnection
        {
            get
            {
                return this.symmetricConnection;
            }
            set
            {
                this.SetField(ref symmetricConnection, value);
            }
        }

        /// <summary>
        /// Names the side or sides the definition covers: both when symmetric, since the right
        /// getters then return the left objects; otherwise only the left.
        /// </summary>
        [DependsOn("SymmetricConnection")]
        public string SideText
        {
            get
            {
                if (SymmetricConnection)
                {
                    return "Left and Right";
                }
                else
                {
                    return "Left";
                }
            }
        }

        /// <summary>
        /// Gap along x between the two sides: the right-side boxes start at x = JointWidth, the
        /// left side ends at x = 0, and DrawLoading offsets the jumper plate by it.
        /// </summary>
        public double JointWidth
        {
            get
            {
                return jointWidth;
            }

            set
            {
                this.SetField(ref jointWidth, value);
            }
        }

        /// <summary>
        /// Each component property passes its array element by ref to SetField, so the array is
        /// updated in place.
        /// </summary>
        public double DLx { get => deadLoad[0]; set => this.SetField(ref deadLoad[0], value); }
        public double DLy { get => deadLoad[1]; set => this.SetField(ref deadLoad[1], value); }
        public double DLz { get => deadLoad[2]; set => this.SetField(ref deadLoad[2], value); }

        public double LLx { get => liveLoad[0]; set => this.SetField(ref liveLoad[0], value); }
        public double LLy { get => liveLoad[1]; set => this.SetField(ref liveLoad[1], value); }
        public double LLz { get => liveLoad[2]; set => this.SetField(ref liveLoad[2], value); }

        public double WLx { get => windLoad[0]; set => this.SetField(ref windLoad[0], value); }
        public double WLy { get => windLoad[1]; set => this.SetField(ref windLoad[1], value); }
        public double WLz { get => windLoad[2]; set => this.SetField(ref windLoad[2], value); }

        public double EQx { get => earthquakeLoad[0]; set => this.SetField(ref earthquakeLoad[0], value); }
        public double EQy { get => earthquakeLoad[1]; set => this.SetField(ref earthquakeLoad[1], value); }
        public double EQz { get => earthquakeLoad[2]; set => this.SetField(ref earthquakeLoad[2], value); }

        /// <summary>
        /// Each handler re-raises a child change with the property path prefixed; for example, a
        /// change named X on the jumper plate is raised as JumperPlate.X.
        /// </summary>
        void rightWeld_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(string.Format("RightWeld.{0}", e.PropertyName));
        }

        void leftWeld_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(string.Format("LeftWeld.{0}", e.PropertyName));
        }

        void rightStudPlate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(string.Format("RightStudPlate.{0}", e.PropertyName));
        }

        void leftStudPlate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(string.Format("LeftStudPlate.{0}", e.PropertyName));
        }

        void jumperPlate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(string.Format("JumperPlate.{0}", e.PropertyName));
        }

        void rightPlateWeld_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(string.Format("RightPlateWeld.{0}", e.PropertyName));
        }

        void leftPlateWeld_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(string.Format("LeftPlateWeld.{0}", e.PropertyName));
        }

        /// <summary>
        /// Clears the canvas and draws a plan of the right stud plate, the jumper plate reaching
        /// back across the joint, the four edges of the surrounding concrete, and Fx, Fy and Fz
        /// symbols at the joint edge. Only shapes and labels are drawn; the load values are not
        /// read. Everything is sized from RightStudPlate, so in symmetric mode the plan shows the
        /// left plate.
        /// </summary>
        public void DrawLoading(ref Canvas printCanvas, double fontSize)
        {
            UIElementCollection children = printCanvas.Children;
            children.Clear();
            // Plan extents are the plate dimensions plus the cover on each side, with an infinite
            // cover drawn as 6. A plate 6 long with TopCover 2 and BottomCover 0 gives beamLength
            // 8; with an infinite TopCover it gives 12.
            double beamLength = RightStudPlate.Length;
            double pierWidth = RightStudPlate.Width;
            pierWidth += RightStudPlate.LeftCover == double.PositiveInfinity ? 6 : RightStudPlate.LeftCover;
            pierWidth += RightStudPlate.RightCover == double.PositiveInfinity ? 6 : RightStudPlate.RightCover;

            beamLength += RightStudPlate.TopCover == double.PositiveInfinity ? 6 : RightStudPlate.TopCover;
            beamLength += RightStudPlate.BottomCover == double.PositiveInfinity ? 6 : RightStudPlate.BottomCover;

            // Fixed drawing allowance left of the joint for the slab and the load arrows; it is
            // separate from RightStudPlate.SlabThickness.
            double slabThickness = 6;

            // The mapper is sized to the whole picture: slab allowance plus joint plus beam
            // length, by pier width. Its Scale turns model lengths into canvas units, and MapX and
            // MapY give the canvas positions used for each shape.
            CanvasMapper mapper = new CanvasMapper(beamLength + JointWidth + slabThickness, pierWidth, 0, 0, printCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);

            #region Draw Plates

            Rectangle rec;
            Line line;

            double width;
            double height;

            #region JumperPlate

            rec = new Rectangle();

            height = mapper.Scale * JumperPlate.Width;
            // The jumper spans JointWidth + bottom cover (infinite drawn as 6) + plate length −
            // RightWeld.TopCover. With the defaults that is 0.5 + 0 + 6 = 6.5 before the TopCover
            // deduction.
            width = mapper.Scale * (JointWidth + (RightStudPlate.BottomCover == double.PositiveInfinity ? 6 : RightStudPlate.BottomCover) + RightStudPlate.Length - RightWeld.TopCover);            

            rec.Stroke = Brushes.Black;
            rec.Width = width;
            rec.Height = height;
            rec.Fill = Brushes.White;
            rec.StrokeThickness = 1;

            // Z-index 2 keeps the jumper above the stud plate, which is drawn at 1.
            Panel.SetZIndex(rec, 2);

            Canvas.SetLeft(rec, mapper.MapX(slabThickness - JointWidth));
            // Centred across the pier, then shifted by the difference between the right weld's
            // left and right covers.
            Canvas.SetBottom(rec, mapper.MapY(pierWidth / 2 - JumperPlate.Width / 2 + (RightWeld.LeftCover - RightWeld.RightCover)));


            printCanvas.Children.Add(rec);

            #endregion

            #region StudPlate

            rec = new Rectangle();

            height = mapper.Scale * RightStudPlate.Width;
            width = mapper.Scale * RightStudPlate.Length;

            rec.Stroke = Brushes.Black;
            rec.Width = width;
            rec.Height = height;
            rec.Fill = Brushes.White;
            rec.StrokeThickness = 1;

            // The stud plate starts after the slab allowance plus the bottom cover, using the same
            // infinite-as-6 rule as the jumper width.
            Canvas.SetLeft(rec, mapper.MapX(slabThickness + (RightStudPlate.BottomCover == double.PositiveInfinity ? 6 : RightStudPlate.BottomCover)));
            Canvas.SetBottom(rec, mapper.MapY(pierWidth / 2 - RightStudPlate.Width / 2));
            Panel.SetZIndex(rec, 1);

            printCanvas.Children.Add(rec);

            #endregion

            #endregion

            #region Draw Boundary
            // Four boundary edges follow; each is solid black when its cover is finite and blue
            // dashed when it is infinite. This edge runs along the bottom at y = 0 and follows
            // RightCover.
            line = new Line();

            line.X2 = beamLength * mapper.Scale;

            Canvas.SetLeft(line, mapper.MapX(slabThickness));
            Canvas.SetBottom(line, mapper.MapY(0));

            line.StrokeThickness = 1;

            if (RightStudPlate.RightCover == double.PositiveInfinity)
            {
                line.Stroke = Brushes.Blue;
                line.StrokeDashArray = new DoubleCollection() { 4, 2, 6, 4 };
            }
            else
            {
                line.Stroke = Brushes.Black;
            }

            printCanvas.Children.Add(line);

            // Right-hand vertical edge at the far end of the beam, following TopCover.
            line = new Line();

            line.Y2 = pierWidth * mapper.Scale;

            Canvas.SetLeft(line, mapper.MapX(slabThickness + beamLength));
            Canvas.SetBottom(line, mapper.MapY(0));

            line.StrokeThickness = 1;


            if (RightStudPlate.TopCover == double.PositiveInfinity)
            {
                line.Stroke = Brushes.Blue;
                line.StrokeDashArray = new DoubleCollection() { 4, 2, 6, 4 };
            }
            else
            {
                line.Stroke = Brushes.Black;
            }

            printCanvas.Children.Add(line);

            // Top edge at y = pierWidth, drawn from X1 back to the origin and following LeftCover.
            line = new Line();

            line.X1 = beamLength * mapper.Scale;

            Canvas.SetLeft(line, mapper.MapX(slabThickness));
            Canvas.SetBottom(line, mapper.MapY(pierWidth));

            line.StrokeThickness = 1;

            if (RightStudPlate.LeftCover == double.PositiveInfinity)
            {
                line.Stroke = Brushes.Blue;
                line.StrokeDashArray = new DoubleCollection() { 4, 2, 6, 4 };
            }
            else
            {
                line.Stroke = Brushes.Black;
            }

            printCanvas.Children.Add(line);

            // Left-hand vertical edge at the slab allowance, following BottomCover.
            line = new Line();

            line.Y1 = pierWidth * mapper.Scale;

            Canvas.SetLeft(line, mapper.MapX(slabThickness));
            Canvas.SetBottom(line, mapper.MapY(0));

            line.StrokeThickness = 1;

            if (RightStudPlate.BottomCover == double.PositiveInfinity)
            {
                line.Stroke = Brushes.Blue;
                line.StrokeDashArray = new DoubleCollection() { 4, 2, 6, 4 };
            }
            else
            {
                line.Stroke = Brushes.Black;
            }

            printCanvas.Children.Add(line);
            #endregion

            #region Draw Loading
            TextBlock block;
            Ellipse ellipse;
            Polygon pol;
            PointCollection points;

            Point p1, p2, p3, p4, p5, p6;

            #region Fx

            // Arrow polygon in local canvas units: a shaft from the origin to a tip at
            // −slabThickness × Scale, with a head 6 units long and 4 wide. Fx points left, away
            // from the joint edge.
            pol = new Polygon();
            points = new PointCollection();

            p1 = new Point(0, 0);
            p2 = new Point(-slabThickness * mapper.Scale + 6, 0);
            p3 = new Point(-slabThickness * mapper.Scale + 6, 2);
            p4 = new Point(-slabThickness * mapper.Scale, 0);
            p5 = new Point(-slabThickness * mapper.Scale + 6, -2);
            p6 = new Point(-slabThickness * mapper.Scale + 6, 0);

            points.Add(p1);
            points.Add(p2);
            points.Add(p3);
            points.Add(p4);
            points.Add(p5);
            points.Add(p6);

            pol.Points = points;
            pol.Fill = Brushes.Black;
            pol.Stroke = Brushes.Black;
            pol.StrokeThickness = 1;

            Panel.SetZIndex(pol, 3);

            Canvas.SetLeft(pol, mapper.MapX(slabThickness - JointWidth));
            Canvas.SetBottom(pol, mapper.MapY(pierWidth / 2) - 3);

            printCanvas.Children.Add(pol);

            block = new TextBlock();
            // The subscript is a second Run at half the font size.
            block.Inlines.Add(new Run("F") { FontSize = fontSize });
            block.Inlines.Add(new Run("x") { FontSize = fontSize / 2 });

            Panel.SetZIndex(block, 3);

            Canvas.SetLeft(block, mapper.MapX(0));
            Canvas.SetBottom(block, mapper.MapY(pierWidth / 2) - 3 + fontSize / 3);

            printCanvas.Children.Add(block);

            #endregion

            #region Fy

            // The same arrow built along negative local y, which on a WPF canvas points up the
            // screen.
            pol = new Polygon();
            points = new PointCollection();

            p1 = new Point(0, 0);
            p2 = new Point(0, -slabThickness * mapper.Scale + 6);
            p3 = new Point(2, -slabThickness * mapper.Scale + 6);
            p4 = new Point(0, -slabThickness * mapper.Scale);
            p5 = new Point(-2, -slabThickness * mapper.Scale + 6);
            p6 = new Point(0, -slabThickness * mapper.Scale + 6);

            points.Add(p1);
            points.Add(p2);
            points.Add(p3);
            points.Add(p4);
            points.Add(p5);
            points.Add(p6);

            pol.Points = points;
            pol.Fill = Brushes.Black;
            pol.Stroke = Brushes.Black;
            pol.StrokeThickness = 1;

            Panel.SetZIndex(pol, 3);

            Canvas.SetLeft(pol, mapper.MapX(slabThickness - JointWidth) - 3);
            Canvas.SetBottom(pol, mapper.MapY(pierWidth / 2 - slabThickness / 2));

            printCanvas.Children.Add(pol);

            block = new TextBlock();
            block.Inlines.Add(new Run("F") { FontSize = fontSize });
            block.Inlines.Add(new Run("y") { FontSize = fontSize / 2 });

            Panel.SetZIndex(block, 3);

            Canvas.SetLeft(block, mapper.MapX(slabThickness - JointWidth) - 3 - fontSize / 3);
            Canvas.SetBottom(block, mapper.MapY(pierWidth / 2 + slabThickness / 2));

            printCanvas.Children.Add(block);

            #endregion

            #region Fz

            // Fz acts out of the drawing plane, so it is shown as an 8-unit circle beside the
            // joint edge at mid-pier height instead of an arrow.
            ellipse = new Ellipse();
            ellipse.Stroke = Brushes.Black;
            ellipse.StrokeThickness = 1;
            ellipse.Width = 8;
            ellipse.Height = 8;

            Panel.SetZIndex(ellipse, 3);

            Canvas.SetLeft(ellipse, mapper.MapX(slabThickness - JointWidth) - 7);
            Canvas.SetBottom(ellipse, mapper.MapY(pierWidth / 2) - 4);

            printCanvas.Children.Add(ellipse);

            block = new TextBlock();
            block.Inlines.Add(new Run("F") { FontSize = fontSize });
            block.Inlines.Add(new Run("z") { FontSize = fontSize / 2 });

            Panel.SetZIndex(block, 3);

            Canvas.SetLeft(block, mapper.MapX(slabThickness - JointWidth) - 7 - fontSize);
            Canvas.SetBottom(block, mapper.MapY(pierWidth / 2) - 4);

            printCanvas.Children.Add(block);

            #endregion
            #endregion
        }

        /// <summary>
        /// Box of the right stud plate: x from the joint plus the bottom cover over the plate
        /// length, y centred on the plate width, and z from −Thickness up to the top surface at 0.
        /// An infinite bottom cover adds nothing here, unlike DrawLoading's 6. With the defaults
        /// (JointWidth 0.5, BottomCover 0, a 6 × 6 × 0.25 plate) this gives min (0.5, −3, −0.25)
        /// and max (6.5, 3, 0).
        /// </summary>
        public void GetRightPlateLocation(out Point3D min, out Point3D max)
        {
            min = new Point3D();
            min.X = JointWidth;
            if (double.IsPositiveInfinity(RightStudPlate.BottomCover))
                min.X += 0;
            else
                min.X += RightStudPlate.BottomCover;
            min.Y = -RightStudPlate.Width / 2;
            min.Z = -RightStudPlate.Thickness;

            max = new Point3D();
            max.X = min.X + RightStudPlate.Length;
            max.Y = min.Y + RightStudPlate.Width;
            max.Z = 0;
        }

        /// <summary>
        /// Box of the left stud plate. With no joint it lies flat and is mirrored onto negative x.
        /// Otherwise it stands upright in the slice x from −Thickness to 0 and extends along z:
        /// centred for a flat-plate jumper, and upward from 0 for other jumper types.
        /// </summary>
        public void GetLeftPlateLocation(out Point3D min, out Point3D max)
        {
            min = new Point3D();
            max = new Point3D();
            if (JointOrientation == JointOrientations.NoJoint)
            {
                // The plate ends at −BottomCover, or at 0 when the cover is infinite, and reaches
                // Length further toward negative x; for Length 6 and BottomCover 1 that is x from
                // −7 to −1.
                min.X = -LeftStudPlate.Length;
                if (!double.IsPositiveInfinity(LeftStudPlate.BottomCover))
                    min.X -= LeftStudPlate.BottomCover;
                min.Y = -LeftStudPlate.Width / 2;
                min.Z = -LeftStudPlate.Thickness;

                max.X = min.X + LeftStudPlate.Length;
                max.Y = min.Y + LeftStudPlate.Width;
                max.Z = min.Z + LeftStudPlate.Thickness;

                return;
            }

            if(JumperType == JumperTypes.FlatPlate)
            {
                min.X = -LeftStudPlate.Thickness;
                min.Y = -LeftStudPlate.Width / 2;
                // Centred on z, shifted down by half the right plate's thickness; with both plates
                // 6 long and 0.25 thick it spans −3.125 to 2.875.
                min.Z = -LeftStudPlate.Length / 2 - RightStudPlate.Thickness / 2;

                max.X = min.X + LeftStudPlate.Thickness;
                max.Y = min.Y + LeftStudPlate.Width;
                max.Z = min.Z + LeftStudPlate.Length;
            }
            else
            {
                min.X = -LeftStudPlate.Thickness;
                min.Y = -LeftStudPlate.Width / 2;
                min.Z = 0;

                max.X = min.X + LeftStudPlate.Thickness;
                max.Y = min.Y + LeftStudPlate.Width;
                max.Z = min.Z + LeftStudPlate.Length;
            }
            
        }

        /// <summary>
        /// Concrete around the right plate: x from the joint face to past the plate by TopCover,
        /// and y widened by RightCover toward −y and by LeftCover toward +y. It spans z from
        /// −RightStudPlate.SlabThickness up to the top surface. An infinite cover is replaced by
        /// the plate's own Length or Width, so with the defaults and an infinite TopCover, max.X is
        /// 6.5 + 6 = 12.5.
        /// </summary>
        public void GetRightConcreteLocation(out Point3D min, out Point3D max)
        {
            GetRightPlateLocation(out Point3D pmin, out Point3D pmax);
            min = new Point3D();
            min.X = JointWidth;

            min.Y = pmin.Y - RightStudPlate.Width;
            if (!double.IsPositiveInfinity(RightStudPlate.RightCover))
                min.Y = pmin.Y - RightStudPlate.RightCover;

            min.Z = -RightStudPlate.SlabThickness;

            max = new Point3D();
            max.X = pmax.X + RightStudPlate.Length;
            if (!double.IsPositiveInfinity(RightStudPlate.TopCover))
                max.X = pmax.X + RightStudPlate.TopCover;

            max.Y = pmax.Y + RightStudPlate.Width;
            if (!double.IsPositiveInfinity(RightStudPlate.LeftCover))
                max.Y = pmax.Y + RightStudPlate.LeftCover;

            max.Z = 0;
        }

        /// <summary>
        /// Concrete around the left plate, always ending at x = 0. With no joint it mirrors the
        /// right side: TopCover extends toward negative x, LeftCover toward −y and RightCover
        /// toward +y. Otherwise it is a wall from −SlabThickness to 0 in x, with BottomCover below
        /// and TopCover above the plate's z range. Infinite covers again fall back to the plate's
        /// Length or Width.
        /// </summary>
        public void GetLeftConcreteLocation(out Point3D min, out Point3D max)
        {
            GetLeftPlateLocation(out Point3D pmin, out Point3D pmax);

            if (JointOrientation == JointOrientations.NoJoint)
            {
                min = new Point3D();
                min.X = pmin.X - LeftStudPlate.Length;
                if (!double.IsPositiveInfinity(LeftStudPlate.TopCover))
                    min.X = pmin.X - LeftStudPlate.TopCover;

                min.Y = pmin.Y - LeftStudPlate.Width;
                if (!double.IsPositiveInfinity(LeftStudPlate.LeftCover))
                    min.Y = pmin.Y - LeftStudPlate.LeftCover;

                min.Z = -LeftStudPlate.SlabThickness;

                max = new Point3D();
                max.X = 0;
                max.Y = pmax.Y + LeftStudPlate.Width;
                if (double.IsPositiveInfinity(LeftStudPlate.RightCover))
                    max.Y = pmax.Y + LeftStudPlate.Width;
                else
                    max.Y = pmax.Y + LeftStudPlate.RightCover;
                max.Z = 0;

                return;
            }

            min = new Point3D();

            min.X = -LeftStudPlate.SlabThickness;

            min.Y = pmin.Y - LeftStudPlate.Width;
            if (!double.IsPositiveInfinity(LeftStudPlate.LeftCover))
                min.Y = pmin.Y - LeftStudPlate.LeftCover;

            // For a flat-plate jumper with plates 6 long and 0.25 thick, pmin.Z is −3.125, so a
            // BottomCover of 2 gives min.Z of −5.125.
            min.Z = pmin.Z - LeftStudPlate.Length;
            if (!double.IsPositiveInfinity(LeftStudPlate.BottomCover))
                min.Z = pmin.Z - LeftStudPlate.BottomCover;

            max = new Point3D();
            max.X = 0;
            max.Y = pmax.Y + LeftStudPlate.Width;
            if (double.IsPositiveInfinity(LeftStudPlate.RightCover))
                max.Y = pmax.Y + LeftStudPlate.Width;
            else
                max.Y = pmax.Y + LeftStudPlate.RightCover;

            max.Z = pmax.Z + LeftStudPlate.Length;
            if(LeftStudPlate.TopCover != double.PositiveInfinity)
                max.Z = pmax.Z + LeftStudPlate.TopCover;           
        }

        /// <summary>
        /// Box of the jumper plate, built from the two plate boxes, so it follows the same
        /// orientation and jumper-type rules. Its y range is centred on JumperPlate.Width, and it
        /// ends in x at the right plate's far end less RightWeld.TopCover; JumperPlate.Length is
        /// not used.
        /// </summary>
        public void GetJumperPlateLocation(out Point3D min, out Point3D max)
        {
            GetLeftPlateLocation(out Point3D lmin, out Point3D lmax);
            GetRightPlateLocation(out Point3D rmin, out Point3D rmax);

            min = new Point3D();
            min.Y = -JumperPlate.Width / 2;
            min.Z = 0;
            // A flat plate starts a third of the way into the left plate's x extent. With no joint
            // and a left plate 6 long with zero bottom cover, that is −6 + 6/3 = −4. With an
            // upright plate 0.25 thick, it is −0.25 + 0.25/3 ≈ −0.167. Other jumper types start at
            // x = 0.
            if (JumperType == JumperTypes.FlatPlate)
                min.X = lmin.X + (lmax.X - lmin.X) / 3;
            else
                min.X = 0;

            max = new Point3D();
            max.Y = JumperPlate.Width / 2;
            max.X = rmax.X - RightWeld.TopCover;
            // A flat plate is JumperPlate.Thickness deep; other types rise to two thirds of the
            // upright left plate's z span, which is 4 for a plate 6 long.
            if (JumperType == JumperTypes.FlatPlate)
                max.Z = JumperPlate.Thickness;
            else
                max.Z = lmax.Z - (lmax.Z - lmin.Z) / 3;
        }
    }
}
