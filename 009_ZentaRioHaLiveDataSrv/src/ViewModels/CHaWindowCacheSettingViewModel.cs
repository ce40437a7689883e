/*
 * Backs a cache settings dialog. The constructor wires RefreshCacheCommand to RefreshCache.
 * RefreshCache creates a gap-analysis service, clears all its caches, sets NeedRefresh and reports
 * the result in a modal message box.
 */
using Obvebex.Common;
using Obvebex.Common.Core;
using ZentaRio.HaLiveDataSrv.MVVMBase;
using ZentaRio.HaLiveDataSrv.Services.GapAnalysis;
using Microsoft.VisualBasic;
using System;


namespace ZentaRio.HaLiveDataSrv.ViewModels
{
    public class CHaWindowCacheSettingViewModel
    {
        public CHaWindowCacheSettingViewModel()
        {
            // Starts false, so a caller that reads NeedRefresh after the dialog closes sees true
            // only if a clear succeeded during this instance's lifetime.
            this.NeedRefresh = false;
            RefreshCacheCommand = new RelayCommand(RefreshCache);
        }

        public RelayCommand RefreshCacheCommand { get; set; }
        public bool NeedRefresh { get; set; }
        
        private void RefreshCache(object parameter)
        {
            try
            {
                CHaGapAnalysisSrv gapAnalysisSrv = new CHaGapAnalysisSrv();
                gapAnalysisSrv.ClearAllCache();
                // This line is reached only after ClearAllCache returns without throwing. On an
                // exception the flag keeps its earlier value, and a warning with the exception
                // text is shown instead.
                this.NeedRefresh = true;
                CMsgSrv.SysMsg("Cleared all caches. Close dialog to refresh data\r\n",
                    CHaMsgInfo.MsgType.Info, CHaMsgInfo.MsgPlace.MessageBox,
                    MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
            }
            catch (Exception ex)
            {
                CMsgSrv.SysMsg("Refresh cache error!\r\n" + ex.Message,
                    CHaMsgInfo.MsgType.Warning, CHaMsgInfo.MsgPlace.MessageBox,
                    MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
            }
        }
    }
}
