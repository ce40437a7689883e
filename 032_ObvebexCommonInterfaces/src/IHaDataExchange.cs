/*
 * Declares one asynchronous update whose Task yields a bool for an integer type.
 */
using System.Threading.Tasks;

namespace Obvebex.Common.Interfaces {

    public interface IHaDataExchange {
        Task<bool> UpdateAll2DB(int nType);
    }
}
