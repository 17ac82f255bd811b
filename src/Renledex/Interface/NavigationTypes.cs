/*
 * Three navigation modes; Static, at value 0, is the default.
 */
namespace Renledex.Interface
{
    public enum NavigationTypes { Static, Service, Strength };
}
