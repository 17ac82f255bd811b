using System;
using System.Collections.Generic;

namespace Renledex.Core.Geometry
{
    using Math = System.Math;
    //All methods are static

    public static class PolygonSplitter
    {
        /// <summary>
        /// Main method to create rectangular intersection. The method accepts IPolygon. It is any shape (but, the shape MUST have rectangular bounding box), and returns a rectangular polygon portion of the input shape (IPolygon).
        /// </summary>
        /// <param name="p"></param>
        /// <param name="botLoc"></param>
        /// <param name="topLoc"></param>
        /// <returns></returns>
        public static List<Polygon> RectangularIntersection(IPolygon p, double botLoc, double topLoc)
        {
            // Equal bounds describe a strip of zero height, so no pieces are produced.
            if (botLoc == topLoc) { return new List<Polygon>(); }

            double height = p.Height();

            //vertically split the bot and top portion of the polygon
            List<Polygon> botPolygonSplit = SplitVertically(p, botLoc);
            //remove the polygons below the bottom line
            int j = 0;
            while (j < botPolygonSplit.Count)
            {
                // Locations are fractions of the input height measured up from the box minimum;
                // e.g. height 10, min Y 2 and botLoc 0.3 give a line at y = 5. Pieces whose
                // centroid lies below it are dropped.
                if (botPolygonSplit[j].Centroid().Y < botLoc * height + p.BoxMin().Y)
                {
                    botPolygonSplit.RemoveAt(j);
                    // Stepping j back after RemoveAt keeps the next element, which has shifted
                    // into slot j, from being skipped.
                    j--;
                }
                j++;
            }
            //create topPolygon, and remove the top polygons
            MultiPolygon finalResult = new MultiPolygon() { Polygons = botPolygonSplit };

            // The upper cut is re-expressed relative to the remaining pieces' box. For example,
            // with the top at y = 9 and a remaining box spanning y 5 to 12, newLoc = (9 - 5) / 7 ≈
            // 0.571.
            double newLoc = (topLoc * height + p.BoxMin().Y - finalResult.BoxMin().Y) / finalResult.Height();

            List<Polygon> topPolygonSplit = SplitVertically(finalResult, newLoc);
            for (int i = 0; i < topPolygonSplit.Count; i++)
            {
                // Only pieces whose centroid lies above the top line are removed, leaving the
                // strip between the two lines.
                if (topPolygonSplit[i].Centroid().Y > topLoc * height + p.BoxMin().Y)
                {
                    topPolygonSplit.RemoveAt(i);
                    i--;
                }
            }
            return topPolygonSplit;




        }
        /// <summary>
        /// This method splits a polygon such that the top of the polygon has constant SY (0 is at the top, 1 is at the bottom
        /// This involves a DFS through the polygon
        /// </summary>
        public static List<Polygon> SplitVertically(IPolygon pa, double loc)
        {
            double breakLine;

            if (pa is Polygon)
            {
                Polygon p = (Polygon)pa;
                double Area = pa.Area();
                //Create a copy of the shape polygon
                Polygon copyOfp = p.Copy();
                List<Polygon> finalPolygon = new List<Polygon>();

                // A location at or outside 0..1 misses the shape, so an unchanged copy is
                // returned.
                if (loc <= 0.0)
                {
                    finalPolygon.Add(copyOfp);
                    return finalPolygon;
                }
                if (loc >= 1.0)
                {
                    finalPolygon.Add(copyOfp);
                    return finalPolygon;
                }
                //Need 2 things: (1) Cutting the polygon a specified height and (2) creating the cut polygons in the right order
                //First need to cut the polygon at the specified height (break line)

                List<int> breaklineHolder = new List<int>();
                PolygonBreakLine(copyOfp, breaklineHolder, loc, out breakLine);

                //Next, need to find the new polygons that are created
                //returns a list of polygons, but they are not ordered by the breakline. Need to order them after
                finalPolygon = PolygonFinder(copyOfp, breaklineHolder, breakLine);
                //Orient the verticies of every polygon the same way as the original polygon
                OrderVerticies(ref finalPolygon, Area);
                return finalPolygon;
            }

            //******************//
            //If it is a multipolygon, you need to break the line apart for every polygon. Therefore, break the line of every single polygon. 

            MultiPolygon mpolygon = (MultiPolygon)pa;
            List<Polygon> output = new List<Polygon>();

            double miny = mpolygon.BoxMin().Y, maxy = mpolygon.BoxMax().Y;
            // For multi-part shapes the line is fixed in absolute y over the combined box, then
            // converted per part to that part's own 0..1 range.
            double lineHeight = miny + (maxy - miny) * loc;

            foreach (Polygon p in mpolygon.Polygons)
            {
                double tminy = p.BoxMin().Y, tmaxy = p.BoxMax().Y;
                double actualHeight = (lineHeight - tminy) / (tmaxy - tminy);
                double Area = p.Area();

                List<Polygon> polyHolder = new List<Polygon>();
                Polygon copyOfp = p.Copy();

                // Parts lying entirely on one side of the line, within 1e-15, are passed through
                // whole without cutting.
                if (actualHeight <= 1e-15)
                { output.Add(copyOfp); continue; }
                if (actualHeight - 1 >= -1e-15)
                { output.Add(copyOfp); continue; }

                List<int> breaklineHolder = new List<int>();
                PolygonBreakLine(copyOfp, breaklineHolder, actualHeight, out breakLine);
                polyHolder = PolygonFinder(copyOfp, breaklineHolder, breakLine);
                OrderVerticies(ref polyHolder, Area);
                foreach (Polygon p2 in polyHolder)
                { output.Add(p2); }
            }
            return output;




        }
        /// <summary>
        /// This method reverses the verticies of a polygon that lies completely inside one of the polygons listed before it.
        /// </summary>
        /// <param name="rtn"></param>
        static void OrderPolygonVerticies(ref List<Polygon> rtn)
        {
            if (rtn.Count <= 1) { return; }
            for (int i = 0; i < rtn.Count; i++)
            {
                int tt = i;
                //Find the first candidate polygon to compare to
                for (int j = 0; j < rtn.Count; j++)
                {
                    // Only polygons earlier in the list are candidates to contain polygon i; the
                    // first container found flips its vertices once.
                    if (j == tt) { break; }
                    else
                    {
                        //Check if the first polygon is inside the 2nd polygon (every vertex of the first one is contained in the 2nd one)
                        bool order = true;
                        for (int k = 0; k < rtn[tt].Verticies.Count; k++)
                        {
                            if (!rtn[j].ContainsPoint(rtn[tt].Verticies[k])) { order = false; }
                        }
                        if (!order) { continue; }
                        else
                        {
                            rtn[tt].Verticies.Reverse();
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This method orders the verticies of the polygons created from CITY-BLOCK splitting, such that they have the same orientation as the original polygon.
        /// </summary>
        /// <param name="FinalPolygons"></param>
        /// <param name="OrigArea"></param>

        static void OrderVerticies(ref List<Polygon> FinalPolygons, double OrigArea)
        {
        //The area is either positive or negative. Will be positive or negative for all polygons output from polygon finder. However, sometimes the verticies need to be reversed to ordered properly.
        //This method finds the number of polygons that have the same area sign as the old polygon that was input into split polygon. If the new polygon has a different
        //sign, the point order are reversed such that the membership with the most is the correct orientation.
        for (int i = 0; i < FinalPolygons.Count; i++)
            {
                // Area carries sign by winding, so a sign change means the orientation is opposite
                // to the source; reversing the piece restores it.
                double tempsign = FinalPolygons[i].Area();
                if (SameSign(OrigArea, tempsign) == true) { continue; }
                else { FinalPolygons[i].Verticies.Reverse(); }
            }
        }
        static bool SameSign(double d1, double d2)
        {
            // Zero counts as non-negative, so a zero-area piece matches any positive original.
            return d1 < 0 == d2 < 0;
        }
        /// <summary>
        /// The ajacency matrix from polygon is:
        /// A[I][J] = 1 if node J is adjacent to node I 
        /// A[I][J] = 0 otherwise
        /// </summary>
        /// <param name="p"></param>
        /// <param name="AdjMtx">Adjacency Matrix</param>
        /// <param name="IndexKeeper">Keeps track of the indicies that need to be multiplied by 2 [i.e. the breakline is such that they need to be double counted]</param>
        /// <param name="breakLine"></param>
        /// <param name="numPts"></param>
        static void PolygonAdjMtx(Polygon p, int[,] AdjMtx, List<int> IndexKeeper, double breakLine, int numPts)
        {
            //*****************************************//
            //Create the unformatted pointList array
            List<Point2D> pointList = p.Verticies;

            // Coordinates are copied into an array so the bubble sort below can compare x values
            // by vertex index.
            double[,] pointListUnformmated = new double[numPts, 2];
            for (int i = 0; i < pointList.Count; i++)
            {
                pointListUnformmated[i, 0] = pointList[i].X;
                pointListUnformmated[i, 1] = pointList[i].Y;
            }





            //This method uses a directional matrix (e.g. a point to point is = 1, then the reverse would be -1.
            int[,] AdjDirMtx = new int[numPts, numPts];
            //This creates a BASIC adjacency matrix where each vertex is 1 indexed from the last (at the end of the indicies [which has numPts-1, the last element is 0 - to make the shape connected]).
            for (int i = 0; i < pointList.Count; i++)
            {
                if (i + 1 < numPts) { AdjDirMtx[i, i + 1] = 1; }
                else { AdjDirMtx[i, 0] = 1; }
            }
            //*****************************************//
            //Format the ordered index list
            int kk = 0;
            foreach (int i in IndexKeeper)
            { kk++; }
            int[] testInt = new int[kk];
            int ll = 0;
            foreach (int i in IndexKeeper)
            { testInt[ll] = i; ll++; }

            //Sort the break line indicies from the left-most point to the right-most point
            //NOTE: This uses a bubble sort, as this is a small matrix

            bool sorted = true;
            // The sort repeats until a full pass makes no swap; the number of break points is
            // small, so the quadratic cost does not matter.
            do
            {
                sorted = false;
                for (int i = 0; i < (kk - 1); i++)
                {
                    int id = testInt[i];
                    int id1 = testInt[i + 1];
                    double temp1st = pointListUnformmated[id, 0];
                    double temp2nd;

                    temp2nd = pointListUnformmated[id1, 0];
                    if (temp1st > temp2nd)
                    {
                        int temp4;
                        temp4 = testInt[i]; testInt[i] = id1; testInt[i + 1] = temp4;
                        sorted = true;
                    }
                }
            } while ((sorted));

            //*****************************************//
            //Start at the left most point and connect every other pair of break line points
            int initial = testInt[0];
            int parity = 0;
            for (int i = 1; i < kk; i++)
            {
                int fd = testInt[i];
                if (parity == 0)
                { AdjDirMtx[initial, fd] = 1; parity++; }
                else { parity--; }
                initial = fd;
            }



            //*****************************************//
            //Complete the Adjacency Matrix
            for (int i = 0; i < numPts; i++)
            { for (int j = 0; j < numPts; j++) { AdjMtx[i, j] = AdjDirMtx[i, j] + AdjDirMtx[j, i]; } }

            // Columns of break-line vertices are doubled so that edges into them carry 2 or 4,
            // letting the traversal prefer these edges; for example, an outline edge into a break
            // point becomes 2, and a cut edge between two break points becomes 4.
            foreach (int i in IndexKeeper)
            { for (int j = 0; j < numPts; j++) { AdjMtx[j, i] = 2 * AdjMtx[j, i]; } }


        }
        /// <summary>
        /// Polygon break line function. this comes with a breakline height [0-1] that is converted to a y-height by multiplying it with p.Height(). This will cut the polygon
        /// by inserting a vertex wherever an edge crosses the break line
        /// </summary>
        /// <param name="p"></param>
        /// <param name="IndexKeeper"></param>
        /// <param name="breakLine"></param>
        static void PolygonBreakLine(Polygon p, List<int> IndexKeeper, double loc, out double breakLine)
        {
            // IndexKeeper keeps track of the indicies of the verticies that lie on the break line.

            double height = p.Height();
            breakLine = p.BoxMin().Y + height * loc;
            //create the breakLine to cut the polygon
            LineSegment2D pA = new LineSegment2D(new Point2D(double.NegativeInfinity, breakLine), new Point2D(double.PositiveInfinity, breakLine));
            //Create a local variable, where the verticies of the original polygon we have is stored in b
            List<Point2D> b = new List<Point2D>();

            foreach (Point2D p1 in p.Verticies) { b.Add(p1); }

            //When the loop ends, updated polygons with breakLine added to the polygon is created
            IndexKeeper.Clear();
            //Start algorithm


            double oldy = 0, oldx = 0; int j = 0; double slope;
            Point2D fp = b[0];
            // Edges are scanned from the previous vertex to b[i]; the first vertex only seeds
            // oldx/oldy, which is why index 0 is skipped and j starts at 1.
            oldx = fp.X; oldy = fp.Y; j = 1; for (int i = 0; i < b.Count; i++)
            {
                if (i == 0) { continue; }
                else
                {
                    //find points index
                    Point2D sp = b[i];
                    double newx = sp.X; double newy = sp.Y;
                    //the edge crosses the break line
                    if ((newy > breakLine && oldy < breakLine) || (newy < breakLine && oldy > breakLine))
                    {
                        double tempy, tempx;
                        // Near-vertical edges (x change of 0.0001 or less) skip the slope formula
                        // to avoid dividing by a tiny or zero run; the crossing x is then taken
                        // from the end vertex.
                        if (Math.Abs(newx - oldx) > 0.0001)
                        {
                            double constant; slope = (newy - oldy) / (newx - oldx); constant = newy - slope * newx;
                            tempx = (breakLine - constant) / slope; tempy = breakLine;
                        }
                        else
                        {
                            tempx = newx; tempy = breakLine;
                        }
                        Point2D tempPoint = new Point2D(tempx, tempy);
                        // Inserting at i shifts the current vertex to i+1, so the next pass sees
                        // the segment from the new break point to that vertex, which lies on the
                        // line and is recorded by the newy == breakLine branch.
                        b.Insert(i, tempPoint);
                        // j counts every visited vertex, inserted ones included, so the indices
                        // stored here match positions in the returned vertex list.
                        IndexKeeper.Add(j);
                    }
                    else if (newy == breakLine)
                    { IndexKeeper.Add(j); }
                    oldx = newx; oldy = newy; j++;

                }




            }
            // The polygon passed in is modified in place; callers pass a copy so the input shape
            // is left unchanged.
            p.Verticies = b;

        }
        /// <summary>
        /// Recursive method to find the polygon
        /// </summary>
        /// <param name="AdjMtx">Adjacency Matrix</param>
        /// <param name="currPt">Index of falling-digraph</param>
        /// <param name="numPts">Number of verticies to trace</param>
        /// <param name="startPoly">Start index</param>
        /// <param name="prevPt">Backtrack index</param>
        /// <param name="PolyStack">Stack for the current polygon</param>
        /// <returns></returns>
        private static int PolygonDFS(int[,] AdjMtx, int currPt, int numPts, int startPoly, int prevPt, ref Stack<int> PolyStack)
        {
            //add the current point to the polygon
            PolyStack.Push(currPt);
            int newPoint = -1;
            //backtrack any edge that's already been visited
            for (int i = 0; i < numPts; i++)
            {
                // Entries equal to 1 are edges into the current point that come from plain outline
                // vertices; marking them -1 stops a later step from coming back along them.
                if (AdjMtx[i, currPt] == 1)
                {
                    //clear visited edges
                    AdjMtx[i, currPt] = -1;
                }
            }
            //look for untraced edges (only looking for 1 right now, for the new edge that was added)
            for (int i = 0; i < numPts; ++i)
            {
                // A value of exactly 2 is a plain edge into a break-line vertex; the edge that was
                // just used is skipped so the trace does not go straight back.
                if (AdjMtx[currPt, i] == 2)
                {
                    if (i == prevPt) { continue; }
                    else { newPoint = i; break; }
                }
            }
            //if the polygon isn't complete - check if there are any unticked indicies (this is used just for where we have indicies of values greater than 2)
            if (newPoint == -1)
            {
                // If there is no such edge, any remaining positive entry is used; this covers the
                // larger values that come from doubled break-line columns.
                for (int i = 0; i < numPts; i++)
                {
                    if (AdjMtx[currPt, i] > 0 && i != prevPt)
                    {
                        newPoint = i;
                        break;
                    }
                }
            }
            //keeps track if the polygon is complete
            int complete = 0;
            // Reaching the start index closes the loop; the stack then holds the ring, with its
            // last vertex pushed first.
            if (newPoint == startPoly)
            {
                complete = 1;
                return complete;
            }

            //still in the polygon
            if (newPoint > -1)
            {
                complete = PolygonDFS(AdjMtx, newPoint, numPts, startPoly, currPt, ref PolyStack);

                if (complete > 0)
                {
                    return complete;
                }
            }
            //no verticies were added    
            PolyStack.Pop();
            return complete;
        }
        static List<Polygon> PolygonFinder(Polygon p, List<int> IndexKeeper, double breakLine)
        {
            List<Polygon> result = new List<Polygon>();
            //Remove the closing point (it is the same as the first point)
            if (IndexKeeper.Contains(p.Verticies.Count - 1))
            {
                IndexKeeper.Remove(p.Verticies.Count - 1);
                if (!IndexKeeper.Contains(0))
                {
                    IndexKeeper.Add(0);
                }

            }
            // From here on vertices are treated as an open ring of numPoints distinct points,
            // matching the adjacency matrix size.
            p.Verticies.RemoveAt(p.Verticies.Count - 1);
            int numPoints = p.Verticies.Count;


            Stack<Stack<int>> PolyStack = new Stack<Stack<int>>();


            int[,] AdjMtx = new int[numPoints, numPoints];

            PolygonAdjMtx(p, AdjMtx, IndexKeeper, breakLine, numPoints);

            // A trace is started from every break-line vertex. Only traces that close are kept,
            // each giving one piece.
            foreach (int i in IndexKeeper)
            {
                Stack<int> polyListElements = new Stack<int>();
                if (PolygonDFS(AdjMtx, i, numPoints, i, -1, ref polyListElements) > 0) { PolyStack.Push(polyListElements); }
            }


            while (PolyStack.Count > 0)
            {
                //for every polygon

                // Pop the top polygon from the stack
                List<Point2D> tv = new List<Point2D>();
                Stack<int> v = PolyStack.Pop();

                // Convert the top polygon to its points
                while (v.Count > 0)
                {
                    // Popping reverses the DFS order, so vertex order here can differ from the
                    // source outline; OrderVerticies corrects it afterwards.
                    int i = v.Pop();
                    Point2D add = p.Verticies[i];
                    tv.Add(add);
                    //i is an index. Replaces the index with the actual value
                }
                result.Add(new Polygon(tv));

            }

            //close every polygon
            for (int z1 = 0; z1 < result.Count; z1++)
            {
                // Each piece is closed again by repeating its first vertex, matching the closed
                // form that PolygonBreakLine expects.
                result[z1].Verticies.Add(result[z1].Verticies[0]);
            }


            return result;
        }
        /// <summary>
        /// This method is written to take in a polygon and to order the polygons
        /// in the polygon such that the polygons are returned in the correct order used for midpoint analysis. This method
        /// limits the number of cities that have been broken [since there will be n*(n+1)/2 polygons for 2-breaks, or n*(n+1)*(n+2)/3 
        /// polygons for 3-breaks
        /// </summary>
        /// <param name="FinalPolygons"></param>
        static void PolygonOrder(ref List<Polygon> FinalPolygons)
        {
            List<List<Point2D>> holder = new List<List<Point2D>>();
            foreach (Polygon p in FinalPolygons)
            {
                List<Point2D> p2dholder = p.Verticies;

                //Get the left most point (i.e. the closest point to the origin)
                //method is O(n), instead of sorting O(nlogn)
                List<Point2D> newholder = new List<Point2D>();
                Point2D leftmost = p2dholder[0];
                int j = 0;
                // The search starts from 100000, so any vertex farther than that from the origin
                // can never be chosen.
                double extreme = 100000;
                Point2D tempP2D = p2dholder[p2dholder.Count - 1];
                double length;

                foreach (Point2D p2d in p2dholder)
                {
                    Point2D temp = p2d;
                    length = Math.Sqrt(p2d.X * p2d.X + p2d.Y * p2d.Y);
                    if (length < extreme)
                    {
                        extreme = length;
                        leftmost = temp;
                    }
                    j++;
                }

                double minDistanceX1;
                if (leftmost != p2dholder[0]) { minDistanceX1 = leftmost.X; }
                else { minDistanceX1 = tempP2D.X; }
                double minDistanceX2;
                if (leftmost != tempP2D) { minDistanceX2 = leftmost.X; }
                else { minDistanceX2 = p2dholder[0].X; }
                // Comparing the x values next to the chosen vertex decides which way round the
                // ring is walked; adj = 0 walks backwards.
                int adj = 1; if ((minDistanceX2 - minDistanceX1) > 0) { adj = 0; }
                Point2D tempPoint = leftmost;

                newholder.Add(tempPoint);

                if (adj == 1)
                {

                    if (leftmost != tempP2D)
                    {
                        Point2D center = leftmost;
                        for (int i = p2dholder.IndexOf(center) + 1; i < p2dholder.Count; i++)
                        {
                            Point2D uh = p2dholder[i];
                            newholder.Add(uh);
                        }
                        for (int i = 0; i < p2dholder.IndexOf(center); i++)
                        {
                            Point2D temp = p2dholder[i];
                            newholder.Add(temp);
                        }
                    }
                    else
                    {
                        Point2D temp = p2dholder[0];
                        while (temp != leftmost)
                        {
                            newholder.Add(temp);
                            temp = p2dholder[p2dholder.IndexOf(temp) + 1];
                        }
                    }
                }
                else
                {
                    if (leftmost != p2dholder[0])
                    {
                        Point2D temp = leftmost;
                        temp = p2dholder[p2dholder.IndexOf(temp) - 1];
                        while (temp != p2dholder[0])
                        {
                            newholder.Add(temp);
                            temp = p2dholder[p2dholder.IndexOf(temp) - 1];
                        }
                        temp = p2dholder[0];
                        int indexOf1st = p2dholder.IndexOf(tempP2D);
                        int j2 = indexOf1st;


                        Point2D finalPoint = temp;
                        newholder.Add(finalPoint);

                        for (; j2 != p2dholder.IndexOf(leftmost); j2--) { newholder.Add(p2dholder[j2]); }
                    }
                    else
                    {
                        int indexOf1st = p2dholder.IndexOf(tempP2D);
                        while (indexOf1st != 0)
                        {
                            newholder.Add(p2dholder[indexOf1st]);
                            indexOf1st--;
                        }
                    }
                }
                newholder.Add(tempPoint);
                holder.Add(newholder);

            }
            FinalPolygons.Clear();
            // Every rebuilt vertex list is reversed before it is stored, so output orientation is
            // the opposite of the walk above.
            foreach (List<Point2D> v in holder) { v.Reverse(); FinalPolygons.Add(new Polygon(v)); }
        }
    }
}
