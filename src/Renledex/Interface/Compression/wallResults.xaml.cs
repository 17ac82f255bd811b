/*
 * Shows a compression wall's analysis results and lets the user place extra check sections along
 * the panel. Update takes a CompressionProject, redraws the side plan and the shear and moment
 * envelopes, fills the stack loads and the per-combination and load-case pages, and passes the
 * project on to the stripping, handling, erection and summary views. Sections are added by
 * clicking the plan, moved by dragging a marker or typing a location, and removed with a button;
 * each path snaps the location with FindNearestResult and then asks the child views to refresh.
 * NavigationNodes walks the panels that Update built, so it must run after Update, as
 * GetPrintingItems does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using Renledex.Core;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Core.Structure;
using Renledex.Core.StrippingHandling;
using Renledex.Graphics.Graphs;
using Renledex.Interface;
using Renledex.Utilities;
using System.ComponentModel;
using System.Windows.Data;
using System.Collections.ObjectModel;
using static Renledex.Core.Members.OutputData;
using System.Runtime.CompilerServices;
using Renledex.Core.Geometry;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;

namespace Renledex.Interface.Compression
{
    #region Converter

    /// <summary>
    /// Shows a check section's location, a fraction of the panel height (values[0]), in inches
    /// for a height in feet (values[1]): 0.25 of 20 ft is 60 in. The Enter and LostFocus handlers
    /// of the row write the typed location themselves, so nothing is written back here.
    /// </summary>
    public class SectionLocationConverter : IMultiValueConverter
    {
        /// <summary>
        /// Any slot that is not a double, such as a binding value not yet resolved, gives an empty
        /// string. The "0.##" format keeps at most two decimals and drops trailing zeros: 0.333 of
        /// 20 ft is 79.92, and 0.5 of 20 ft is 120.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(values[0] is double) || !(values[1] is double)) return string.Empty;
            return ((double)values[0] * (double)values[1] * 12).ToString("0.##");
        }

        /// <summary>
        /// There is one entry per source binding, in the order of values. Binding.DoNothing makes
        /// WPF leave both sources as they are when the multi-binding pushes a value back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { Binding.DoNothing, Binding.DoNothing };
        }
    }

    #endregion

    /// <summary>
    /// Interaction logic for wallResults.xaml
    /// </summary>
    public partial class wallResults : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// InitializeComponent creates the named XAML elements that every method below reads.
        /// </summary>
        public wallResults()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised only by SetField, NotifyPropertyChanged and the Project setter.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set when a SectionSelection is pressed and cleared by ResetDragDrop; OnMouseMove does
        /// nothing while it is false, and its setter raises no PropertyChanged. It is separate from
        /// the isDragging flag on each DraggableControl, which WallResults_MouseMove and
        /// Item_MouseLeftButtonUp use.
        /// </summary>
        bool _IsDragging = false;
        public bool IsDragging
        {
            get { return _IsDragging; }
            set
            {
                _IsDragging = value;
            }
        }

        /// <summary>
        /// Text set by Update: "(Rolling Block)" or "(Static)" from the stripping lift type, or
        /// empty when there is no project.
        /// </summary>
        private string _LiftType;
        public string LiftType
        {
            get { return _LiftType; }
            set { this.SetField(ref _LiftType, value); }
        }

        /// <summary>
        /// Only DrawMomentEnvelope writes the four moment properties. They hold the largest and
        /// smallest plotted values over both envelope series, each with its x position along the
        /// stack, in the plotted scale (stack results divided by 12000).
        /// </summary>
        private double _MaxMoment;
        public double MaxMoment
        {
            get { return _MaxMoment; }
            set { this.SetField(ref _MaxMoment, value); }
        }

        private double _MaxMomentLocation;
        public double MaxMomentLocation
        {
            get { return _MaxMomentLocation; }
            set { this.SetField(ref _MaxMomentLocation, value); }
        }

        /// <summary>
        /// The shear counterparts, written only by DrawShearEnvelope, hold the stack results
        /// divided by 1000 and their x positions.
        /// </summary>
        private double _MaxShear;
        public double MaxShear
        {
            get { return _MaxShear; }
            set { this.SetField(ref _MaxShear, value); }
        }

        private double _MaxShearLocation;
        public double MaxShearLocation
        {
            get { return _MaxShearLocation; }
            set { this.SetField(ref _MaxShearLocation, value); }
        }

        private double _MinMoment;
        public double MinMoment
        {
            get { return _MinMoment; }
            set { this.SetField(ref _MinMoment, value); }
        }

        private double _MinMomentLocation;
        public double MinMomentLocation
        {
            get { return _MinMomentLocation; }
            set { this.SetField(ref _MinMomentLocation, value); }
        }

        private double _MinShear;
        public double MinShear
        {
            get { return _MinShear; }
            set { this.SetField(ref _MinShear, value); }
        }

        private double _MinShearLocation;
        public double MinShearLocation
        {
            get { return _MinShearLocation; }
            set { this.SetField(ref _MinShearLocation, value); }
        }

        /// <summary>
        /// Holds the project whose results are shown. Most methods below read Project.Member
        /// without a null check, so they expect Update to have set a project that has a member.
        /// </summary>
        private CompressionProject _Project;
        public CompressionProject Project
        {
            get
            {
                return _Project;
            }
            set
            {
                // Only a change of reference does anything. The new project's Output gets the
                // handler before the old one loses it, so if both projects share one Output, the
                // handler stays attached once.
                if (this._Project != value)
                {
                    // Each link in the chain is checked, so a project with no member or no output
                    // is stored without a subscription.
                    if (value != null)
                        if (value.Member != null)
                            if (value.Member.Output != null)
                                value.Member.Output.PropertyChanged += _Ouput_PropertyChanged;

                    if (_Project != null && _Project.Member != null && _Project.Member.Output != null)
                        _Project.Member.Output.PropertyChanged -= _Ouput_PropertyChanged;

                    _Project = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Project"));
                }
            }
        }

        private void _Ouput_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Removes every handler of one routed event from an element, whoever added it. It does
        /// this by reaching UIElement's non-public EventHandlersStore through reflection, because
        /// WPF has no public way to list handlers. UpdateSectionViewDrawing uses it so that each
        /// redrawn section marker ends up with only the handlers attached there.
        /// </summary>
        public static void RemoveRoutedEventHandlers(UIElement element, RoutedEvent routedEvent)
        {
            // Get the EventHandlersStore instance which holds event handlers for the specified element.
            // The EventHandlersStore class is declared as internal.
            var eventHandlersStoreProperty = typeof(UIElement).GetProperty(
                "EventHandlersStore", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            object eventHandlersStore = eventHandlersStoreProperty.GetValue(element, null);

            // If there are no event handlers present, EventHandlersStore is null.
            if (eventHandlersStore == null)
                return;

            // Invoke the GetRoutedEventHandlers method on the EventHandlersStore instance 
            // for getting an array of the individually attached event handlers.
            var getRoutedEventHandlers = eventHandlersStore.GetType().GetMethod(
                "GetRoutedEventHandlers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Public);
            var routedEventHandlers = (RoutedEventHandlerInfo[])getRoutedEventHandlers.Invoke(
                eventHandlersStore, new object[] { routedEvent });

            // Iteratively remove all handlers for the element you want
            for (int i = 0; i < routedEventHandlers.Length; i++)
                element.RemoveHandler(routedEvent, routedEventHandlers[i].Handler);
        }
        /// <summary>
        /// Redraws the side plan with a marker for each additional section and rewires the markers'
        /// mouse handlers. Update calls it, and so do the add, typed-move and remove paths, so any
        /// new path that changes a Location or the section list should call it afterwards.
        /// </summary>
        private void UpdateSectionViewDrawing()
        {
            cvsPlanViewOnSide.Children.Clear();

            StackPanel s = designSummary as StackPanel;
            // Measuring with unlimited space, then arranging and running UpdateLayout, gives
            // designSummary a DesiredSize even when the control isn't shown, as with the instance
            // that GetPrintingItems creates.
            s.Measure(new System.Windows.Size(double.MaxValue, double.MaxValue));
            designSummary.Arrange(new Rect(designSummary.DesiredSize));
            s.UpdateLayout();
            designSummary.Measure(new Size(1000, 1000));

            // The room left for the plan is 940 minus the summary height minus 45. When the
            // summary is taller than that allows, 940 is added until the value is no longer
            // negative: a summary 1000 tall gives -105, which becomes 835.
            double cvsPlanViewOnSideMaxHeight = 940 - s.DesiredSize.Height - 45;
            while (cvsPlanViewOnSideMaxHeight < 0)
            {
                cvsPlanViewOnSideMaxHeight += 940;
            }
            
            cvsPlanViewOnSide.MaxHeight = cvsPlanViewOnSideMaxHeight;
            List<DraggableControl> clickableObjects;
            // The drawing fills the canvas and hands back the markers the user can drag.
            // Item_MouseLeftButtonUp later reads each marker's Tag as its OutputSection.
            CompressionDrawings.DrawExtentsFrontOnSide(ref cvsPlanViewOnSide, Project, out clickableObjects);
            // The holder grows with the drawn plan: 10 above it, as Canvas.Top, and 25 below.
            cvsSidePlanHolder.Height = cvsPlanViewOnSide.Height + 35;
            // Each existing handler for these two events is removed first, so a marker keeps only
            // the two handlers attached here, however often this method runs.
            foreach (UIElement item in clickableObjects)
            {
                RemoveRoutedEventHandlers(item, UIElement.MouseMoveEvent);
                item.MouseMove += new System.Windows.Input.MouseEventHandler(WallResults_MouseMove);
                RemoveRoutedEventHandlers(item, UIElement.MouseLeftButtonUpEvent);
                item.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(Item_MouseLeftButtonUp);
            }
        }
        /// <summary>
        /// Moves a captured marker while its own isDragging flag is set, snapping it to the
        /// analysis grid. x_scale multiplies the reciprocal of each ancestor's ScaleX layout
        /// transform: one ancestor scaled by 2 gives 0.5, so a mouse offset of 40 moves the marker
        /// 20. The marker's OutputSection is not changed here; Item_MouseLeftButtonUp does that on
        /// release.
        /// </summary>
        void WallResults_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            DraggableControl current_object = sender as DraggableControl;
            if (!current_object.isDragging) return;

            double x_scale = 1;
            FrameworkElement el = sender as FrameworkElement;
            while (el.Parent != null)
            {
                el = el.Parent as FrameworkElement;
                ScaleTransform st = el.LayoutTransform as ScaleTransform;
                if (st != null)
                {
                    x_scale = x_scale / st.ScaleX;
                }
            }

            // Position on page
            var current_position = e.GetPosition(cvsPlanViewOnSide);
            var cur_pos = Canvas.GetLeft(current_object);
            var mouse_offset = current_position.X - cur_pos;

            // This check comes after the position is read. Without mouse capture, the marker stays
            // where it is even if its flag is set.
            if (!(sender as UIElement).IsMouseCaptured) return;

            // position of object relative to mouse and scale
            double new_x = cur_pos + x_scale * mouse_offset;
            // Clamped to the canvas, so depth runs from 0 at the left edge to 1 at the right edge.
            new_x = Math.Max(Math.Min(new_x, cvsPlanViewOnSide.Width), 0);
            double depth = new_x / cvsPlanViewOnSide.Width;

            double panelheight = Project.Member.Height * 12;
            double depth_in = panelheight * depth;

            // snap to the analysis points
            switch (Project.Member.AnalysisPoints)
            {
                // Dividing depth_in by panelheight / n equals depth * n, so the panel height
                // cancels out and depth snaps to the nearest 1/n. With Twenty, 0.33 gives 6.6,
                // which rounds to 7, so 0.35. Math.Round sends halves to the even neighbour, so
                // 6.5 gives 6. Any other AnalysisPoints value leaves depth unsnapped.
                case WallAnalysisElements.Twenty:
                    depth = Math.Round(depth_in / (panelheight / 20)) / 20;
                    break;
                case WallAnalysisElements.Fifty:
                    depth = Math.Round(depth_in / (panelheight / 50)) / 50;
                    break;
                case WallAnalysisElements.OneHundred:
                    depth = Math.Round(depth_in / (panelheight / 100)) / 100;
                    break;
                default:
                    break;
            }

            // Only the marker's left edge is placed. Its width is not subtracted, so depth 1 puts
            // the left edge at the canvas's right edge.
            new_x = depth * cvsPlanViewOnSide.Width;
            Canvas.SetLeft(current_object, new_x);
        }
        /// <summary>
        /// Ends a marker drag. It clears the marker's flag and mouse capture, turns its left edge
        /// into a fraction of the canvas width, snaps that fraction to an analysis point and stores
        /// it as the section's Location, then refreshes only that section in the child views. The
        /// plan is not redrawn, so the marker stays at the grid position that WallResults_MouseMove
        /// gave it.
        /// </summary>
        private void Item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DraggableControl current_object = sender as DraggableControl;
            current_object.isDragging = false;
            DraggableControl thisControl = sender as DraggableControl;
            thisControl.ReleaseMouseCapture();

            var add_section = thisControl.Tag as Renledex.Core.Members.OutputSection;

            var cur_pos = Canvas.GetLeft(thisControl);

            Canvas cvs = UIHelpers.TryFindParent<Canvas>(thisControl);

            // cvs is the nearest Canvas ancestor of the marker, and this fraction is the form
            // FindNearestResult expects.
            double depth_in = cur_pos / cvs.Width;

            // The index lets UpdateAdditionalSectionParameters refresh this one section instead of
            // rebuilding all of them.
            var section_index = Project.Member.Output.AdditionalSections.IndexOf(add_section);
            add_section.Location = FindNearestResult(depth_in);

            UpdateAdditionalSectionParameters(section_index);
        }
        /// <summary>
        /// The SectionSelection pressed most recently. OnMouseMove reads its position and
        /// RenderTransform, and it is not cleared when the drag ends.
        /// </summary>
        SectionSelection DraggedItem;
        /// <summary>
        /// Starts a drag only when the press lands on a SectionSelection, found at the press point
        /// measured against cvsSidePlanHolder.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SectionSelection hit = UIHelpers.TryFindFromPoint<SectionSelection>(sender as UIElement, e.GetPosition(cvsSidePlanHolder));
            if (hit == null) return;
            IsDragging = true;
            DraggedItem = hit;
        }
        /// <summary>
        /// Closes the position popup when a drag started by OnMouseLeftButtonDown ends.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsDragging) return;
            ResetDragDrop();
        }
        private void ResetDragDrop()
        {
            IsDragging = false;
            popup1.IsOpen = false;
        }
        /// <summary>
        /// While a SectionSelection drag is active and the left button is held, shows the item's
        /// position in a popup beside the cursor. It reads the item's TranslateTransform and writes
        /// to it only to stop the item passing either end of the plan.
        /// </summary>
        void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsDragging || e.LeftButton != MouseButtonState.Pressed)
                return;

            popup1.IsOpen = true;

            double max_range = Project.Member.Height.FT_IN();
            double plan_width = cvsPlanViewOnSide.Width;
            double current_depth_in = 16;

            double item_center = Canvas.GetLeft(DraggedItem) + DraggedItem.Width / 2;
            TranslateTransform rt = (DraggedItem.RenderTransform as TranslateTransform);
            // The position is the item's centre plus its translation minus 16, taken as a share of
            // the plan width and scaled by max_range. On an 800-wide plan, a centre at 400 with X
            // at 16 gives half of max_range.
            double depth_in = (item_center + (rt.X - current_depth_in)) / plan_width * max_range;

            // Setting X to 16 minus the centre makes the numerator 0, and setting it to the width
            // plus 16 minus the centre makes the numerator the plan width. This stops the item at
            // 0 or at max_range.
            if (depth_in < 0)
            {
                // restrict from passing left
                rt.X = current_depth_in - item_center;
            }
            else if (depth_in > max_range)
            {
                // restrict from passing right
                rt.X = plan_width + current_depth_in - item_center;
            }
            // The text shows depth_in held within 0 to max_range, with two decimals, for example
            // "12.50 in".
            DragText.Text = string.Format("{0:F2} in", (depth_in.Max(0).Min(max_range)));

            Size newsize = new Size(popup1.ActualWidth.Max(10), popup1.ActualHeight.Max(10));

            // The placement rectangle sits 10 to the right of and 20 below the cursor, in
            // cvsSidePlanHolder coordinates. Its size comes from the popup's ActualWidth and
            // ActualHeight passed through Max(10).
            Point pos = e.GetPosition(cvsSidePlanHolder);
            pos.Y += 20;
            pos.X += 10;

            popup1.PlacementRectangle = new Rect(pos, newsize);
        }
        /// <summary>
        /// Snaps a location to the nearest analysis point. The drag, click and typed paths all pass
        /// a fraction of the panel height. With no structural member the value comes back
        /// unchanged, and an exact match is returned as is. When there is no exact match, at least
        /// one point is needed because the fallback reads the first or the last one.
        /// </summary>
        double FindNearestResult(double value)
        {
            double value_in = 0;
            if (Project.Member.StructuralMember == null) return value;
            var analysis_points = Project.Member.StructuralMember.GetAnalysisPoints();
            if (analysis_points == null) analysis_points = Project.Member.StructuralMember.GetAnalysisPoints();
            // An exact match returns early because BinarySearch would then return a non-negative
            // index, which the complement step below does not handle.
            if (analysis_points.Contains(value)) return value;

            // With no exact match, BinarySearch returns the complement of the insertion point, so
            // ~ gives the index of the first larger point; the list must be sorted ascending. For
            // points 0, 0.05 and 0.1 and a value of 0.07, the index is 2: 0.1 is 0.03 away and
            // 0.05 is 0.02 away, so 0.05 wins. A tie goes to the lower point.
            var index = ~analysis_points.BinarySearch(value);
            // An index of 0 means the value is below the first point, and an index equal to Count
            // means it is above the last point; those cases return the first or last point.
            if (index > 0 && index < analysis_points.Count)
            {
                if (Math.Abs(analysis_points[index] - value) < Math.Abs(analysis_points[index - 1] - value))
                    value_in = (analysis_points[index]);
                else value_in = (analysis_points[index - 1]);
            }
            else if (index >= analysis_points.Count)
                value_in = (analysis_points[analysis_points.Count - 1]);
            else
                value_in = (analysis_points[0]);


            return value_in;
        }

        #region Print items
        /// <summary>
        /// Builds the navigation tree: one expanded "Results" root with ten children in a fixed
        /// order, whose leaves each point at a panel of this control or of a child result view.
        /// Each item's node is bound to its panel's Visibility, so toggling the node shows or hides
        /// the panel. Run it after Update, because the combination branches come from panels that
        /// Update creates. Calling it again rebinds each panel to the new nodes, since SetBinding
        /// replaces an earlier binding on the same property.
        /// </summary>
        public List<TreeViewItem> NavigationNodes()
        {
            var list = new List<TreeViewItem>();
            TreeViewItem tvi = CreateTreeViewItem("Results", analysisResults, NavigationTypes.Static);
            // The loop runs once, over a one-item list that holds the root.
            foreach (TreeViewItem item in new List<TreeViewItem>() { tvi })
            {
                item.IsExpanded = true;

                TreeViewItem item_1 = CreateTreeViewItem("Design Summary", designSummary, NavigationTypes.Static);

                item_1.Items.Add(CreateTreeViewItem("Analysis Results", analysisCurves, NavigationTypes.Static));
                item_1.Items.Add(CreateTreeViewItem("Load Combinations", loadCombinations, NavigationTypes.Static));

                TreeViewItem item_2 = CreateTreeViewItem("Controlling Section", sections, NavigationTypes.Static);
                TreeViewItem stripping_TVI = CreateTreeViewItem("Stripping", stripping, NavigationTypes.Static);
                // Each StrippingResults child in the stripping panel adds its own set of entries,
                // pointing at that child's panels; children of any other type are skipped.
                foreach (var child in stripping.Children)
                {
                    if (child is StrippingResults)
                    {
                        var strip = child as StrippingResults;
                        if (strip != null)
                        {
                            stripping_TVI.Items.Add(CreateTreeViewItem("Utilization", strip.utilization, NavigationTypes.Static));
                            stripping_TVI.Items.Add(CreateTreeViewItem("Stress Diagram", strip.stressDiagram, NavigationTypes.Static));
                            stripping_TVI.Items.Add(CreateTreeViewItem("Shear Diagram", strip.shearDiagram, NavigationTypes.Static));
                            stripping_TVI.Items.Add(CreateTreeViewItem("Moment Diagram", strip.momentDiagram, NavigationTypes.Static));
                            stripping_TVI.Items.Add(CreateTreeViewItem("Insert Loads", strip.insertLoads, NavigationTypes.Static));
                            TreeViewItem section_TVI = CreateTreeViewItem("Section View(s)", strip.sectionViews, NavigationTypes.Static);
                            section_TVI.Items.Add(CreateTreeViewItem("Flexure Section", strip.flexSec, NavigationTypes.Static));
                            section_TVI.Items.Add(CreateTreeViewItem("Shear Section", strip.shearSec, NavigationTypes.Static));
                            section_TVI.Items.Add(CreateTreeViewItem("Additional Section(s)", strip.additionalSectionsStack, NavigationTypes.Static));
                            stripping_TVI.Items.Add(section_TVI);
                        }
                    }
                }

                TreeViewItem handling_TVI = CreateTreeViewItem("Handling", handling, NavigationTypes.Static);
                // Handling follows the same pattern as stripping, but has no Insert Loads entry.
                foreach (var child in handling.Children)
                {
                    if (child is HandlingResults)
                    {
                        var handl = child as HandlingResults;
                        if (handl != null)
                        {
                            handling_TVI.Items.Add(CreateTreeViewItem("Utilization", handl.utilization, NavigationTypes.Static));
                            handling_TVI.Items.Add(CreateTreeViewItem("Stress Diagram", handl.stressDiagram, NavigationTypes.Static));
                            handling_TVI.Items.Add(CreateTreeViewItem("Shear Diagram", handl.shearDiagram, NavigationTypes.Static));
                            handling_TVI.Items.Add(CreateTreeViewItem("Moment Diagram", handl.momentDiagram, NavigationTypes.Static));
                            TreeViewItem section_TVI = CreateTreeViewItem("Section View(s)", handl.sectionViews, NavigationTypes.Static);
                            section_TVI.Items.Add(CreateTreeViewItem("Flexure Section", handl.flexSec, NavigationTypes.Static));
                            section_TVI.Items.Add(CreateTreeViewItem("Shear Section", handl.shearSec, NavigationTypes.Static));
                            section_TVI.Items.Add(CreateTreeViewItem("Additional Section(s)", handl.additionalSectionsStack, NavigationTypes.Static));
                            handling_TVI.Items.Add(section_TVI);
                        }
                    }
                }

                TreeViewItem erection_TVI = CreateTreeViewItem("Erection", erection, NavigationTypes.Static);
                // Erection adds the same entries as stripping, including Insert Loads.
                foreach (var child in erection.Children)
                {
                    if (child is ErectionResults)
                    {
                        var erec = child as ErectionResults;
                        if (erec != null)
                        {
                            erection_TVI.Items.Add(CreateTreeViewItem("Utilization", erec.utilization, NavigationTypes.Static));
                            erection_TVI.Items.Add(CreateTreeViewItem("Stress Diagram", erec.stressDiagram, NavigationTypes.Static));
                            erection_TVI.Items.Add(CreateTreeViewItem("Shear Diagram", erec.shearDiagram, NavigationTypes.Static));
                            erection_TVI.Items.Add(CreateTreeViewItem("Moment Diagram", erec.momentDiagram, NavigationTypes.Static));
                            erection_TVI.Items.Add(CreateTreeViewItem("Insert Loads", erec.insertLoads, NavigationTypes.Static));
                            TreeViewItem section_TVI = CreateTreeViewItem("Section View(s)", erec.sectionViews, NavigationTypes.Static);
                            section_TVI.Items.Add(CreateTreeViewItem("Flexure Section", erec.flexSec, NavigationTypes.Static));
                            section_TVI.Items.Add(CreateTreeViewItem("Shear Section", erec.shearSec, NavigationTypes.Static));
                            section_TVI.Items.Add(CreateTreeViewItem("Additional Section(s)", erec.additionalSectionsStack, NavigationTypes.Static));
                            erection_TVI.Items.Add(section_TVI);
                        }
                    }
                }

                TreeViewItem serviceCombinationSummary_TVI = CreateTreeViewItem("Service Summary", serviceCombinationSummary, NavigationTypes.Static);
                // The service summary entries point at the controlling result's inside face
                // stress, outside face stress and deflection panels.
                foreach (var child in serviceCombinationSummary.Children)
                {
                    if (child is ControllingServiceCombinationResult)
                    {
                        var serviceCtrl = child as ControllingServiceCombinationResult;
                        if (serviceCtrl != null)
                        {
                            serviceCombinationSummary_TVI.Items.Add(CreateTreeViewItem("Inside Face Stress", serviceCtrl.insideFaceStress, NavigationTypes.Static));
                            serviceCombinationSummary_TVI.Items.Add(CreateTreeViewItem("Outside Face Stress", serviceCtrl.outisdeFaceStress, NavigationTypes.Static));
                            serviceCombinationSummary_TVI.Items.Add(CreateTreeViewItem("Deflections", serviceCtrl.deflections, NavigationTypes.Static));
                        }
                    }
                }

                // The group node starts with Visible false, which collapses
                // serviceCombinationResults through the binding that CreateTreeViewItem set, until
                // the node is shown.
                TreeViewItem serviceCombinationResults_TVI = CreateTreeViewItem("Service Combination(s)", serviceCombinationResults, NavigationTypes.Static);
                (serviceCombinationResults_TVI.DataContext as NavigationNode).Visible = false;
                serviceCombinationResults_TVI.IsExpanded = false;
                // stkServiceCombos holds one StackPanel per combination, as
                // UpdateServieCombinations builds them. Each ServiceCombinationResult found inside
                // a panel adds one item.
                foreach (var panel in stkServiceCombos.Children)
                {
                    StackPanel sp = panel as StackPanel;
                    if (sp != null)
                    {
                        foreach (var child in sp.Children)
                        {
                            if (child is ServiceCombinationResult)
                            {
                                var loadc = child as ServiceCombinationResult;
                                if (loadc != null)
                                {
                                    // This item is built by hand instead of through
                                    // CreateTreeViewItem. The node's Element is the whole
                                    // combination panel, heading included, and the binding uses
                                    // the default mode, which is one-way for Visibility. As a
                                    // result, the node is not updated when the panel's Visibility
                                    // changes.
                                    TreeViewItem set = new TreeViewItem();

                                    NavigationNode np_3 = new NavigationNode();
                                    var nd = loadc.Properties;

                                    // The label uses the combination's LoadCase text, for example
                                    // "Service Combination 3".
                                    np_3.Label = "Service Combination " + nd.LoadCase.ToString();
                                    np_3._ElementTab = UIHelpers.TryFindParent<TabItem>(this);
                                    np_3.Element = sp;
                                    np_3.NavigationType = NavigationTypes.Service;
                                    set.DataContext = np_3;
                                    Binding bind = new Binding();
                                    bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                    bind.Source = np_3;
                                    bind.Path = new PropertyPath("Visible");
                                    bind.Converter = new BooleanToVisibilityConverter();
                                    BindingOperations.SetBinding(np_3.Element, VisibilityProperty, bind);

                                    // The children of each combination use the Service navigation
                                    // type, while the group and summary items use Static.
                                    set.Items.Add(CreateTreeViewItem("Stresses", loadc.stresses, NavigationTypes.Service));
                                    set.Items.Add(CreateTreeViewItem("Deflections", loadc.deflections, NavigationTypes.Service));


                                    serviceCombinationResults_TVI.Items.Add(set);
                                }
                            }
                        }
                    }
                }

                // The load case pages get a single entry with no children.
                TreeViewItem loadCaseResults_TVI = CreateTreeViewItem("Load Case(s)", loadCaseResults, NavigationTypes.Static);

                // The strength summary opens expanded. Its entries follow the stripping pattern
                // but without the stress diagram and insert loads.
                TreeViewItem loadCombinationSummary_TVI = CreateTreeViewItem("Strength Summary", loadCombinationSummary, NavigationTypes.Static); loadCombinationSummary_TVI.IsExpanded = true;
                foreach (var child in loadCombinationSummary.Children)
                {
                    if (child is ControllingLoadCombinationResult)
                    {
                        var loadCtrl = child as ControllingLoadCombinationResult;
                        if (loadCtrl != null)
                        {
                            loadCombinationSummary_TVI.Items.Add(CreateTreeViewItem("Utilization", loadCtrl.utilization, NavigationTypes.Static));
                            loadCombinationSummary_TVI.Items.Add(CreateTreeViewItem("Shear Diagram", loadCtrl.shearDiagram, NavigationTypes.Static));
                            loadCombinationSummary_TVI.Items.Add(CreateTreeViewItem("Moment Diagram", loadCtrl.momentDiagram, NavigationTypes.Static));
                            TreeViewItem section_TVI = CreateTreeViewItem("Section View(s)", loadCtrl.sectionViews, NavigationTypes.Static);
                            section_TVI.Items.Add(CreateTreeViewItem("Flexure Section", loadCtrl.flexSec, NavigationTypes.Static));
                            section_TVI.Items.Add(CreateTreeViewItem("Shear Section", loadCtrl.shearSec, NavigationTypes.Static));
                            section_TVI.Items.Add(CreateTreeViewItem("Additional Section(s)", loadCtrl.additionalSectionsStack, NavigationTypes.Static));
                            loadCombinationSummary_TVI.Items.Add(section_TVI);
                        }
                    }
                }

                // Mirrors the service combination group, using Strength nodes and the pages built
                // by UpdateLoadCombinations.
                TreeViewItem loadCombinationResults_TVI = CreateTreeViewItem("Strength Combination(s)", loadCombinationResults, NavigationTypes.Static);
                (loadCombinationResults_TVI.DataContext as NavigationNode).Visible = false;
                loadCombinationResults_TVI.IsExpanded = false;
                foreach (var panel in stkLoadCombos.Children)
                {
                    StackPanel sp = panel as StackPanel;
                    if (sp != null)
                    {
                        foreach (var child in sp.Children)
                        {
                            if (child is LoadCombinationResult)
                            {
                                var loadc = child as LoadCombinationResult;
                                if (loadc != null)
                                {
                                    TreeViewItem set = new TreeViewItem();

                                    NavigationNode np_5 = new NavigationNode();
                                    var nd = loadc.Properties;

                                    np_5.Label = "Strength Combination " + nd.LoadCase.ToString();
                                    np_5._ElementTab = UIHelpers.TryFindParent<TabItem>(this);
                                    np_5.Element = sp;
                                    np_5.NavigationType = NavigationTypes.Strength;
                                    set.DataContext = np_5;
                                    Binding bind = new Binding();
                                    bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                    bind.Source = np_5;
                                    bind.Path = new PropertyPath("Visible");
                                    bind.Converter = new BooleanToVisibilityConverter();
                                    BindingOperations.SetBinding(np_5.Element, VisibilityProperty, bind);

                                    // Items are added in the order Utilization, Shear Diagram,
                                    // Moment Diagram, Section View(s), even though the section
                                    // group is built first.
                                    set.Items.Add(CreateTreeViewItem("Utilization", loadc.utilization, NavigationTypes.Strength));

                                    TreeViewItem loadc_1 = CreateTreeViewItem("Section View(s)", loadc.sectionViews, NavigationTypes.Strength);

                                    loadc_1.Items.Add(CreateTreeViewItem("Flexure Section", loadc.flexSec, NavigationTypes.Strength));
                                    loadc_1.Items.Add(CreateTreeViewItem("Shear Section", loadc.shearSec, NavigationTypes.Strength));
                                    loadc_1.Items.Add(CreateTreeViewItem("Additional Section(s)", loadc.additionalSectionsStack, NavigationTypes.Strength));

                                    set.Items.Add(CreateTreeViewItem("Shear Diagram", loadc.shearDiagram, NavigationTypes.Strength));
                                    set.Items.Add(CreateTreeViewItem("Moment Diagram", loadc.momentDiagram, NavigationTypes.Strength));
                                    set.Items.Add(loadc_1);

                                    loadCombinationResults_TVI.Items.Add(set);
                                }
                            }
                        }
                    }
                }

                // The order of these calls is the order of the root's children in the tree.
                item.Items.Add(item_1);
                item.Items.Add(item_2);
                item.Items.Add(stripping_TVI);
                item.Items.Add(handling_TVI);
                item.Items.Add(erection_TVI);
                item.Items.Add(serviceCombinationSummary_TVI);
                item.Items.Add(serviceCombinationResults_TVI);
                item.Items.Add(loadCaseResults_TVI);
                item.Items.Add(loadCombinationSummary_TVI);
                item.Items.Add(loadCombinationResults_TVI);

                list.Add(item);
            }

            return list;
        }
        /// <summary>
        /// Makes a tree item whose DataContext is a NavigationNode for one panel. The node records
        /// the nearest TabItem ancestor of this control and the panel itself. The panel's
        /// Visibility is bound two-way to the node's Visible: false collapses the panel, and when
        /// other code shows or collapses the panel, Visible is set back through the converter.
        /// </summary>
        TreeViewItem CreateTreeViewItem(string label, StackPanel element, NavigationTypes navType)
        {
            var item = new TreeViewItem();
            NavigationNode node = new NavigationNode();
            node.Label = label;
            node._ElementTab = UIHelpers.TryFindParent<TabItem>(this);
            node.Element = element;
            node.NavigationType = navType;
            item.DataContext = node;
            Binding visibilityBinding = new Binding();
            visibilityBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            visibilityBinding.Mode = BindingMode.TwoWay;
            visibilityBinding.Source = node;
            visibilityBinding.Path = new PropertyPath("Visible");
            visibilityBinding.Converter = new BooleanToVisibilityConverter();
            BindingOperations.SetBinding(node.Element, VisibilityProperty, visibilityBinding);
            return item;
        }
        #endregion

        /// <summary>
        /// Populate the results of the wall analysis
        /// </summary>
        /// <param name="project">The current project</param>
        public void Update(Renledex.Core.Project.CompressionProject project)
        {
            // Clearing first makes the setter see a change even when the same project is passed
            // again. The output subscription is therefore moved, and the Project change is raised
            // twice.
            Project = null;
            Project = project;

            if (Project != null)
            {
                // Only RollingBlock gives "(Rolling Block)"; every other lift type shows
                // "(Static)".
                if (Project.Member.StripTypeOfLifting == StrippingLiftingType.RollingBlock)
                    LiftType = "(Rolling Block)";
                else
                    LiftType = "(Static)";
            }
            else
                LiftType = "";

            // Warnings are shown only when the output has a non-empty Errors list; a null list
            // counts as no errors.
            warnings.Visibility = Visibility.Collapsed;
            if (project.Member.Output.Errors != null)
                if (project.Member.Output.Errors.Count > 0)
                    warnings.Visibility = Visibility.Visible;

            // Order matters: UpdateLoadCombinations fills stkLoadCombos, which
            // UpdateAdditionalSections and UpdateAdditionalSectionParameters later index into.
            UpdateSectionViewDrawing();
            UpdateAnalysisResults();
            UpdateStackAnalysis(project);
            strippingResults.Update(project);
            handlingResults.Update(project);
            erectionResults.Update(project);
            serviceSummary.Update(project);
            UpdateServieCombinations(project);
            UpdateLoadCases(project);
            strengthSummary.Update(project);
            UpdateLoadCombinations(project);
            // The restraint loads and both combination lists feed their item controls directly
            // from the output collections.
            itemsRestraintLoads.ItemsSource = project.Member.Output.RestraintLoads;
            itemsLoadCombinations.ItemsSource = project.Member.Output.LoadCombinations;
            itemsServiceCombinations.ItemsSource = project.Member.Output.ServiceCombinations;
        }
        /// <summary>
        /// Draws the structural model, then the shear and moment envelopes. The model canvas gets
        /// the host's width as its height and the host's height as its width, then a 90 degree
        /// layout rotation, so that once rotated it matches the host's size. With no
        /// AnalysisResults the method stops after the model, and the envelope canvases keep their
        /// previous content.
        /// </summary>
        private void UpdateAnalysisResults()
        {
            {
                cvsAnalysisResults_Model.Children.Clear();
                Canvas cvs = new Canvas();
                cvs.Height = cvsAnalysisResults_Model.Width;
                cvs.Width = cvsAnalysisResults_Model.Height;
                cvs.Measure(new Size(10000, 10000));
                CompressionDrawings.DrawStructuralModel(ref cvs, Project, 0, 0, true, true);
                cvs.LayoutTransform = new System.Windows.Media.RotateTransform(90);
                Canvas.SetLeft(cvs, 0);
                Canvas.SetTop(cvs, 0);
                cvsAnalysisResults_Model.Children.Add(cvs);
            }

            if (Project.Member.Output.AnalysisResults == null) return;
            {
                cvsAnalysisResults_Shear.Children.Clear();
                DrawShearEnvelope(ref cvsAnalysisResults_Shear);
            }
            {
                cvsAnalysisResults_Moment.Children.Clear();
                DrawMomentEnvelope(ref cvsAnalysisResults_Moment);
            }
        }
        /// <summary>
        /// Plots the maximum and minimum moment envelopes along the stack, records their extremes
        /// in the moment properties, and picks a y scale. Row 6 of PanelStackResults gives the x
        /// positions, and rows 2 and 3 give the maximum and minimum, each divided by 12000; the
        /// point count comes from row 0. The x axis runs from 0 to the summed lengths of the
        /// structural system's members, with no labels, ticks or grid.
        /// </summary>
        private void DrawMomentEnvelope(ref Canvas cvs)
        {
            UIElementCollection coll = cvs.Children;
            coll.Clear();
            if (Project.Member.StructuralSystem == null)
                return;
            Graph g = new Graph();
            g.Margin = new Thickness(0, 5, 0, 5);
            double maxLength = 0;
            for (int i = 0; i < Project.Member.StructuralSystem.Connectivity.Count; i++)
                maxLength += Project.Member.StructuralSystem.Connectivity[i].member.Length;
            g.Border.Visibility = Visibility.Collapsed;

            g.Title.Visible = false;
            g.xAxis.AxisLocation = AxisLocations.Minimum;
            g.xAxis.LabelPosition = LabelPositions.Low;
            g.xAxis.MajorTickType = TickTypes.None;
            g.xAxis.MinorTickType = TickTypes.None;
            g.xAxis.MinValue = 0;
            g.xAxis.MaxValue = maxLength;
            g.xAxis.MinorUnits = maxLength / 10;
            g.xAxis.MajorUnits = maxLength / 5;
            g.xAxis.LabelProperties.Visible = false;
            g.GridLinesX.Visibility = Visibility.Collapsed;
            g.GridLinesY.Visibility = Visibility.Collapsed;
            g.yAxis.Visible = false;

            BaseSeries mseries = new BaseSeries();
            BaseSeries wseries = new BaseSeries();
            for (int i = 0; i < Project.Member.PanelStackResults[0].GetLength(0); i++)
            {
                double locationInner = Project.Member.PanelStackResults[6][i];
                double ctrl_max = Project.Member.PanelStackResults[2][i] / 12000;
                double ctrl_min = Project.Member.PanelStackResults[3][i] / 12000;

                mseries.Data.Add(new Point2D(locationInner, ctrl_max));
                wseries.Data.Add(new Point2D(locationInner, ctrl_min));
            }
            g.Data.Add(wseries);
            g.Data.Add(mseries);

            // The extremes scan both series, the minimum series first because it was added first.
            // The strict comparisons keep the first point met when values tie.
            double topOuter = double.NegativeInfinity;
            double botOuter = double.PositiveInfinity;
            double topInner = double.NegativeInfinity;
            double botInner = double.PositiveInfinity;
            foreach (BaseSeries s in g.Data)
            {
                foreach (Point2D p in s.Data)
                {
                    if (p.Y > topOuter)
                    {
                        topOuter = p.Y;
                        topInner = p.X;
                    }
                    if (p.Y < botOuter)
                    {
                        botOuter = p.Y;
                        botInner = p.X;
                    }
                }
            }
            MaxMoment = topOuter;
            MaxMomentLocation = topInner;
            MinMoment = botOuter;
            MinMomentLocation = botInner;

            // A flat plot would give a zero range, so the range becomes the size of the value and
            // the axis is stretched to include zero. If both extremes are -4, the range is 4, the
            // top becomes 0 and the bottom stays -4.
            double differance = topOuter - botOuter;
            if (differance == 0)
            {
                differance = topOuter.Abs();
                if (topOuter < 0) topOuter = 0;
                if (botOuter > 0) botOuter = 0;
            }

            // The major unit is the power of ten at or below the range, and the minor unit is half
            // of it. For top 37 and bottom -12, the range is 49, so the unit is 10. The count is
            // ceil(3.7) = 4 above plus |floor(-1.2)| = 2 below, 6 in all, so the unit stays and
            // the axis runs from -20 to 40. Ten or more double the unit (top 95 gives 10, so the
            // unit is 20 and the axis is 0 to 100); three or fewer halve it (top 12 gives 2, so
            // the unit is 5 and the axis is 0 to 15).
            double powerOFTen = Math.Floor(Math.Log10(differance));
            g.yAxis.MajorUnits = Math.Pow(10, powerOFTen);
            g.yAxis.MinorUnits = g.yAxis.MajorUnits / 2;
            int divisions = (int)((((Math.Ceiling(topOuter / g.yAxis.MajorUnits))).Abs() * g.yAxis.MajorUnits
                + ((Math.Floor(botOuter / g.yAxis.MajorUnits))).Abs() * g.yAxis.MajorUnits) / g.yAxis.MajorUnits);
            if (divisions >= 10)
            {
                g.yAxis.MajorUnits *= 2;
                g.yAxis.MinorUnits *= 2;
            }
            else if (divisions <= 3)
            {
                g.yAxis.MajorUnits /= 2;
                g.yAxis.MinorUnits /= 2;
            }

            topOuter = Math.Ceiling(topOuter / g.yAxis.MajorUnits) * g.yAxis.MajorUnits;
            botOuter = Math.Floor(botOuter / g.yAxis.MajorUnits) * g.yAxis.MajorUnits;
            g.yAxis.MaxValue = topOuter;
            g.yAxis.MinValue = botOuter;
            g.DrawOnCanvas(ref cvs);
        }
        /// <summary>
        /// Uses the same layout and scaling as DrawMomentEnvelope, but for shear: rows 0 and 1 of
        /// PanelStackResults, each divided by 1000, plotted against row 6. The extremes and their
        /// locations go to the shear properties.
        /// </summary>
        private void DrawShearEnvelope(ref Canvas cvs)
        {
            UIElementCollection coll = cvs.Children;
            coll.Clear();
            if (Project.Member.StructuralSystem == null)
                return;
            Graph g = new Graph();
            g.Margin = new Thickness(0, 5, 0, 5);
            double maxLength = 0;
            for (int i = 0; i < Project.Member.StructuralSystem.Connectivity.Count; i++)
                maxLength += Project.Member.StructuralSystem.Connectivity[i].member.Length;
            g.Border.Visibility = Visibility.Collapsed;

            g.Title.Visible = false;
            g.xAxis.AxisLocation = AxisLocations.Minimum;
            g.xAxis.LabelPosition = LabelPositions.Low;
            g.xAxis.MajorTickType = TickTypes.None;
            g.xAxis.MinorTickType = TickTypes.None;
            g.xAxis.MinValue = 0;
            g.xAxis.MaxValue = maxLength;
            g.xAxis.MinorUnits = maxLength / 10;
            g.xAxis.MajorUnits = maxLength / 5;
            g.xAxis.LabelProperties.Visible = false;
            g.GridLinesX.Visibility = Visibility.Collapsed;
            g.GridLinesY.Visibility = Visibility.Collapsed;
            g.yAxis.Visible = false;

            BaseSeries maxSeries = new BaseSeries();
            BaseSeries minSeries = new BaseSeries();
            for (int i = 0; i < Project.Member.PanelStackResults[0].GetLength(0); i++)
            {
                double locationInner = Project.Member.PanelStackResults[6][i];
                double ctrl_max = Project.Member.PanelStackResults[0][i] / 1000;
                double ctrl_min = Project.Member.PanelStackResults[1][i] / 1000;

                maxSeries.Data.Add(new Point2D(locationInner, ctrl_max));
                minSeries.Data.Add(new Point2D(locationInner, ctrl_min));
            }
            g.Data.Add(minSeries);
            g.Data.Add(maxSeries);


            double topOuter = double.NegativeInfinity;
            double botOuter = double.PositiveInfinity;
            double topInner = double.NegativeInfinity;
            double botInner = double.PositiveInfinity;
            foreach (BaseSeries s in g.Data)
            {
                foreach (Point2D p in s.Data)
                {
                    if (p.Y > topOuter)
                    {
                        topOuter = p.Y;
                        topInner = p.X;
                    }
                    if (p.Y < botOuter)
                    {
                        botOuter = p.Y;
                        botInner = p.X;
                    }
                }
            }
            MaxShear = topOuter;
            MinShear = botOuter;
            MaxShearLocation = topInner;
            MinShearLocation = botInner;

            double differance = topOuter - botOuter;
            if (differance == 0)
            {
                differance = topOuter.Abs();
                if (topOuter < 0) topOuter = 0;
                if (botOuter > 0) botOuter = 0;
            }

            double powerOFTen = Math.Floor(Math.Log10(differance));
            g.yAxis.MajorUnits = Math.Pow(10, powerOFTen);
            g.yAxis.MinorUnits = g.yAxis.MajorUnits / 2;
            int divisions = (int)((((Math.Ceiling(topOuter / g.yAxis.MajorUnits))).Abs() * g.yAxis.MajorUnits
                + ((Math.Floor(botOuter / g.yAxis.MajorUnits))).Abs() * g.yAxis.MajorUnits) / g.yAxis.MajorUnits);
            if (divisions >= 10)
            {
                g.yAxis.MajorUnits *= 2;
                g.yAxis.MinorUnits *= 2;
            }
            else if (divisions <= 3)
            {
                g.yAxis.MajorUnits /= 2;
                g.yAxis.MinorUnits /= 2;
            }

            topOuter = Math.Ceiling(topOuter / g.yAxis.MajorUnits) * g.yAxis.MajorUnits;
            botOuter = Math.Floor(botOuter / g.yAxis.MajorUnits) * g.yAxis.MajorUnits;
            g.yAxis.MaxValue = topOuter;
            g.yAxis.MinValue = botOuter;
            g.DrawOnCanvas(ref cvs);
        }
        /// <summary>
        /// Rebuilds one page per service combination result; a null list leaves the panel empty.
        /// Each page is a StackPanel with the heading at index 0 and the ServiceCombinationResult
        /// at index 1, which is the layout NavigationNodes searches.
        /// </summary>
        private void UpdateServieCombinations(Renledex.Core.Project.CompressionProject project)
        {
            stkServiceCombos.Children.Clear();
            if (project.Member.Output.ServiceComboResults == null)
                return;
            foreach (var prop in project.Member.Output.ServiceComboResults)
            {
                StackPanel sp = new StackPanel();
                TextBlock tb = new TextBlock();
                // LoadCase must parse as a 1-based integer within FullServiceCombinations. "3"
                // gives "7.3 Service Combination #3" followed by the third entry of the
                // collection, and text that is not an integer makes int.Parse throw.
                tb.Text = string.Format("7.{0} Service Combination #{1} ({2})", prop.LoadCase, prop.LoadCase, project.Member.StructuralMember.FullServiceCombinations.Collection[int.Parse(prop.LoadCase) - 1]);
                tb.FontWeight = FontWeights.SemiBold;
                sp.Children.Add(tb);
                sp.Margin = new Thickness(12, 0, 0, 0);
                ServiceCombinationResult sc = new ServiceCombinationResult();
                sc.Update(prop);
                sp.Children.Add(sc);
                stkServiceCombos.Children.Add(sp);
            }
        }
        /// <summary>
        /// One unfactored load case page a case, headed with its number and name.
        /// </summary>
        private void UpdateLoadCases(Renledex.Core.Project.CompressionProject project)
        {
            stkLoadCases.Children.Clear();
            if (project.Member.Output.UnfactoredResults == null)
                return;
            foreach (var prop in project.Member.Output.UnfactoredResults)
            {
                StackPanel sp = new StackPanel { Margin = new Thickness(12, 0, 0, 0) };
                // Unlike the combination pages, this heading uses the result's ID and LoadCase and
                // needs no lookup. The result view gets its data through Properties instead of an
                // Update call.
                sp.Children.Add(new TextBlock { Text = string.Format("{0} Load Case {1}", prop.ID, prop.LoadCase), FontWeight = FontWeights.SemiBold });
                sp.Children.Add(new LoadCaseResult { Properties = prop });
                stkLoadCases.Children.Add(sp);
            }
        }

        /// <summary>
        /// Rebuilds one page per strength combination result, with the heading at index 0 and the
        /// LoadCombinationResult at index 1. UpdateAdditionalSections and
        /// UpdateAdditionalSectionParameters cast Children[1] of each page, so this layout must
        /// stay as it is.
        /// </summary>
        private void UpdateLoadCombinations(Renledex.Core.Project.CompressionProject project)
        {
            stkLoadCombos.Children.Clear();
            if (project.Member.Output.FactoredResults == null)
                return;
            foreach (var prop in project.Member.Output.FactoredResults)
            {
                StackPanel sp = new StackPanel();
                TextBlock tb = new TextBlock();
                // Same lookup rule as the service pages, against FullLoadCombinations and with a
                // "9." prefix.
                tb.Text = string.Format("9.{0} Strength Combination #{1} ({2})", prop.LoadCase, prop.LoadCase, project.Member.StructuralMember.FullLoadCombinations.Collection[int.Parse(prop.LoadCase) - 1]);
                tb.FontWeight = FontWeights.SemiBold;
                sp.Children.Add(tb);
                sp.Margin = new Thickness(12, 0, 0, 0);
                LoadCombinationResult sc = new LoadCombinationResult();
                sc.Update(prop);
                sp.Children.Add(sc);
                stkLoadCombos.Children.Add(sp);
            }
        }
        /// <summary>
        /// Fills the loads-above rows. Before any row is read, every load type in
        /// ACI318_14_LoadTypes gets an array of at least six values: a missing key or a shorter
        /// array is replaced by six zeros in the project itself. A null dictionary returns at once
        /// and leaves the rows unchanged.
        /// </summary>
        private void UpdateStackAnalysis(Renledex.Core.Project.CompressionProject project)
        {
            var pn = project.Member;
            if (pn.PanelStackAdditionalTopLoads == null) return;
            foreach (ACI318_14_LoadTypes item in Enum.GetValues(typeof(ACI318_14_LoadTypes)))
            {
                if (!pn.PanelStackAdditionalTopLoads.ContainsKey(item))
                {
                    pn.PanelStackAdditionalTopLoads.Add(item, new double[6]);
                }
                if (pn.PanelStackAdditionalTopLoads[item].Count() < 6)
                    pn.PanelStackAdditionalTopLoads[item] = new double[6];
            }


            ACI318_14_LoadTypes type = ACI318_14_LoadTypes.D;
            // Each row shows entry 0 and entry 1 divided by 1000, and entry 5 divided by 12000,
            // with one decimal and tab separated. For example, 2500, 800 and 30000 show as 2.5,
            // 0.8 and 2.5. Entries 2 to 4 are not shown.
            this.loadsAboveD.Text = string.Format("{0}\t{1}\t{2}",
                (pn.PanelStackAdditionalTopLoads[type][0] / 1000.0).ToString("F1"),
                   (pn.PanelStackAdditionalTopLoads[type][1] / 1000.0).ToString("F1"),
                      (pn.PanelStackAdditionalTopLoads[type][5] / 12000.0).ToString("F1"));

            type = ACI318_14_LoadTypes.L;
            this.loadsAboveL.Text = string.Format("{0}\t{1}\t{2}",
                 (pn.PanelStackAdditionalTopLoads[type][0] / 1000.0).ToString("F1"),
                      (pn.PanelStackAdditionalTopLoads[type][1] / 1000.0).ToString("F1"),
                      (pn.PanelStackAdditionalTopLoads[type][5] / 12000.0).ToString("F1"));

            type = ACI318_14_LoadTypes.E;
            this.loadsAboveE.Text = string.Format("{0}\t{1}\t{2}",
                 (pn.PanelStackAdditionalTopLoads[type][0] / 1000.0).ToString("F1"),
                     (pn.PanelStackAdditionalTopLoads[type][1] / 1000.0).ToString("F1"),
                      (pn.PanelStackAdditionalTopLoads[type][5] / 12000.0).ToString("F1"));

            // H_Max (exterior soil) fills the He row, H_Min (interior fill) the Hi row, W fills the
            // Wp row and Ws the Ws row.
            type = ACI318_14_LoadTypes.H_Max;
            this.loadsAboveHe.Text = string.Format("{0}\t{1}\t{2}",
                (pn.PanelStackAdditionalTopLoads[type][0] / 1000.0).ToString("F1"),
                    (pn.PanelStackAdditionalTopLoads[type][1] / 1000.0).ToString("F1"),
                      (pn.PanelStackAdditionalTopLoads[type][5] / 12000.0).ToString("F1"));

            type = ACI318_14_LoadTypes.H_Min;
            this.loadsAboveHi.Text = string.Format("{0}\t{1}\t{2}",
                 (pn.PanelStackAdditionalTopLoads[type][0] / 1000.0).ToString("F1"),
                    (pn.PanelStackAdditionalTopLoads[type][1] / 1000.0).ToString("F1"),
                      (pn.PanelStackAdditionalTopLoads[type][5] / 12000.0).ToString("F1"));

            type = ACI318_14_LoadTypes.R;
            this.loadsAboveR.Text = string.Format("{0}\t{1}\t{2}",
                (pn.PanelStackAdditionalTopLoads[type][0] / 1000.0).ToString("F1"),
                    (pn.PanelStackAdditionalTopLoads[type][1] / 1000.0).ToString("F1"),
                      (pn.PanelStackAdditionalTopLoads[type][5] / 12000.0).ToString("F1"));

            type = ACI318_14_LoadTypes.W;
            this.loadsAboveWp.Text = string.Format("{0}\t{1}\t{2}",
                 (pn.PanelStackAdditionalTopLoads[type][0] / 1000.0).ToString("F1"),
                    (pn.PanelStackAdditionalTopLoads[type][1] / 1000.0).ToString("F1"),
                      (pn.PanelStackAdditionalTopLoads[type][5] / 12000.0).ToString("F1"));

            type = ACI318_14_LoadTypes.Ws;
            this.loadsAboveWs.Text = string.Format("{0}\t{1}\t{2}",
                 (pn.PanelStackAdditionalTopLoads[type][0] / 1000.0).ToString("F1"),
                    (pn.PanelStackAdditionalTopLoads[type][1] / 1000.0).ToString("F1"),
                      (pn.PanelStackAdditionalTopLoads[type][5] / 12000.0).ToString("F1"));
        }

        /// <summary>
        /// Compares string forms, reading null as an empty string, so null equals "" and 12 equals
        /// "12".
        /// </summary>
        public bool SameValue(Object a, Object b)
        {
            string aStr = string.Empty;
            string bStr = string.Empty;
            if (a != null) aStr = a.ToString();
            if (b != null) bStr = b.ToString();
            return (aStr == bStr);
        }

        /// <summary>
        /// The editor's EditValue when it gained focus; KeyDown and LostFocus do nothing while the
        /// value still matches it. It is not reset after Enter, so a later LostFocus on the same
        /// editor repeats the same update.
        /// </summary>
        Object startValue;

        /// <summary>
        /// Writes the field and raises PropertyChanged with the caller's property name when the
        /// value differs. The test compares the two values as object references. Each double is
        /// boxed afresh, so the double properties are written and announced every time. LiftType
        /// set again to the same string literal counts as equal and returns false.
        /// </summary>
        public bool SetField<T>(ref T field, T value,
            [CallerMemberName] string propertyName = null)
        {

            Object fieldObj = field;
            Object valueObj = value;
            if (fieldObj != valueObj)
            {
                field = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                return true;
            }
            return false;
        }
        /// <summary>
        /// Lets other code raise PropertyChanged for any property name.
        /// </summary>
        public void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        /// <summary>
        /// Records the starting value of the typed location; a sender that is not a BaseEdit
        /// records null.
        /// </summary>
        private void AdditionalSection_GotFocus(object sender, RoutedEventArgs e)
        {
            startValue = (sender as BaseEdit) != null ? (sender as BaseEdit).EditValue : null;
        }
        /// <summary>
        /// Applies a typed location when Enter is pressed. The typed value is taken as inches and
        /// divided by the panel height in inches, so 60 on a 20 ft panel gives 0.25. The result is
        /// snapped with FindNearestResult and stored as the section's Location. Then that section
        /// is refreshed in the child views, and the plan is redrawn so its marker moves.
        /// </summary>
        private void AdditionalSection_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter) return;
            BaseEdit b = sender as BaseEdit;
            var b_ev = b.EditValue;
            if (SameValue(startValue, b_ev)) return;
            // Pushing the multi-binding runs SectionLocationConverter.ConvertBack, which leaves
            // both sources alone; the Location write below is what takes effect.
            var exp = BindingOperations.GetMultiBindingExpression(b, BaseEdit.EditValueProperty);
            if (exp != null)
                exp.UpdateSource();
            // double.Parse reads the text using the current culture.
            double newLocation = (double.Parse(b_ev.ToString()) / (Project.Member.Height * 12));
            var outputsection_add = (sender as FrameworkElement).DataContext as OutputSection;
            outputsection_add.Location = FindNearestResult(newLocation);
            var section_index_add = Project.Member.Output.AdditionalSections.IndexOf(outputsection_add);
            UpdateAdditionalSectionParameters(section_index_add);
            UpdateSectionViewDrawing();
        }
        /// <summary>
        /// Performs the same steps as AdditionalSection_KeyDown when the editor loses focus with a
        /// changed value.
        /// </summary>
        private void AdditionalSection_LostFocus(object sender, RoutedEventArgs e)
        {
            BaseEdit b = sender as BaseEdit;
            var b_ev = b.EditValue;
            if (SameValue(b_ev, startValue)) return;
            var exp = BindingOperations.GetMultiBindingExpression(b, BaseEdit.EditValueProperty);
            if (exp != null)
                exp.UpdateSource();
            double newLocation = (double.Parse(b_ev.ToString()) / (Project.Member.Height * 12));
            var outputsection_add = (sender as FrameworkElement).DataContext as OutputSection;
            outputsection_add.Location = FindNearestResult(newLocation);
            var section_index_add = Project.Member.Output.AdditionalSections.IndexOf(outputsection_add);
            UpdateAdditionalSectionParameters(section_index_add);
            UpdateSectionViewDrawing();
        }
        /// <summary>
        /// Adds a check section where the canvas is clicked, unless the click hits an existing
        /// marker or there is no project or structural member. The new OutputSection takes the
        /// current count as its index and is appended to AdditionalSections. Then every child view
        /// rebuilds its additional sections, and the plan is redrawn with the new marker.
        /// </summary>
        private void AddSection(object sender, MouseButtonEventArgs e)
        {
            if (Project == null) return;
            if (Project.Member.StructuralMember == null)
                return;
            var item = UIHelpers.TryFindFromPoint<DraggableControl>(sender as UIElement, e.GetPosition(sender as UIElement));
            // clicking on an existing section does not create a new one
            if (item != null) return;
            Canvas cvs = sender as Canvas;

            var pnt = e.GetPosition(cvs);

            double depth_in = (pnt.X / cvs.Width);
            double item_width = 0;
            switch (Project.Member.AnalysisPoints)
            {
                case WallAnalysisElements.Twenty:
                    item_width = 20;
                    break;
                case WallAnalysisElements.Fifty:
                    item_width = 50;
                    break;
                case WallAnalysisElements.OneHundred:
                    item_width = 100;
                    break;
                default:
                    break;
            }
            // Snaps to a 1/n grid of the plan, then to the analysis point there, as the drag and
            // typed paths do: the result views find a section's results by exact location, and
            // the points are stored as i * (1 / n), which is not always i / n (3 * 0.05 is not
            // 0.15). Example: Medium with a click at x 300 on a 775-wide plan gives 0.387 * 50 =
            // 19.35, rounded to 19, so 0.38.
            depth_in = FindNearestResult((Math.Round((depth_in * item_width))) / item_width);

            var add_section = new OutputSection(depth_in, null, Project.Member.Output.AdditionalSections.Count, Project.Member, "");

            Project.Member.Output.AdditionalSections.Add(add_section);
            UpdateAdditionalSections();
            UpdateSectionViewDrawing();
        }
        /// <summary>
        /// Finds the additional section whose row holds the clicked button by searching the
        /// children of each item's ContentPresenter, and removes it. The remaining sections are
        /// renumbered 0 to n-1 with SetLabel, then the child views and the plan are rebuilt. The
        /// return ends both loops right after the removal.
        /// </summary>
        private void RemoveSectionButton_Click(object sender, RoutedEventArgs e)
        {
            if (itemsControlAdditionalSection == null) return;
            if (itemsControlAdditionalSection.Items.Count > 0)
            {
                foreach (var item in (itemsControlAdditionalSection.ItemsSource))
                {
                    // Containers come from the ItemContainerGenerator, and an item whose container
                    // is not a ContentPresenter is skipped.
                    ContentPresenter contentPresenter = itemsControlAdditionalSection.ItemContainerGenerator.ContainerFromItem(item) as ContentPresenter;
                    if (contentPresenter != null)
                    {
                        foreach (var child in Renledex.Interface.InterfaceHelpers.GetChildren(contentPresenter, true))
                        {
                            Button button_panel_control = child as Button;
                            if (button_panel_control != null && button_panel_control == sender)
                            {
                                Project.Member.Output.AdditionalSections.Remove((OutputSection)item);
                                for (int i = 0; i < Project.Member.Output.AdditionalSections.Count; ++i)
                                {
                                    Project.Member.Output.AdditionalSections[i].SetLabel(i);
                                }
                                UpdateAdditionalSections();
                                UpdateSectionViewDrawing();
                                return;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Asks the stripping, handling, erection and strength summary views, and every strength
        /// combination page, to rebuild their additional sections after the list changes. Each page
        /// must be a StackPanel with its LoadCombinationResult at index 1, as
        /// UpdateLoadCombinations builds it.
        /// </summary>
        public void UpdateAdditionalSections()
        {
            strippingResults.UpdateAdditionalSections();
            handlingResults.UpdateAdditionalSections();
            erectionResults.UpdateAdditionalSections();
            strengthSummary.UpdateAdditionalSections();
            for (int i = 0; i < stkLoadCombos.Children.Count; i++)
            {
                LoadCombinationResult lc = ((stkLoadCombos.Children[i] as StackPanel).Children[1] as LoadCombinationResult);
                lc.UpdateAdditionalSections();
            }
        }
        /// <summary>
        /// Refreshes one additional section, identified by its index in AdditionalSections, after
        /// its Location changes. Each strength combination page is also given its own position in
        /// stkLoadCombos.
        /// </summary>
        private void UpdateAdditionalSectionParameters(int index)
        {
            strippingResults.UpdateAdditionalSection(index);
            handlingResults.UpdateAdditionalSection(index);
            erectionResults.UpdateAdditionalSection(index);
            strengthSummary.UpdateAdditionalSection(index);
            for (int i = 0; i < stkLoadCombos.Children.Count; i++)
            {
                LoadCombinationResult lc = ((stkLoadCombos.Children[i] as StackPanel).Children[1] as LoadCombinationResult);
                int ind = index;
                int s = i;
                lc.UpdateAdditionalSection(ind, s);
            }
        }
        /// <summary>
        /// Builds a separate results control for printing. A new instance is filled with Update,
        /// its navigation nodes are added to tvis, and the control is returned. It has no parent
        /// when NavigationNodes runs, so its nodes are built with no TabItem ancestor to find.
        /// </summary>
        internal static UIElement GetPrintingItems(CompressionProject project, List<TreeViewItem> tvis)
        {
            wallResults wr = new wallResults();
            wr.Update(project);
            tvis.AddRange(wr.NavigationNodes());
            return wr;
        }
    }
}
