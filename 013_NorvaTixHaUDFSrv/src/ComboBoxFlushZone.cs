using System.Linq;
using ArcGIS.Desktop.Framework.Contracts;


namespace NorvaTix.HaUDFSrv
{
  /// <summary>
  /// Flush zone combo box on the ribbon. It is filled once with six placeholder items named "Item
  /// 0" to "Item 5".
  /// </summary>
  internal class ComboBoxFlushZone : ComboBox
  {
    private bool _isInitialized;

    public ComboBoxFlushZone()
    {
      UpdateCombo();
    }

    private void UpdateCombo()
    {

        // The list is built on the first call only. Later calls just reset the selection to the
        // first item.
        if (_isInitialized)
            base.SelectedItem = base.ItemCollection.FirstOrDefault();

        if (!_isInitialized)
        {
            base.Clear();
            for ( int i = 0; i < 6; i++ )
            {
                string name = string.Format("Item {0}", i);
                base.Add(new ArcGIS.Desktop.Framework.Contracts.ComboBoxItem(name) { });

            }

            _isInitialized = true;
        }

      base.Enabled = true;
      
      base.SelectedItem = base.ItemCollection.FirstOrDefault();
    }

    protected override void OnSelectionChange(ArcGIS.Desktop.Framework.Contracts.ComboBoxItem item)
    {
      // Null or empty items are ignored. A selection has no further effect.
      if (item == null)
        return;

      if (string.IsNullOrEmpty(item.Text))
        return;
    }
  }
}
