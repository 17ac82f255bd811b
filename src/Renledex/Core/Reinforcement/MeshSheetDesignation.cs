/*
 * Describes a welded wire mesh sheet by its bar type and, for the line and cross wires, a named
 * size, a custom size used when the named size is Custom, and a spacing. Changing MeshType
 * rewrites both named sizes so that their letter follows the type. The constructor writes the
 * fields directly, so it raises no change notifications.
 */
using Renledex.Core.Entity;
using System;

namespace Renledex.Core.Reinforcement
{
    [Serializable()]//Only can search other dlls for types if serializable
    public class MeshSheetDesignation : StaticEntity
    {
        #region Members

        BarTypes meshType;
        MildSizes lineWireSize;
        double lineWireCustomSize;
        double lineWireSpacing;
        MildSizes crossWireSize;
        double crossWireCustomSize;
        double crossWireSpacing;

        #endregion Members

        #region Properties

        public BarTypes MeshType
        {
            get { return meshType; }
            set
            {
                // The size rewrite runs only when SetField reports that the type changed. The enum
                // name is edited by swapping uppercase W and D and then parsed back; for example,
                // US_Mesh_D3 becomes US_Mesh_W3 on a switch away from Deformed. If the edited name
                // is not a MildSizes member, TryParse fails and the size stays as it was.
                if (SetField(ref meshType, value, "MeshType"))
                {
                    // Custom sizes keep their value in the custom-size field rather than in the
                    // enum name, so the rewrite skips them.
                    if (LineWireSize != MildSizes.Custom)
                    {
                        string wire = LineWireSize.ToString();
                        if (meshType == BarTypes.Deformed)
                            wire = wire.Replace('W', 'D');
                        else
                            wire = wire.Replace('D', 'W');
                        MildSizes line;
                        if (Enum.TryParse(wire, out line))
                            LineWireSize = line;
                    }

                    if (CrossWireSize != MildSizes.Custom)
                    {
                        string wire = CrossWireSize.ToString();
                        if (meshType == BarTypes.Deformed)
                            wire = wire.Replace('W', 'D');
                        else
                            wire = wire.Replace('D', 'W');
                        MildSizes cross;
                        if (Enum.TryParse(wire, out cross))
                            CrossWireSize = cross;
                    }
                }
            }
        }

        public MildSizes LineWireSize { get { return lineWireSize; } set { SetField(ref lineWireSize, value, "LineWireSize"); } }

        public double LineWireCustomSize { get { return lineWireCustomSize; } set { SetField(ref lineWireCustomSize, value, "LineWireCustomSize"); } }

        public double LineWireSpacing { get { return lineWireSpacing; } set { SetField(ref lineWireSpacing, value, "LineWireSpacing"); } }

        public MildSizes CrossWireSize { get { return crossWireSize; } set { SetField(ref crossWireSize, value, "CrossWireSize"); } }

        public double CrossWireCustomSize { get { return crossWireCustomSize; } set { SetField(ref crossWireCustomSize, value, "CrossWireCustomSize"); } }

        public double CrossWireSpacing { get { return crossWireSpacing; } set { SetField(ref crossWireSpacing, value, "CrossWireSpacing"); } }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Defaults to deformed D3 wire in both directions. The spacings stay zero, and
        /// CalculateWires returns no wires while either spacing is zero.
        /// </summary>
        public MeshSheetDesignation()
        {
            meshType = BarTypes.Deformed;
            lineWireSize = MildSizes.US_Mesh_D3;
            crossWireSize = MildSizes.US_Mesh_D3;
        }

        #endregion
    }
}
