/*
 * Ribbon buttons for the allocator, as ArcGIS Pro Button subclasses. Each click is handed to a
 * static routine in mdlHaAllocSrv or mdlThiessenPolygon, or is sent as a service message. Every
 * handler first asks the shared CHaMapBaseSrv instance whether a selection command is active. If
 * one is, the handler cancels it and returns, so the button's action runs only on a later click.
 * Handlers that await their routine are async void, while the option, meter import and Thiessen
 * buttons call theirs without await.
 */
using System;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using NorvaTix.HaGUI;
using Obvebex.Common.Core;
using ZentaRio.HaServices;
using ZentaRio.HaMapSrv;
using Obvebex.HaTools;
using System.Windows.Input;
using ZentaRio.Common;

namespace NorvaTix.HaAllocSrv
{
    internal class ButtonsAllocManager : Button
    {
        protected override async void OnClick()
        {
            CHaMapBaseSrv pMapBaseSrv = CHaMapBaseSrv.Instance;

            // End selector command if it is still active
            if (pMapBaseSrv.SelectSrvActive())
            {
                // The return consumes this click: allocation does not start until the user clicks
                // again after the selector ends.
                pMapBaseSrv.SelectCancel();
                return;
            }

            // Runs synchronously and completes before the awaited allocation starts.
            mdlHaGUI.FixAttributeBrowserEditingIssue();
            await mdlHaAllocSrv.Allocate();
        }
    }

    internal class ButtonsLeakageAllocator : Button
    {
        protected override async void OnClick()
        {
            CHaMapBaseSrv pMapBaseSrv = CHaMapBaseSrv.Instance;

            // End selector command if it is still active
            if (pMapBaseSrv.SelectSrvActive())
            {
                pMapBaseSrv.SelectCancel();
                return;
            }

            // Sends a message to the named service with fixed handle values passed as given.
            // Nothing is awaited, so this async handler finishes right after sending.
            HxDll.Hx_UtilSendSrvMsg("GarsaLor Pro Leakage Extension Package", new System.IntPtr(32769), new System.IntPtr(0));
        }
    }

    internal class ButtonsAllocRegPolyLayer : Button
    {
        protected override async void OnClick()
        {
            CHaMapBaseSrv pMapBaseSrv = CHaMapBaseSrv.Instance;

            // End selector command if it is still active
            if (pMapBaseSrv.SelectSrvActive())
            {
                pMapBaseSrv.SelectCancel();
                return;
            }

            // Control returns to the UI while the registration routine runs, and the handler ends
            // when it completes.
            await mdlHaAllocSrv.RegPolyLyr();
        }
    }

    internal class ButtonsAllocMeterAssignment : Button
    {
        protected override async void OnClick()
        {
            CHaMapBaseSrv pMapBaseSrv = CHaMapBaseSrv.Instance;

            // End selector command if it is still active
            if (pMapBaseSrv.SelectSrvActive())
            {
                pMapBaseSrv.SelectCancel();
                return;
            }

            await mdlHaAllocSrv.MeterAssignment();
        }
    }

    internal class ButtonsAllocOption : Button
    {
        protected override void OnClick()
        {
            CHaMapBaseSrv pMapBaseSrv = CHaMapBaseSrv.Instance;

            // End selector command if it is still active
            if (pMapBaseSrv.SelectSrvActive())
            {
                pMapBaseSrv.SelectCancel();
                return;
            }

            // Called without await, so the handler is a plain void override.
            mdlHaAllocSrv.AllocOption();
        }
    }

    internal class ButtonsAllocWaterDuty : Button
    {
        protected override async void OnClick()
        {
            CHaMapBaseSrv pMapBaseSrv = CHaMapBaseSrv.Instance;

            // End selector command if it is still active
            if (pMapBaseSrv.SelectSrvActive())
            {
                pMapBaseSrv.SelectCancel();
                return;
            }

            await mdlHaAllocSrv.CalculateWaterDuty();
        }
    }

    internal class ButtonsAllocEditPolygonAttribute : Button
    {
        protected override async void OnClick()
        {
            CHaMapBaseSrv pMapBaseSrv = CHaMapBaseSrv.Instance;

            // End selector command if it is still active
            if (pMapBaseSrv.SelectSrvActive())
            {
                pMapBaseSrv.SelectCancel();
                return;
            }

            // The edit routine must finish before the table pane is opened below.
            await mdlHaAllocSrv.EditPolyAttr();

            // Opens the attribute table through the Pro plug-in command. Nothing happens if the
            // wrapper is not an ICommand or cannot execute.
            ICommand command = ArcGIS.Desktop.Framework.FrameworkApplication.GetPlugInWrapper("esri_editing_table_openTablePaneButton", true) as ICommand;
            if ((command != null) && command.CanExecute(null))
            {
                command.Execute(null);
            }

        }
    }

    internal class ButtonsAllocImportMeterData : Button
    {
        protected override void OnClick()
        {
            CHaMapBaseSrv pMapBaseSrv = CHaMapBaseSrv.Instance;

            // End selector command if it is still active
            if (pMapBaseSrv.SelectSrvActive())
            {
                pMapBaseSrv.SelectCancel();
                return;
            }

            // Called without await; the handler ends when the routine returns.
            mdlHaAllocSrv.CreateMeterLayer();
        }
    }

    internal class ButtonsAllocCreateThiessenPolygon : Button
    {
        protected override void OnClick()
        {
            var pMapBaseSrv = CHaMapBaseSrv.Instance;

            // End selector command if it is still active
            if (pMapBaseSrv.SelectSrvActive())
            {
                pMapBaseSrv.SelectCancel();
                return;
            }

            // Thiessen creation goes to mdlThiessenPolygon rather than mdlHaAllocSrv, and is
            // called without await.
            mdlThiessenPolygon.CreateThiessen();
        }
    }

    internal class ButtonsAllocAutoJunctionAssignment : Button
    {
        protected override async void OnClick()
        {
            var pMapBaseSrv = CHaMapBaseSrv.Instance;

            // End selector command if it is still active
            if (pMapBaseSrv.SelectSrvActive())
            {
                pMapBaseSrv.SelectCancel();
                return;
            }

            // Awaited like the other allocator routines, so the click handler ends only after
            // junction assignment completes.
            await mdlHaAllocSrv.AutoAssignJunction();
        }
    }

    internal class ButtonsAllocAssignContributingPolygon : Button
    {
        protected override async void OnClick()
        {
            var pMapBaseSrv = CHaMapBaseSrv.Instance;

            // End selector command if it is still active
            if (pMapBaseSrv.SelectSrvActive())
            {
                pMapBaseSrv.SelectCancel();
                return;
            }
            // Start the async operation to assign polygons
            await mdlHaAllocSrv.AssignPolygon();
        }
    }
    internal class ButtonsAllocAddDemandNodeToDomain : Button
    {
        protected override async void OnClick()
        {
            var pMapBaseSrv = CHaMapBaseSrv.Instance;

            // End selector command if it is still active
            if (pMapBaseSrv.SelectSrvActive())
            {
                pMapBaseSrv.SelectCancel();
                return;
            }

            // Start the async operation to set junction domain
            await mdlHaAllocSrv.AddDmdNode2Domain();
        }
    }
}
