using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;
using System;
using System.Windows;
using System.Windows.Threading;

namespace ZentaRio.HaMapSrv.CriticalityAnalysis.Utils
{
    /// <summary>
    /// Moves focus to the first visible row each time the grid finishes sorting.
    /// </summary>
    public sealed class GridControlFocusFirstRowAfterSortBehavior : Behavior<GridControl>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // The handler is removed in OnDetaching so that the grid does not hold a reference to
            // this behaviour.
            AssociatedObject.EndSorting += OnEndSorting;
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
                AssociatedObject.EndSorting -= OnEndSorting;

            base.OnDetaching();
        }

        /// <summary>
        /// AssociatedObject can be null after detaching, which is why it is checked before use.
        /// </summary>
        private void OnEndSorting(object sender, RoutedEventArgs e)
        {
            var grid = AssociatedObject;
            if (grid == null)
                return;

            // Defer to UI queue so sort completes before we move focus.
            grid.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                FocusFirstVisibleRow(grid);
            }));
        }

        /// <summary>
        /// Returns without doing anything when the grid has no view, no visible rows, or no valid
        /// first handle.
        /// </summary>
        private static void FocusFirstVisibleRow(GridControl grid)
        {
            var view = grid.View;
            if (view == null)
                return;

            // VisibleRowCount is grid-wide visible row count; if <= 0, bail.
            if (grid.VisibleRowCount <= 0)
                return;

            // Get the row handle at logical visible index 0 (after sorting)
            int firstHandle = grid.GetRowHandleByVisibleIndex(0);
            // Checking against InvalidRowHandle avoids setting focus on a handle that does not
            // exist.
            if (firstHandle == GridControl.InvalidRowHandle)
                return;

            // Focus the row and ensure it's visible
            view.FocusedRowHandle = firstHandle;
            // Focus alone does not scroll the grid, so the first row is scrolled into view here.
            view.ScrollIntoView(firstHandle);

            // Optional: keep CurrentItem in sync with focus
            var row = grid.GetRow(firstHandle);
            // GetRow can be null for handles that are not data rows, such as group rows.
            if (row != null)
                grid.CurrentItem = row;
        }
    }
}
