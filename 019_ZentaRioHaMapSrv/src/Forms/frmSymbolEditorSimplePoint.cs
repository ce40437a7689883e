/*
 * Edits a point marker symbol in a borderless form meant to sit inside a parent editor. Init loads
 * a CIMPointSymbol into the controls. After that, any change to the size, offset or halo boxes,
 * the style list or a color swatch rebuilds the symbol through CHaRenderer.SetSymbol, hands it to
 * the parent and redraws the preview. Symbol work runs inside QueuedTask.Run, while controls are
 * read and written on the UI thread before and after those calls. Scroll bars only change a box's
 * text, and that box's TextChanged handler does the rebuild.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.Core;
using Obvebex.HaTools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ZentaRio.HaMapSrv.Forms
{
    public partial class frmSymbolEditorSimplePoint : Form
    {
        /// <summary>
        /// Symbol being edited. SetSymbol replaces it with each rebuilt symbol, and UpdatePreview
        /// always renders the current one.
        /// </summary>
        private CIMSymbol m_pSym = null;
        /// <summary>
        /// Stays null until the style list changes after Init. While it is null, SetSymbol sends no
        /// style, so the marker keeps its loaded shape.
        /// </summary>
        private SimpleMarkerStyle? _curMarkerStyle = null;
        /// <summary>
        /// False while SetControlValues fills the controls. The TextChanged and
        /// SelectedIndexChanged events raised by that filling then return early instead of
        /// rebuilding the symbol.
        /// </summary>
        private bool _initialized = false;
        /// <summary>
        /// Receives every rebuilt symbol through its Symbol property.
        /// </summary>
        private frmSymbolEditor _parent;

        public frmSymbolEditorSimplePoint()
        {
            InitializeComponent();
        }

        #region Properties

        public CIMSymbol Symbol
        {
            get { return m_pSym; }
        }

        #endregion Properties

        #region Control Events

        /// <summary>
        /// The order matters here. The controls are filled first, the flag is set next, and the
        /// preview is drawn last, so loading never writes the symbol back to the parent.
        /// </summary>
        public async Task<bool> Init(frmSymbolEditor parent, CIMSymbol pSym)
        {
            m_pSym = pSym;
            _parent = parent;
            await SetControlValues();
            _initialized = true;
            await UpdatePreview();
            return true;
        }

        /// <summary>
        /// Renders a 128×128 patch of the symbol and shifts the preview box by the marker's own
        /// offset, so the offset is visible in the preview.
        /// </summary>
        private async Task UpdatePreview()
        {
            var xOffset = 0;
            var yOffset = 0;
            const int startX = 9;
            const int startY = 16;
            System.Drawing.Image previewImage = null;
            await QueuedTask.Run(() =>
            {
                var ssi = new SymbolStyleItem() { Symbol = m_pSym, PatchHeight = 128, PatchWidth = 128 };
                var pMarker = ((CIMPointSymbol)m_pSym).SymbolLayers[0] as CIMVectorMarker;
                xOffset = Convert.ToInt32(pMarker.OffsetX);
                yOffset = Convert.ToInt32(pMarker.OffsetY);
                previewImage = CHaRenderer.BitmapSourceToBitmap(ssi.PreviewImage as System.Windows.Media.Imaging.BitmapImage);
            });
            picPntPreview.Image = previewImage;
            // Screen Y grows downward, so the Y offset is subtracted. For example, an offset of
            // (3, 2) moves the box from (9, 16) to (12, 14).
            picPntPreview.Location = new Point(startX + xOffset, startY - yOffset);
        }

        /// <summary>
        /// Copies color, size, offsets and halo from the symbol into the controls. It only works on
        /// the first symbol layer.
        /// </summary>
        private async Task SetControlValues()
        {
            var pntSym = m_pSym as CIMPointSymbol;
            var vecMarker = pntSym.SymbolLayers[0] as CIMVectorMarker;
            await CHaRenderer.SymbolLayerProperties(vecMarker);
            if (null == vecMarker)
            {
                return;
            }

            var ptColor = pntSym.GetColor();
            if (ptColor != null)
            {
                // The color's first three values are used as red, green and blue. The fourth is
                // taken as a 0–100 alpha and scaled to 0–255. For example, 50 gives 127.5, which
                // Convert.ToInt32 rounds to even, giving 128.
                picPntColor.BackColor = Color.FromArgb(
                        Convert.ToInt32(ptColor.Values[3] * 255 / 100.0),
                        Convert.ToInt32(ptColor.Values[0]), Convert.ToInt32(ptColor.Values[1]),
                        Convert.ToInt32(ptColor.Values[2]));
            }
            else
            {
                picPntColor.BackColor = System.Drawing.Color.White;
            }
            txtPntSize.Text = CHaStrHandle.Obj2Str(pntSym.GetSize());
            txtPntOffsetX.Text = CHaStrHandle.Obj2Str(vecMarker.OffsetX);
            txtPntOffsetY.Text = CHaStrHandle.Obj2Str(vecMarker.OffsetY);
            // Setting the index raises SelectedIndexChanged, but the handler returns because the
            // form is not yet initialized, so _curMarkerStyle stays null.
            cbxPntStyle.SelectedIndex = 0;
            var halo = pntSym.HaloSymbol;
            // Without a halo, the halo swatch and size box keep their designer defaults of white
            // and "0". SetSymbol still sends those values on the next edit.
            if (null != halo)
            {
                var htColor = halo.GetColor();
                picHaloColor.BackColor = Color.FromArgb(
                    Convert.ToInt32(htColor.Values[3] * 255 / 100.0),
                    Convert.ToInt32(htColor.Values[0]), Convert.ToInt32(htColor.Values[1]),
                    Convert.ToInt32(htColor.Values[2]));
                txtHaloSize.Text = CHaStrHandle.Obj2Str(pntSym.HaloSize);
            }
        }

        /// <summary>
        /// Reads every control on the UI thread first, then builds the property dictionary inside
        /// QueuedTask.Run. Size is passed as raw text, while the offsets and halo size are parsed
        /// to doubles.
        /// </summary>
        private async Task SetSymbol()
        {
            var T = new CHaStrHandle();
            var size = txtPntSize.Text;
            var offsetX = T.Str2Dbl(txtPntOffsetX.Text);
            var offsetY = T.Str2Dbl(txtPntOffsetY.Text);
            CIMColor color = ColorFactory.Instance.CreateColor(picPntColor.BackColor);
            var haloSize = T.Str2Dbl(txtHaloSize.Text);
            CIMColor haloColor = ColorFactory.Instance.CreateColor(picHaloColor.BackColor);
            await QueuedTask.Run(async () =>
            {
                var propDs = new Dictionary<string, object>
                {
                    { "Color", color },
                    { "Size", size },
                    { "OffsetX", offsetX },
                    { "OffsetY", offsetY },
                    { "HaloSize", haloSize },
                    { "HaloColor", haloColor }
                };
                // The marker style is added only after the user has picked one from the list.
                if (_curMarkerStyle != null)
                {
                    propDs.Add("SimpleMarkerStyle", (SimpleMarkerStyle)_curMarkerStyle);
                }
                m_pSym = await CHaRenderer.SetSymbol(m_pSym, propDs);
            });
            // Runs after the queued task completes, so the parent always gets the rebuilt symbol.
            _parent.Symbol = m_pSym;
        }

        /// <summary>
        /// Nudges a numeric text box by one step per scroll event. Setting the text raises that
        /// box's TextChanged handler, which rebuilds the symbol.
        /// </summary>
        private void ScrollValueChange(TextBox textbox, ScrollEventArgs e, double step, int min)
        {
            if (e.OldValue == e.NewValue) { return; }
            // A lower scroll value means the arrow moved up, which increases the number.
            var sign = (e.OldValue > e.NewValue) ? true : false;
            var T = new CHaStrHandle();
            var value = 0.0;
            value = T.Str2Dbl(textbox.Text);
            if (sign == true) { value += step; }
            else { value -= step; }
            // A result below min leaves the text unchanged. For example, "0" with step 0.1 and min
            // 0 would become -0.1, so nothing happens.
            if (value < min) { return; }
            textbox.Text = value.ToString();
        }

        /// <summary>
        /// List indexes 0–8 map in order to the nine SimpleMarkerStyle values below. Any other
        /// index keeps the previous style.
        /// </summary>
        private void SetMarkerStyle()
        {
            switch (cbxPntStyle.SelectedIndex)
            {
                case 0:
                    _curMarkerStyle = SimpleMarkerStyle.Circle;
                    break;
                case 1:
                    _curMarkerStyle = SimpleMarkerStyle.Cross;
                    break;
                case 2:
                    _curMarkerStyle = SimpleMarkerStyle.Diamond;
                    break;
                case 3:
                    _curMarkerStyle = SimpleMarkerStyle.Hexagon;
                    break;
                case 4:
                    _curMarkerStyle = SimpleMarkerStyle.Pentagon;
                    break;
                case 5:
                    _curMarkerStyle = SimpleMarkerStyle.Square;
                    break;
                case 6:
                    _curMarkerStyle = SimpleMarkerStyle.Star;
                    break;
                case 7:
                    _curMarkerStyle = SimpleMarkerStyle.Triangle;
                    break;
                case 8:
                    _curMarkerStyle = SimpleMarkerStyle.X;
                    break;
                default:
                    break;
            }
        }

        private void vScrollPntSize_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollValueChange(txtPntSize, e, 1, 0);
        }

        private void vScrollPntOffsetX_Scroll(object sender, ScrollEventArgs e)
        {
            // int.MinValue as the minimum lets offsets go negative without a practical limit.
            ScrollValueChange(txtPntOffsetX, e, 1, int.MinValue);
        }

        private void vScrollPntOffsetY_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollValueChange(txtPntOffsetY, e, 1, int.MinValue);
        }

        private void vScrollOutlineSize_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollValueChange(txtOutlineSize, e, 0.1, 0);
        }

        private void vScrollHaloSize_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollValueChange(txtHaloSize, e, 0.1, 0);
        }

        /// <summary>
        /// The style is recorded before SetSymbol reads it, and SetSymbol replaces m_pSym before
        /// UpdatePreview renders it.
        /// </summary>
        private async void cbxPntStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_initialized) { return; }
            SetMarkerStyle();
            await SetSymbol();
            await UpdatePreview();
        }

        private async void txtPntSize_TextChanged(object sender, EventArgs e)
        {
            if (!_initialized) { return; }
            await SetSymbol();
            await UpdatePreview();
        }

        private async void txtPntOffsetX_TextChanged(object sender, EventArgs e)
        {
            if (!_initialized) { return; }
            await SetSymbol();
            await UpdatePreview();
        }

        private async void txtPntOffsetY_TextChanged(object sender, EventArgs e)
        {
            if (!_initialized) { return; }
            await SetSymbol();
            await UpdatePreview();
        }

        /// <summary>
        /// Opens the color dialog seeded with the swatch's current ARGB value and stores the
        /// returned color on the swatch. The symbol is then rebuilt from that color and the preview
        /// redrawn.
        /// </summary>
        private async void picPntColor_Click(object sender, EventArgs e)
        {
            var cDlg = new ColorDialog();
            picPntColor.BackColor = Color.FromArgb(CHaColor.GetCommDlgColor(cDlg, picPntColor.BackColor.ToArgb(), true));
            await SetSymbol();
            await UpdatePreview();
        }

        private async void txtHaloSize_TextChanged(object sender, EventArgs e)
        {
            if (!_initialized) { return; }
            await SetSymbol();
            await UpdatePreview();
        }

        private async void picHaloColor_Click(object sender, EventArgs e)
        {
            var cDlg = new ColorDialog();
            picHaloColor.BackColor = Color.FromArgb(CHaColor.GetCommDlgColor(cDlg, picHaloColor.BackColor.ToArgb(), true));
            await SetSymbol();
            await UpdatePreview();
        }


        #endregion Control Events
    }
}
