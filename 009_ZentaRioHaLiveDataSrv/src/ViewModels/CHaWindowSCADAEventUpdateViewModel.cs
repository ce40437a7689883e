/*
 * Backs the dialog that adds or edits one SCADA event: the item passed in is edited in place,
 * while a copy of its name and times is kept for rollback. UpdateEvent checks the name and the
 * time range, then creates or updates the event through the service, using the original name when
 * updating. CloseWindow puts back the copy when nothing was saved and passes the final item, the
 * original copy and the mode to the owner through ParseEventInfo.
 */
using System;
using System.Windows;
using Obvebex.Common;
using Obvebex.Common.Core;
using Microsoft.VisualBasic;
using ZentaRio.HaLiveDataSrv.MVVMBase;
using ZentaRio.HaLiveDataSrv.Models.SCADAEvent;
using ZentaRio.HaLiveDataSrv.Services.SCADAEvent;

namespace ZentaRio.HaLiveDataSrv.ViewModels
{
    public class CHaWindowSCADAEventUpdateViewModel : CHaViewModelBase
    {
        /// <summary>
        /// Holds only Name, StartTime, EndTime and RetrievalTime; it is null when no item was
        /// passed in.
        /// </summary>
        private CHaSCADAEventItem _originEventItem = null;

        private bool _makeChange = false;

        /// <summary>
        /// Receives the owner window, the final item, the original copy (which may be null) and the
        /// mode.
        /// </summary>
        public Action<Window, CHaSCADAEventItem, CHaSCADAEventItem, string> ParseEventInfo;

        public CHaWindowSCADAEventUpdateViewModel(CHaSCADAEventItem eventItem, string mode)
        {
            this.Mode = mode;

            if (eventItem != null)
            {
                this.EventItem = eventItem;
                DeepCopyEventInfo(eventItem);
            }
            else
            {
                this.EventItem = new CHaSCADAEventItem();
            }
            // Only the exact string "Add" selects create mode; every other value is treated as an
            // update.
            if (mode == "Add")
            {
                OKButtonCaption = "Create";
                this.Title = "Add New SCADA Event";
            }
            else
            {
                OKButtonCaption = "Update";
                this.Title = "Update SCADA Event";
            }

            UpdateEventCommand = new RelayCommand(UpdateEvent);
            CloseWindowCommand = new RelayCommand(CloseWindow);
            CheckChangedCommand = new RelayCommand(CheckChanged);
        }

        public CHaSCADAEventItem EventItem { get; set; }

        public string Mode { get; set; }

        public string OKButtonCaption { get; set; }

        public string Title { get; set; }

        #region "Command"
        public RelayCommand UpdateEventCommand { get; set; }

        public RelayCommand CloseWindowCommand { get; set; }

        public RelayCommand CheckChangedCommand { get; set; }

        public RelayCommand CancelCommand { get; set; }
        #endregion
        // OK button event
        public void UpdateEvent(object parameter)
        {
            if (EventItem == null || string.IsNullOrEmpty(EventItem.Name))
            {
                CMsgSrv.SysMsg("Event information not valid.", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                return;
            }
            // Equal times are rejected too: a start and an end both at 09:00 on the same day fail.
            if (EventItem.StartTime >= EventItem.EndTime)
            {
                CMsgSrv.SysMsg("End date should be greater than start date.", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                return;
            }

            CHaSCADAEventSrv srv = new CHaSCADAEventSrv();
            string newEventName = string.Empty;
            // In any mode other than "Add", the constructor must have received an item, because
            // the original name is read from the copy.
            if (Mode == "Add")
            {
                newEventName = srv.CreateSCADAEvent(EventItem);
            }
            else
            {
                newEventName = srv.UpdateSCADAEvent(EventItem, _originEventItem.Name);
            }

            // An empty name from the service counts as failure, which the message puts down to a
            // duplicate name.
            if (!string.IsNullOrEmpty(newEventName))
            {
                _makeChange = true;
                CMsgSrv.SysMsg("Successfully update SCADA event!", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
                ((Window)parameter).Close();
            }
            else
            {
                CMsgSrv.SysMsg("Failed to update SCADA event! Event name should be unique.", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.ApplicationModal, false, true, "Live Data Adapter");
            }
        }

        public void CloseWindow(object parameter)
        {
            ((Window)parameter).Owner.Activate();
            // Without a save, edits made through bindings are discarded by swapping the copy back
            // in.
            if (!_makeChange && _originEventItem != null)
            {
                EventItem = _originEventItem;
            }
            if (ParseEventInfo != null)
            {
                ParseEventInfo(((Window)parameter).Owner, EventItem, _originEventItem, this.Mode);
            }
        }

        /// <summary>
        /// Ignores its parameter; for example, any time today sets EndTime to 00:00 of the next
        /// day.
        /// </summary>
        public void CheckChanged(object parameter)
        {
            // reset EndTime to tomorrow
            EventItem.EndTime = DateTime.Today.AddDays(1);
        }

        /// <summary>
        /// Clearing the flag first means CloseWindow restores the original item.
        /// </summary>
        public void Cancel(object parameter)
        {
            _makeChange = false;
            ((Window)parameter).Close();
        }
        #region Private functions
        private void DeepCopyEventInfo(CHaSCADAEventItem eventItem)
        {
            if (eventItem == null)
            {
                return;
            }
            _originEventItem = new CHaSCADAEventItem();
            _originEventItem.Name = eventItem.Name;
            _originEventItem.StartTime = eventItem.StartTime;
            _originEventItem.EndTime = eventItem.EndTime;
            _originEventItem.RetrievalTime = eventItem.RetrievalTime;
        }
        #endregion
    }
}
