using System.Linq;
using ArcGIS.Desktop.Framework.Contracts;
using NorvaTix.HaUDFSrv.Controls;
using Obvebex.DataAccess;


namespace NorvaTix.HaUDFSrv
{
  /// <summary>
  /// Flush zone combo box on the ribbon. It lists the project's flush zones (the UDFRUN table, in
  /// zone order) each time it opens, and a choice makes that zone the active one, as the dock
  /// pane's zone list does.
  /// </summary>
  internal class ComboBoxFlushZone : ComboBox
  {
    private bool _isPopulating;

    public ComboBoxFlushZone()
    {
      UpdateCombo();
    }

    private void UpdateCombo()
    {
      // The selection made while the list is filled is not a user's choice.
      _isPopulating = true;
      base.Clear();
      XDBTable rsZones = mdlHaUDFSrv.OpenUDFTable(CHaUDFDBSrv.UDFTableInfo.TableInfoUDFRun, -999, -999);
      if (rsZones != null)
      {
        HnRecSet oRecSet = new HnRecSet();
        int nRowCount = rsZones.Query("ID<>' '", "ZONE_SEQ", oRecSet, 1, true);
        for (int nIdx = 1; nIdx <= nRowCount; nIdx++)
        {
          string sFlush = oRecSet.Item(nIdx).Item(1).ToString();
          if (sFlush.Length > 0)
            base.Add(new ArcGIS.Desktop.Framework.Contracts.ComboBoxItem(sFlush));
        }
        rsZones.Reset();
      }

      base.Enabled = true;

      // The active zone is shown selected; with none active nothing is.
      string sActiveFlush = conDocWin.Default.GetActiveFlush();
      base.SelectedItem = base.ItemCollection.FirstOrDefault(i => i.Text == sActiveFlush);
      _isPopulating = false;
    }

    protected override void OnDropDownOpened()
    {
      UpdateCombo();
    }

    protected override void OnSelectionChange(ArcGIS.Desktop.Framework.Contracts.ComboBoxItem item)
    {
      // Null or empty items are ignored.
      if (item == null || _isPopulating)
        return;

      if (string.IsNullOrEmpty(item.Text))
        return;

      conDocWin.Default.ResetActiveFlush(item.Text, -1);
      conDocWin.Default.ResetSlider(conDocWin.Default.scbSeq.Value, true);
    }
  }
}
