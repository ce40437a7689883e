/*
 * Exposes an ArcGIS Pro host to the rest of the program. It covers the focused map and selected
 * layer, sketch and tool selection, search tolerance, the cursor location, the window handle,
 * document opening, contents refresh and running commands by UID string. The caller needs the
 * ArcGIS.Desktop.Mapping, ArcGIS.Core.Geometry and WPF input types.
 */
using System;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Core.Geometry;
using System.Windows.Input;

namespace Obvebex.Common.Interfaces
{ 
    public interface IHaApplication
    {
        /// <summary>
        /// The sketch type and output mode are ArcGIS mapping enums, and the cursor is a WPF
        /// Cursor. The method returns whether the settings were changed.
        /// </summary>
        bool ChangeSelectStetchSettings(SketchGeometryType nSketchType, 
        	SketchOutputMode nOutputMode, Cursor pCursor, string sContectMenuID);
		ArcGIS.Desktop.Mapping.Map FocusMap { get; }
		ArcGIS.Desktop.Mapping.Layer SelectedLayer { get; }

		double SearchTolerance { get; }
		int SearchTolerancePixels { get; set; }

		void SetDirty();
		bool RelativePaths { get; set; }

		MapPoint CurrentLocation { get; }

		void RefreshContentsView(object item);

		IntPtr hWnd { get; }
        bool IsWindowSelectEx();

        void OpenMxdDocument(string path);
        void UpdateContents();
        bool SetCurrentTool(string sUID);
        object CurrentTool { get; }
        bool IsSelectTool();

        int GetMapBackColor();

        object SetMouseCursor(int CursorID);

        bool ActivateSelect();
        void DockCommandBar(string sProgID);
 
        bool ExecuteCommand(string UID, int SubType);
        void RefreshCommand(string UID, int SubType);
	}

}
