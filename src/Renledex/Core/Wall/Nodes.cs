/*
 * Names slab faces, stem faces and the wall reinforcement type. WallReinfType orders Mesh (0)
 * before Rebar (1), the opposite of Reinforcement.Types.
 */
using Renledex.Core.Interfaces;
using Renledex.Core.LinAlg;
using Renledex.Utilities;
using System.ComponentModel;

namespace Renledex.Core.Wall
{
    public enum SlabFace { [Description("Top")]Top, [Description("Bottom")]Bottom}
    public enum StemFace { [Description("Left")]Left, [Description("Right")]Right}
    public enum WallReinfType { [Description("Mesh")]Mesh, [Description("Rebar")]Rebar }
}
