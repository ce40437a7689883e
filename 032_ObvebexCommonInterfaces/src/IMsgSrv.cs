/*
 * Routes messages to UI targets held as untyped objects. Msg returns a Visual Basic MsgBoxResult,
 * and MsgTabCtrl can only be set. By default Msg shows informational text in the list view,
 * application-modal, without a forced beep.
 */
using Microsoft.VisualBasic; 


namespace Obvebex.Common.Interfaces {

    public interface IMsgSrv {
      object MsgTextBox { get; set; }
      object MsgListView { get; set; }
      object MsgListViewDiagonistics { get; set; }
      object MsgTabCtrl { set;}
      MsgBoxResult Msg(string sPrompt, CHaMsgInfo.MsgType nMsgType = CHaMsgInfo.MsgType.mtInformation,
     CHaMsgInfo.MsgPlace nPlacementType = CHaMsgInfo.MsgPlace.mpListView, MsgBoxStyle exBtnStyle = MsgBoxStyle.ApplicationModal, bool bForceBeep = false, bool bChangeLine = true, string sForceTitle = "");
    }

}
