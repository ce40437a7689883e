/*
 * Supplies one shared float constant, E, fixed at 0.01.
 */
namespace Obvebex.MindFusion.Layout
{
    internal static class Constants
    {
        public static float E { get { return 0.01f; } }
    }
}
