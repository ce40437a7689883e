/*
 * Requires implementers to expose one read-only string, Category.
 */
namespace Obvebex.Common.Interfaces { 
    public interface  IHaToolBarConfig {
        string Category { get;  }
    }
}
