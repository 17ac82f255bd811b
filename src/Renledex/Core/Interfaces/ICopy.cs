/*
 * Generic contract that returns a copy of the object typed as T.
 */
namespace Renledex.Core.Interfaces
{
    public interface ICopy<T>
    {
        T Copy();
    }
}
