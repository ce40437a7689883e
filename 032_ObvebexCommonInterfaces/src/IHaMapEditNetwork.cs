/*
 * Merges two nodes given as HnStrList asynchronously and deletes an element by type and ID.
 */
using System.Threading.Tasks;

namespace Obvebex.Common.Interfaces {

    public interface IHaMapEditNetwork {

        Task MergeNodeEx(HnStrList oStartNode, HnStrList oEndNode, bool bCheckInterLink, bool bUpdateGeometry);
        void DeleteElementEx(int nElmType, string sID, bool bRefresh);
    }
}
