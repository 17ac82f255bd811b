/*
 * Models result sections placed along a compression member and reactions that are saved to and
 * loaded from a binary stream. OutputSection holds a position and an optional pass state. Its
 * label is a letter sequence built from a section number. DrawSectionLine paints the section onto
 * a member canvas as a coloured dashed line with a draggable round tag. Reaction holds a degree of
 * freedom, a location and a magnitude. ReadFile and WriteFile use a shared reference table keyed
 * by an integer index, so an object already written or read is emitted or resolved by index alone.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Analysis.SAC2.Results;
using Renledex.Core.Entity;
using Renledex.Interface;

namespace Renledex.Core.Members
{
    [Serializable]
    public class OutputSection : StaticEntity
    {
        double location;
        CompressionMember member;
        bool? pass;
        /// <summary>
        /// The label comes from _sectionNumber unless labelOverride is non-empty. Pass is stored
        /// straight into the field, while Location goes through its property setter.
        /// </summary>
        public OutputSection(double _location, bool? _pass, int _sectionNumber, CompressionMember _member, string labelOverride = "")
        {
            member = _member;

            Location = _location;
            pass = _pass;
            if (string.IsNullOrEmpty(labelOverride))
            { SetLabel(_sectionNumber); }
            else
            {
                Label = labelOverride;
            }
        }
        public double Location
        {
            get
            {
                return location;
            }

            set
            {
                SetField(ref location, value, "Location");
            }
        }
        public bool? Pass
        {
            get
            {
                return pass;
            }
            set
            {
                SetField(ref pass, value, "Pass");
            }
        }
        /// <summary>
        /// Each base-26 digit maps to a capital letter, with 0 as 'A'. For example, 2 gives "C" and
        /// 27 gives digits [1,1], which is "BB".
        /// </summary>
        public void SetLabel(int sectionNumber)
        {
            var digits = ConvertToBase(sectionNumber, 26);

            var tempLabel = "";
            foreach (var digit in digits)
            {
                tempLabel += ((char)(65 + digit)).ToString();
            }
            Label = tempLabel;
            // The labels "V", "M" and "S" are skipped by retrying with the next number. For
            // example, 12 gives "M" and the retry with 13 gives "N". Only these exact single
            // letters are skipped, so multi-letter labels are never retried.
            if (Label == "V" || Label == "M" || Label == "S")
            {
                SetLabel(sectionNumber + 1);
            }
        }
        internal void DrawSectionLine(ref Canvas memberCanvas, double xOffset, double width)
        {
            // The x position is location scaled by width and shifted by xOffset.
            double newx = location * width;

            var sline_brush = Brushes.Blue;

            // A null pass keeps the blue brush, so only a known result turns the line red or
            // green.
            if (pass != null && pass == false)
            {//not pass
                sline_brush = Brushes.Red;
            }
            else if (pass != null && pass == true)
            {
                sline_brush = Brushes.Green;
            }
            Line newLine = new Line()
            {
                Stroke = sline_brush,
                StrokeThickness = 1,
                StrokeDashArray = new DoubleCollection(new[] { 5.0, 5.0 }),
                X1 = xOffset + newx,
                X2 = xOffset + newx,
                Y1 = 0,
                Y2 = memberCanvas.Height,
            };
            memberCanvas.Children.Add(newLine);

            DraggableControl dragLabel = new DraggableControl();

            // Moving left by 10 centres the 20-wide tag on the line, and a top of -20 puts it just
            // above the canvas.
            Canvas.SetLeft(dragLabel, xOffset + newx - 10);
            Canvas.SetTop(dragLabel, -20);
            dragLabel.YMin = -20;

            // YMax follows the canvas's ActualHeight, so the vertical drag range keeps up when the
            // canvas is resized.
            Binding heightBinding = new Binding("ActualHeight");
            heightBinding.Source = memberCanvas;
            heightBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(dragLabel, DraggableControl.YMaxProperty, heightBinding);

            dragLabel.DragMode = DraggableControl.DragModes.Vertical;

            memberCanvas.Children.Add(dragLabel);
            Border tag = new Border()
            {
                Width = 20,
                Height = 20,
                CornerRadius = new CornerRadius(10),
                BorderBrush = sline_brush,
                BorderThickness = new Thickness(1),
                Background = Brushes.White,

                Cursor = Cursors.Arrow,

                Child = new TextBlock()
                {
                    Text = this.Label,
                    Foreground = sline_brush,
                    TextAlignment = TextAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                }
            };
            dragLabel.Content = tag;
        }
        /// <summary>
        /// Builds the digits by repeated division, least significant first, then reverses them. For
        /// 27 in base 26, the first pass gives remainder 1 and quotient 1, and the second gives
        /// remainder 1 and quotient 0, so the result is [1,1]. Because the loop is a do-while, 0
        /// yields [0].
        /// </summary>
        static System.Collections.Generic.List<int> ConvertToBase(int value, int newBase)
        {
            System.Collections.Generic.List<int> newList = new System.Collections.Generic.List<int>();

            int remainder, nextPartOfBase;

            nextPartOfBase = value;

            do
            {
                remainder = nextPartOfBase % newBase;
                nextPartOfBase = (nextPartOfBase - remainder) / newBase;
                newList.Add(remainder);
            }
            while (nextPartOfBase > 0);

            newList.Reverse();

            return newList;
        }
    }

    [Serializable]
    public class Reaction : Renledex.Core.Interfaces.IRenledexRead<Reaction>, Core.Interfaces.IRenledexWrite
    {
        public Renledex.Core.BoundaryConditions.DegreesOfFreedom DoF;
        public double Location;
        public double Magnitude;
        /// <summary>
        /// Expects a leading boolean. When it is false, a default Reaction with zeroed fields is
        /// returned and nothing else is read.
        /// </summary>
        public static Reaction Read(ref System.IO.BinaryReader reader, ref System.Collections.Generic.Dictionary<int, object> references, bool checkReferences = true)
        {
            bool hasValue = reader.ReadBoolean();
            Reaction reaction = new Reaction();
            if (hasValue)
            {
                reaction = reaction.ReadFile(ref reader, ref references, checkReferences);
            }
            return reaction;
        }

        public Reaction ReadFile(ref System.IO.BinaryReader reader, ref System.Collections.Generic.Dictionary<int, object> references, bool checkReferences = true)
        {
            // When checkReferences is false, no index is read, refIndex stays -1 and nothing is
            // registered.
            int refIndex = -1;
            if (checkReferences)
            {
                refIndex = reader.ReadInt32();
            }
            if (references.ContainsKey(refIndex) && checkReferences)
            {
                return (Reaction)references[refIndex];
            }
            if (checkReferences)
            {
                // This instance is registered before its fields are read, so a later repeat of the
                // same index resolves to this object.
                references.Add(refIndex, this);
            }
            // The type name and version are read only to move past them in the stream and are not
            // used.
            string typeName = reader.ReadString();
            string reactionVersion = reader.ReadString();

            DoF = (Core.BoundaryConditions.DegreesOfFreedom)reader.ReadInt32();
            Location = reader.ReadDouble();
            Magnitude = reader.ReadDouble();
            return this;
        }

        /// <summary>
        /// The first time an object is written, its index is the current table count, and any later
        /// write emits only that index. Fields are written in the same order ReadFile reads them.
        /// </summary>
        public void WriteFile(ref Utilities.RenledexWriter writer, ref System.Collections.Generic.Dictionary<object, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]); return;
            }
            if (checkReferences)
            {
                int refIndex = references.Count;
                references.Add(this, refIndex);
                writer.Write(refIndex);
            }
            Type reactionType = typeof(Reaction);
            System.Reflection.Assembly assembly = reactionType.Assembly;

            writer.Write(reactionType.FullName);
            writer.Write(assembly.GetName().Version.ToString());
            writer.Write((int)DoF);
            writer.Write(Location);
            writer.Write(Magnitude);
        }
    }
}
