/*
 * Builds Eyeshot geometry for drawing annotations and turns lengths into text. JogLine sweeps a
 * path from p1 to p2, broken by a zigzag in the middle, along an extrude vector into one welded
 * mesh of five quads. Mark groups a text and a circle into an entity list. FeetToString formats a
 * length in feet as feet and inches, rounded to eighths or kept as decimals, or as metres or
 * millimetres. The nested Marker hands out labels A, B, …, Z, AA, AB and advances on every read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot;
using devDept.Geometry;
using Renledex.Utilities.Enums;

namespace Renledex.Utilities
{
    public class EyeshotUltilies
    {
        /// <summary>
        /// The jog's width along p1→p2 is barWidth = 2·h·tan 40°, about 1.68 for h = 1. The two
        /// straight parts split the rest of the distance equally, and the jog sits centred between
        /// them.
        /// </summary>
        public static Mesh JogLine(double h, Point3D p1, Point3D p2, Vector3D jogDir, Vector3D extrude)
        {
            jogDir.Normalize();

            Quad q1;
            Quad q2;
            Quad q3;
            Quad q4;
            Quad q5;

            double barWidth = 2 * h * Math.Tan(DoubleExtensionMethods.DEG_RAD(40));

            double dist = p1.DistanceTo(p2);

            // When the points are closer together than the jog is wide, h is shrunk so that
            // barWidth equals the distance and both straight parts have zero length. For example,
            // dist 1 gives h ≈ 0.596. barWidth is then recomputed from the new h.
            if (dist < barWidth)
                h = dist / (2 * Math.Tan(DoubleExtensionMethods.DEG_RAD(40)));

            barWidth = 2 * h * Math.Tan(DoubleExtensionMethods.DEG_RAD(40));

            Vector3D up = new Vector3D(p1, p2);

            up.Normalize();

            double lenght = dist - barWidth;

            Point3D pfront = new Point3D(p1.X + up.X * lenght / 2, p1.Y + up.Y * lenght / 2, p1.Z + up.Z * lenght / 2);

            // The two jog points sit a quarter of barWidth inside each end of the gap, one offset
            // by h along jogDir and the other by h against it, which gives a Z shape.
            Point3D p1jog = new Point3D(pfront.X + up.X * barWidth / 4 + jogDir.X * h, pfront.Y + up.Y * barWidth / 4 + jogDir.Y * h, pfront.Z + up.Z * barWidth / 4 + jogDir.Z * h);

            Point3D pback = new Point3D(p1.X + up.X * (lenght / 2 + barWidth), p1.Y + up.Y * (lenght / 2 + barWidth), p1.Z + up.Z * (lenght / 2 + barWidth));

            Point3D p2jog = new Point3D(pback.X - up.X * barWidth / 4 - jogDir.X * h, pback.Y - up.Y * barWidth / 4 - jogDir.Y * h, pback.Z - up.Z * barWidth / 4 - jogDir.Z * h);



            // Each point gets a copy shifted by extrude, so every quad is a point pair plus its
            // shifted pair, and the strip becomes a surface swept along extrude.
            Point3D p1Extruded = p1 + extrude;

            Point3D p2Extruded = p2 + extrude;

            Point3D pfrontExtruded = pfront + extrude;

            Point3D pbackExtruded = pback + extrude;

            Point3D p1jogExtruded = p1jog + extrude;

            Point3D p2jogExtruded = p2jog + extrude;

            q1 = new Quad(p1, pfront, pfrontExtruded, p1Extruded);

            q2 = new Quad(pfront, p1jog, p1jogExtruded, pfrontExtruded);

            q3 = new Quad(p1jog, p2jog, p2jogExtruded, p1jogExtruded);

            q4 = new Quad(p2jog, pback, pbackExtruded, p2jogExtruded);

            q5 = new Quad(pback, p2, p2Extruded, pbackExtruded);

            Mesh composite= new Mesh((Mesh.natureType)5);

            composite.MergeWith(q1);

            composite.MergeWith(q2);

            composite.MergeWith(q3);

            composite.MergeWith(q4);

            composite.MergeWith(q5);

            // Weld runs only after all five merges, so it sees every shared edge between
            // neighbouring quads.
            composite.Weld();

            return composite;

        }

        public static EntityList Mark(Plane sketchPlane, double fontSize, double markSize, string mark)
        {

            Text text = new Text(sketchPlane, mark, fontSize, Text.alignmentType.MiddleCenter);
            Circle circle = new Circle(sketchPlane, new Point3D(0d, 0d, 0d), markSize);
            EntityList sectionMarker = new EntityList();
            sectionMarker.Add(text);
            sectionMarker.Add(circle);

            return sectionMarker;

        }

        public static string FeetToString(double feet, Units units, bool fractionOutput = true)
        {

            // Infinite input is returned through its plain ToString, before the sign is dropped or
            // any rounding happens.
            if (double.IsInfinity(feet))
                return feet.ToString();

            if (fractionOutput)
            {
                // The sign is dropped, so -5.3 and 5.3 give the same text.
                feet = Math.Abs(feet);
                if (units == Units.USCustomary)
                {
                    // E.g. 5.3 ft: wholeFeet 5, remainder 3.6 in, inches 3, inchFraction 0.6, which
                    // rounds to 0.625 and gives 5'-3⅝".
                    var wholeFeet = (int)feet;
                    var remainder = (feet - wholeFeet) * 12;
                    var inches = (int)remainder;
                    var inchFraction = remainder - inches;
                    string fraction = "";
                    double[] possibleFractions = new double[] { 0, 0.25, 0.5, 0.75, 0.125, 0.375, 0.625, 0.875, 1 };
                    double closest = double.PositiveInfinity;

                    // The strict comparison means a tie keeps the earlier array entry. For
                    // example, 0.0625, halfway between 0 and 0.125, stays 0.
                    for (int i = 0; i < possibleFractions.Length; i++)
                    {
                        double candidate = possibleFractions[i];
                        double distance = Math.Abs(candidate - inchFraction);
                        if (Math.Abs(inchFraction - closest) > distance)
                            closest = candidate;
                    }

                    if (closest == 0)
                        fraction = "";
                    else if (closest == 0.25)
                        fraction = "¼";
                    else if (closest == 0.5)
                        fraction = "½";
                    else if (closest == 0.75)
                        fraction = "¾";
                    else if (closest == 1d / 3)
                        fraction = "⅓";
                    else if (closest == 2d / 3)
                        fraction = "⅔";
                    else if (closest == 0.2)
                        fraction = "⅕";
                    else if (closest == 0.4)
                        fraction = "⅖";
                    else if (closest == 0.6)
                        fraction = "⅗";
                    else if (closest == 0.8)
                        fraction = "⅘";
                    else if (closest == 1d / 6)
                        fraction = "⅙";
                    else if (closest == 5d / 6)
                        fraction = "⅚";
                    else if (closest == 0.125)
                        fraction = "⅛";
                    else if (closest == 0.375)
                        fraction = "⅜";
                    else if (closest == 0.625)
                        fraction = "⅝";
                    else if (closest == 0.875)
                        fraction = "⅞";
                    else if (closest == 1)
                    {
                        // A fraction above 0.9375 rounds to a whole inch: 2.999 ft gives 11.988
                        // in, which becomes 12 in and then carries into 3'-0".
                        fraction = "";
                        inches++;
                    }

                    if (inches == 12)
                    {
                        wholeFeet++;
                        inches = 0;
                    }

                    // The foot part and the dash appear only when there is at least one whole
                    // foot, so 0.5 ft prints as 6" and 1 ft as 1'-0".
                    string res = "";
                    if (wholeFeet != 0)
                        res = wholeFeet + "'";
                    if (wholeFeet != 0)
                        res += "-";
                    res = res + inches + fraction + "\"";
                    return res;
                }
                else
                {
                    // Values under 1 m go through M_MM and print zero-padded to three digits with
                    // no decimals, followed by " mm". Larger values print with one to three
                    // decimals and " m".
                    var m = feet.Convert(Length.FT, Length.M);
                    if (m < 1)
                        return m.M_MM().ToString("000.") + " mm";
                    else return m.ToString("0.0##") + " m";
                }
            }
            else
            {
                feet = Math.Abs(feet);
                if (units == Units.USCustomary)
                {
                    var wholeFeet = (int)feet;
                    var remainder = (feet - wholeFeet) * 12;
                    // This branch has no fractions: inches keep up to three decimals and no dash
                    // is written, so 5.5 ft gives 5'6".
                    if (wholeFeet == 0)
                        return remainder.ToString("0.###") + "\"";
                    else
                        return string.Format("{0}'{1}", wholeFeet, remainder.ToString("0.###") + "\"");

                }
                else
                {
                    var m = feet.Convert(Length.FT, Length.M);
                    if (m < 1)
                        return m.M_MM().ToString("000.") + " mm";
                    else return m.ToString("0.0##") + " m";
                }
            }
        }
        /// <summary>
        /// Labels run A…Z, then AA…AZ, BA…, ZZ, AAA, in the same order as spreadsheet column names.
        /// </summary>
        public class Marker
        {
            private List<char> mark = new List<char>();

            public Marker()
            {
                mark.Add('A');
            }

            /// <summary>
            /// Reading the property returns the current label and then advances it. Every read uses
            /// up a label, including reads made by a debugger or a binding.
            /// </summary>
            public string GetMark
            {
                get
                {
                    var result = "";

                    for (int i = 0; i < mark.Count; i++)
                    {

                        result += mark[i];
                    }

                    // Increments from the last character. A Z wraps to A and carries left, and a
                    // carry out of the first character appends an A, so ZZ becomes AAA.
                    for (int i = mark.Count - 1; i >= 0; i--)
                    {
                        if (mark[i] == 'Z')
                        {
                            mark[i] = 'A';

                            if (i == 0)
                            {
                                mark.Add('A');
                                break;
                            }

                        }
                        else
                        {
                            mark[i] = (char)(mark[i] + 1);
                            break;
                        }
                    }


                    return result;

                }

            }

        }
    }


}
