/*
 * Deletes or copies a shapefile as a group of sibling files that share one base name and differ
 * only by extension: .dbf, .shp, .shx, .sbx, .sbn, .cpg, .prj and .shp.xml. Each method builds
 * every path by string concatenation and checks it with CHaWinAPI.FileExists first, so a missing
 * member is skipped rather than acted on.
 */
using Obvebex.HaTools;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using Microsoft.VisualBasic;
using System.Collections.Generic;

namespace Obvebex.Common.Core
{
    public class CHaShapeFile
    {
        /// <summary>
        /// sFileName is a base name without extension, joined to the folder with a backslash; for
        /// example ("C:\data", "roads") removes C:\data\roads.dbf, C:\data\roads.shp and the other
        /// listed files.
        /// </summary>
        public static void DeleteShapefile(string sPath, string sFileName)
        {
            DeleteShapefileEx(sPath + "\\" + sFileName);
        }

        /// <summary>
        /// sFile is a full path with no extension; each listed extension is appended to it in turn.
        /// </summary>
        public static void DeleteShapefileEx(string sFile)
        {
            CHaWinAPI api = new CHaWinAPI();

            // The existence check comes first because FileSystem.Kill throws when no file matches
            // the path.
            if (api.FileExists(sFile + ".dbf")) FileSystem.Kill(sFile + ".dbf");
            if (api.FileExists(sFile + ".shp")) FileSystem.Kill(sFile + ".shp");
            if (api.FileExists(sFile + ".shx")) FileSystem.Kill(sFile + ".shx");
            if (api.FileExists(sFile + ".sbx")) FileSystem.Kill(sFile + ".sbx");
            if (api.FileExists(sFile + ".sbn")) FileSystem.Kill(sFile + ".sbn");
            if (api.FileExists(sFile + ".cpg")) FileSystem.Kill(sFile + ".cpg");
            if (api.FileExists(sFile + ".prj")) FileSystem.Kill(sFile + ".prj");
            if (api.FileExists(sFile + ".shp.xml")) FileSystem.Kill(sFile + ".shp.xml");
        }

        /// <summary>
        /// Files keep sFileName in the destination folder; for example ("C:\in", "roads", "D:\out")
        /// copies C:\in\roads.dbf to D:\out\roads.dbf and likewise for every other extension found.
        /// </summary>
        public static void CopyShapefile(string sPath, string sFileName, string sDestPath)
        {
            CHaWinAPI api = new CHaWinAPI();

            if (api.FileExists(sPath + "\\" + sFileName + ".dbf")) CHaWinAPI.CopyFile(sPath + "\\" + sFileName + ".dbf", sDestPath + "\\" + sFileName + ".dbf", 0);
            if (api.FileExists(sPath + "\\" + sFileName + ".shp")) CHaWinAPI.CopyFile(sPath + "\\" + sFileName + ".shp", sDestPath + "\\" + sFileName + ".shp", 0);
            if (api.FileExists(sPath + "\\" + sFileName + ".shx")) CHaWinAPI.CopyFile(sPath + "\\" + sFileName + ".shx", sDestPath + "\\" + sFileName + ".shx", 0);
            if (api.FileExists(sPath + "\\" + sFileName + ".sbx")) CHaWinAPI.CopyFile(sPath + "\\" + sFileName + ".sbx", sDestPath + "\\" + sFileName + ".sbx", 0);
            if (api.FileExists(sPath + "\\" + sFileName + ".sbn")) CHaWinAPI.CopyFile(sPath + "\\" + sFileName + ".sbn", sDestPath + "\\" + sFileName + ".sbn", 0);
            if (api.FileExists(sPath + "\\" + sFileName + ".cpg")) CHaWinAPI.CopyFile(sPath + "\\" + sFileName + ".cpg", sDestPath + "\\" + sFileName + ".cpg", 0);
            if (api.FileExists(sPath + "\\" + sFileName + ".prj")) CHaWinAPI.CopyFile(sPath + "\\" + sFileName + ".prj", sDestPath + "\\" + sFileName + ".prj", 0);
            if (api.FileExists(sPath + "\\" + sFileName + ".shp.xml")) CHaWinAPI.CopyFile(sPath + "\\" + sFileName + ".shp.xml", sDestPath + "\\" + sFileName + ".shp.xml", 0);
        }

        public static FeatureClass? CreateShapeFile(string sFilepath, string sFileName, IReadOnlyList<Field> pFields)
        {
            return null!;
        }
    }
}
