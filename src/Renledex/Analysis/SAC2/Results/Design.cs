
/*
 * Declares an internal class Design that holds no data and has only an empty parameterless
 * constructor.
 */
namespace Renledex.Analysis.SAC2.Results
{
    class Design
    {
        public Design()
        {
        }
    }
}
