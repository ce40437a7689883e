/*
 * Backs the SCADA event manager window: the constructor wires every command except PullDataCommand
 * and loads the event list and the active event from CHaSCADAEventSrv. Most handlers take their
 * window and current selection from the command parameter as an object array and return silently
 * when its length is wrong. New and Edit open the update window through the service; Delete
 * removes selected items from both the store and the bound collection; GetEventData pulls event
 * data from Info360 asynchronously and then reloads everything; Purge and Activate act on one
 * selected event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Obvebex.Common;
using Obvebex.Common.Core;
using Microsoft.VisualBasic;
using ZentaRio.HaLiveDataSrv.MVVMBase;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ZentaRio.HaLiveDataSrv.Models.SCADAEvent;
using ZentaRio.HaLiveDataSrv.Services.SCADAEvent;

namespace ZentaRio.HaLiveDataSrv.ViewModels
{
    public class CHaWindowSCADAEventManagerViewModel : CHaViewModelBase
    {
        /// <summary>
        /// Replaced as a whole by LoadEventItems and changed in place only by DeleteEvent.
        /// </summary>
        private ObservableCollection<CHaSCADAEventItem> _eventItems;
        /// <summary>
        /// Kept in step with the service both by LoadEventItems and by ActivateEvent.
        /// </summary>
        private CHaSCADAEventItem _activeEvent;

        /// <summary>
        /// Commands are created before the first load, and the list is filled when the window is
        /// built.
        /// </summary>
        public CHaWindowSCADAEventManagerViewModel()
        {
            this.NewEventCommand = new RelayCommand(NewEvent);
            this.EditEventCommand = new RelayCommand(EditEvent);
            this.DeleteEventCommand = new RelayCommand(DeleteEvent);
            this.CloseWindowCommand = new RelayCommand(CloseWindow);
            this.PurgeDataCommand = new RelayCommand(PurgeData);
            this.GetEventDataCommand = new RelayCommand(GetEventData);
            this.ActivateEventCommand = new RelayCommand(ActivateEvent);

            LoadEventItems();
        }

        #region "Properties"
        public ObservableCollection<CHaSCADAEventItem> EventItems
        {
            get { return _eventItems; }
            set
            {
                _eventItems = value;
                this.RaisePropertyChanged("EventItems");
            }
        }

        public CHaSCADAEventItem ActiveEvent
        {
            get { return _activeEvent; }
            set
            {
                _activeEvent = value;
                this.RaisePropertyChanged("ActiveEvent");
            }
        }

        #endregion

        #region "Commands"
        public RelayCommand NewEventCommand { get; set; }

        public RelayCommand EditEventCommand { get; set; }

        public RelayCommand DeleteEventCommand { get; set; }

        public RelayCommand GetEventDataCommand { get; set; }

        public RelayCommand PullDataCommand { get; set; }

        public RelayCommand PurgeDataCommand { get; set; }

        public RelayCommand CloseWindowCommand { get; set; }

        public RelayCommand ActivateEventCommand { get; set; }
        #endregion

        #region "Event Handlers"
        // NEW button event
        private void NewEvent(object parameter)
        {
            // The parameter must be the manager window; passing null as the event item is how a
            // new event is requested, as opposed to EditEvent.
            Window manager = (Window)parameter;
            CHaSCADAEventSrv srv = new CHaSCADAEventSrv();
            srv.LaunchEventUpdate(manager, null);
        }

        // EDIT button event
        private void EditEvent(object parameter)
        {
            // Expects a two-element array of the window and the selected event; any other shape or
            // type is ignored without a message.
            object[] parameters = parameter as object[];
            if (parameters == null || parameters.Length != 2)
            {
                return;
            }
            if (!(parameters[0] is Window) || !(parameters[1] is CHaSCADAEventItem))
            {
                return;
            }
            CHaSCADAEventSrv srv = new CHaSCADAEventSrv();
            CHaSCADAEventItem eventItem = (CHaSCADAEventItem)parameters[1];
            srv.LaunchEventUpdate((Window)parameters[0], eventItem);
        }

        // DELETE button event
        private void DeleteEvent(object parameter)
        {
            // Expects a one-element array whose item is the selected-items list. Confirmation is
            // asked only when more than one event is selected: three selected prompts, while one
            // is deleted straight away.
            object[] parameters = parameter as object[];
            if (parameters.Length != 1)
            {
                return;
            }
            CHaSCADAEventSrv srv = new CHaSCADAEventSrv();
            if (parameters[0] != null)
            {
                IList eventitems = parameters[0] as IList;
                bool confirmed = true;
                if (eventitems != null)
                {
                    // Cast is lazy, so each Contains call below walks the selected list again, and
                    // it throws if any element is not an event item.
                    IEnumerable<CHaSCADAEventItem> selectedEvents = eventitems.Cast<CHaSCADAEventItem>();
                    if (selectedEvents.Count() > 1)
                    {
                        confirmed = (CMsgSrv.SysMsg("Do you want to delete selected event(s)?", CHaMsgInfo.MsgType.Question, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.YesNo, false, true, "") == MsgBoxResult.Yes);
                    }
                    if (confirmed)
                    {
                        // Walking backwards means each removal only shifts items that have already
                        // been checked.
                        for (int i = EventItems.Count - 1; i >= 0; i--)
                        {
                            CHaSCADAEventItem item = EventItems[i];
                            if (selectedEvents.Contains(item))
                            {
                                srv.DeleteEventItem(item);
                                EventItems.Remove(item);
                            }
                        }
                    }
                }
            }
        }

        private void CloseWindow(object parameter)
        {
            ((Window)parameter).Close();
        }

        /// <summary>
        /// Async void, so every failure from the pull is caught here and reported instead of
        /// escaping to the caller. The window stays disabled for the whole await, so the user
        /// cannot start the command again while it runs.
        /// </summary>
        private async void GetEventData(object parameter)
        {
            object[] paramArr = parameter as object[];
            if (paramArr.Length != 2)
            {
                return;
            }

            ProgressDialog progDlg = new ProgressDialog("Loading data...", false);
            progDlg.Show();

            ((Window)paramArr[0]).IsEnabled = false;

            // The dialog is already showing at this point, so this early exit has to undo it and
            // re-enable the window by hand, because the finally block does not cover it.
            if (paramArr[1] == null || !(paramArr[1] is CHaSCADAEventItem))
            {
                progDlg.Hide();
                progDlg.Dispose();
                ((Window)paramArr[0]).IsEnabled = true;
                CMsgSrv.SysMsg("Please select an event.", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.Information, false, true, "");
                return;
            }
            try
            {
                CHaSCADAEventSrv srv = new CHaSCADAEventSrv();
                CHaSCADAEventItem eventItem = (CHaSCADAEventItem)paramArr[1];
                await srv.PullEventData(eventItem);
                // Refresh datagrid upon success
                LoadEventItems();
                CMsgSrv.SysMsg("Successfully retrieved event data from Info360 to EVENT: " + eventItem.Name + ".", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.Information, false, true, "");
            }
            catch (Exception e)
            {
                CMsgSrv.SysMsg("Error when get data from Info360: " + "\r\n" + e.Message, CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.Information, false, true, "");
            }
            finally
            {
                progDlg.Hide();
                progDlg.Dispose();
                ((Window)paramArr[0]).IsEnabled = true;
            }
        }

        /// <summary>
        /// Same parameter shape as GetEventData; the list is not reloaded after purging.
        /// </summary>
        private void PurgeData(object parameter)
        {
            object[] paramArr = parameter as object[];
            if (paramArr.Length != 2)
            {
                return;
            }
            if (paramArr[1] == null || !(paramArr[1] is CHaSCADAEventItem))
            {
                CMsgSrv.SysMsg("Please select an event.", CHaMsgInfo.MsgType.Error, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.Information, false, true, "");
                return;
            }
            CHaSCADAEventSrv srv = new CHaSCADAEventSrv();
            CHaSCADAEventItem eventItem = (CHaSCADAEventItem)paramArr[1];
            srv.PurgeEventData(eventItem);
            CMsgSrv.SysMsg("Successfully purge data from EVENT: " + eventItem.Name + ".", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.Console, MsgBoxStyle.ApplicationModal, false, true, "");
        }

        private void ActivateEvent(object parameter)
        {
            object[] paramArr = parameter as object[];
            if (paramArr.Length != 2)
            {
                return;
            }
            CHaSCADAEventSrv srv = new CHaSCADAEventSrv();
            CHaSCADAEventItem eventItem = (CHaSCADAEventItem)paramArr[1];
            srv.SetActiveEvent(eventItem);
            // Setting the property as well as the service updates the view without a reload.
            this.ActiveEvent = eventItem;
        }
        #endregion

        /// <summary>
        /// Replaces the collection through the setter so bindings see a fresh list, then reads the
        /// active event separately.
        /// </summary>
        private void LoadEventItems()
        {
            CHaSCADAEventSrv srv = new CHaSCADAEventSrv();
            IList<CHaSCADAEventItem> items = srv.LoadEventItems();
            this.EventItems = new ObservableCollection<CHaSCADAEventItem>(items);

            this.ActiveEvent = srv.GetActiveEvent();
        }
    }
}
