#region Using Directives

using static Renledex.Analysis.SAC2.Methods.Structural;
using Renledex.Core.Members;
using Renledex.Core.Section;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Renledex.Analysis.SAC2.Preprocessing
{
    public class BuildGeometry
    {
        public static InputData BuildStructuralModel(StructuralMember Member, double tempLF)
        {
            InputData inputs = new InputData();
            List<double> SectionLocations = new List<double>();
            List<int> FlaggedNodes = new List<int>();
            List<double> FlaggedNodes_GlobalLocations;
            int nodes;
            SortedList<double, double[]> list;
            double[,] GlobalSectionPointer;

            FlaggedNodes_GlobalLocations = FindNodeLocations_AtAnalysisPoints(Member);

            //Evaluate Nodal Arrays
            nodes = FlaggedNodes_GlobalLocations.Count;
            inputs.XYZ = Nodes(FlaggedNodes_GlobalLocations, nodes); //F:Nodes
            inputs.CON = Elements(nodes); //F:Elements
            // FlaggedNodes actually holds element indices. Only these elements receive section
            // rows in MemberSections.
            FlaggedNodes = FindElementsInStructuralMembes(Member, inputs.XYZ, inputs.CON, 0);
            inputs.secProps.Data = SectionProperties(Member, inputs.XYZ, inputs.CON, out SectionLocations, out list); //P:SectionLocations/SectionList
            // The pointer and GlobalSectionPointer both have one row fewer than the section table.
            // Row i spans keys i and i+1 of the sorted list.
            inputs.secProps.Pointer = SectionPropertiesPointer(inputs.secProps.Data, list, out GlobalSectionPointer); //P:SectionPropsPointer, GlobalSectionLocations
            inputs.MatProp = MaterialProperties(Member, SectionLocations);
            inputs.MemSections = MemberSections(Member, inputs.XYZ, ref inputs.CON, list, FlaggedNodes, GlobalSectionPointer); //P:Members
            Restraints(ref inputs, Member, nodes, 0);
            // Releases is called after MemberSections because MemberSections writes the section
            // header row of each element into CON column 4.
            inputs.Releases = Releases(Member, inputs.CON.GetLength(0), inputs.XYZ, ref inputs.CON);
            double iStrain = Member.ThermalBow(tempLF);
            // The cast assumes the member's compliance is ACI318_14. Any other type makes the cast
            // return null, and reading ThermalAnalysisType then throws.
            OffsetY(Member.InitialBow, iStrain, (Member.Compliance as ACI318_14).ThermalAnalysisType == ThermalAnalysisTypes.Restrained, ref inputs);
            return inputs;
        }

        public static InputData BuildStructuralModel(StructuralMember Member, double memberOffset, bool IncludeBow, double tempLF)
        {
            InputData inputs = new InputData();
            List<double> SectionLocations = new List<double>();
            List<int> FlaggedNodes = new List<int>();
            List<double> FlaggedNodes_GlobalLocations;
            int nodes;
            SortedList<double, double[]> list;
            double[,] GlobalSectionPointer;

            FlaggedNodes_GlobalLocations = FindNodeLocations_AtAnalysisPoints(Member);

            //Evaluate Nodal Arrays
            nodes = FlaggedNodes_GlobalLocations.Count;
            inputs.XYZ = Nodes(FlaggedNodes_GlobalLocations, nodes, memberOffset); //F:Nodes
            inputs.CON = Elements(nodes); //F:Elements
            FlaggedNodes = FindElementsInStructuralMembes(Member, inputs.XYZ, inputs.CON, memberOffset);
            inputs.secProps.Data = SectionProperties(Member, inputs.XYZ, inputs.CON, out SectionLocations, out list); //P:SectionLocations/SectionList
            inputs.secProps.Pointer = SectionPropertiesPointer(inputs.secProps.Data, list, out GlobalSectionPointer); //P:SectionPropsPointer, GlobalSectionLocations
            inputs.MatProp = MaterialProperties(Member, SectionLocations);
            inputs.MemSections = MemberSections(Member, inputs.XYZ, ref inputs.CON, list, FlaggedNodes, GlobalSectionPointer); //P:Members
            Restraints(ref inputs, Member, nodes, memberOffset);
            inputs.Releases = Releases(Member, inputs.CON.GetLength(0), inputs.XYZ, ref inputs.CON);

            if (IncludeBow == false) {
                // Without bow, the datum is the same array as XYZ, not a copy. Later changes to
                // either one show in both.
                inputs.XYZ_Datum = inputs.XYZ;
            } else
                            {
                double iStrain = Member.ThermalBow(tempLF);
double iBow = Member.InitialBow;
OffsetY(Member.InitialBow, iStrain, (Member.Compliance as ACI318_14).ThermalAnalysisType == ThermalAnalysisTypes.Restrained, ref inputs);
}

            return inputs;
        }

        public static InputData BuildStructuralModel_PrismaticMembers(StructuralMember Member, double tempLF)
        {
            int nodes;
            InputData inputs = new InputData();
            List<double> SectionLocations;

            //Evaluate Nodal Arrays
            SectionLocations = FindNodeLocations_AtAnalysisPoints(Member);
            nodes = SectionLocations.Count;
            inputs.XYZ = Nodes(SectionLocations, nodes);  //F
            // A zeroed datum lets OffsetY write its thermal Y values in place.
            inputs.XYZ_Datum = new double[nodes, 3];
            inputs.CON = Elements(nodes);

            //Evaluate Model Arrays
            inputs.secProps.Data = SectionProperties(Member, inputs.XYZ, inputs.CON, out inputs.secProps.Pointer);   //P
inputs.MatProp = MaterialProperties(Member, inputs.XYZ, inputs.CON);
            inputs.MemSections = MemberSections(Member, inputs.XYZ, ref inputs.CON); //F
            Restraints(ref inputs, Member, nodes, 0);
            inputs.Releases = Releases(Member, inputs.CON.GetLength(0), inputs.XYZ, ref inputs.CON);

            double iStrain = Member.ThermalBow(tempLF);
OffsetY(Member.InitialBow, iStrain, (Member.Compliance as ACI318_14).ThermalAnalysisType == ThermalAnalysisTypes.Restrained, ref inputs);
            return inputs;
        }

        public static List<int> GetSectionPropertyIndicies(InputData inputs, double GlobalLoc) {
            double floor, ceiling, elementStart;
            int j, secPointer, secProperty;

            // If no node matches GlobalLoc within 1E-12, GetNodeIndex falls back to node 0. Only
            // elements that start at the node are searched.
            List<int> ElementIndicies = ElementsAtNode(GetNodeIndex(inputs, GlobalLoc), inputs.CON);
            List<int> SectionProperties = new List<int>();

            foreach (int Element in ElementIndicies) {
                // The sections of an element start one row after its header row in MemSections.
                // Their start and end are local to the element, so the element's start X is added
                // to make them global.
                j = inputs.CON[Element, 4] + 1;
                elementStart = inputs.XYZ[inputs.CON[Element, 0], 0];
                floor = inputs.MemSections[j, 0] + elementStart;
                if (floor <= GlobalLoc) {
                    ceiling = inputs.MemSections[j, 1] + elementStart;
                    if (GlobalLoc <= ceiling) {
                        secPointer = (int)inputs.MemSections[j, 2];
                        secProperty = inputs.secProps.Pointer[secPointer, 0];
                        if (!SectionProperties.Contains(secProperty))
                            SectionProperties.Add(secProperty);
                    }
                }
            }
            return SectionProperties;
        }

        public static double InterpolateForIzz(double loc, InputData inputData, double totalSystemHeigh) {

            // loc is a fraction of totalSystemHeigh. For example, 0.25 × 12.0 gives a global
            // location of 3.0.
            double GlobalLoc = loc * totalSystemHeigh;
            int currentElement = 0, startElement = 0, startNode = 0, endNode = 0, secPointer = 0, secPropLow = 0, secPropHi = 0;
            double floor = 0, ceiling = 0, offsetnode = 0, interpI;

            //Fetch Node numbers of Nodes between location
            for (currentElement = 0; currentElement < inputData.CON.GetLength(0); currentElement++) {
                startNode = inputData.CON[currentElement, 0]; //start node
                endNode = inputData.CON[currentElement, 1]; //end node

                if (inputData.XYZ[startNode, 0] <= GlobalLoc && GlobalLoc <= inputData.XYZ[endNode, 0])  //Is Global loc between the start location node and end location node
                {
                    startElement = currentElement;
                    break;
                }
            }
            //Search the sections of the starting element for the one containing the location
            for (int j = inputData.CON[startElement, 4] + 1; j <= inputData.CON[startElement, 4] + (int)inputData.MemSections[inputData.CON[startElement, 4], 0]; j++)
                if (inputData.MemSections[j, 0] <= GlobalLoc && GlobalLoc <= inputData.MemSections[j, 1])  //Is Global loc between the start location node and end location node
                {
                    secPointer = (int)inputData.MemSections[j, 2];  //Use Section Index Property to find Moment of Inertia
                    floor = inputData.MemSections[j, 0]; //Loc. of front edge of Beta_d Influence
                    ceiling = inputData.MemSections[j, 1];  //Loc. of back edge of Beta_d Influence
                    break;
                }
            //Finds the width of influence

            //Linear interplation between sections.
            double width = ceiling - floor;  //Remember B1 and B2

            //Bottom Location in Section Props
            secPropLow = inputData.secProps.Pointer[secPointer, 0];
            //Height of Bottom Section
            double B1 = inputData.secProps.Data[secPropLow, 1];

            //Height of Top Section
            secPropHi = inputData.secProps.Pointer[secPointer, 1];
            // B2 is the rise from the lower to the upper value, not the upper value itself.
            double B2 = inputData.secProps.Data[secPropHi, 1] - B1;

            // Straight line through (floor, B1) with slope B2/width. At GlobalLoc = floor the
            // result is B1; at ceiling it is B1 + B2, which is the upper section's value.
            offsetnode = B1 - B2 / width * floor;

            interpI = B2 / width * GlobalLoc + offsetnode;

            return interpI;
        }

        public static void ModifyEIForBetaD(ref InputData inputs, double betaD)
        {
            for (int i = 0; i < inputs.MatProp.GetLength(0); i++)
            {
                // Every material's modulus is reduced by the factor 1/(1+βd). With βd = 0.6, E
                // becomes E/1.6. Calling this twice compounds the reduction.
                inputs.MatProp[i, 0] = inputs.MatProp[i, 0] / (1 + betaD);
            }
        }

        public static void OffsetY(double initialBow, double thermalBow, bool restrained, ref InputData input) {
            //offset in the Y by the initial bow
            //offset in the Y by the thermal bow
            if (Math.Abs(initialBow) + Math.Abs(thermalBow) < 1E-16)
                return;
            //Initial Bow
            double deflCoeff_Ini = Math.Abs(initialBow) * 384.0 / 5.0;
            double deflCoeff_Thm = Math.Abs(thermalBow) * 384.0 / 5.0;

            int numNodes = input.XYZ.GetLength(0); //Number of rows in XYZ = number of nodes
            // Fractions are taken against the last node's X, so XYZ must be ordered with the
            // largest location last. An offset model whose first node is not at zero still divides
            // by this absolute value.
            double StructHeight = input.XYZ[numNodes - 1, 0];  //Takes the location of the final node

            double frac, XYZPart_ini, XYZPart_thm; //X/h
            List<double> initialBowDeflections = new List<double>();

            for (int i = 0; i < numNodes; i++) {
                frac = input.XYZ[i, 0] / StructHeight;

                // Sine-free bow shape: (coeff/24)·f·(1 − 2f² + f³) with coeff = 384/5·bow. At
                // midspan f = 0.5 this gives bow·384/5/24·0.5·0.625 = bow·1.0, so the peak offset
                // equals the given bow. At f = 0 and f = 1 it is zero.
                XYZPart_ini = (deflCoeff_Ini / 24.0) * frac * (1 - 2 * (frac * frac) + (frac * frac * frac));
                XYZPart_thm = (deflCoeff_Thm / 24.0) * frac * (1 - 2 * (frac * frac) + (frac * frac * frac));

                // Y holds the sum of both bows, but the datum and the list keep only the thermal
                // part.
                input.XYZ[i, 1] = XYZPart_ini + XYZPart_thm;
                initialBowDeflections.Add(XYZPart_thm);
                // XYZ_Datum must already be allocated with at least numNodes rows. The prismatic
                // builder allocates it; the first builder does not set it before this call.
                input.XYZ_Datum[i, 1] = XYZPart_thm;
            }

              // When the member is not restrained, each Y support is turned into an imposed
              // deflection equal to minus the thermal bow at that node. This cancels the thermal
              // offset at the support, so the support stays on the original line.
              if (!restrained)
              {
                 List<int> reactedLocations = input.GetSupportIndicies(1);
                 input.Imposed = new double[reactedLocations.Count, 3];
                   for (int i = 0; i < reactedLocations.Count; i++)
                     {
                        // reactedLocations[i] is used as a node index into the per-node list. The
                        // supports returned must therefore be node indices, not row numbers.
                        input.ChangeEBCToImposedDeflection(i, reactedLocations[i], 1, -initialBowDeflections[reactedLocations[i]]);
                     }
               }
        }

        public static double[,] SetNodalCoordinatesBasedOnDeflections(InputData inputs, List<double> deflections)
        {
            double[,] XY = inputs.XYZ.DeepClone();

            for (int i = 0; i < deflections.Count; i++)
            {
                XY[i, 1] = XY[i, 1] + deflections.ElementAt(i);
            }

            return XY;
        }

        public static int[,] UpdateSectionPropertiesPointer(double[,] SectionProperties)
        {
            int numSec = SectionProperties.GetLength(0);
            // The result has one fewer row than the section table. Each row points at a single
            // property index; the lower one is picked when the next row is stiffer. This is the
            // reverse of the choice made in SectionPropertiesPointer.
            int[,] dummy = new int[numSec - 1, 4];
            int j = 0;
            for (int i = 1; i < numSec; i++)
            {
                if (SectionProperties[i, 1] > SectionProperties[i - 1, 1])
                { j = i - 1; }
                else
                { j = i; }
                dummy[i - 1, 0] = j;
                dummy[i - 1, 1] = j;
                                     //Temperature properties
                dummy[i - 1, 2] = 0;  //Don't have temp varying on element basis
                dummy[i - 1, 3] = 0;  //Don't have temp varying on element basis
            }
            return dummy;
        }

        #region Private Methods

        //---------------------------------------------------------------
        //id		I	J	n
        // 0		0	1	0
        // 1		1	2	0
        // 2		2	3	0
        // 3		3	4	0
        // 4		4	5	0
        private static int[,] Elements(int nNodes)
        {
            // Elements are numbered in a chain, with node i joined to node i+1. Column 4 is left
            // at zero here and filled in later by MemberSections. Fewer than two nodes makes the
            // row count zero or negative.
            int[,] dummy = new int[nNodes - 1, 5];
            for (int i = 0; i < nNodes - 1; i++)
            {
                dummy[i, 0] = i;
                dummy[i, 1] = i + 1;
            }
            return dummy;
        }

        private static List<int> ElementsAtNode(int node, int[,] elements) {
            List<int> elementsAtNode = new List<int>();
            for (int i = 0; i < elements.GetLength(0); i++) {
                // Only elements that start at the node are returned. The element that ends at the
                // node is left out.
                if (elements[i, 0] == node)  //Start Node
                {
                    elementsAtNode.Add(i);
                }
            }

            return elementsAtNode;
        }

        // **************************************************************************
        // FindElementsInStructuralMembes() : This subroutine finds the elements
        // that lie within the extent of the member.
        // **************************************************************************
        private static List<int> FindElementsInStructuralMembes(StructuralMember Member, double[,] Nodes, int[,] Elements, double MemStart)
        {
            double MemEnd = Member.Length + MemStart; //The global stop location of the member
            double NodeStart;
            double NodeEnd;
            List<int> FoundNodes = new List<int>();

            int I = 0;
            while (Elements.GetLength(0) > I)
            {
                NodeStart = Nodes[Elements[I, 0], 0];
                NodeEnd = Nodes[Elements[I, 1], 0];
                // An element counts only if both of its ends lie inside [MemStart, MemStart +
                // Length].
                if (MemStart <= NodeStart && NodeEnd <= MemEnd) //If Element is Found
                {
                    FoundNodes.Add(I);
                }
                I++;
            }

            return FoundNodes;
        }

        //- - - -
        private static List<double> FindNodeLocations_AtAnalysisPoints(StructuralMember Member) {
            int i;
            List<double> results = Member.GetAnalysisPoints();
            for (i = 0; i < results.Count; i++) {
                //Global Location
                results[i] = results[i] * Member.Length;
            }

            return results;
        }

        // This function identifies the section pointer that is defined for axial applications.  It returns the index of this value
        // based on the axial location identifier.  
        // 
        // The section pointer should not change for cases of section cracking
        private static int FindSectionIndex(double loc, double[,] GlobalSectionPointer)
        {
            for (int i = 0; i < GlobalSectionPointer.GetLength(0); i++)
            {
                if (GlobalSectionPointer[i, 0] <= loc)
                {
                    if (loc <= GlobalSectionPointer[i, 1])
                    {
                        return (int)GlobalSectionPointer[i, 2];  //Return the Section Property Index for the Izz value
                    }
                }
            }
            // A location outside every span, including one lost to rounding at the edges, falls
            // back to section 0.
            return 0;   //Returns the first section, barring any error
        }

        private static int GetNodeIndex(InputData inputs, double loc) {
            for (int i = 0; i < inputs.XYZ.GetLength(0); i++)  //Go through each node
            {
                if (Math.Abs(inputs.XYZ[i, 0] - loc) < 1E-12)
                    return i;
            }

            // A missing match also returns 0, which cannot be told apart from a real match at the
            // first node.
            return 0;
        }

        //Create the material properties matrix.  Requires the SectionLocations array to be
        //output from the "SectionProperties" function. Requires the Standard Member be the same
        // used to call the "SectionProperties" subroutine.
        private static double[,] MaterialProperties(StructuralMember Member, List<double> SectionLocations)
        {

            SortedList<double, double[]> dummy = new SortedList<double, double[]>();
            List<double> locs = SectionLocations;
            BaseSection section;
            double[] ThisMat;

            //Find the section properties present in the Standard Member
            for (int i = 0; i < locs.Count; i++)
            {
                // Locations are keyed by exact double value. The list order sorts the rows by
                // location, which keeps them aligned with the rows of the section table.
                if (!dummy.ContainsKey(locs[i]))  //Contains Key to prevent duplicate keys
                {
                    section = Member.GetSection(locs[i]);
                    ThisMat = new double[4];
                    if (section != null)
                    {
                        ThisMat[0] = section.Material.ElasticModulus * section.Material.StiffnessMultiplier;
                        ThisMat[1] = section.Material.PoissonsRatio;
                        ThisMat[2] = section.Material.ThermalExpansion;
                        ThisMat[3] = section.Material.UnitWeight;
                    }
                    dummy.Add(locs[i], ThisMat);
                }
            }

            //From list identified above create the array
            double[,] results = new double[dummy.Count, 4];
            for (int i = 0; i < dummy.Count; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    var item = dummy.ElementAt(i);
                    results[i, j] = item.Value[j];
                }
            }
            return results;
        }

        private static double[,] MaterialProperties(StructuralMember Member, double[,] XYZ, int[,] CON)
        {
            int NumMem = CON.GetLength(0);
            double[,] results = new double[NumMem, 4];
            double loc;
            BaseSection Section;
            for (int i = 0; i < NumMem; i++)
            {
                loc = XYZ[CON[i, 0], 0];
                // The element midpoint is divided by the last node's X, giving a fraction from 0
                // to 1. For nodes at 0 and 2 on a length of 10, this gives 0.1.
                loc = (XYZ[CON[i, 1], 0] + loc) / 2 / XYZ[XYZ.GetLength(0) - 1, 0];  //First I'm finding start and end nodes
                //Then I am taking abosulte location of those nodes.
                //Get mid-point of that element.
                //Divide by the total length.
                Section = Member.GetSection(loc);
                // A null section leaves a row of zeros, which gives a zero modulus.
                if (Section != null)
                {
                    results[i, 0] = Section.Material.ElasticModulus * Section.Material.StiffnessMultiplier;
                    results[i, 1] = Section.Material.PoissonsRatio;
                    results[i, 2] = Section.Material.ThermalExpansion;
                    results[i, 3] = Section.Material.UnitWeight;
                }
            }
            return results;
        }

        private static double[,] MemberSections(StructuralMember Member, double[,] Nodes, ref int[,] Elements, SortedList<double, double[]> SectionList, List<int> MemberElements, double[,] GlobalSectionPointer)
        {
            List<double[]> MemSecList = new List<double[]>();
            double[,] dummy2;
            int COUNT;
            double StartLoc;
            double StopLoc;
            List<double> secLocs;
            double[] MemSecHeader;
            double[] ThisMemSec;
            int q;

            foreach (int i in MemberElements)
            {
                // The element's local span is expressed as fractions of the member length.
                // SectionsContained returns breakpoints that include both ends, so COUNT is the
                // number of sub-spans.
                StartLoc = (Nodes[Elements[i, 0], 0] - Nodes[0, 0]) / Member.Length;  //The start location of member/x location in nodes/total member length
                StopLoc = (Nodes[Elements[i, 1], 0] - Nodes[0, 0]) / Member.Length;
                secLocs = SectionsContained(StartLoc, StopLoc, SectionList);  //Sections Located Between This Member
                COUNT = secLocs.Count - 1;

                // CON column 4 records the row of this element's header, which readers use to find
                // the section rows that follow.
                Elements[i, 4] = MemSecList.Count;  //Section Count in given element: used later to find the sections that this particular element uses
                MemSecHeader = new double[] { COUNT, 0, 0, 0 };  //Number of sections in this element
                MemSecList.Add(MemSecHeader);
                for (int j = 0; j < COUNT; j++)//Iterate through each section both local and global contained in the member
                {  //[Start		End		Global Section Index		0]
                    ThisMemSec = new double[4];

                    // The sub-span ends are converted back to distances from the element start and
                    // clamped to the range [0, Length].
                    ThisMemSec[0] = Math.Max(0, ((secLocs[j] - StartLoc) * Member.Length));  //Remains at section start this far if starts in middle of section
                    ThisMemSec[1] = Math.Min(Member.Length, ((secLocs[j + 1] - StartLoc) * Member.Length));  //Remains at section end this far if end of section is longer than member
                    ThisMemSec[2] = FindSectionIndex(secLocs[j], GlobalSectionPointer);
                    ThisMemSec[3] = 0;
                    MemSecList.Add(ThisMemSec);
                }
            }
            q = MemSecList.Count;
            dummy2 = new double[q, 4];
            for (int i = 0; i < q; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    dummy2[i, j] = MemSecList[i][j];
                }
            }
            return dummy2;
        }

        private static double[,] MemberSections(StructuralMember Member, double[,] Nodes, ref int[,] Elements)
        {
            int z = Elements.GetLength(0);   //Nodes-1,5
            // Each element has two rows: a header with a count of 1, and a section row from 0 to
            // −1 pointing at property row i.
            double[,] dummy = new double[z * 2, 4];  //A header row and a section row for each element
            int groupIndex = 0;  //Section Count in given element: used later to find the sections that this particular element uses
            for (int i = 0; i < z; i++)
            {
                Elements[i, 4] = groupIndex;
                dummy[groupIndex, 0] = 1;  //One section in this element
                groupIndex++;
                dummy[groupIndex, 0] = 0;
                dummy[groupIndex, 1] = -1;
                dummy[groupIndex, 2] = i;
                dummy[groupIndex, 3] = i;
                groupIndex++;
            }
            return dummy;
        }

        // NodeAtLocation() : Returns the index of the node closest to the given location.
        private static int NodeAtLocation(double[,] Nodes, double loc)
        {
            double DifResult = double.MaxValue;
            int result = -1;
            for (int i = 0; i < Nodes.GetLength(0); i++)
            {
                double Dif = Math.Abs(Nodes[i, 0] - loc);
                // Strict inequality means the earlier node wins when two are equally close. An
                // empty node array returns −1, which callers treat as no node.
                if (DifResult > Dif) //Last Dif becomes a minimum.
                {
                    DifResult = Dif;
                    result = i;
                }
            }
            return result;
        }

        private static double[,] Nodes(List<double> locations, int nNodes)
        {
            double[,] dummy = new double[nNodes, 3];
            int i;
            for (i = 0; i < nNodes; i++)
            { dummy[i, 0] = locations[i]; }
            return dummy;
        }

        private static double[,] Nodes(List<double> locations, int nNodes, double offset)
        {
            double[,] dummy = new double[nNodes, 3];
            int i;
            for (i = 0; i < nNodes; i++)
            { dummy[i, 0] = locations[i] + offset; }
            return dummy;
        }

        private static int[,] Releases(StructuralMember Member, int nElems, double[,] Nodes, ref int[,] Elements)
        { return new int[nElems, 12]; }

        // Stores the indentified member characteristics within the "Model.Restraints" object:
        // - DOF Restraints
        // - Uncoupled Spring Restraints
        //
        // SABRE Method
        private static void Restraints(ref InputData inputData, StructuralMember Member, int nNodes, double memberOffset)
        {

            //Zero-indexed ...elements that are not modified are free
            inputData.restraints.DOF = new int[nNodes, 6];
            inputData.restraints.CoupledSprings_Choice = false;
            inputData.restraints.UncoupledSprings_Choice = false;
            inputData.restraints.Uncoupled_Spring = new double[nNodes, 7];
            for (int i = 0; i < nNodes; i++)
            {
                inputData.restraints.Uncoupled_Spring[i, 0] = Convert.ToDouble(i);
                if (Member.Dx_Fixed)
                    inputData.restraints.DOF[i, 0] = 1;
                if (Member.Dy_Fixed)
                    inputData.restraints.DOF[i, 1] = 1;
                if (Member.Dz_Fixed)
                    inputData.restraints.DOF[i, 2] = 1;
                if (Member.Rx_Fixed)
                    inputData.restraints.DOF[i, 3] = 1;
                if (Member.Ry_Fixed)
                    inputData.restraints.DOF[i, 4] = 1;
                if (Member.Rz_Fixed)
                    inputData.restraints.DOF[i, 5] = 1;
            }
            //Apply DOF Restraints by identifying the appropriate node
            for (int i = 0; i < Member.EssentialBCs.Count; i++)
            {
                bool Null = false;
                // The boundary location is a fraction of length plus the offset, and it snaps to
                // the nearest node even if that node is far away.
                int Node = NodeAtLocation(inputData.XYZ, ((Member.EssentialBCs[i].Location.X * Member.Length) + memberOffset));
                if (Node >= nNodes || Node < 0)
                {
                    Null = true;
                }
                if (Null == false)
                {
                    inputData.restraints.DOF[Node, (int)(Member.EssentialBCs[i].DoF)] = 1;
                }
            }
            //Spring Restraints on Individual Nodes
            for (int i = 0; i < Member.SpringRestraints.Count; i++)
            {
                inputData.restraints.UncoupledSprings_Choice = true;
                int Node = NodeAtLocation(inputData.XYZ, ((Member.SpringRestraints[i].Location.X * Member.Length) + memberOffset));
                if (Node < 0 || Node >= nNodes)
                    continue;
                else
                {
                    // Column 0 holds the node number, so DoF k is stored in column k+1.
                    inputData.restraints.Uncoupled_Spring[Node, (int)Member.SpringRestraints[i].DoF + 1] = Member.SpringRestraints[i].Stiffness;
                }
            }
        }

        // **************************************************************************
        // 'AllSectionProperties()'
        // ...readies the section property arrays
        // ...readies the section locations and the sorted section list
        //Main Entry Method
        // **************************************************************************
        private static double[,] SectionProperties(StructuralMember Member, double[,] XYZ, int[,] CON, out List<double> SectionLocations, out SortedList<double, double[]> SectionList)
        {
            double loc;
            double StartLoc;
            double[,] dummy;
            BaseSection section;
            SectionList = new SortedList<double, double[]>();   //Manipulate this to manipulate the rest
            SectionLocations = new List<double>();
            List<double> ThisSectionLocations = new List<double>();

            for (int i = 0; i < CON.GetLength(0); i++)
            {
                //Normalized start location of the element
                int index = CON[i, 0];
                // The start is made relative to the first node so that offsets cancel. The nudge
                // of +1E-14 picks the section just after a boundary, while −1E-14 at the end picks
                // the one just before.
                StartLoc = (XYZ[index, 0] - XYZ[0, 0]) / Member.Length;
                section = Member.GetSection(StartLoc + 1E-14);

                // Shared nodes appear once. A change of section at a node therefore keeps only the
                // entry read first, which is the end value of the earlier element.
                if (!SectionList.ContainsKey(StartLoc))
                {
                    double[] dum = new double[8];
                    if (section != null)
                    {
                        dum[0] = section.Iyy;
                        dum[1] = section.Izz;
                        dum[2] = section.J;
                        dum[3] = section.ShearAreaY;
                        dum[4] = section.ShearAreaZ;
                        dum[5] = section.Area;
                        dum[6] = section.Height;
                        dum[7] = section.Width;
                    }
                    SectionList.Add(StartLoc, dum);
                    ThisSectionLocations.Add(StartLoc);
                }
                //Normalized end location of the element
                index = CON[i, 1];
                loc = (XYZ[index, 0] - XYZ[0, 0]) / Member.Length;
                section = Member.GetSection(loc - 1E-14);
                if (!SectionList.ContainsKey(loc))
                {
                    double[] dum = new double[8];
                    if (section != null)
                    {
                        dum[0] = section.Iyy;
                        dum[1] = section.Izz;
                        dum[2] = section.J;
                        dum[3] = section.ShearAreaY;
                        dum[4] = section.ShearAreaZ;
                        dum[5] = section.Area;
                        dum[6] = section.Height;
                        dum[7] = section.Width;
                    }
                    SectionList.Add(loc, dum);
                    ThisSectionLocations.Add(loc);
                }
            }
            SectionLocations = ThisSectionLocations;
            dummy = new double[SectionList.Count, 8];
            for (int i = 0; i < SectionList.Count; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    var item = SectionList.ElementAt(i);
                    dummy[i, j] = item.Value[j];
                }
            }
            return dummy;
        }

        //
        // 'AllSectionProperties()'
        // ...readies the section property arrays
        // ...readies the section property pointers
        private static double[,] SectionProperties(StructuralMember Member, double[,] XYZ, int[,] CON, out int[,] SectionPropsPointer)
        {
            double loc = -1;
            double dummy;
            BaseSection section;
            double[,] results = new double[CON.GetLength(0), 8];  //One section per element
            int i;
            SectionPropsPointer = new int[CON.GetLength(0), 4];
            for (i = 0; i < CON.GetLength(0); i++)
            {
                //start and end nodes of each element
                dummy = XYZ[CON[i, 0], 0];  //convert node # to loc
                loc = (XYZ[CON[i, 1], 0] + dummy) / 2 / XYZ[XYZ.GetLength(0) - 1, 0];  //mid-point of the element divided by max node distance

                section = Member.GetSection(loc);
                if (section != null)
                {
                    results[i, 0] = section.Iyy;
                    results[i, 1] = section.Izz;
                    results[i, 2] = section.J;
                    results[i, 3] = section.ShearAreaY;
                    results[i, 4] = section.ShearAreaZ;
                    results[i, 5] = section.Area;
                    results[i, 6] = section.Height;
                    results[i, 7] = section.Width;
                }
                SectionPropsPointer[i, 0] = i;
                SectionPropsPointer[i, 1] = i;  //bottom and top section for this element are the same
            }
            return results;
        }

        private static int[,] SectionPropertiesPointer(double[,] SectionProperties, SortedList<double, double[]> SectionList, out double[,] GlobalSectionLocations)
        {
            int i1 = SectionProperties.GetLength(0);
            int[,] p = new int[i1 - 1, 4];
            int j = 0;
            for (int i = 1; i < i1; i++)
            {
                // When Izz rises, the upper row i is kept; otherwise row i−1 is kept. Either way,
                // the bottom and top pointers are equal, so interpolation between them has zero
                // slope.
                if (SectionProperties[i, 1] > SectionProperties[i - 1, 1])   //Is non-prismatic
                {
                    j = i;  //Tells us which is higher
                }
                else
                {
                    j = i - 1 ;  //Tells us which is lower
                }
                p[i -1, 0] = j; //btm index
                p[i - 1, 1] = j; //top index
                                 //Tempearture properties
                p[i - 1, 2] = 0; //btm index assigned a temperture
                p[i - 1, 3] = 0;  //no temperature properties
            }
            GlobalSectionLocations = new double[i1 - 1, 3];
            for (int i = 0; i < i1 - 1; i++)
            {
                //a is the lower section, b is the upper section.
                GlobalSectionLocations[i, 0] = SectionList.ElementAt(i).Key; //bottom key
                GlobalSectionLocations[i, 1] = SectionList.ElementAt(i + 1).Key; // top key
                GlobalSectionLocations[i, 2] = i; //index
            }
            return p;
        }

        private static List<double> SectionsContained(double start, double stop, SortedList<double, double[]> SectionList)
        {
            List<double> results = new List<double>();  //section list key values that are contained within

            double loc;
            for (int i = 0; i < SectionList.Count; i++)
            {
                KeyValuePair<double, double[]> item = SectionList.ElementAt(i);
                // Keys are rounded to 10 places, and values within 1E-5 of start or stop are
                // dropped so that the forced end points are not duplicated.
                loc = Math.Round(item.Key, 10);
                if (start > loc)
                {
                    continue;
                }
                if (results.Contains(loc))  //don't keep adding what you have
                {
                    continue;
                }
                if (loc > stop)
                {
                    break;  //starts at section loc and stops when stop is hit, checking for those in-between
                }
                if (!(Math.Abs(start - loc) < 0.00001) && !(Math.Abs(stop - loc) < 0.00001))
                    results.Add(loc);
            }
            // Start and stop are added without rounding, so near-equal values can still sit next
            // to each other after sorting.
            if (!(results.Contains(start)))
                results.Add(start);
            if (!(results.Contains(stop)))
                results.Add(stop);
            results.Sort();  //Sort in numerical order
            return results;
        }
        #endregion
    }
}
