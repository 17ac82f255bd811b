using System.Linq;
using static Renledex.Analysis.SAC2.Methods.Biaxial;
using static Renledex.Analysis.SAC2.Methods.Structural;

namespace Renledex.Analysis.SAC2.Preprocessing
{
    public class CombineGeometry
    {
        /// <summary>
        /// Combine the SAC input data of two structures assuming they are rigidly connected to each other
        /// </summary>
        /// <param name="inputs1">Input data of the first structure</param>
        /// <param name="inputs2">Input data of the second structure to be combined</param>
        /// <param name="PinBetweenMembers">When false, a release is added at the end of the last member of the first structure.</param>
        /// <returns></returns>
        public static InputData CombineSACinputData(InputData inputs1, InputData inputs2, bool PinBetweenMembers)
        {
           // allocate the combined InputData
            InputData newInputData = AllocateNewInputData(inputs1, inputs2);
            // These initial empty arrays are replaced by the calls below before use.
            int[] newNodeIndices = new int[] { }, newMatIndices = new int[] { }, newSecIndices = new int[] { }, newPointerSecIndices = new int[] {};
            // Copy inputs1 to the new SAC data
            CopyInputData(ref newInputData, inputs1);

            // Append the new block
            newNodeIndices = AddNodeLocations(ref newInputData.XYZ, inputs2.XYZ);
            // XYZ_Datum is filled here for the second model's nodes; CopyInputData copies the
            // first model's datum rows.
            AddNodeLocations(ref newInputData.XYZ_Datum, inputs2.XYZ_Datum);
            AddElements(ref newInputData.CON, inputs2.CON, newNodeIndices);
            newMatIndices = AddMaterialProperties(ref newInputData.MatProp, inputs2.MatProp);
            newSecIndices = AddSectionProperties(ref newInputData.secProps.Data, inputs2.secProps.Data);
            // Must run after AddSectionProperties, whose returned indices it uses to renumber data
            // references.
            newPointerSecIndices = AddSectionPropertiesPointer(ref newInputData.secProps.Pointer, inputs2.secProps.Pointer, newSecIndices);
            // Needs the pointer and material maps, and must run after AddElements so that the
            // copied CON rows exist before column 4 is shifted.
            AddMemberSections(ref newInputData.CON, ref newInputData.MemSections, inputs2.MemSections, newPointerSecIndices, newMatIndices, inputs1.CON.GetLength(0));

            // The element index passed is the first model's last member, the one that meets the
            // joint.
            AddReleases(ref newInputData.Releases, ref newInputData.CON, inputs2.Releases, inputs1.CON.GetLength(0)-1, PinBetweenMembers);
            AddRestraints(ref newInputData.restraints.DOF, inputs2.restraints.DOF);

            
           // Both inputs are only read; all results are written into freshly allocated arrays.
           return newInputData;
        }

        /// <summary>
        /// Allocate memory to the new inputData
        /// </summary>
        /// <param name="inputs1"></param>
        /// <param name="inputs2"></param>
        /// <returns></returns>
        private static InputData AllocateNewInputData(InputData inputs1, InputData inputs2)
        {
            InputData newInputData = new InputData();

            // The second model's node 0 is taken to coincide with the first model's last node, so
            // it is not stored again. Example: 5 + 4 nodes give 8 rows.
            int nNodes = inputs1.XYZ.GetLength(0) + inputs2.XYZ.GetLength(0) - 1;
            int nMembers = inputs1.CON.GetLength(0) + inputs2.CON.GetLength(0);

            newInputData.XYZ = new double[nNodes, 3];
            newInputData.XYZ_Datum = new double[nNodes, 3];
            // CON has 5 columns and Releases 12 per member; both keep one row per member of either
            // model.
            newInputData.CON = new int[nMembers, 5];
            // Materials, member sections and section data have no shared entry, so their row
            // counts are simple sums.
            newInputData.MatProp = new double[inputs1.MatProp.GetLength(0) + inputs2.MatProp.GetLength(0), 4];
            newInputData.MemSections = new double[inputs1.MemSections.GetLength(0) + inputs2.MemSections.GetLength(0), 4];
            newInputData.Releases = new int[nMembers, 12];
            newInputData.restraints.DOF = new int[nNodes, 6];
            newInputData.secProps.Pointer = new int[inputs1.secProps.Pointer.GetLength(0) + inputs2.secProps.Pointer.GetLength(0), 4];
            newInputData.secProps.Data = new double[inputs1.secProps.Data.GetLength(0) + inputs2.secProps.Data.GetLength(0), 8];

            return newInputData;
        }
        /// <summary>
        /// Copy input data from inputs1 to newInputData
        /// </summary>
        /// <param name="newInputData"></param>
        /// <param name="inputs1"></param>
        private static void CopyInputData(ref InputData newInputData, InputData inputs1)
        {
            for (int j = 0; j < inputs1.XYZ.GetLength(0); j++)
                for (int i = 0; i < 3; i++)
                    newInputData.XYZ[j, i] = inputs1.XYZ[j, i];

            for (int j = 0; j < inputs1.XYZ_Datum.GetLength(0); j++)
                for (int i = 0; i < 3; i++)
                    newInputData.XYZ_Datum[j, i] = inputs1.XYZ_Datum[j, i];

            for (int j = 0; j < inputs1.CON.GetLength(0); j++)
                for (int i = 0; i < 5; i++)
                    newInputData.CON[j, i] = inputs1.CON[j, i];

            for (int j = 0; j < inputs1.MatProp.GetLength(0); j++)
                for (int i = 0; i < 4; i++)
                    newInputData.MatProp[j, i] = inputs1.MatProp[j, i];

            for (int j = 0; j < inputs1.MemSections.GetLength(0); j++)
                for (int i = 0; i < 4; i++)
                    newInputData.MemSections[j, i] = inputs1.MemSections[j, i];

            for (int j = 0; j < inputs1.Releases.GetLength(0); j++)
                for (int i = 0; i < 12; i++)
                    newInputData.Releases[j, i] = inputs1.Releases[j, i];

            for (int j = 0; j < inputs1.restraints.DOF.GetLength(0); j++)
                for (int i = 0; i < 6; i++)
                    newInputData.restraints.DOF[j, i] = inputs1.restraints.DOF[j, i];

            for (int j = 0; j < inputs1.secProps.Pointer.GetLength(0); j++)
            {
                for (int i = 0; i < 4; i++)
                    newInputData.secProps.Pointer[j, i] = inputs1.secProps.Pointer[j, i];

            }
            for (int j = 0; j < inputs1.secProps.Data.GetLength(0); j++)
                for (int i = 0; i < 8; i++)
                    newInputData.secProps.Data[j, i] = inputs1.secProps.Data[j, i];
        }


        /// <summary>
        /// Add node location of newXYZ to XYZ. Return the indicies of the new node locations
        /// </summary>
        /// <param name="XYZ"></param>
        /// <param name="newXYZ"></param>
        /// <returns></returns>
        private static int[] AddNodeLocations(ref double[,] XYZ, double[,] newXYZ)
        {
            int nNodes = newXYZ.GetLength(0) - 1 ;
            // The block is written at the tail, so the start row is the combined length minus the
            // rows added. This assumes XYZ was allocated one row short of the sum, as in
            // AllocateNewInputData.
            int ind = XYZ.GetLength(0) - nNodes;

            int[] newNodeIndices = new int[nNodes + 1];

            for (int i = 0; i < 3; i++)
                for (int j = 0; j < nNodes; j++)
                {
                    // Source rows start at 1 because row 0 of the second model is the shared joint
                    // node.
                    XYZ[j + ind, i] = newXYZ[j + 1, i];

                    // index
                    newNodeIndices[j + 1] = j + ind;
                }
            // node 0
            newNodeIndices[0] = ind -1;

            return newNodeIndices;
        }

        /// <summary>
        /// Add the new elements to the existing CON. Return the indices of the new CON
        /// </summary>
        /// <param name="CON"></param>
        /// <param name="newCON"></param>
        /// <param name="newNodeIndicies"></param>
        /// <returns></returns>
        private static int[] AddElements(ref int[,] CON, int[,] newCON, int[] newNodeIndicies)
        {
            int nElems = newCON.GetLength(0);
            int ind = CON.GetLength(0) - nElems;
            int[] newElemsIndices = new int[nElems];

            for (int j = 0; j < nElems; j++)
            {
                // Node references of the second model are renumbered through the map built by
                // AddNodeLocations, so that call must run first.
                CON[ind + j, 0] = newNodeIndicies[newCON[j, 0]];
                CON[ind + j, 1] = newNodeIndicies[newCON[j, 1]];

                for (int i = 2; i < 5; i++)
                    CON[ind + j, i] = newCON[j, i];

                newElemsIndices[j] = ind + j;
            }

            return newElemsIndices;
        }

        /// <summary>
        /// Add Material properties. Return the indices of the new material properties
        /// </summary>
        /// <param name="Materials"></param>
        /// <param name="newMaterials"></param>
        /// <returns></returns>
        private static int[] AddMaterialProperties(ref double[,] Materials, double[,] newMaterials)
        {
            int nMats = newMaterials.GetLength(0);
            int ind = Materials.GetLength(0) - nMats;
            int[] newMatIndices = new int[nMats];

            for (int j = 0; j < nMats; j++)
            {
                for (int i = 0; i < 4; i++)
                    Materials[ind + j, i] = newMaterials[j, i];
                newMatIndices[j] = ind + j;
            }

            return newMatIndices;
        }

        /// <summary>
        /// Add section properties. Return the indices of the new section properties
        /// </summary>
        /// <param name="Sections"></param>
        /// <param name="newSections"></param>
        /// <returns></returns>
        private static int[] AddSectionProperties(ref double[,] Sections, double[,] newSections)
        {
            int nSecs = newSections.GetLength(0);
            int ind = Sections.GetLength(0) - nSecs;
            int[] newSecIndices = new int[nSecs];

            for (int j = 0; j < nSecs; j++)
            {
                for (int i = 0; i < 8; i++)
                    Sections[ind + j, i] = newSections[j, i];
                newSecIndices[j] = ind + j;
            }

            return newSecIndices;
        }

        /// <summary>
        /// Add section property pointers. Return the indices of the new section property pointers
        /// </summary>
        /// <param name="Sections"></param>
        /// <param name="newSections"></param>
        /// <param name="newSectionIndicies"></param>
        /// <returns></returns>
        private static int[] AddSectionPropertiesPointer(ref int[,] Sections, int[,] newSections, int[] newSectionIndicies)
        {
            int nSecs = newSections.GetLength(0);
            int ind = Sections.GetLength(0) - nSecs;
            int[] newPointerSecIndices = new int[nSecs];

            for (int j = 0; j < nSecs; j++)
            {
                // Columns 0 and 1 reference rows of secProps.Data, so they are shifted by the
                // indices returned from AddSectionProperties; columns 2 and 3 are copied
                // unchanged.
                Sections[ind + j, 0] = newSectionIndicies[newSections[j, 0]];
                Sections[ind + j, 1] = newSectionIndicies[newSections[j, 1]];
                // pointer
                for (int i = 2; i < 4; i++)
                    Sections[ind + j, i] = newSections[j, i];
                newPointerSecIndices[j] = ind + j;
            }

            return newPointerSecIndices;
        }


        /// <summary>
        /// Add members sections of newInputData to the Input data. 
        /// </summary>
        /// <param name="CON"></param>
        /// <param name="MemberSections"></param>
        /// <param name="newMemberSections"></param>
        /// <param name="SectionPointerIndicies"></param>
        /// <param name="MaterialIndicies"></param>
        /// <param name="newElemsIndex"></param>
        private static void AddMemberSections(ref int[,] CON, ref double[,] MemberSections, double[,] newMemberSections, int[] SectionPointerIndicies, int[] MaterialIndicies, int newElemsIndex)
        {
            int nMemberSections = newMemberSections.GetLength(0);
            int ind = MemberSections.GetLength(0) - nMemberSections;

            for (int j = 0; j < nMemberSections; j++)
            {
                MemberSections[ind + j, 0] = newMemberSections[j, 0]; // id
                MemberSections[ind + j, 1] = newMemberSections[j, 1];

                // Pointer and material columns are renumbered only when column 1 is positive;
                // otherwise they stay zero as allocated.
                if (MemberSections[ind + j, 1] > 0)
                {
                    // Column 2 indexes section pointers and column 3 indexes materials of the
                    // second model, so both are looked up in the renumbering maps.
                    MemberSections[ind + j, 2] = SectionPointerIndicies[(int)newMemberSections[j, 2]];
                    MemberSections[ind + j, 3] = MaterialIndicies[(int)newMemberSections[j, 3]];
                }

            }

            // Column 4 of the second model's members indexes MemSections, so it is shifted by the
            // row offset of the appended block. The starting member is the first model's member
            // count.
            for (int j = newElemsIndex; j < CON.GetLength(0); j++)
            {
                CON[j, 4] += ind;
            }

        }


        private static void AddReleases(ref int[,] newReleases, ref int[,] elements, int[,] oldReleases, int elemIndex, bool PinBetweenMembers)
        {
            // The second model's release rows sit after the first model's, one row per member,
            // matching the CON layout.
            int ind = newReleases.GetLength(0) - oldReleases.GetLength(0);

            for (int j = 0; j < oldReleases.GetLength(0); j++)
            {
                for (int i = 0; i < 12; i++)
                {
                    newReleases[j + ind, i] = oldReleases[j, i];
                }
            }

            if (!PinBetweenMembers)
            {
                // Column 11 is the last of the 12 release flags and is set for the first model's
                // last member only.
                newReleases[elemIndex, 11] = 1; // pin at the end of the elemen
                // Column 2 of that member is overwritten with its one-based position, replacing
                // the value copied from the first model.
                elements[elemIndex, 2] = elemIndex + 1;
            }
           
        }
        private static void AddRestraints(ref int[,] Restraints, int[,] newRestraints)
        {
            // Row 0 of the second model's restraints belongs to the shared joint node and is
            // skipped, so the joint keeps the first model's restraints.
            int nRestraints = newRestraints.GetLength(0) - 1;
            int ind = Restraints.GetLength(0) - nRestraints;

            for (int j = 0; j < nRestraints; j++)
            {
                for (int i = 0; i < 6; i++)
                {
                    // Shifted by one for the same reason as the node coordinates, so restraint
                    // rows stay aligned with XYZ rows.
                    Restraints[ind + j, i] = newRestraints[j + 1, i];
                }
            }


        }
    }
}
