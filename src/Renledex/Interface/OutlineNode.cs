/*
 * A WPF tree node keeps a three-state pass result and a visibility flag. It works both out from
 * its children or its parent when they are read, and it raises change notifications up or down the
 * tree so that bindings refresh. A multi-value converter adds a check or cross mark to text
 * according to a pass value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Controls;

namespace Renledex.Interface
{
	public partial class OutlineNode : TreeViewItem, INotifyPropertyChanged
	{
		Boolean? pass;
		Boolean? isShown = true;

		public OutlineNode()
		{
			IsExpanded = true;
			InitializeComponent();
		}

		/// <summary>
		/// With no children the node's own value is returned. With children, each child's result
		/// replaces it in turn, so any false child gives false and otherwise the last child wins
		/// (children true, null gives null).
		/// </summary>
		public Boolean? Pass
		{
			get
			{
				Boolean? rtn = pass;
				foreach (OutlineNode item in Items)
				{
					rtn = item.Pass;
					if (rtn == false)
						return false;
				}

				return rtn;
			}
			set
			{
				if (pass != value)
				{
					pass = value;
					NotifyPropertyChanged("Pass");

					NotifyPropertyChanged("PassColor");

					// Ancestors derive their Pass from this node, so each one up the chain is told
					// to re-read Pass and PassColor.
					var node = this.Parent as OutlineNode;
					while (node != null)
					{
						node.NotifyPropertyChanged("Pass");
						node.NotifyPropertyChanged("PassColor");
						node = node.Parent as OutlineNode;
					}
				}
			}
		}

        public Brush PassColor
		{
			get
			{
				// Red comes from the aggregated Pass, but green needs this node's own flag, so a
				// node whose own value is null and whose children pass stays black.
				if (Pass == false)
					return Brushes.DarkRed;
				if (pass == true)
					return Brushes.DarkGreen;
				return Brushes.Black;
			}
		}

        public Boolean? IsShown
        {
            get
            {
                // The node's own flag only counts when its parent's result is true; a hidden or
                // undetermined parent makes this return null.
                if (this.Parent != null && this.Parent is OutlineNode)
                {
                    var parent = this.Parent as OutlineNode;

                    if (parent.IsShown == true)
                        return isShown;

                    return null;
                }


                return isShown;
            }

            set
            {
                if (isShown != value)
                {
                    isShown = value;

                    NotifyPropertyChanged("IsShown");
                    // Direct children compute IsShown from this node, so they are told to re-read
                    // it.
                    foreach (Object item in Items)
                        if (item is OutlineNode)
                            ((OutlineNode)item).NotifyPropertyChanged("IsShown");
                }
            }
        }

        private String bookmark;
        public String Bookmark
		{
			get { return bookmark; }
			set
			{
				if (bookmark != value)
				{
					bookmark = value;
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Bookmark"));
				}
			}
		}

		/// <summary>
		/// Attaches this node under the given item, or to the top-level list when there is no
		/// parent.
		/// </summary>
		internal void AddNode(TreeViewItem parent, List<TreeViewItem> rtn)
		{
			if (parent != null)
				parent.Items.Add(this);
			else
				rtn.Add(this);
		}

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;
		public void NotifyPropertyChanged(String prop)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(prop));
		}

		#endregion
	}

	public class PassToCheck : System.Windows.Data.IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null pass value passes the text through unmarked; otherwise values[0] must be a
			// Boolean and values[1] a String or null.
			if (values[0] == null)
				return (String)values[1];

			Boolean pass = (Boolean)values[0];
			String text = (String)values[1];

			if (text == null)
				text = String.Empty;

			if (pass)
				return String.Format("{0} {1}", text, "✓");

			return String.Format("{0} {1}", text, "✗");
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
