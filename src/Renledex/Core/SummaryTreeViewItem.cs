/*
 * A WPF tree node whose header shows a check box, a text label and a pass/fail mark, coloured by a
 * pass status rolled up from its leaf nodes. The constructors read DependsOn attributes into
 * m_DependentAttributes, so NotifyPropertyChanged re-raises events for dependent properties: a
 * change to Items re-raises Passed, which re-raises Color. A child added through AddItem reports
 * each of its changes to the parent as "Items", so a leaf result change can recolour the nodes
 * above it. Tag is read as a two-element double array holding a line range. AssignOffset uses
 * those ranges to give each node a running offset that skips hidden subtrees.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using System.Windows;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Collections;
using System.Windows.Controls;
using System.Windows.Data;

namespace Renledex.Core {
    [Serializable]
    public class SummaryTreeViewItem : TreeViewItem, INotifyPropertyChanged
    {
        /// <summary>
        /// This node's own result; the Passed getter combines it with the results of the leaves
        /// below.
        /// </summary>
        private bool? passed;
        /// <summary>
        /// Written by AssignOffset: the total range length of hidden subtrees that come before this
        /// node in tree order.
        /// </summary>
        public double HiddenOffset;
        public double PageOffset;
        /// <summary>
        /// Recursively yields nodes with no children, so a childless node yields itself; every
        /// child is cast to SummaryTreeViewItem.
        /// </summary>
        public IEnumerable<SummaryTreeViewItem> AllLeafs()
        {
            if (Items.Count == 0)
                yield return this;
            for (int i = 0; i < Items.Count; i++)
                foreach (var item in (Items[i] as SummaryTreeViewItem).AllLeafs())
                    yield return item;
        }

        [Utilities.DependsOn("Items")]
        public bool? Passed
        {
            get
            {

                // Starts from this node's own value; any false leaf makes the result false,
                // otherwise any true leaf makes it true. For example, own value null with leaves
                // {null, true} gives true, and leaves {true, false} give false.
                bool? ans = passed;
                foreach(var item in AllLeafs())
                {
                    if (item.passed == false)
                    {
                        // Stores the failure in this node's field so its mark becomes ✗; SetField
                        // raises no event when the field is already false, so repeated reads raise
                        // no further notifications.
                        Passed = false;
                        return false;
                    }
                    else if (item.passed == true)
                        ans = true;
                }
                
                return ans;
            }
            set
            {
                SetField(ref passed, value);
                // A null value leaves the previous mark text in place.
                if (value == true)
                    passBlock.Text = "✓";
                else if (value == false)
                    passBlock.Text = "✗";
                
            }

        }

        private bool shown = true;

        [Utilities.DependsOn("Passed")]
        public Brush Color
        {
            get
            {
                // Uses the rolled-up Passed value rather than the field, so a parent turns red
                // when any leaf fails.
                var passed = Passed;
                if (passed == true)
                    return Brushes.Green;
                else if (passed == false)
                    return Brushes.DarkRed;
                else
                    return Brushes.Black;
                
            }
        }


        public double SizeOfFont
        {
            get
            {
                return this.FontSize;
            }
            set
            {
                this.FontSize = value;
                
                // Setting the size pushes it recursively down to every descendant.
                if (Items != null)
                    foreach (SummaryTreeViewItem item in Items)
                        item.SizeOfFont = value;
            }
        }

        public bool Shown
        {
            get
            {
                return shown;
            }
            set
            {
                
                // Acts only on a real change; it sets every descendant to the same value and makes
                // expansion follow visibility.
                if (SetField(ref shown, value))
                {
                    foreach (SummaryTreeViewItem item in Items)
                        item.Shown = value;
                    if (value)
                        this.IsExpanded = true;
                    else
                        this.IsExpanded = false;

                }
            }

        }

        private string text;
        public String Text
        {
            get => text;
            set
            {

                SetField(ref text, value);
                // Requires textBlock, which CreateTemplate creates before the text constructor
                // assigns Text.
                textBlock.Text = value;

            }
        }

        private bool isBold = false;
        public bool IsBold
        {
            get => isBold;
            set
            {
                SetField(ref isBold, value);
                if (value)
                {
                    textBlock.FontWeight = FontWeights.Bold;
                    passBlock.FontWeight = FontWeights.Bold;
                }
                else
                {
                    textBlock.FontWeight = FontWeights.Normal;
                    passBlock.FontWeight = FontWeights.Normal;
                }
            }
        }

        /// <summary>
        /// Counts ancestors of this type. A top node returns 0, and counting stops at the first
        /// parent of another type, such as the TreeView.
        /// </summary>
        public int level
        {
            get
            {
                int ans = 0;
                var item = this;
                while (item.Parent is SummaryTreeViewItem)
                {
                    ans++;
                    item = item.Parent as SummaryTreeViewItem;
                }
                return ans;
            }
        }

        public void AddItem(SummaryTreeViewItem item)
        {
            Items.Add(item);
            // Forwards every change in the child as an "Items" change here, which cascades through
            // the dependency map to Passed and Color.
            item.PropertyChanged += new PropertyChangedEventHandler(Item_PropertyChanged);
            NotifyPropertyChanged("Color");
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Items");
        }

        
        /// <summary>
        /// Mirrors IsExpanded.
        /// </summary>
        public bool Checked
        {
            get
            {
                return IsExpanded;
            }
            set
            {
                IsExpanded = value;
            }

        }

        /// <summary>
        /// Tag must be a double array of the form [min, max]. With no Tag the range runs from +∞ to
        /// −∞, so ContainsLine matches no line.
        /// </summary>
        public double MinRange
        {
            get
            {
                if (Tag == null)
                    return double.PositiveInfinity;
                else
                    return (Tag as double[])[0];
            }
        }

        public double MaxRange
        {
            get
            {
                if (Tag == null)
                    return double.NegativeInfinity;
                else
                    return (Tag as double[])[1];
            }
        }

        private void TextBlock_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void TextBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        public TextBlock textBlock;
        private TextBlock passBlock;
        public CheckBox checkBox;

        internal Dictionary<string, IEnumerable<string>> m_DependentAttributes = new Dictionary<string, IEnumerable<string>>();

        /// <summary>
        /// Initializes a new instance of the SummaryTreeViewItem class.
        /// </summary>
        public SummaryTreeViewItem()
        {
            this.IsExpanded = true;
            // Builds the dependency map and hooks collection events before the header exists; the
            // getters it invokes must not touch the header controls.
            SetupDependentAttributes();
            CreateTemplate();
        }

        /// <summary>
        /// Initializes a new instance of the SummaryTreeViewItem class.
        /// <param name="text">The text that the instance should be initialized with</param>
        /// </summary>
        public SummaryTreeViewItem(string text)
        {
            this.IsExpanded = true;
            SetupDependentAttributes();
            CreateTemplate();
            this.Text = text;
        }

        private void CreateTemplate()
        {
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;
            textBlock = new TextBlock();
            checkBox = new CheckBox();
            passBlock = new TextBlock();
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.Margin = new Thickness(2.0);
            textBlock.MouseEnter += new MouseEventHandler(TextBlock_MouseEnter);
            // b binds the check box two-way to Shown, so unticking it hides the whole subtree. c
            // binds the label and mark foreground one-way to Color.
            Binding b = new Binding();
            checkBox.VerticalAlignment = VerticalAlignment.Center;
            checkBox.Margin = new Thickness(2.0);
            Binding c = new Binding();
            b.Source = this;
            b.Path = new PropertyPath("Shown");
            b.Mode = BindingMode.TwoWay;
            checkBox.SetBinding(CheckBox.IsCheckedProperty, b);
            panel.Children.Add(checkBox);
            c.Source = this;
            c.Path = new PropertyPath("Color");
            c.Mode = BindingMode.OneWay;
            textBlock.SetBinding(TextBlock.ForegroundProperty, c);
            textBlock.MouseLeave += new MouseEventHandler(TextBlock_MouseLeave);
            panel.Children.Add(textBlock);
            passBlock.Margin = new Thickness(2.0);
            passBlock.VerticalAlignment = VerticalAlignment.Center;
            passBlock.SetBinding(TextBlock.ForegroundProperty, c);
            panel.Children.Add(passBlock);
            this.Header = panel;
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // An equal value returns false without notifying; Shown uses this result to skip
            // recursing into children.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;

            NotifyPropertyChanged(propertyName);

            return true;
        }

        private void SetupDependentAttributes()
        {
            var properties = GetType().GetProperties();
            foreach (var prop in properties)
            {
                var propertyName = prop.Name;
                var dependsOnAttributes =
                        (Utilities.DependsOnAttribute[])prop.GetCustomAttributes(
                                typeof(Utilities.DependsOnAttribute), true
                        );
                for (int i = 0; i < dependsOnAttributes.Length; i++)
                {
                    for (int j = 0; j < dependsOnAttributes[i].DependsOnPropertyNames.Length; j++)
                    {
                        var dependon = dependsOnAttributes[i].DependsOnPropertyNames[j];
                        // Builds a reverse map from each depended-on property to the properties
                        // that depend on it, here giving Items → [Passed] and Passed → [Color].
                        if (!m_DependentAttributes.ContainsKey(dependon))
                        {
                            m_DependentAttributes[dependon] = new List<string>();
                        }
                        (m_DependentAttributes[dependon] as List<string>).Add(propertyName);
                    }
                }
                // Invokes every public getter, including the inherited ones. Items is an
                // ItemCollection, which raises CollectionChanged, so adding or removing children
                // raises "Items".
                var propTypeInstance = prop.GetGetMethod().Invoke(this, null);
                if (propTypeInstance != null && propTypeInstance is INotifyCollectionChanged)
                {
                    if (propTypeInstance.GetType().GetEvent("CollectionChanged") != null)
                    {
                        (propTypeInstance as INotifyCollectionChanged).CollectionChanged +=
                            (s, e) => NotifyPropertyChanged(propertyName);

                    }
                }
            }
        }

        public void NotifyPropertyChanged(string property)
        {
            // With no subscribers nothing is raised, and the dependent properties are not raised
            // either.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
                // Recurses through the dependency map, so one change raises the whole chain of
                // dependent properties.
                if (m_DependentAttributes.ContainsKey(property))
                    foreach (var p in m_DependentAttributes[property])
                        NotifyPropertyChanged(p);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Threads a running total through the tree in order and returns the total reached after
        /// this subtree.
        /// </summary>
        public double AssignOffset(double offset = 0)
        {
            // A hidden subtree gives every leaf the current offset and adds its own range length.
            // For example, with offset 0 and Tag [10, 14], the leaves get 0 and the next sibling
            // receives 4.
            if (!Shown)
            {
                foreach(var item in AllLeafs())
                    item.HiddenOffset = offset;
                offset += MaxRange - MinRange;
            }
            else
            {
                // A shown node records the offset and passes the running total through its
                // children in order.
                HiddenOffset = offset;

                foreach (SummaryTreeViewItem item in Items)
                    offset = item.AssignOffset(offset);
            }
            return offset;

        }

        public bool ContainsLine(int line, int lineOffset = 0)
        {
            if (line + lineOffset >= MinRange && line + lineOffset <= MaxRange)
                return true;
            return false;
        }

        public string GetFullID()
        {
            // Appends each ancestor's text after this node's text, separated by spaces, so the
            // order runs from leaf to top. A child "B" under a top node "A" gives "B A".
            string ans = Text;
            SummaryTreeViewItem item = Parent as SummaryTreeViewItem;
            
            while (item != null)
            {
                ans = String.Format("{0} {1}", ans, item.Text);
                item = item.Parent as SummaryTreeViewItem;
            }
            return ans;
            
        }
    }
}
