/*
 * Interpolates a T at loc from this value at loc1 and val2 at loc2.
 */
using Renledex.Core.Math;

namespace Renledex.Core.Interfaces
{
    public interface IInteroperable<T>
    {        
        T Interpolate(double loc1, T val2, double loc2, double loc, InterpolationTypes method);
    }
}
