/*
 * A WPF panel edits a retaining wall project and keeps four canvases in step with it: the wall
 * figure, slab bars, stem bars and loads. Setting Project moves the PropertyChanged subscription
 * to the new project, raises the panel's own change notice and redraws. Later changes inside the
 * project are raised again under a "Project." prefix and also trigger a redraw, as do canvas size
 * changes. The six check box handlers share one shift-click scheme. Each remembers the last item
 * clicked in its list and, on a shift-click, marks every item from that one to the clicked one as
 * Selected.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Resources;
using Renledex.Core.Material;
using Renledex.Core.Force;
using Renledex.Core.Project;
using Renledex.Core.Reinforcement;

namespace Renledex.Interface.Wall
{
    /// <summary>
    /// Interaction logic for RetainingWallInput.xaml
    /// </summary>
    public partial class RetainingWallInput : StackPanel, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Project; the setter keeps one PropertyChanged subscription on
        /// whichever project is stored here.
        /// </summary>
        private RetainingWallProject _project;
        /// <summary>
        /// Anchors for shift-click range selection, one per list. Each holds the item last clicked
        /// in its list, whether or not Shift was held, and stays null until the first click on that
        /// list.
        /// </summary>
        private Steel lastMildSteelSelected = null;
        private RetainingWallReinforcement lastSlabReinfSelected = null;
        private RetainingWallReinforcement lastStemReinfSelected = null;
        private LoadCombination lastLoadCombinationSelected = null;
        private WallConcentratedLoadEntity lastConcLoadSelected = null;
        private WallSurchargeLoadEntity lastSurchargeLoadSelected = null;
        public RetainingWallInput(RetainingWallProject p)
        {
            // Project is assigned before InitializeComponent, so the setter's redraw finds no
            // canvases yet and returns early. Drawing therefore waits for a later redraw, such as
            // one caused by a size change.
            Project = p;
            InitializeComponent();
        }

        public RetainingWallProject Project
        {
            get { return _project; }
            set 
            {    
                // Assigning the instance already held does nothing: there is no second
                // subscription, no notice and no redraw.
                if (!ReferenceEquals(_project, value))
                {
                    // Detaching the old project stops its changes from redrawing this panel after
                    // it has been replaced.
                    if (_project != null)
                        _project.PropertyChanged -= project_PropertyChanged;
                    if(value != null)
                    {
                        value.PropertyChanged += project_PropertyChanged; //Adding the subscriber
                    }
                    _project = value;
                    if (PropertyChanged != null)
	                {
		                PropertyChanged(this, new PropertyChangedEventArgs("Project"));
	                }
                    // With a null value the canvases are only cleared, because RedrawDrawings
                    // returns before drawing.
                    RedrawDrawings();
                }
            }
        }

        #region Events
        /// <summary>
        /// Any change in the project, whatever the property, redraws every canvas. A change
        /// reported as X is raised here as "Project.X", so a listener on this panel can tell it
        /// apart from the panel's own Project notice.
        /// </summary>
        private void project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                //Publishing event to subscribers
                PropertyChanged(this, new PropertyChangedEventArgs(string.Format("Project.{0}",e.PropertyName)));
            }
            RedrawDrawings();
        }

        /// <summary>
        /// The drawings are scaled to the canvas size, so each resize redraws them. A size change
        /// is also what first gives ActualWidth a positive value after layout.
        /// </summary>
        private void Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RedrawDrawings();
        }

        /// <summary>
        /// Each canvas is cleared and drawn again from the project. The drawings scale the wall to
        /// the canvas, so nothing is drawn before the canvases are laid out (they are null while
        /// the constructor sets Project) or while the wall has no stem, and the slab bars only
        /// when there is a footing.
        /// </summary>
        private void RedrawDrawings()
        {
            if (cvsWallDrawing == null)
                return;
            // Clearing comes before the early return, so stale drawings vanish when the project is
            // removed or the stem loses its height or thickness.
            cvsWallDrawing.Children.Clear();
            cvsSlabReinf.Children.Clear();
            cvsStemReinf.Children.Clear();
            cvsWallLoads.Children.Clear();
            // The width test is written as !(width > 0.0), so a NaN width also counts as not laid
            // out.
            if (Project == null || !(cvsWallDrawing.ActualWidth > 0.0d) || !(Project.Member.StemHeight > 0 && Project.Member.StemThickness > 0))
                return;
            WallDrawings.DrawRetainingWallFigure(ref cvsWallDrawing, Project);
            if (Project.Member.HasSlab)
                WallDrawings.DrawRetainingWallSlabReinf(ref cvsSlabReinf, Project);
            WallDrawings.DrawRetainingWallStemReinf(ref cvsStemReinf, Project);
            WallDrawings.DrawRetainingWallLoads(ref cvsWallLoads, Project);
        }

        /// <summary>
        /// Raised for the panel's own Project property and, with the "Project." prefix, for each
        /// change forwarded from the project.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Shift-click range selection on the mild steel list. Example: with the last click on item
        /// 2, a shift-click on item 5 sets Selected on items 2, 3, 4 and 5. With the last click on
        /// item 5, a shift-click on item 1 sets items 5 down to 1. Items are only set to true,
        /// never cleared.
        /// </summary>
        private void CheckBoxSteel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Steel selectedSteel = (Steel)(sender as CheckBox).DataContext;
            
            
            // Only Shift on its own counts. Shift held with Ctrl or Alt compares unequal and is
            // treated as a plain click.
            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                Steel holdSteel = lastMildSteelSelected;
                // Before any earlier click there is no anchor, so the first shift-click acts as a
                // plain click and only sets the anchor.
                if (holdSteel != null)
                {
                    // IndexOf gives -1 for an anchor that is no longer in the list; the ascending
                    // branch needs the anchor at 0 or more.
                    int selectedIndex = Project.Member.MildMaterialsProps.IndexOf(lastMildSteelSelected);
                    int currentIndex = Project.Member.MildMaterialsProps.IndexOf(selectedSteel);
                    int begin;
                    int end;
                    // Both ends are included, because the loop runs while i < end + 1. When the
                    // anchor and the clicked item share an index, neither branch runs and the box
                    // toggles normally.
                    if (selectedIndex >= 0 && selectedIndex < currentIndex)
                    {
                        begin = selectedIndex;
                        end = currentIndex;
                        for (int i = begin; i < end + 1; i++)
                        {
                            Project.Member.MildMaterialsProps[i].Selected = true;
                            // Marking the preview event handled keeps the press from reaching the
                            // check box's own click handling. The clicked box is then set by the
                            // loop instead of being toggled back off.
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        if (selectedIndex > currentIndex)
                        {
                            // Walks down from the anchor to the clicked item, with both included.
                            for (int i = selectedIndex; i >= currentIndex; i--)
                            {
                                Project.Member.MildMaterialsProps[i].Selected = true;
                                e.Handled = true;
                            }
                        }
                    }
                }
            }
            
            // The clicked item becomes the new anchor after every click. Successive shift-clicks
            // therefore extend from the last item clicked, not from the first.
            lastMildSteelSelected = selectedSteel;
        }

        /// <summary>
        /// Same scheme as the mild steel handler, applied to the slab reinforcement list with its
        /// own anchor. A plain click sets only the anchor and leaves the toggle to the check box.
        /// </summary>
        private void CheckBoxSlabReinf_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RetainingWallReinforcement selectedRetAppr = (RetainingWallReinforcement)(sender as CheckBox).DataContext;


            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                RetainingWallReinforcement holdSelectedSlabReinf = lastSlabReinfSelected;
                if (holdSelectedSlabReinf != null)
                {
                    int selectedIndex = Project.Member.SlabReinforcement.IndexOf(lastSlabReinfSelected);
                    int currentIndex = Project.Member.SlabReinforcement.IndexOf(selectedRetAppr);
                    int begin;
                    int end;
                    if (selectedIndex >= 0 && selectedIndex < currentIndex)
                    {
                        begin = selectedIndex;
                        end = currentIndex;
                        for (int i = begin; i < end + 1; i++)
                        {
                            Project.Member.SlabReinforcement[i].Selected = true;
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        if (selectedIndex > currentIndex)
                        {
                            for (int i = selectedIndex; i >= currentIndex; i--)
                            {
                                Project.Member.SlabReinforcement[i].Selected = true;
                                e.Handled = true;
                            }
                        }
                    }
                }
            }


            lastSlabReinfSelected = selectedRetAppr;
        }

        /// <summary>
        /// Same scheme as the mild steel handler, applied to the stem reinforcement list with its
        /// own anchor.
        /// </summary>
        private void CheckBoxStemReinf_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RetainingWallReinforcement selectedRetAppr = (RetainingWallReinforcement)(sender as CheckBox).DataContext;


            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                RetainingWallReinforcement holdSelectedStemReinf = lastStemReinfSelected;
                if (holdSelectedStemReinf != null)
                {
                    int selectedIndex = Project.Member.StemReinforcement.IndexOf(lastStemReinfSelected);
                    int currentIndex = Project.Member.StemReinforcement.IndexOf(selectedRetAppr);
                    int begin;
                    int end;
                    if (selectedIndex >= 0 && selectedIndex < currentIndex)
                    {
                        begin = selectedIndex;
                        end = currentIndex;
                        for (int i = begin; i < end + 1; i++)
                        {
                            Project.Member.StemReinforcement[i].Selected = true;
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        if (selectedIndex > currentIndex)
                        {
                            for (int i = selectedIndex; i >= currentIndex; i--)
                            {
                                Project.Member.StemReinforcement[i].Selected = true;
                                e.Handled = true;
                            }
                        }
                    }
                }
            }
        

            lastStemReinfSelected = selectedRetAppr;
        }

        /// <summary>
        /// Same scheme as the mild steel handler, applied to the load combinations. Both IndexOf
        /// and the indexer go through the Collection of LoadCombinations, so the positions match
        /// the items that are set.
        /// </summary>
        private void CheckBoxCombination_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LoadCombination selectedCombination = (LoadCombination)(sender as CheckBox).DataContext;


            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                LoadCombination holdSelectedCombination = lastLoadCombinationSelected;
                if (holdSelectedCombination != null)
                {
                    int selectedIndex = Project.Member.LoadCombinations.Collection.IndexOf(lastLoadCombinationSelected);
                    int currentIndex = Project.Member.LoadCombinations.Collection.IndexOf(selectedCombination);
                    int begin;
                    int end;
                    if (selectedIndex >= 0 && selectedIndex < currentIndex)
                    {
                        begin = selectedIndex;
                        end = currentIndex;
                        for (int i = begin; i < end + 1; i++)
                        {
                            Project.Member.LoadCombinations.Collection[i].Selected = true;
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        if (selectedIndex > currentIndex)
                        {
                            for (int i = selectedIndex; i >= currentIndex; i--)
                            {
                                Project.Member.LoadCombinations.Collection[i].Selected = true;
                                e.Handled = true;
                            }
                        }
                    }
                }
            }


            lastLoadCombinationSelected = selectedCombination;
        }

        /// <summary>
        /// Same scheme as the mild steel handler, applied to the concentrated load entities with
        /// their own anchor.
        /// </summary>
        private void CheckBoxConcLoads_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            WallConcentratedLoadEntity selectedLoad = (WallConcentratedLoadEntity)(sender as CheckBox).DataContext;


            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                WallConcentratedLoadEntity holdSelectedLoad = lastConcLoadSelected;
                if (holdSelectedLoad != null)
                {
                    int selectedIndex = Project.Member.ConcLoadEntities.IndexOf(lastConcLoadSelected);
                    int currentIndex = Project.Member.ConcLoadEntities.IndexOf(selectedLoad);
                    int begin;
                    int end;
                    if (selectedIndex >= 0 && selectedIndex < currentIndex)
                    {
                        begin = selectedIndex;
                        end = currentIndex;
                        for (int i = begin; i < end + 1; i++)
                        {
                            Project.Member.ConcLoadEntities[i].Selected = true;
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        if (selectedIndex > currentIndex)
                        {
                            for (int i = selectedIndex; i >= currentIndex; i--)
                            {
                                Project.Member.ConcLoadEntities[i].Selected = true;
                                e.Handled = true;
                            }
                        }
                    }
                }
            }


            lastConcLoadSelected = selectedLoad;
        }

        /// <summary>
        /// Same scheme as the mild steel handler, applied to the surcharge load entities with their
        /// own anchor.
        /// </summary>
        private void CheckBoxSurchargeLoads_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            WallSurchargeLoadEntity selectedLoad = (WallSurchargeLoadEntity)(sender as CheckBox).DataContext;


            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                WallSurchargeLoadEntity holdSelectedStemReinf = lastSurchargeLoadSelected;
                if (holdSelectedStemReinf != null)
                {
                    int selectedIndex = Project.Member.SurchargeLoadEntities.IndexOf(lastSurchargeLoadSelected);
                    int currentIndex = Project.Member.SurchargeLoadEntities.IndexOf(selectedLoad);
                    int begin;
                    int end;
                    if (selectedIndex >= 0 && selectedIndex < currentIndex)
                    {
                        begin = selectedIndex;
                        end = currentIndex;
                        for (int i = begin; i < end + 1; i++)
                        {
                            Project.Member.SurchargeLoadEntities[i].Selected = true;
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        if (selectedIndex > currentIndex)
                        {
                            for (int i = selectedIndex; i >= currentIndex; i--)
                            {
                                Project.Member.SurchargeLoadEntities[i].Selected = true;
                                e.Handled = true;
                            }
                        }
                    }
                }
            }


            // As in the other handlers, the anchor moves to the clicked load even after a
            // shift-click. The next range then starts from this load.
            lastSurchargeLoadSelected = selectedLoad;
        }
        #endregion
    }
}
