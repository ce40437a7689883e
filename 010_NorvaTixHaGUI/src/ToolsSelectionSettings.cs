/*
 * Four ArcGIS Pro map tools that let the user drag a rectangle on the map and pass it to the
 * shared service's EditSelect, each with its own edit mode: enlarge or reduce the domain, or
 * enlarge or reduce the active facility area. They share a base class that, on activation, sets
 * the checked state of the four selection-option buttons to match the current selection method and
 * selection shape. Each tool sketches in map coordinates, finishes the sketch on mouse up when the
 * sketch is a rectangle, and handles the finished geometry on the main CIM thread. Only the two
 * domain tools refresh the HasDomain UI state afterwards.
 */
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;

using Obvebex.HaTools;

using ZentaRio.HaMapSrv;

using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace NorvaTix.HaGUI
{
    /// <summary>
    /// Base for the four tools. It keeps the window/crossing and rectangle/polygon buttons in the
    /// context menu in step with the real selection settings whenever a tool is activated.
    /// </summary>
    internal class ToolsDomainFacility_Common : MapTool
    {
        /// <summary>
        /// Changing this away from Rectangle stops OnToolMouseUp in the derived tools from
        /// finishing the sketch on mouse up, so non-rectangle sketches end through the framework's
        /// normal sketch completion.
        /// </summary>
        public void ChangeSketchSettings(SketchGeometryType sketchType)
        {
            this.SketchType = sketchType;
        }

        protected override async Task OnToolActivateAsync(bool hasMapViewChanged)
        {
            // The wrappers are looked up by their registered plug-in IDs; the four buttons work as
            // two mutually exclusive pairs.
            var oneobj = FrameworkApplication.GetPlugInWrapper("NorvaTix_HaGUI_ButtonsEdit_SelModeWindow", true);
            var objcross = FrameworkApplication.GetPlugInWrapper("NorvaTix_HaGUI_ButtonsEdit_SelModeCrossing", true);
            var objrect = FrameworkApplication.GetPlugInWrapper("NorvaTix_HaGUI_ButtonsEdit_SelShapeRectangle", true);
            var objpoly = FrameworkApplication.GetPlugInWrapper("NorvaTix_HaGUI_ButtonsEdit_SelShapePolygon", true);
            // Only SelectionMethod.Contains checks the window button; any other method checks the
            // crossing button, so exactly one button of the pair is checked.
            if (SelectionEnvironment.SelectionMethod == SelectionMethod.Contains)
            {
                oneobj.Checked = true;
                objcross.Checked = false;
            }
            else
            {
                oneobj.Checked = false;
                objcross.Checked = true;
            }

            // The shape comes from CHaMapSrv, not from SketchType; anything other than RECTANGLE
            // shows the polygon button as checked.
            if(CHaMapSrv.Instance.SelectShape == HnEnum.ESelectShape.RECTANGLE)
            {
                objrect.Checked = true;
                objpoly.Checked = false;
            }
            else
            {
                objrect.Checked = false;
                objpoly.Checked = true;
            }

            // The base activation runs only after the buttons have been set.
            await base.OnToolActivateAsync(hasMapViewChanged);
        }
    }

    /// <summary>
    ///  컨텐츠 넓히기
    /// </summary>
    internal class ToolsDomainFacility_EnlargeDomain : ToolsDomainFacility_Common
    {
        /// <summary>
        /// The cursor is built from embedded resource bytes. SketchOutputMode.Map hands the sketch
        /// to OnSketchCompleteAsync in map coordinates, which is the space EditSelect receives it
        /// in.
        /// </summary>
        public ToolsDomainFacility_EnlargeDomain()
        {
            this.Cursor = new System.Windows.Input.Cursor(new MemoryStream(Properties.Resources.EnglargeDomain), true);
            IsSketchTool = true;
            SketchType = SketchGeometryType.Rectangle;
            SketchOutputMode = SketchOutputMode.Map;
            this.ContextMenuID = "NorvaTix_HaGUI_MenuSelectionSettings";
        }

        /// <summary>
        /// Runs on the QueuedTask thread. A null geometry is ignored, and the method still returns
        /// true. If g_oSrv is null, EditSelect is skipped and SetDomainStatus returns at once.
        /// </summary>
        protected override Task<bool> OnSketchCompleteAsync(Geometry geometry)
        {
            return QueuedTask.Run(() =>
            {
                if (geometry != null)
                {
                    // EditSelect takes the edit mode as an int, so the enum value is cast.
                    mdlHaGUI.g_oSrv?.EditSelect((int)HnEnum.HzEditMode.ENLARGE_DOMAIN, geometry);
                    // Refreshing after the edit lets the GarsaLor_Project_HasDomain state turn on
                    // once the domain exists.
                    mdlHaGUI.SetDomainStatus();
                }
                return true;
            });
        }

        /// <summary>
        /// Rectangle sketches are finished on mouse up. FinishSketchAsync is what triggers
        /// OnSketchCompleteAsync with the dragged rectangle.
        /// </summary>
        protected override async void OnToolMouseUp(MapViewMouseButtonEventArgs e)
        {
            await QueuedTask.Run(async () =>
            {
                if (SketchType == SketchGeometryType.Rectangle)
                {
                    await FinishSketchAsync();
                }
            });
        }
    }

    /// <summary>
    ///  컨텐츠 줄이기
    /// </summary>
    internal class ToolsDomainFacility_ReduceDomain : ToolsDomainFacility_Common
    {
        public ToolsDomainFacility_ReduceDomain()
        {
            this.Cursor = new System.Windows.Input.Cursor(new MemoryStream(Properties.Resources.ReduceDomain), true);
            IsSketchTool = true;
            SketchType = SketchGeometryType.Rectangle;
            SketchOutputMode = SketchOutputMode.Map;
            this.ContextMenuID = "NorvaTix_HaGUI_MenuSelectionSettings";
        }

        /// <summary>
        /// Same flow as the enlarge tool, but in REDUCE_DOMAIN mode.
        /// </summary>
        protected override Task<bool> OnSketchCompleteAsync(Geometry geometry)
        {
            return QueuedTask.Run(() =>
            {
                if (geometry != null)
                {
                    mdlHaGUI.g_oSrv?.EditSelect((int)HnEnum.HzEditMode.REDUCE_DOMAIN, geometry);
                    // After a reduction the service may report no domain, in which case
                    // SetDomainStatus deactivates GarsaLor_Project_HasDomain.
                    mdlHaGUI.SetDomainStatus();
                }
                return true;
            });
        }

        protected override async void OnToolMouseUp(MapViewMouseButtonEventArgs e)
        {
            await QueuedTask.Run(async () =>
            {
                if (SketchType == SketchGeometryType.Rectangle)
                {
                    await FinishSketchAsync();
                }
            });
        }
    }

    /// <summary>
    /// 활성 시설영역 넓히기
    /// </summary>
    internal class ToolsDomainFacility_EnlargeFacility : ToolsDomainFacility_Common
    {
        public ToolsDomainFacility_EnlargeFacility()
        {
            this.Cursor = new System.Windows.Input.Cursor(new MemoryStream(Properties.Resources.EnglargeActive), true);
            IsSketchTool = true;
            SketchType = SketchGeometryType.Rectangle;
            SketchOutputMode = SketchOutputMode.Map;
            this.ContextMenuID = "NorvaTix_HaGUI_MenuSelectionSettings";
        }

        /// <summary>
        /// The facility tools call only EditSelect; the HasDomain state is left as it is.
        /// </summary>
        protected override Task<bool> OnSketchCompleteAsync(Geometry geometry)
        {
            return QueuedTask.Run(() =>
            {
                if (geometry != null)
                {
                    // ENLARGE_ACTIVE edits the active facility area inside the domain, not the
                    // domain itself.
                    mdlHaGUI.g_oSrv?.EditSelect((int)HnEnum.HzEditMode.ENLARGE_ACTIVE, geometry);
                }

                return true;
            });
        }

        protected override async void OnToolMouseUp(MapViewMouseButtonEventArgs e)
        {
            await QueuedTask.Run(async () =>
            {
                if (SketchType == SketchGeometryType.Rectangle)
                {
                    await FinishSketchAsync();
                }
            });
        }
    }

    /// <summary>
    /// 활성 시설영역 줄이기
    /// </summary>
    internal class ToolsDomainFacility_ReduceFacility : ToolsDomainFacility_Common
    {
        public ToolsDomainFacility_ReduceFacility()
        {
            this.Cursor = new System.Windows.Input.Cursor(new MemoryStream(Properties.Resources.ReduceActive), true);
            IsSketchTool = true;
            SketchType = SketchGeometryType.Rectangle;
            SketchOutputMode = SketchOutputMode.Map;
            this.ContextMenuID = "NorvaTix_HaGUI_MenuSelectionSettings";
        }

        protected override Task<bool> OnSketchCompleteAsync(Geometry geometry)
        {
            return QueuedTask.Run(() =>
            {
                if (geometry != null)
                {
                    // REDUCE_ACTIVE mirrors ENLARGE_ACTIVE and also leaves the domain state
                    // untouched.
                    mdlHaGUI.g_oSrv?.EditSelect((int)HnEnum.HzEditMode.REDUCE_ACTIVE, geometry);
                }

                return true;
            });
        }

        protected override async void OnToolMouseUp(MapViewMouseButtonEventArgs e)
        {
            await QueuedTask.Run(async () =>
            {
                if (SketchType == SketchGeometryType.Rectangle)
                {
                    await FinishSketchAsync();
                }
            });
        }
    } 
}
