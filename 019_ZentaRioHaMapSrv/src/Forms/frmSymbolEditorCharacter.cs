/*
 * Edits a point symbol whose first layer is a character marker: it lists fonts, shows a grid of
 * glyph tiles, and writes the user's colors, outline, offsets and halo back into the symbol. Init
 * stores the symbol, fills the font list, copies the symbol's values into the controls, sets
 * _initialized and only then builds the glyph grid. Every later edit, whether a color click, a
 * textbox change, a scroll arrow or a glyph pick, goes through SetSymbol, which rebuilds m_pSym
 * and hands it to the parent, and then through UpdatePreview. The fields m_pSym, _curFontFamily,
 * _curIndex and _initialized are shared by all of these handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Editing;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using DevExpress.Xpf.CodeView;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.HaTools;

namespace ZentaRio.HaMapSrv.Forms
{
    /// <summary>
    /// 字符符号面板
    /// 功能1: 调整偏移量
    /// 功能2: 设置字体
    /// 功能3: 颜色选择
    /// </summary>
    public partial class frmSymbolEditorCharacter : System.Windows.Forms.Form
    {
        // 文本框值变化关联的默认预览和符号设置
    
        public frmSymbolEditorCharacter()
        {
            // The designer hooks textbox_TextChanged here, but those events are ignored until Init
            // sets _initialized.
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Replaced when a glyph is picked and after each SetSymbol run; Symbol exposes it
        /// read-only.
        /// </summary>
        CIMSymbol m_pSym;
        public CIMSymbol Symbol { get => m_pSym; }

        #endregion


        #region Private Variables

        // 父窗口
        frmSymbolEditor _parent;
        // 当前字体样式
        string _curStyle = "Regular";
        /// <summary>
        /// Set from the marker in SetControlValues and from the font combo; UpdateCharacterMap
        /// builds its glyphs in this family.
        /// </summary>
        string _curFontFamily;
        // 当前符号值
        int _curIndex = -1;
        // 默认样式
        double _defaultSize = -1;

        /// <summary>
        /// Stays false while Init writes the symbol's values into the controls, so the TextChanged
        /// events those writes raise do not run SetSymbol on half-filled controls, and
        /// UpdateCharacterMap does nothing.
        /// </summary>
        bool _initialized;
        #endregion

        #region Public Methods
        /// <summary>
        /// The order matters: controls are filled before _initialized becomes true, and the grid is
        /// built last because UpdateCharacterMap returns early until then.
        /// </summary>
        public async Task<bool> Init(frmSymbolEditor parent, CIMSymbol pSym)
        {
            // 初始化
            m_pSym = pSym;
            // Captured once and sent as "Size" on every SetSymbol, so picking another glyph keeps
            // the incoming symbol's size.
            _defaultSize = m_pSym.GetSize();    
            _parent = parent;
            System.Drawing.Text.InstalledFontCollection fonts = new System.Drawing.Text.InstalledFontCollection();
            cbxCharFont.Items.Clear();
            lstvChar.Items.Clear();
            lstvChar.LargeImageList = new ImageList();
            // Matches the 36-point patches rendered for each tile in UpdateCharacterMap.
            lstvChar.LargeImageList.ImageSize = new Size(36, 36);
            // 字体准备
            InitialFontFamily();

            // Setting cbxCharFont.SelectedItem here raises cbxCharFont_SelectedIndexChanged, whose
            // grid rebuild returns early because _initialized is still false.
            SetControlValues();

            _initialized = true;
            // 预览
            await UpdateCharacterMap();
            return true;
        }
        #endregion

        #region Private Methods



        /// <summary>
        /// Lists the system font families whose GetFontName is not empty, then the first family of
        /// each .ttf and .otf file in the ArcGIS Pro Resources\Fonts folder. Names are not
        /// de-duplicated, and when the registry value is missing only system fonts are listed.
        /// </summary>
        private void InitialFontFamily()
        {
            cbxCharFont.Items.Clear();

            System.Drawing.Text.InstalledFontCollection fonts = new System.Drawing.Text.InstalledFontCollection();
            foreach (var item in System.Windows.Media.Fonts.SystemFontFamilies)
            {
                if (!string.IsNullOrEmpty(item.GetFontName()))
                {
                    cbxCharFont.Items.Add(item.GetFontName());
                }
            }

            // 获取ARCGIS Resources路径
            string installDir = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\ESRI\ArcGISPro", "InstallDir", null) as string;
            if (string.IsNullOrEmpty(installDir))
            {
                return;
            }
            // The folder is joined by plain concatenation, so this path only resolves when
            // InstallDir ends with a separator.
            string fontsPath = installDir + "Resources\\Fonts\\";
            // 搜索里面所有的ttf
            IEnumerable<string> fonts1 = System.IO.Directory.EnumerateFiles(fontsPath, "*.ttf", System.IO.SearchOption.TopDirectoryOnly);
            IEnumerable<string> fonts2 = System.IO.Directory.EnumerateFiles(fontsPath, "*.otf", System.IO.SearchOption.TopDirectoryOnly);
            foreach (string fontPath in Enumerable.Concat(fonts1, fonts2))
            {
                // A fresh collection per file makes Families[0] that file's family; files that
                // load no family are skipped.
                System.Drawing.Text.PrivateFontCollection collection = new System.Drawing.Text.PrivateFontCollection();
                collection.AddFontFile(fontPath);
                if (collection.Families == null || collection.Families.Count() == 0)
                {
                    continue;
                }
                else
                {
                    cbxCharFont.Items.Add(collection.Families[0].Name);

                }
                
                
            }

        }

        /// <summary>
        /// Selected items get a gold fill over their bounds; DrawDefault leaves the usual drawing
        /// to the control.
        /// </summary>
        private void lstvChar_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
            if (!e.Item.Selected)
            {
                return;
            }
            using (SolidBrush br = new SolidBrush(Color.Gold))
            {
                e.Graphics.FillRectangle(br, e.Item.Bounds);
            }
        }

        /// <summary>
        /// Rebuilds the grid with one tile for each character code from 32 to 127, which gives 96
        /// tiles. Each tile is built on the QueuedTask thread in the current family and style. Item
        /// i holds code i + 32, matching _curIndex = CharacterIndex - 32; for example, code 65
        /// becomes item 33.
        /// </summary>
        private async Task UpdateCharacterMap()
        {
            if (!_initialized)
            {
                return;
            }
            lstvChar.LargeImageList.Images.Clear();
            lstvChar.Items.Clear();
            // 创建符号
            int idx = 0;
            for (int i = 32; i < 128; i++)
            {
                SymbolStyleItem si = null;
                await QueuedTask.Run(() =>
                {
                    CIMMarker marker = SymbolFactory.Instance.ConstructMarker(i, _curFontFamily, _curStyle, 36);
                    CIMCharacterMarker charMarker = marker as CIMCharacterMarker;
                    CIMPolygonSymbol pgFill = charMarker.Symbol;
                    if (pgFill.SymbolLayers[0] is CIMSolidStroke)
                    {
                        CIMSolidStroke solidStroke = (CIMSolidStroke)pgFill.SymbolLayers[0];
                        // A zero stroke width makes the tiles show only the glyph fill.
                        solidStroke.Width = 0.0;
                    }

                    CIMPointSymbol ps = SymbolFactory.Instance.ConstructPointSymbol(marker);
                    SymbolStyleItem item = new SymbolStyleItem()
                    {
                        PatchWidth = 36,
                        PatchHeight = 36,
                        Symbol = ps,
                    };
                    si = item;
                });
                if (si == null)
                {
                    continue;
                }
                lstvChar.LargeImageList.Images.Add(CHaRenderer.BitmapSourceToBitmap((System.Windows.Media.Imaging.BitmapSource)si.PreviewImage));
                var li = new ListViewItem(si.Name);
                li.Tag = si;
                // idx advances with each added image, so ImageIndex stays paired with its bitmap.
                li.ImageIndex = idx++;
                lstvChar.Items.Add(li);
            }
            // Only indexes from 1 to Count - 1 are reselected. The selection raises
            // lstvChar_SelectedIndexChanged, so after a font change the same code in the new font
            // becomes the symbol.
            if (_curIndex > 0 && _curIndex < lstvChar.Items.Count)
            {
                lstvChar.Items[_curIndex].Selected = true;
                lstvChar.Select();
            }
        }
        // 预览更新处理
        private async void UpdatePreview()
        {
            int offsetX = 0;
            int offsetY = 0;
            // These numbers are picPntPreview's designer location inside grpCharPreview. The box
            // is moved by the marker offset: X is added and Y is subtracted, because screen Y
            // grows downward. For example, offsets of 3 and 5 give location (12, 11).
            int startX = 9;
            int startY = 16;
            Bitmap previewBmp = null;
            await QueuedTask.Run(() =>
            {
                // 获取当前符号
                SymbolStyleItem item = new SymbolStyleItem()
                {
                    PatchHeight = 128,
                    PatchWidth = 128,
                    Symbol = m_pSym,
                };
                // Renders m_pSym as a 128×128 patch on the QueuedTask thread.
                previewBmp = CHaRenderer.BitmapSourceToBitmap(item.PreviewImage as System.Windows.Media.Imaging.BitmapImage);
                CIMPointSymbol ps = (CIMPointSymbol)m_pSym;
                CIMCharacterMarker charMarker = ps.SymbolLayers[0] as CIMCharacterMarker;
                // Convert.ToInt32 rounds halves to even, so an offset of 2.5 moves the box 2
                // pixels.
                offsetX = Convert.ToInt32(charMarker.OffsetX);
                offsetY = Convert.ToInt32(charMarker.OffsetY);
            });
            picPntPreview.Image = previewBmp;
            picPntPreview.Location = new Point(startX + offsetX, startY - offsetY);
        }

        #region

        /// <summary>
        /// 滑动偏移量值变化的处理函数
        /// </summary>
        /// <param name="textbox">文本框控件</param>
        /// <param name="e">滑块参数</param>
        /// <param name="step">每次增加的步长 仅限value边长</param>
        /// <param name="min">值最小值 仅限value变长</param>
        private void ScrollValueChange(TextBox textbox, ScrollEventArgs e, double step, int min)
        {
            // Only the direction of the arrow click is used; the bar's position is discarded.
            if (e.OldValue == e.NewValue)
            {
                return;
            }
            // On a vertical bar the up arrow lowers the value, so up adds step. For example, "1.2"
            // with step 0.1 becomes 1.3. The bars start at 500 of 1000, which leaves room both
            // ways.
            bool minus = e.OldValue > e.NewValue;
            CHaStrHandle oStr = new CHaStrHandle();
            double val = 0.0;

            val = oStr.Str2Dbl(textbox.Text);
            if (minus)
            {
                val += step;
            }
            else
            {
                val -= step;
            }
            // A result below min leaves the text unchanged. Widths and halo size pass 0, and
            // offsets pass int.MinValue.
            if (val < min)
            {
                return;
            }
            // This write raises textbox_TextChanged, which rebuilds the symbol and the preview.
            textbox.Text = val.ToString();
        }
        #endregion

        #region Control Value  Setter
        /// <summary>
        /// 设置界面的如颜色、size、符号属性值
        /// </summary>
        private void SetControlValues()
        {
            // If the first layer is not a character marker, the designer defaults stay in place.
            CIMPointSymbol ps = m_pSym as CIMPointSymbol;
            CIMCharacterMarker charMarker = ps.SymbolLayers[0] as CIMCharacterMarker;
            if (charMarker == null)
            {
                return;
            }
            _curFontFamily = charMarker.FontFamilyName;
            cbxCharFont.SelectedItem = _curFontFamily;

            txtCharOffsetX.Text = charMarker.OffsetX.ToString();
            txtCharOffsetY.Text = charMarker.OffsetY.ToString();

            CIMPolygonSymbol pgFill = charMarker.Symbol;
            CIMColor clr = pgFill.GetColor();
            // The alpha is read as 0 to 100 and scaled to 0 to 255, so 100 gives 255 and 40 gives
            // 102. Values 0 to 2 are taken as red, green and blue.
            picCharColor.BackColor = Color.FromArgb(System.Convert.ToInt32(clr.Values[3] * 255 / 100),
            System.Convert.ToInt32(clr.Values[0]), System.Convert.ToInt32(clr.Values[1]), System.Convert.ToInt32(clr.Values[2]));

            // When the fill's first layer is not a solid stroke, the outline shows grey and the
            // width textbox keeps its "0".
            CIMColor outlineClr = ArcGIS.Desktop.Mapping.ColorFactory.Instance.GreyRGB;
            if (pgFill.SymbolLayers[0] is CIMSolidStroke)
            {
                CIMSolidStroke solidStroke = (CIMSolidStroke)pgFill.SymbolLayers[0];
                outlineClr = solidStroke.Color;
                txtCharOutlineWidth.Text = CHaStrHandle.Obj2Str(solidStroke.Width);
            }
            picCharOutlineColor.BackColor = Color.FromArgb(System.Convert.ToInt32(outlineClr.Values[3] * 255 / 100),
             System.Convert.ToInt32(outlineClr.Values[0]), System.Convert.ToInt32(outlineClr.Values[1]), System.Convert.ToInt32(outlineClr.Values[2]));
            // Stored for UpdateCharacterMap to reselect the tile. For example, CharacterIndex 65
            // gives 33.
            _curIndex = charMarker.CharacterIndex - 32;

            // 设置Halo
            CIMPolygonSymbol ghalo = ps.HaloSymbol;
            // Without a halo, the halo controls keep their designer white and "0".
            if (ghalo != null)
            {
                CIMColor clrHalo = ghalo.GetColor();
                picHaloColor.BackColor = Color.FromArgb(System.Convert.ToInt32(clrHalo.Values[3] * 255 / 100),
                System.Convert.ToInt32(clrHalo.Values[0]), System.Convert.ToInt32(clrHalo.Values[1]), System.Convert.ToInt32(clrHalo.Values[2]));
                this.txtHaloSize.Text = CHaStrHandle.Obj2Str(ps.HaloSize);
            }

        }
        #endregion
        #region Symbol Handle
        /// <summary>
        /// 根据当前页面文本设置符号
        /// </summary>
        private async void SetSymbol()
        {

            // All control values are read here on the UI thread, before the QueuedTask work.
            CHaStrHandle oStr = new CHaStrHandle();
            double haloSize = oStr.Str2Dbl(txtHaloSize.Text);
            CIMColor haloColor = ArcGIS.Desktop.Mapping.ColorFactory.Instance.CreateColor(this.picHaloColor.BackColor);
            CIMColor charColor = ArcGIS.Desktop.Mapping.ColorFactory.Instance.CreateColor(picCharColor.BackColor);
            CIMColor outlineColor = ArcGIS.Desktop.Mapping.ColorFactory.Instance.CreateColor(picCharOutlineColor.BackColor);
            double outlineWidth = oStr.Str2Dbl(txtCharOutlineWidth.Text);
            double offsetX = oStr.Str2Dbl(txtCharOffsetX.Text);
            double offsetY = oStr.Str2Dbl(txtCharOffsetY.Text);
            if (m_pSym == null)
            {
                return;
            }
            await QueuedTask.Run(async () =>
            {
                // These keys are what CHaRenderer.SetSymbol receives. "Size" is always
                // _defaultSize, not a value from the form.
                Dictionary<string, object> values = new Dictionary<string, object>();
                values.Add("Color", charColor);
                values.Add("OutlineColor", outlineColor);
                values.Add("OutlineWidth", outlineWidth);
                values.Add("OffsetX", offsetX);
                values.Add("OffsetY", offsetY);

                values.Add("Size", _defaultSize);
                values.Add("HaloSize", haloSize);
                values.Add("HaloColor", haloColor);
                m_pSym = await CHaRenderer.SetSymbol(m_pSym, values);
                
            });
            // Runs after the worker finishes, so the parent gets the rebuilt symbol.
            _parent.Symbol = m_pSym;

            
        }
        #endregion
        #endregion


        #region Private Event
        /// <summary>
        /// Deselection also raises this event with no items selected, and that case returns early.
        /// A picked tile's symbol uses 36 points and a zero outline, and SetSymbol then reapplies
        /// the form's colors, outline, offsets, halo and original size.
        /// </summary>
        private async void lstvChar_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstvChar.SelectedItems.Count != 1)
            {
                return;
            }
            ListViewItem curItem = lstvChar.SelectedItems[0];
            _curIndex = lstvChar.SelectedItems[0].Index;
            var selSi = curItem.Tag as SymbolStyleItem;
            if (selSi == null)
            {
                return;
            }
            await QueuedTask.Run(() =>
            {
                // 修改符号
                this.m_pSym = selSi.Symbol;
            });
            this.SetSymbol();
            this.UpdatePreview();
        }

        /// <summary>
        /// Rebuilds the tiles in the new family; the reselect at the end of UpdateCharacterMap then
        /// applies that glyph.
        /// </summary>
        private async void cbxCharFont_SelectedIndexChanged(object sender, EventArgs e)
        {
            this._curFontFamily = cbxCharFont.SelectedItem.ToString();
            // 更新文字
            await this.UpdateCharacterMap();
           
        }
        #region 颜色选择
        private void picCharColor_Click(object sender, EventArgs e)
        {
            ColorDialog pColorDialog = new ColorDialog();
            // The dialog result comes back as an ARGB integer and is turned into the swatch color.
            picCharColor.BackColor = Color.FromArgb(CHaColor.GetCommDlgColor(pColorDialog, picCharColor.BackColor.ToArgb(), true));
            this.SetSymbol();
            this.UpdatePreview();
        }
        private void picCharOutlineColor_Click(object sender, EventArgs e)
        {
            ColorDialog pColorDialog = new ColorDialog();
            picCharOutlineColor.BackColor = Color.FromArgb(CHaColor.GetCommDlgColor(pColorDialog, picCharOutlineColor.BackColor.ToArgb(), true));
            this.SetSymbol();
            this.UpdatePreview();
        }
        #endregion
        #region 滑动大小处理
      

        /// <summary>
        /// Shared by the halo-size, outline-width and both offset textboxes.
        /// </summary>
        private void textbox_TextChanged(object sender, EventArgs e)
        {
            if (!_initialized)
            {
                return;
            }
            this.SetSymbol();
            this.UpdatePreview();
        }

        private void vScrollCharOutlineWidth_Scroll(object sender, ScrollEventArgs e)
        {
            // Outline width moves in steps of 0.1 and never goes below 0.
            ScrollValueChange(this.txtCharOutlineWidth, e, 0.1, 0);
        }

        private void vScrollCharOffsetX_Scroll(object sender, ScrollEventArgs e)
        {
            // Offsets move by 1 and have no practical lower bound.
            ScrollValueChange(this.txtCharOffsetX, e, 1, int.MinValue);
        }

        private void vScrollCharOffsetY_Scroll(object sender, ScrollEventArgs e)
        {

            ScrollValueChange(this.txtCharOffsetY, e, 1, int.MinValue);

        }

        private void vScrollHaloSize_Scroll(object sender, ScrollEventArgs e)
        {
            // Halo size moves in steps of 0.1 and never goes below 0.
            this.ScrollValueChange(this.txtHaloSize, e, 0.1, 0);
        }

        private void picHaloColor_Click(object sender, EventArgs e)
        {
            ColorDialog pColorDialog = new ColorDialog();
            picHaloColor.BackColor = Color.FromArgb(CHaColor.GetCommDlgColor(pColorDialog, picHaloColor.BackColor.ToArgb(), true));
            this.SetSymbol();
            this.UpdatePreview();
        }
        #endregion
        #endregion
    }
}
