/*
 * Edits the label font of a StandardSubTheme in one of two modes, chosen by UseAdvancedTextSymbol.
 * One mode uses a plain LabelSetting with font name, colour, size and style flags; the other uses
 * a CIMTextSymbol picked from the ArcGIS style gallery and edited in place. WindowLoaded must run
 * first: it fills the size list and gallery, loads any saved advanced symbol, draws the preview
 * and only then snapshots LabelSetting for ResetFont. Each edit handler updates LabelSetting,
 * mirrors the change onto the active symbol when there is one, and redraws the 60 by 60 preview
 * through SetLabelPreview. Saving stores the advanced symbol only in advanced mode; LabelSetting
 * changes land directly on the object passed in.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Obvebex.Common.Core;
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;
using ZentaRio.HaMapSrv.MapDisplay.UI.Utils;
using ZentaRio.HaMapSrv.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
namespace ZentaRio.HaMapSrv.MapDisplay.UI.ViewModels
{
    public class MapDisplayLabelSymbolViewModel : ViewModelBase
    {
        /// <summary>
        /// Snapshot taken by DeepCopy after the first preview and copied by ResetFont; stays null
        /// if LabelSetting is still null at that point.
        /// </summary>
        private LabelSetting _originLabelSetting;
        /// <summary>
        /// Symbol edited in advanced mode. It is null until a gallery item is picked or LoadFonts
        /// loads the saved one, and the edit handlers check for null before touching it.
        /// </summary>
        private CIMTextSymbol _activeTextSymbol;
        /// <summary>
        /// Null when the parameterless constructor is used; LoadFonts then skips loading a saved
        /// symbol.
        /// </summary>
        private StandardSubTheme _subTheme;

        public MapDisplayLabelSymbolViewModel()
            : base()
        {
        }

        /// <summary>
        /// LabelSetting refers to the subtheme's own object, so edits here change the subtheme
        /// directly until ResetFont replaces the reference. subTheme must not be null.
        /// </summary>
        public MapDisplayLabelSymbolViewModel(StandardSubTheme subTheme)
            : this()
        {
            _subTheme = subTheme;
            LabelSetting = subTheme.LabelSetting;
            UseAdvancedTextSymbol = subTheme.UseAdvancedTextSymbol;
        }

        public LabelSetting LabelSetting
        {
            get { return GetProperty(() => LabelSetting); }
            set { SetProperty(() => LabelSetting, value); }
        }
        public bool? UseAdvancedTextSymbol
        {
            get { return GetProperty(() => UseAdvancedTextSymbol); }
            set { SetProperty(() => UseAdvancedTextSymbol, value); }
        }

        public System.Windows.Media.ImageSource LabelPreviewImage
        {
            get { return GetProperty(() => LabelPreviewImage); }
            set { SetProperty(() => LabelPreviewImage, value); }
        }

        public ObservableCollection<TextSymbolItem> TextSymbols
        {
            get { return GetValue<ObservableCollection<TextSymbolItem>>(); }
            set { SetValue(value); }
        }

        public ObservableCollection<double> FontSizeOptions
        {
            get { return GetValue<ObservableCollection<double>>(); }
            set { SetValue(value); }
        }

        public bool IsBoldChecked
        {
            get { return GetProperty(() => IsBoldChecked); }
            set { SetProperty(() => IsBoldChecked, value); }
        }

        public bool IsItalicChecked
        {
            get { return GetProperty(() => IsItalicChecked); }
            set { SetProperty(() => IsItalicChecked, value); }
        }

        public bool IsUnderlineChecked
        {
            get { return GetProperty(() => IsUnderlineChecked); }
            set { SetProperty(() => IsUnderlineChecked, value); }
        }

        public bool IsStrikethroughChecked
        {
            get { return GetProperty(() => IsStrikethroughChecked); }
            set { SetProperty(() => IsStrikethroughChecked, value); }
        }

        [Command]
        public async void WindowLoaded(RoutedEventArgs e)
        {
            await LoadFonts();
            await SetLabelPreview();

            // Runs after SetLabelPreview because that call may create a default LabelSetting,
            // which the snapshot then includes.
            DeepCopy(LabelSetting);
        }

        [Command]
        public void SaveFontChange(object parameter)
        {
            // Only advanced mode writes anything here, since in plain mode the edits already sit
            // in the shared LabelSetting. Both paths close with DialogResult true.
            if (UseAdvancedTextSymbol == true)
            {
                CHaSrvMapDisplay.Instance.SaveAdvancedTextSymbol(_subTheme, _activeTextSymbol);
            }
            ((Window)parameter).DialogResult = true;
            ((Window)parameter).Close();
        }

        /// <summary>
        /// Undoes nothing itself; only DialogResult false is set for the opener.
        /// </summary>
        [Command]
        public void CancelChange(object parameter)
        {
            ((Window)parameter).DialogResult = false;
            ((Window)parameter).Close();
        }

        [Command]
        public async void FontSizeChanged(DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (e.NewValue == null || LabelSetting == null) return;

            double sizeValue = 0;

            // The new value is parsed from its text, e.g. 12 or "12" gives 12.0. Text that is not
            // a number changes nothing and skips the redraw.
            if (double.TryParse(e.NewValue.ToString(), out sizeValue))
            {
                LabelSetting.Size = Convert.ToDouble(sizeValue);

                if (_activeTextSymbol != null)
                {
                    // The active symbol's size is changed through CHaRenderer.SetSymbol with a
                    // dictionary keyed by property name.
                    var parameters = new Dictionary<string, Object>();
                    parameters.Add("Size", sizeValue);
                    await CHaRenderer.SetSymbol(_activeTextSymbol, parameters);
                }
                await SetLabelPreview();
            }
        }

        [Command]
        public async void FontColorChanged(DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (e.NewValue == null || LabelSetting == null) return;
            LabelSetting.Color = e.NewValue.ToString();


            if (_activeTextSymbol != null)
            {
                var parameters = new Dictionary<string, Object>();
                // LabelSetting keeps the colour as text, but the symbol needs an ArcGIS colour.
                // WPF parses the text, e.g. "#FF336699" gives A 255, R 51, G 102, B 153; it is
                // then copied into a System.Drawing.Color and passed to ColorFactory.
                var color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(e.NewValue.ToString());
                System.Drawing.Color asDrawingColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                parameters.Add("Color", ColorFactory.Instance.CreateColor(asDrawingColor));
                await CHaRenderer.SetSymbol(_activeTextSymbol, parameters);
            }

            await SetLabelPreview();
        }

        [Command]
        public async void FontNameChanged(DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (e.NewValue == null || LabelSetting == null) return;

            LabelSetting.FontName = e.NewValue.ToString();
            if (_activeTextSymbol != null)
            {
                // Unlike size and colour, the family name is set on the symbol directly rather
                // than through CHaRenderer.SetSymbol.
                _activeTextSymbol.FontFamilyName = e.NewValue.ToString();
            }
            await SetLabelPreview();
        }

        [Command]
        public async void LabelFontSelected(SelectionChangedEventArgs e)
        {
            // Only the first added item counts. Choosing any gallery entry switches to advanced
            // mode, so later edits and the preview use that symbol.
            if (e.AddedItems != null && e.AddedItems.Count > 0 &&
                e.AddedItems[0] is TextSymbolItem)
            {
                // The gallery's own image shows at once and is then replaced by the 60 by 60
                // preview that SetLabelPreview draws from the same symbol.
                LabelPreviewImage = ((TextSymbolItem)e.AddedItems[0]).PreviewImage;
                _activeTextSymbol = ((TextSymbolItem)e.AddedItems[0]).Symbol;

                UseAdvancedTextSymbol = true;

                await SetLabelPreview();
            }
        }

        [Command]
        public async void LabelStyleClick(RoutedEventArgs e)
        {
            if (LabelSetting == null) return;

            var btn = ((DevExpress.Xpf.Core.SimpleButton)e.Source);

            // SetLabelPreview syncs the check flags from LabelSetting only in plain mode. In
            // advanced mode they are therefore reread from the symbol before the toggle; for
            // example, a FontStyleName of "Bold Italic" sets both Bold and Italic.
            if (UseAdvancedTextSymbol == true && _activeTextSymbol != null)
            {
                string styleName = _activeTextSymbol.FontStyleName ?? string.Empty;
                IsBoldChecked = styleName.Contains("Bold");
                IsItalicChecked = styleName.Contains("Italic");
                IsUnderlineChecked = _activeTextSymbol.Underline;
                IsStrikethroughChecked = _activeTextSymbol.Strikethrough;
            }

            // The button's Tag picks the style, compared in lower case. Each case flips one flag
            // and sets or clears the matching TextStyle bit; for example, Style Bold|Italic
            // becomes Bold when italic is clicked.
            switch (btn.Tag.ToString().ToLower())
            {
                case "bold": IsBoldChecked = !IsBoldChecked; LabelSetting.Style = IsBoldChecked ? LabelSetting.Style | TextStyle.Bold : LabelSetting.Style & ~TextStyle.Bold; break;
                case "italic": IsItalicChecked = !IsItalicChecked; LabelSetting.Style = IsItalicChecked ? LabelSetting.Style | TextStyle.Italic : LabelSetting.Style & ~TextStyle.Italic; break;
                case "underline":
                    IsUnderlineChecked = !IsUnderlineChecked;
                    LabelSetting.Style = IsUnderlineChecked ? LabelSetting.Style | TextStyle.Underline : LabelSetting.Style & ~TextStyle.Underline;
                    if (_activeTextSymbol != null) _activeTextSymbol.Underline = IsUnderlineChecked;
                    break;
                case "strikethrough":
                    IsStrikethroughChecked = !IsStrikethroughChecked;
                    LabelSetting.Style = IsStrikethroughChecked ? LabelSetting.Style | TextStyle.Strikethrough : LabelSetting.Style & ~TextStyle.Strikethrough;
                    if (_activeTextSymbol != null) _activeTextSymbol.Strikethrough = IsStrikethroughChecked;
                    break;
            }
            // On the symbol, bold and italic exist only as words in FontStyleName, rebuilt from
            // both flags. Both set gives "Bold Italic " with a trailing space, and neither gives
            // "Regular".
            if (_activeTextSymbol != null)
            {
                string style = string.Empty;
                if (IsBoldChecked) style += "Bold ";
                if (IsItalicChecked) style += "Italic ";

                if (string.IsNullOrEmpty(style)) style = "Regular";

                _activeTextSymbol.FontStyleName = style;
            }

            await SetLabelPreview();
        }

        [Command]
        public async void ResetFont()
        {
            // Does nothing until WindowLoaded has taken a snapshot. A new object is built so later
            // edits leave the snapshot intact, and advanced mode is turned off so the preview
            // comes from LabelSetting again; _activeTextSymbol itself is kept.
            if (_originLabelSetting != null)
            {
                LabelSetting = new LabelSetting()
                {
                    FontName = _originLabelSetting.FontName,
                    Color = _originLabelSetting.Color,
                    Size = _originLabelSetting.Size,
                    Style = _originLabelSetting.Style,
                    LinePlaceOption = _originLabelSetting.LinePlaceOption,
                    PointPlaceOption = _originLabelSetting.PointPlaceOption,
                    YOffset = _originLabelSetting.YOffset
                };

                UseAdvancedTextSymbol = false;
                await SetLabelPreview();
            }
        }

        private async Task LoadFonts()
        {
            // Fixed size choices offered by the size editor.
            FontSizeOptions = new ObservableCollection<double>(new List<double>()
              {
                6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72
              });

            var textSymbolStyleItems = await MapDisplayUtil.GetSymbolStyleItems(StyleItemType.TextSymbol);
            // With no gallery items the method returns before the saved advanced symbol is loaded,
            // leaving _activeTextSymbol unchanged.
            if (textSymbolStyleItems == null || textSymbolStyleItems.Count == 0)
                return;

            List<TextSymbolItem> textSymbols = new List<TextSymbolItem>();
            foreach (var item in textSymbolStyleItems)
            {
                // The as cast gives null for a style item whose symbol is not a text symbol.
                // Picking such an entry leaves _activeTextSymbol null, and the preview falls back
                // to LabelSetting.
                var symbolItem = new TextSymbolItem()
                {
                    Name = item.Name,
                    PreviewImage = item.PreviewImage,
                    SymbolJson = item.Symbol.ToJson(),
                    Symbol = item.Symbol as CIMTextSymbol
                };
                textSymbols.Add(symbolItem);
            }
            TextSymbols = new ObservableCollection<TextSymbolItem>(textSymbols);

            // When the subtheme saved advanced mode, its symbol is restored so edits and the
            // preview start from it.
            if (_subTheme?.UseAdvancedTextSymbol == true)
            {
                _activeTextSymbol = await CHaSrvMapDisplay.Instance.LoadAdvancedTextSymbol(_subTheme);
            }
        }

        /// <summary>
        /// Copies field by field into a separate object so later edits to LabelSetting leave the
        /// snapshot intact. A null setting keeps the previous snapshot.
        /// </summary>
        private void DeepCopy(LabelSetting labelSetting)
        {
            if (labelSetting == null) return;

            _originLabelSetting = new LabelSetting()
            {
                FontName = labelSetting.FontName,
                Color = labelSetting.Color,
                Size = labelSetting.Size,
                Style = labelSetting.Style,
                LinePlaceOption = labelSetting.LinePlaceOption,
                PointPlaceOption = labelSetting.PointPlaceOption,
                YOffset = labelSetting.YOffset
            };
        }

        private async Task SetLabelPreview()
        {
            // Runs on ArcGIS Pro's QueuedTask, where the SDK expects symbol work to run. The
            // symbol is chosen in order: plain mode builds it from LabelSetting, advanced mode
            // uses _activeTextSymbol, and a null result or any exception falls back to
            // GetTextSymbol(LabelSetting).
            await QueuedTask.Run(() =>
            {
                CIMTextSymbol symbol = null;
                try
                {
                    if (UseAdvancedTextSymbol != true)
                    {
                        // With no setting yet, a default black one is made from ArcGIS's default
                        // text symbol, and that symbol itself is previewed.
                        if (LabelSetting == null)
                        {
                            symbol = SymbolFactory.Instance.ConstructTextSymbol();
                            LabelSetting = new LabelSetting()
                            {
                                FontName = symbol.FontFamilyName,
                                Color = "#ff000000",
                                Size = symbol.GetSize(),
                                Style = TextStyle.Regular,
                                LinePlaceOption = 1
                            };
                        }
                        else
                        {
                            // The check flags follow the TextStyle bits; for example,
                            // Bold|Underline ticks bold and underline and clears the other two.
                            IsBoldChecked = (LabelSetting.Style & TextStyle.Bold) == TextStyle.Bold;
                            IsItalicChecked = (LabelSetting.Style & TextStyle.Italic) == TextStyle.Italic;
                            IsUnderlineChecked = (LabelSetting.Style & TextStyle.Underline) == TextStyle.Underline;
                            IsStrikethroughChecked = (LabelSetting.Style & TextStyle.Strikethrough) == TextStyle.Strikethrough;


                            symbol = CHaSrvMapDisplay.Instance.GetTextSymbol(LabelSetting);
                        }
                    }
                    else
                    {
                        symbol = _activeTextSymbol;
                    }

                    symbol = symbol ?? CHaSrvMapDisplay.Instance.GetTextSymbol(LabelSetting);
                }
                catch
                {
                    symbol = CHaSrvMapDisplay.Instance.GetTextSymbol(LabelSetting);
                }
                // The preview image comes from a SymbolStyleItem that wraps the chosen symbol with
                // a 60 by 60 patch.
                var pItem = new SymbolStyleItem() { Symbol = symbol };
                pItem.PatchWidth = 60;
                pItem.PatchHeight = 60;
                LabelPreviewImage = pItem.PreviewImage;
            });
        }

        /// <summary>
        /// Gallery entry bound to TextSymbols, whose setters each raise PropertyChanged with their
        /// own name. SymbolJson holds the symbol's JSON, taken when LoadFonts built the entry.
        /// </summary>
        public class TextSymbolItem : INotifyPropertyChanged
        {
            private string _name;
            private System.Windows.Media.ImageSource _prevImage;
            private string _symbolJson;
            private CIMTextSymbol _symbol;

            public string Name
            {
                get
                {
                    return _name;
                }
                set
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
            public System.Windows.Media.ImageSource PreviewImage
            {
                get
                {
                    return _prevImage;
                }
                set
                {
                    _prevImage = value;
                    OnPropertyChanged("PreviewImage");
                }
            }

            public string SymbolJson
            {
                get
                {
                    return _symbolJson;
                }
                set
                {
                    _symbolJson = value;
                    OnPropertyChanged("SymbolJson");
                }
            }

            public CIMTextSymbol Symbol
            {
                get
                {
                    return _symbol;
                }
                set
                {
                    _symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
