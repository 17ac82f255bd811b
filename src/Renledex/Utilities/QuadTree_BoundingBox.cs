using System.Collections.Generic;
using Renledex.Core.Interfaces;
using Renledex.Core.Geometry;

namespace Renledex.Utilities
{
	public class QuadTree_BoundingBox<T> where T : IBoundingBox
	{
		public Point2D Center;

		public double Width, Height;

		public List<IBoundingBox> Data = new List<IBoundingBox>();

		public QuadTree_BoundingBox<T> TopLeft, TopRight, BottomLeft, BottomRight;

		//Create the QuadTree with the supplied values.
		public QuadTree_BoundingBox(double x, double y, double width, double height)
		{
			this.Center = new Point2D(x, y);
			this.Width = width;
			this.Height = height;
		}

		/// <summary>
		/// Splits the quad recursively.
		/// </summary>
		/// <param name="maxDataPerQuad">Max data per quad.</param>
		/// <param name="maxDepth">Max depth.</param>
		public void SplitQuad(int maxDataPerQuad, int maxDepth)
		{
			//If the quad has more than max data points, then the quad should be split.
			if (this.Data.Count > maxDataPerQuad)
			{
				//Create the 4 sub-quads
				if (maxDepth > 0)
				{
					// Splitting needs more than maxDataPerQuad items and maxDepth above zero. At
					// depth zero every item stays here, however many there are.
					this.CreateQuadrants();

					// Left and right can both be true, so one item can land in two children and
					// the children's total can exceed the parent's count.
					this.DivideDataIntoQuadrants();

					//Solidfy the sub-quad
					this.SplitQuads(maxDataPerQuad, maxDepth - 1);
				}
			}
		}

		//Create the nodes of the tree.
		private void CreateQuadrants()
		{
			// Each child is half the size, centered a quarter of the size away, e.g. center (0,0),
			// 8x8 gives TopLeft center (-2,2), 4x4.
			this.TopLeft = new QuadTree_BoundingBox<T>(this.Center.X - this.Width / 4, this.Center.Y + this.Height / 4, this.Width / 2, this.Height / 2);
			this.BottomLeft = new QuadTree_BoundingBox<T>(this.Center.X - this.Width / 4, this.Center.Y - this.Height / 4, this.Width / 2, this.Height / 2);
			this.BottomRight = new QuadTree_BoundingBox<T>(this.Center.X + this.Width / 4, this.Center.Y - this.Height / 4, this.Width / 2, this.Height / 2);
			this.TopRight = new QuadTree_BoundingBox<T>(this.Center.X + this.Width / 4, this.Center.Y + this.Height / 4, this.Width / 2, this.Height / 2);
		}

		//Divide the data into the quadrants.
		private void DivideDataIntoQuadrants()
		{
			//Assign the data to its corresponding quad
			foreach (var point in this.Data)
			{
				Rect box = point.BoundingBox();
				// An item goes to the top children whenever top is true, and to the bottom
				// children whenever down is true. An item that is neither above nor below (or
				// neither left nor right) reaches no child, and is lost once the parent's data is
				// cleared.
				bool top = box.IsAbove(this.Center.Y);
				bool down = box.IsBelow(this.Center.Y);
				bool left = box.IsLeft(this.Center.X);
				bool right = box.IsRight(this.Center.X);

				//Top
				if (top == true)
				{
					//Top & Left
					if (left == true)
					{
						this.TopLeft.Data.Add(point);
					}

					//Top & Right
					if (right == true)
					{
						this.TopRight.Data.Add(point);
					}
				}

				//Bottom
				if (down == true)
				{
					//Bottom & Left
					if (left == true)
					{
						this.BottomLeft.Data.Add(point);
					}

					//Bottom & Right
					if (right == true)
					{
						this.BottomRight.Data.Add(point);
					}
				}
			}

			//Remove the data from this parent quad.
			//As it is solidifed in the 4 children.
			this.Data.Clear();
		}

		//Solidify the sub-quads.
		private void SplitQuads(int maxDataPerQuad, int maxDepth)
		{
			// The children get the already reduced depth.
			this.TopLeft.SplitQuad(maxDataPerQuad, maxDepth);
			this.BottomLeft.SplitQuad(maxDataPerQuad, maxDepth);
			this.BottomRight.SplitQuad(maxDataPerQuad, maxDepth);
			this.TopRight.SplitQuad(maxDataPerQuad, maxDepth);
		}
	}
}
