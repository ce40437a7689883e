/*
 * Wraps one map display strategy given at construction and passes each dialog, map update, theme
 * removal, color scheme and value theme request to it unchanged. Callers hold only this context,
 * so a different strategy object changes display behaviour without changing them. Every method
 * except the unique value lookup awaits the strategy's task and returns its result.
 */
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;
using System.Threading.Tasks;
using System.Windows;

namespace ZentaRio.HaMapSrv.MapDisplay.Strategies
{
    public class MapDisplayContext
    {
        /// <summary>
        /// Set only by the constructor, so the strategy stays fixed for this context's lifetime.
        /// </summary>
        private IMapDisplayStrategy _strategy;
        private int _workflowType;

        public MapDisplayContext(IMapDisplayStrategy strategy)
        {
            _strategy = strategy;
        }

        public async Task<bool> ShowDialog(Window owner)
        {
            return await _strategy.ShowDisplayDialog(owner);
        }

        public async Task<bool> UpdateMap()
        {
            return await _strategy.UpdateMap();
        }
        public async Task<bool> RemoveThemeDisplay(int elmType)
        {
            return await _strategy.RemoveDisplay(elmType);
        }

        public async Task RemoveAllThemeDisplay()
        { 
            await _strategy.RemoveAllDisplay();
        }

        #region Color Scheme

        public async Task<StandardSubTheme> ApplyColorScheme()
        {
            return await _strategy.ApplyColorScheme();
        }
        #endregion

        #region Value Theme
        public async Task<double[]> GetClassBreakArray(int elemType, int category, string field, int breakCount)
        {
            return await _strategy.GetClassBreakArray(elemType, category, field, breakCount);
        }
        /// <summary>
        /// Unlike the other members, this runs synchronously and blocks until the strategy returns
        /// its values.
        /// </summary>
        public object[] GetUniqueValueArray(int elemType, int category, string field, Obvebex.DataAccess.DBConst.XDBFieldType dataType)
        {
            return _strategy.GetUniqueValueArray(elemType, category, field, dataType);
        }

        #endregion

    }
}
