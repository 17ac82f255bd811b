using System.ComponentModel;

namespace Renledex.Core.Connection
{
    /// <summary>
    /// How the two connected members meet. With no joint both stud plates lie flat, end to end;
    /// with a perpendicular joint the left member stands at the joint face.
    /// </summary>
    public enum JointOrientations
    {
        [Description("No Joint")]NoJoint,
        [Description("Perpendicular Joint")]PerpendicularJoint
    }
}
