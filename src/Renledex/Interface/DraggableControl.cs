/*
 * Lets a user drag a control by rewriting its RenderTransform as a TranslateTransform. The
 * left-button-down handler starts a drag only when the held modifier keys match ModifierKey,
 * records the mouse position relative to the main window and captures the mouse. On each move, the
 * mouse delta is rescaled for ancestor ScaleTransforms and added to _elementStartPosition2 on the
 * axes DragMode allows; the result is then clamped to XMin..XMax and YMin..YMax and snapped.
 * Button-up clears isDragging, stores the final offset as the next start position and releases
 * capture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Renledex.Interface {
    public class DraggableControl : UserControl {
        /// <summary>
        /// Registered in the static constructor with infinite defaults, so clamping has no effect
        /// until a bound is set.
        /// </summary>
        public static DependencyProperty XMaxProperty;
        public static DependencyProperty XMinProperty;
        public static DependencyProperty YMaxProperty;
        public static DependencyProperty YMinProperty;

        /// <summary>
        /// Offset at the end of the last drag. Each move adds the scaled mouse delta to it, and it
        /// changes only on button-up.
        /// </summary>
        public Point _elementStartPosition2;

        public Point _mouseStartPosition2;
        public DragModes DragMode;

        public bool isDragging;

        /// <summary>
        /// Compared for equality with Keyboard.Modifiers, so the default None allows dragging only
        /// while no modifier key is held.
        /// </summary>
        public ModifierKeys ModifierKey;

        public SnapModes SnapMode;

        /// <summary>
        /// Grid step for Increment snapping. The default of zero turns snapping off on this axis,
        /// and Increment is the default SnapMode.
        /// </summary>
        public double XIncrementMinimum;

        public double YIncrementMinimum;
        private IEnumerable<double> xSnapPoints;
        private IEnumerable<double> ySnapPoints;

        public double XMax { get => (double)GetValue(XMaxProperty); set => SetValue(XMaxProperty, value); }
        public double XMin { get => (double)GetValue(XMinProperty); set => SetValue(XMinProperty, value); }

        public IEnumerable<double> XSnapPoints { get => xSnapPoints; set => xSnapPoints = value; }

        public double YMax { get => (double)GetValue(YMaxProperty); set => SetValue(YMaxProperty, value); }

        public double YMin { get => (double)GetValue(YMinProperty); set => SetValue(YMinProperty, value); }

        public IEnumerable<double> YSnapPoints { get => ySnapPoints; set => ySnapPoints = value; }

        public void ElementOnMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
            if (Keyboard.Modifiers != ModifierKey) {
                return;
            }

            isDragging = true;
            var window = Application.Current.MainWindow;
            _mouseStartPosition2 = mouseButtonEventArgs.GetPosition(window);
            ((UIElement)sender).CaptureMouse();
            mouseButtonEventArgs.Handled = true;
        }

        public void ElementOnMouseMove(object sender, MouseEventArgs mouseEventArgs) {
            if (!isDragging) return;
            var multiplierX = 1.0;
            var multiplierY = 1.0;
            var senderElement = sender as FrameworkElement;
            // Walks up the logical parents and divides by each ScaleTransform layout transform.
            // For example, with a parent ScaleX of 2, a 10-pixel mouse move becomes 5 local units.
            // Render transforms and layout transforms of other types are ignored.
            while (senderElement.Parent is FrameworkElement) {
                senderElement = senderElement.Parent as FrameworkElement;
                if (senderElement.LayoutTransform is ScaleTransform scale) {
                    multiplierX /= scale.ScaleX;
                    multiplierY /= scale.ScaleY;
                }
            }

            var window = Application.Current.MainWindow;
            var mouseDelta = mouseEventArgs.GetPosition(window) - _mouseStartPosition2;
            // If capture has been lost, the move is dropped, but isDragging stays true.
            if (!((UIElement)sender).IsMouseCaptured) {
                return;
            }

            // Starts from the current offsets, so an axis that DragMode leaves alone keeps its
            // position. With DragModes.None, the current position is still clamped and snapped.
            var translateTransform = new TranslateTransform();
            translateTransform.X = RenderTransform.Value.OffsetX;
            translateTransform.Y = RenderTransform.Value.OffsetY;
            switch (DragMode) {
                case DragModes.Both:
                    translateTransform.X = _elementStartPosition2.X + multiplierX * mouseDelta.X;
                    translateTransform.Y = _elementStartPosition2.Y + multiplierY * mouseDelta.Y;
                    break;

                case DragModes.Vertical:
                    translateTransform.Y = _elementStartPosition2.Y + multiplierY * mouseDelta.Y;
                    break;

                case DragModes.Horizontal:
                    translateTransform.X = _elementStartPosition2.X + multiplierX * mouseDelta.X;
                    break;

                case DragModes.None:
                    break;
            }

            // Min is applied after Max, so if XMin exceeds XMax, XMin wins. For example, X=150
            // with XMax=100 and XMin=0 becomes 100.
            translateTransform.X = Math.Max(Math.Min(translateTransform.X, XMax), XMin);
            translateTransform.Y = Math.Max(Math.Min(translateTransform.Y, YMax), YMin);
            // Snapping runs after clamping, so a snapped value can lie outside the bounds.
            SnapPoint(ref translateTransform);

            RenderTransform = translateTransform;
        }

        /// <summary>
        /// Subscribed in the constructor on this control itself, so sender is the control. Only the
        /// axes that DragMode lets move are copied into the start position.
        /// </summary>
        private void ElementOnMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
            isDragging = false;
            switch (DragMode) {
                case DragModes.Both:
                    _elementStartPosition2.X = RenderTransform.Value.OffsetX;
                    _elementStartPosition2.Y = RenderTransform.Value.OffsetY;
                    break;

                case DragModes.Vertical:
                    _elementStartPosition2.Y = RenderTransform.Value.OffsetY;
                    break;

                case DragModes.Horizontal:
                    _elementStartPosition2.X = RenderTransform.Value.OffsetX;
                    break;

                case DragModes.None:
                    break;
            }

            ((UIElement)sender).ReleaseMouseCapture();
        }

        private void SnapPoint(ref TranslateTransform rt) {
            switch (SnapMode) {
                case SnapModes.Increment:
                    // Math.Round rounds to even by default. For example, X=37 with a step of 10
                    // gives Round(3.7)*10 = 40, while X=25 gives Round(2.5)*10 = 20.
                    if (XIncrementMinimum != 0)
                        rt.X = Math.Round(rt.X / XIncrementMinimum) * XIncrementMinimum;
                    if (YIncrementMinimum != 0)
                        rt.Y = Math.Round(rt.Y / YIncrementMinimum) * YIncrementMinimum;
                    break;
                case SnapModes.List:
                    // Picks the nearest listed point. Because the test is >=, the later point wins
                    // a tie. For example, points {0, 50, 100} and X=60 give 50. An empty list
                    // leaves snapPoint at NaN, and that value is assigned to X.
                    if (xSnapPoints != null) {
                        var minimum = double.MaxValue;
                        var snapPoint = double.NaN;
                        foreach (var point in xSnapPoints) {
                            if (!(minimum >= Math.Abs(rt.X - point))) continue;
                            minimum = Math.Abs(rt.X - point);
                            snapPoint = point;
                        }

                        rt.X = snapPoint;
                    }

                    if (ySnapPoints != null) {
                        var minimum = double.MaxValue;
                        var snapPoint = double.NaN;
                        foreach (var point in ySnapPoints) {
                            if (!(minimum >= Math.Abs(rt.Y - point))) continue;
                            minimum = Math.Abs(rt.Y - point);
                            snapPoint = point;
                        }

                        rt.Y = snapPoint;
                    }

                    break;
                case SnapModes.None:
                    break;
            }
        }

        /// <summary>
        /// Chooses which axes follow the mouse. Both is the zero value and therefore the default.
        /// </summary>
        public enum DragModes {
            Both,

            Vertical,

            Horizontal,

            None
        }

        /// <summary>
        /// Increment rounds to a multiple of the per-axis step, List moves to the nearest listed
        /// coordinate, and None leaves the value as clamped.
        /// </summary>
        public enum SnapModes {
            Increment,

            List,

            None
        }

        /// <summary>
        /// Only button-up is wired here. The public down and move handlers must be attached by
        /// whoever hosts the control.
        /// </summary>
        public DraggableControl() {
            MouseLeftButtonUp += ElementOnMouseLeftButtonUp;
        }

        /// <summary>
        /// The infinite defaults make XMin, XMax, YMin and YMax unbounded until they are set.
        /// </summary>
        static DraggableControl() {
            XMaxProperty = DependencyProperty.Register("XMax", typeof(double), typeof(DraggableControl)
                                                     , new PropertyMetadata(double.PositiveInfinity));
            XMinProperty = DependencyProperty.Register("XMin", typeof(double), typeof(DraggableControl)
                                                     , new PropertyMetadata(double.NegativeInfinity));
            YMaxProperty = DependencyProperty.Register("YMax", typeof(double), typeof(DraggableControl)
                                                     , new PropertyMetadata(double.PositiveInfinity));
            YMinProperty = DependencyProperty.Register("YMin", typeof(double), typeof(DraggableControl)
                                                     , new PropertyMetadata(double.NegativeInfinity));
        }
    }
}
