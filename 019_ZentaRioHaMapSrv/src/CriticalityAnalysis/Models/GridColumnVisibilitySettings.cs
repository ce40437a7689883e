/*
 * Holds a map from column name to a visible or hidden flag for a grid.
 */
using System;
using System.Collections.Generic;

namespace ZentaRio.HaMapSrv.CriticalityAnalysis.Models
{
    public class GridColumnVisibilitySettings
    {
        public Dictionary<string, bool> ColumnVisibility { get; set; }

        public GridColumnVisibilitySettings()
        {
            // The comparer ignores case, so "Name" and "name" address the same dictionary entry.
            ColumnVisibility = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        }
    }
}
