/*
 * Moves contour settings between a CHaContourInfo and the dialog's controls. SetValue copies
 * colours, the output source, the level range, step, time offset and line width into the controls,
 * and GetValue parses them back. The two colour buttons keep their picks in private fields, so
 * nothing reaches m_ctInfo until OK. OK writes into m_ctInfo through GetValue and closes only if
 * every number parses; Cancel closes without touching m_ctInfo.
 */
using ArcGIS.Core.Data;
using System.Drawing;
using System.Windows.Forms;
using Obvebex.Common;

namespace ZentaRio.HaMapSrv
{
  public partial class frmContourSetting : Form
  {
    #region Properties
    /// <summary>
    /// The settings object that OK writes into and that the colour buttons read their starting
    /// colour from; it must be set before either button or OK is clicked.
    /// </summary>
    public CHaContourInfo m_ctInfo = null;
    public TableDefinition m_pTableDef = null;

    public string[] m_sNumFields = null;
    public string[] m_sNumFieldAlias = null;
    public string[] m_sSetRuleNames = null;

    public string[] m_sSrcList = null;

    /// <summary>
    /// Pending colours as packed ARGB ints, kept apart from m_ctInfo until GetValue copies them in.
    /// </summary>
    private int m_nFromColor;
    private int m_nToColor;
    #endregion Properties

    public frmContourSetting()
    {
      InitializeComponent();

      if (!Init())
      {
        this.Close();
      }
    }

    private bool Init()
    {
      return true;
    }

    private bool FillCombo()
    {
      return true;
    }

    private bool SetValue(CHaContourInfo ctInfo)
    {
      // The stored ints are whole ARGB values, the same form that ToArgb produces in the click
      // handlers, so alpha comes through as well.
      this.cmdFromColor.BackColor = Color.FromArgb(ctInfo.m_nFromColor);
      this.cmdToColor.BackColor = Color.FromArgb(ctInfo.m_nToColor);
      m_nFromColor = ctInfo.m_nFromColor;
      m_nToColor = ctInfo.m_nToColor;

      // ComboBox.SelectedIndex throws if the stored index is below -1 or past the last item.
      cmbOutputSrc.SelectedIndex = ctInfo.m_nOutputSrc;

      this.ckAutoLevelSet.Checked = ctInfo.m_bAutoLevel;
      this.ckApplyDomain.Checked = ctInfo.m_bApplyDomain;

      this.txtMaximum.Text = ctInfo.m_rMaximun.ToString().Trim();
      this.txtMinimum.Text = ctInfo.m_rMinimun.ToString().Trim();
      this.txtStep.Text = ctInfo.m_rStep.ToString().Trim();

      this.txtOffset.Text = ctInfo.m_nTime.ToString().Trim();
      this.txtLineWidth.Text = ctInfo.m_nLineWidth.ToString().Trim();

      int nElemType = Hna.Common.MapView.CHaMapView.Instance.GetElemTypeByMapLyrIndex(ctInfo.m_nMapLyrIndex);

      // The parallel-label box is shown, and checked, only when the layer's element type is the
      // pipe table; for every other type it is hidden and unchecked.
      if (nElemType == (int)CHaTable.HAT_Pipe)
      {
        this.chkParallelLabel.Checked = true;
        this.chkParallelLabel.Visible = true;
      }
      else
      {
        this.chkParallelLabel.Checked = false;
        this.chkParallelLabel.Visible = false;
      }

      return true;
    }

    /// <summary>
    /// Writes the control values back into ctInfo; if any numeric text is empty or non-numeric,
    /// ctInfo is left untouched and false is returned.
    /// </summary>
    private bool GetValue(CHaContourInfo ctInfo)
    {
      // The sentinel starting values satisfy definite assignment when auto-level skips parsing the
      // range, and they match what is stored in that case.
      double rLineWidth, rMaximum = double.MinValue, rMinimum = double.MaxValue, rStep, rOffset;
      // double.TryParse accepts leading and trailing white space, so only the offset needs its
      // explicit Trim.
      if (!double.TryParse(this.txtLineWidth.Text, out rLineWidth)
        || (!this.ckAutoLevelSet.Checked
            && (!double.TryParse(this.txtMaximum.Text, out rMaximum) || !double.TryParse(this.txtMinimum.Text, out rMinimum)))
        || !double.TryParse(this.txtStep.Text, out rStep)
        || !double.TryParse(this.txtOffset.Text.Trim(), out rOffset))
      {
        return false;
      }

      ctInfo.m_nFromColor = m_nFromColor;
      ctInfo.m_nToColor = m_nToColor;

      ctInfo.m_nOutputSrc = cmbOutputSrc.SelectedIndex;

      ctInfo.m_bAutoLevel = this.ckAutoLevelSet.Checked;
      ctInfo.m_bApplyDomain = this.ckApplyDomain.Checked;
      ctInfo.m_nLineWidth = rLineWidth;

      if (this.ckAutoLevelSet.Checked == true)
      {
        // An inverted range, maximum at double.MinValue and minimum at double.MaxValue, is what
        // marks auto-level; any values typed in the range boxes are dropped.
        ctInfo.m_rMaximun = double.MinValue;
        ctInfo.m_rMinimun = double.MaxValue;
      }
      else
      {
        ctInfo.m_rMaximun = rMaximum;
        ctInfo.m_rMinimun = rMinimum;
      }

      ctInfo.m_rStep = rStep;

      // The cast truncates toward zero: an offset of 2.7 is stored as 2 and -2.7 as -2.
      ctInfo.m_nTime = (int)(rOffset);

      return true;
    }

    private void cmdFromColor_Click(object sender, System.EventArgs e)
    {
      System.Windows.Media.Color tSelColor = Hna.Win.DuckControl.DisplayColorPicker(System.Windows.Media.Color.FromArgb(Color.FromArgb(m_ctInfo.m_nFromColor).A,
                                                        Color.FromArgb(m_ctInfo.m_nFromColor).R,
                                                        Color.FromArgb(m_ctInfo.m_nFromColor).G,
                                                        Color.FromArgb(m_ctInfo.m_nFromColor).B));

      // A Transparent result leaves the pending colour and the button unchanged.
      if (tSelColor == System.Windows.Media.Colors.Transparent)
      {
        return;
      }

      m_nFromColor = System.Drawing.Color.FromArgb(tSelColor.A,
                                                tSelColor.R,
                                                tSelColor.G,
                                                tSelColor.B).ToArgb();

      this.cmdFromColor.BackColor = Color.FromArgb(m_nFromColor);
    }

    private void cmdToColor_Click(object sender, System.EventArgs e)
    {
      System.Windows.Media.Color tSelColor = Hna.Win.DuckControl.DisplayColorPicker(System.Windows.Media.Color.FromArgb(Color.FromArgb(m_ctInfo.m_nToColor).A,
                                                        Color.FromArgb(m_ctInfo.m_nToColor).R,
                                                        Color.FromArgb(m_ctInfo.m_nToColor).G,
                                                        Color.FromArgb(m_ctInfo.m_nToColor).B));

      if (tSelColor == System.Windows.Media.Colors.Transparent)
      {
        return;
      }

      m_nToColor = System.Drawing.Color.FromArgb(tSelColor.A,
                                                tSelColor.R,
                                                tSelColor.G,
                                                tSelColor.B).ToArgb();

      this.cmdToColor.BackColor = Color.FromArgb(m_nToColor);
    }

    private void cmdOK_Click(object sender, System.EventArgs e)
    {
      // On a parse failure the dialog stays open with no message and m_ctInfo is left as it was.
      if (!GetValue(m_ctInfo))
      {
        return;
      }
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    private void cmdCancel_Click(object sender, System.EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }
  }
}
