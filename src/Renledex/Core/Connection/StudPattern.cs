using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Renledex.Utilities.RangeValidation;
using Renledex.Core.Geometry;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using Renledex.Core.Entity;
using Renledex.Core.Voids;
using Renledex.Utilities;
using Renledex.Core.Reinforcement;

namespace Renledex.Core.Connection
{
    using Math = System.Math;
	[Serializable]
	public class StudPattern : StaticEntity
	{
		private Boolean manualEntry;
		private int numRows;
		private int numCols;
		private double autoRowSpacing;
		private double autoColSpacing;
		private ObservableCollection<GridSpace> rowSpacing;
		private ObservableCollection<GridSpace> colSpacing;
		private ObservableCollection<GridSpace> colQuantity;

		public StudPattern()
		{
			RowSpacing = new ObservableCollection<GridSpace>();
			ColSpacing = new ObservableCollection<GridSpace>();
			ColQuantity = new ObservableCollection<GridSpace>();
		}

		#region Public Properties

		[DependsOn("ColQuantity")]
		public int NumberOfStuds
		{
			get
			{
				// Each row's Space holds its stud count and is truncated to int before summing.
				// With no rows the total is 0.
				if (ColQuantity == null) return 0;
				int sum = 0;
				foreach (var item in ColQuantity) sum += (int)item.Space;
				return sum;
			}
		}

		/// <summary>
		/// When true, allows the engineer to manually drag the columns and rows and change their
		/// width and height to each row or column
		/// </summary>
		public Boolean ManualEntry
		{
			get { return manualEntry; }
			set
			{
				SetField(ref manualEntry, value, "ManualEntry");
			}
		}

		/// <summary>
		/// The number of stud rows in the pattern
		/// </summary>
		public int NumRows
		{
			get { return numRows; }
			set
			{
				PausePropertyChanged = true;

				int change;

				// The old count is kept before SetField so the signed difference can be passed on.
				// Nothing is resized when the value is unchanged.
				int oldest = this.numRows;

				if (SetField(ref numRows, value, "NumRows"))
				{
					change = numRows - oldest;

					AddRows(change);
				}

				PausePropertyChanged = false;
			}
		}

		/// <summary>
		/// The number of studs along the width of the pattern
		/// </summary>
		public int NumCols
		{
			get { return numCols; }
			set
			{
				PausePropertyChanged = true;

				int change;

				// The old count is kept before SetField so the signed difference can be passed on.
				// Nothing is resized when the value is unchanged.
				int oldest = this.numCols;

				if (SetField(ref numCols, value, "NumCols"))
				{
					change = numCols - oldest;

					AddColumns(change);
				}

				PausePropertyChanged = false;
			}

		}

		/// <summary>
		/// Contains a list of the height of each row in the pattern
		/// </summary>
		public ObservableCollection<GridSpace> RowSpacing
		{
			get { return rowSpacing; }
			set
			{
				SetField(ref rowSpacing, value, rowSpacing_CollectionChanged, "RowSpacing");
			}
		}

		/// <summary>
		/// Contains a list of the width of each column in the pattern, starts from left and adds right going horizontally
		/// </summary>
		public ObservableCollection<GridSpace> ColSpacing
		{
			get { return colSpacing; }
			set
			{
				SetField(ref colSpacing, value, colSpacing_CollectionChanged, "ColSpacing");
			}
		}

		/// <summary>
		/// Represents the number of connection bolts to be placed in each row
		/// </summary>
		public ObservableCollection<GridSpace> ColQuantity
		{
			get { return colQuantity; }
			set
			{
                SetField(ref colQuantity, value, colQuantity_CollectionChanged, "ColQuantity");
			}
		}

		/// <summary>
		/// Used to quickly set all the row spaces
		/// </summary>
		public double AutoRowSpacing
		{
			get { return autoRowSpacing; }
			set
			{
				// This overwrites every existing row spacing, including ones entered manually.
				if (SetField(ref autoRowSpacing, value, "AutoRowSpacing"))
				{
					foreach (GridSpace space in RowSpacing)
					{
						space.Space = autoRowSpacing;
					}
					NotifyPropertyChanged("RowSpacing");
				}
			}
		}

		/// <summary>
		/// Used to quickly set all the column spaces
		/// </summary>
		public double AutoColSpacing
		{
			get { return autoColSpacing; }
			set
			{
				// This overwrites every existing column spacing, including ones entered manually.
				if (SetField(ref autoColSpacing, value, "AutoColSpacing"))
				{
					foreach (GridSpace space in ColSpacing)
					{
						space.Space = autoColSpacing;
					}
					NotifyPropertyChanged("ColSpacing");
				}
			}
		}

		#endregion

		#region Private Methods

		private void rowSpacing_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// New items are subscribed so an edit to a single space raises a change on the
					// whole collection. Removed items are unsubscribed below.
					if (e.NewItems != null)
					{
                        foreach (GridSpace space in e.NewItems) space.PropertyChanged += rowSpacing_PropertyChanged;
                        	
					};
					break;

				default:
					break;
			}
            if (e.OldItems != null) foreach (GridSpace space in e.OldItems) space.PropertyChanged -= rowSpacing_PropertyChanged;
            NotifyPropertyChanged("RowSpacing");
		}

		private void rowSpacing_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("RowSpacing");
		}

		private void colSpacing_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// New items are subscribed so an edit to a single space raises a change on the
					// whole collection. Removed items are unsubscribed below.
					if (e.NewItems != null)
					{
                        foreach (GridSpace space in e.NewItems) space.PropertyChanged += colSpacing_PropertyChanged;

					};
					break;

				default:
					break;
			}
            if (e.OldItems != null) foreach (GridSpace space in e.OldItems) space.PropertyChanged -= colSpacing_PropertyChanged;
            NotifyPropertyChanged("ColSpacing");
		}

		private void colSpacing_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("ColSpacing");
		}

		private void colQuantity_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// New items are subscribed so an edit to a single space raises a change on the
					// whole collection. Removed items are unsubscribed below.
					if (e.NewItems != null)
					{
                        foreach (GridSpace space in e.NewItems) space.PropertyChanged += colQuantity_PropertyChanged;
					};
					break;

				default:
					break;
			}
            if (e.OldItems != null) foreach (GridSpace space in e.OldItems) space.PropertyChanged -= colQuantity_PropertyChanged;
            NotifyPropertyChanged("ColQuantity");
		}

		private void colQuantity_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("ColQuantity");
		}

		/// <summary>
		/// Adds or removes the specified number of rows during pattern editing
		/// </summary>
		/// <param name="change">the number of heights to add, negative to remove</param>
		private void AddRows(int change)
		{
			if (change > 0)
			{
				double adderValue = autoRowSpacing;
				int count = RowSpacing.Count;

				if (count > 0)
				{
					// In manual mode a new row copies the last row's height. Otherwise it takes
					// the auto spacing.
					if (ManualEntry) adderValue = RowSpacing.Last().Space;
				}

				for (int newi = 0; newi < change; newi++)
				{
					RowSpacing.Add(new GridSpace(adderValue));
					// RowSpacing and ColQuantity keep one entry per row, so they are always grown
					// and trimmed together from the end.
					ColQuantity.Add(new GridSpace(0));
				}
			}
			else
			{
				for (int c = 0; c < Math.Abs(change); c++)
				{
					RowSpacing.RemoveAt(RowSpacing.Count - 1);
					ColQuantity.RemoveAt(ColQuantity.Count - 1);
				}
			}
			SetStudLocations();
		}

		/// <summary>
		/// Called when the number of studs along the width needs to be adjusted
		/// </summary>
		/// <param name="change"></param>
		private void AddColumns(int change)
		{
			if (change > 0)
			{
				double adderValue = autoColSpacing;
				int count = ColSpacing.Count;

				if (count > 0)
				{
					// In manual mode a new column copies the last column's width. Otherwise it
					// takes the auto spacing.
					if (ManualEntry) adderValue = ColSpacing.Last().Space;
				}

				for (int newi = 0; newi < change; newi++)
				{
					ColSpacing.Add(new GridSpace(adderValue));
				}
			}
			else
			{
				for (int c = 0; c < Math.Abs(change); c++)
				{
					ColSpacing.RemoveAt(ColSpacing.Count - 1);
				}

				// NumCols already holds the new, smaller count here. No row can keep more studs
				// than there are columns.
				for (int i = 0; i < ColQuantity.Count; i++)
				{
					ColQuantity[i].Space = Math.Min((int)ColQuantity[i].Space, NumCols);
				}
			}
			SetStudLocations();
		}

		private void SetStudLocations()
		{
			// In manual mode the per-row stud counts are left as the engineer set them. Otherwise
			// every row is filled across all columns.
			if (ManualEntry)
			{
				return;
			}
			for (int i = 0; i < ColQuantity.Count; i++)
			{
				ColQuantity[i].Space = NumCols;
			}
		}

		/// <summary>
		/// Returns a list of locations in the grid that represents the location of each stud bolt. 
		/// The coordinate system is such that 0,0 corresponds with the bottom left
		/// </summary>
		/// <returns></returns>
		public List<Core.Geometry.Point2D> GetLocations()
		{
			List<Core.Geometry.Point2D> points = new List<Geometry.Point2D>();

			// Each stud is placed relative to half the total width, so rows with fewer studs sit
			// centred on the pattern.
			double maxWidth = TotalWidth();
			double maxHeight = TotalHeight();

			// The Y of row i is the sum of the row spacings before it. The last row's spacing is
			// never added, so the first row is at Y = 0.
			double runningHeight = 0;
			double runningWidth;

			for (int i = 0; i < NumRows; i++)
			{
				runningWidth = maxWidth / 2;

				// With an even column count the centre falls between two studs, so the start moves
				// left by half the spacing just left of centre.
				if (NumCols > 0 && NumCols % 2 == 0)
				{
					runningWidth -= ColSpacing[(NumCols / 2) - 1].Space / 2;
				}

				// Index of the leftmost spacing this row uses. Example: NumCols 4, each spacing 3,
				// total 12, row quantity 4. Start 6, minus 1.5 gives 4.5; the low limit is 0, one
				// step subtracts 3, giving 1.5. The studs then land at 1.5, 4.5, 7.5 and 10.5.
				int colIndexLowLimit = (NumCols / 2) - ((int)ColQuantity[i].Space / 2);

				for (int colIndexOffset = 0; colIndexOffset < ColQuantity[i].Space / 2 - 1; colIndexOffset++)
				{
					runningWidth -= ColSpacing[colIndexLowLimit + colIndexOffset].Space;
				}

				for (int a = 0; a < ColQuantity[i].Space; a++)
				{
					Core.Geometry.Point2D point = new Core.Geometry.Point2D();
					point.X = runningWidth;
					point.Y = runningHeight;

					points.Add(point);

					// No spacing follows the last column, so advancing stops there.
					if (colIndexLowLimit + a < NumCols - 1) runningWidth += ColSpacing[colIndexLowLimit + a].Space;

				}
				if (i < NumRows - 1) runningHeight += RowSpacing[i].Space;
			}

			return points;
		}

		/// <summary>
		/// Gets the total height of the pattern
		/// </summary>
		/// <returns></returns>
		public double TotalHeight()
		{
			double total = 0;
			foreach (GridSpace s in RowSpacing) total += s.Space;
			return total;
		}

		/// <summary>
		/// Gets the total width of the pattern
		/// </summary>
		/// <returns></returns>
		public double TotalWidth()
		{
			double total = 0;
			foreach (GridSpace s in ColSpacing) total += s.Space;
			return total;
		}

		/// <summary>
		/// Gets a drawing of the stud pattern to display the reference drawing location for stud placement
		/// </summary>
		/// <param name="studDiameter">the diameter of the studs</param>
		/// <param name="scale">used to scale the drawing down to a value that will fit in the viewport</param>
		/// <returns></returns>
		public Canvas GetDrawing(double studDiameter, double scale, double strokeThickness)
		{
			Canvas canvas = new Canvas();
			List<Point2D> points = GetLocations();
			// This value is used as the ellipse's width and height, so it is the scaled diameter.
			// Subtracting half of it centres the circle on the point.
			double radius = studDiameter * scale;

			foreach (var point in points)
			{
				Ellipse ellipse = new Ellipse
				{
					Stroke = System.Windows.Media.Brushes.Black,
					Height = radius,
					Width = radius
				};

				Canvas.SetLeft(ellipse, point.X * scale - radius / 2);
				// Positions are set from the bottom, so the bottom-left origin of GetLocations is
				// kept on the canvas.
				Canvas.SetBottom(ellipse, point.Y * scale - radius / 2);
				Ellipse dot = ellipse;
				dot.StrokeThickness = strokeThickness;
				canvas.Children.Add(ellipse);
			}

			return canvas;
		}

		#endregion

		#region Sub Classes

		[Serializable]
		public class GridSpace : StaticEntity
		{
			private double space;

			public GridSpace() { }
			public GridSpace(double s)
			{
				Space = s;
			}

			public double Space
			{
				get { return space; }
				set
				{
					SetField(ref space, value, "Space");
				}
			}
		}

		#endregion
	}
}
