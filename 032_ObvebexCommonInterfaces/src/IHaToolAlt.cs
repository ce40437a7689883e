/*
 * Exposes a tool's control as an untyped object and an alternate caption. Both are read-only.
 */
namespace Obvebex.Common.Interfaces
{
    public interface IHaToolAlt
    {
        object Control { get; }
        string CaptionAlt { get; }
    }
}
