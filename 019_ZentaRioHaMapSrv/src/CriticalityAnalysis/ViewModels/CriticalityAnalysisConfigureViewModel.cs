/*
 * Backs the criticality analysis settings dialog. The constructor reads a CriticalityConfiguration
 * from the CHaSrvCriticalityAnalysis service and keeps a JSON deep copy as the baseline for
 * discarding edits. The view calls the [Command] handlers: picking a category node enables one of
 * three panels, and the theme-type radio buttons point CurrentTheme at the configuration's
 * isolation-area, valve or pipe-segment theme, writing it back on uncheck. SetBreaks rebuilds the
 * theme's breakers, and cell edits refresh labels and a symbol preview. Edits set IsDirty only
 * after the control has loaded, and unloading while dirty asks whether to save or restore the
 * baseline.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.Xpf;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.CriticalityAnalysis.Models;
using ZentaRio.HaMapSrv.CriticalityAnalysis.Utils;
using ZentaRio.HaMapSrv.MapDisplay;
using ZentaRio.HaMapSrv.MapDisplay.Strategies;
using ZentaRio.HaMapSrv.MapDisplay.UI.Models;
using ZentaRio.HaMapSrv.MapDisplay.UI.Utils;
using ZentaRio.HaMapSrv.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZentaRio.HaMapSrv.CriticalityAnalysis.ViewModels;

public class CriticalityAnalysisConfigureViewModel : ViewModelBase
{
    /// <summary>
    /// Set by LoadedControl. GeneralEditValueChanged ignores edits until then, so value changes
    /// raised while the view first binds do not mark the settings dirty.
    /// </summary>
    private bool _initialized = false;
    /// <summary>
    /// Separate copy of the configuration as read at construction, made by DeepCopyItems.
    /// UnloadedControl assigns it back to CurrentConfig when the user declines to save. Stays null
    /// when no configuration was read.
    /// </summary>
    private CriticalityConfiguration _originalConfigure;

    /// <summary>
    /// All state is loaded synchronously here, so the configuration, units and theme-type flags
    /// exist before the view binds.
    /// </summary>
    public CriticalityAnalysisConfigureViewModel()
    {
        LoadItems();
    }

    /// <summary>
    /// Nullable, and both null and false mean no unsaved edit. GeneralEditValueChanged sets it to
    /// true, and it returns to false only when SaveConfigurations reports success.
    /// </summary>
    public bool? IsDirty
    {
        get => GetProperty(() => IsDirty);
        set => SetProperty(() => IsDirty, value);
    }

    public ObservableCollection<ConfigureCategoryItem> ConfigCategoryItems
    {
        get => GetProperty(() => ConfigCategoryItems);
        set => SetProperty(() => ConfigCategoryItems, value);
    }

    public ConfigureCategoryItem CurrentCategory
    {
        get => GetProperty(() => CurrentCategory);
        set => SetProperty(() => CurrentCategory, value);
    }

    public CriticalityConfiguration CurrentConfig
    {
        get => GetProperty(() => CurrentConfig);
        set => SetProperty(() => CurrentConfig, value);
    }

    /// <summary>
    /// These three panel flags are switched together by CurrentTreeNodeChanged so that one of them
    /// is on; LoadItems starts with only this one on.
    /// </summary>
    public bool IsPipeAssociationEnabled
    {
        get => GetProperty(() => IsPipeAssociationEnabled);
        set => SetProperty(() => IsPipeAssociationEnabled, value);
    }

    public bool IsHydraulicEnabled
    {
        get => GetProperty(() => IsHydraulicEnabled);
        set => SetProperty(() => IsHydraulicEnabled, value);
    }

    public bool IsMapThemeEnabled
    {
        get => GetProperty(() => IsMapThemeEnabled);
        set => SetProperty(() => IsMapThemeEnabled, value);
    }
    

    public ObservableCollection<string> RunModes
    {
        get => GetProperty(() => RunModes);
        set => SetProperty(() => RunModes, value);
    }

    public string CurrentRunMode
    {
        get => GetProperty(() => CurrentRunMode);
        set => SetProperty(() => CurrentRunMode, value);
    }

    public string FromColor
    {
        get => GetProperty(() => FromColor);
        set => SetProperty(() => FromColor, value);
    }

    public string ToColor
    {
        get => GetProperty(() => ToColor);
        set => SetProperty(() => ToColor, value);
    }

    /// <summary>
    /// True only when the active field maps to a numeric data format, which DisplayFieldChanged
    /// decides.
    /// </summary>
    public bool IsBreakCountEnabled
    {
        get => GetValue<bool>();
        set => SetProperty(() => IsBreakCountEnabled, value);
    }

    public ObservableCollection<int> ClassCountOptions
    {
        get => GetProperty(() => ClassCountOptions);
        set => SetProperty(() => ClassCountOptions, value);
    }

    public ObservableCollection<DisplayFieldDropdownItem> DisplayFields
    {
        get => GetProperty(() => DisplayFields);
        set => SetProperty(() => DisplayFields, value);
    }

    public DisplayFieldDropdownItem ActiveField
    {
        get => GetProperty(() => ActiveField);
        set => SetProperty(() => ActiveField, value);
    }

    public string PressureUnit
    {
        get => GetProperty(() => PressureUnit);
        set => SetProperty(() => PressureUnit, value);
    }

    public string VelocityUnit
    {
        get => GetProperty(() => VelocityUnit);
        set => SetProperty(() => VelocityUnit, value);
    }

    public string LengthUnit
    {
        get => GetProperty(() => LengthUnit);
        set => SetProperty(() => LengthUnit, value);
    }

    /// <summary>
    /// Radio-button flags for the theme type. ApplyTheme and SaveConfig test them in the order
    /// isolation area, valve, pipe segment, so if more than one is true the first one wins.
    /// </summary>
    public bool IsIsolationAreaChecked
    {
        get => GetProperty(() => IsIsolationAreaChecked);
        set => SetProperty(() => IsIsolationAreaChecked, value);
    }

    public bool IsValveChecked
    {
        get => GetProperty(() => IsValveChecked);
        set => SetProperty(() => IsValveChecked, value);
    }

    public bool IsPipeSegmentChecked
    {
        get => GetProperty(() => IsPipeSegmentChecked);
        set => SetProperty(() => IsPipeSegmentChecked, value);
    }

    /// <summary>
    /// When the configuration already held a theme for the checked type, this is that same object,
    /// so edits reach CurrentConfig directly. A newly built default theme reaches the configuration
    /// only on uncheck, ApplyTheme or SaveConfig.
    /// </summary>
    public CriticalityTheme CurrentTheme
    {
        get => GetProperty(() => CurrentTheme);
        set => SetProperty(() => CurrentTheme, value);
    }

    public ImageSource SymbolPreviewImage
    {
        get => GetProperty(() => SymbolPreviewImage);
        set => SetProperty(() => SymbolPreviewImage, value);
    }

    /// <summary>
    /// Owner window for the save prompt in UnloadedControl; the view assigns it.
    /// </summary>
    public Window ParentWindow { get; set; }

    #region Events

    [Command]
    public void LoadedControl(RoutedEventArgs e)
    {
        _initialized = true;
    }

    [Command]
    public void UnloadedControl(RoutedEventArgs e)
    {
        // The prompt appears only when an edit has been recorded since the last successful save.
        if (IsDirty != null && IsDirty.Value)
        {
            if(MessageBox.Show(ParentWindow, "Settings have been changed. Do you want to save it?", "GarsaLor Pro", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
               MessageBoxResult.Yes)
            {
                SaveConfig();
            }
            else
            {
                // Restores the baseline object itself, so after a discard CurrentConfig and
                // _originalConfigure refer to the same instance.
                CurrentConfig = _originalConfigure;
            }
        }
    }

    [Command]
    public void CurrentTreeNodeChanged(CurrentNodeChangedEventArgs e)
    {
        // Clears every item first so at most one node shows as active. This runs even when the new
        // node is not a category item, which leaves none active.
        foreach (var item in ConfigCategoryItems)
        {
            item.IsActivated = false;
        }

        if (e.NewNode == null || e.NewNode.Content == null || e.NewNode.Content is not ConfigureCategoryItem) return;
        var item1 = e.NewNode.Content as ConfigureCategoryItem;
        item1.IsActivated = true;

        // The names must match those built in LoadItems. An unknown name leaves the three panel
        // flags as they were.
        switch (item1.Name)
        {
            case "Geo-Processing":
                IsPipeAssociationEnabled = true;
                IsHydraulicEnabled = false;
                IsMapThemeEnabled = false;
                break;
            case "Hydraulic setup":
                IsPipeAssociationEnabled = false;
                IsHydraulicEnabled = true;
                IsMapThemeEnabled = false;
                break;
            case "Map theme settings":
                IsPipeAssociationEnabled = false;
                IsHydraulicEnabled = false;
                IsMapThemeEnabled = true;
                break;
        }
    }

    [Command]
    public async void ApplyTheme()
    {
        if (CurrentTheme == null)
        {
            return;
        }

        // switch (true) with guarded cases acts as an if/else chain in case order. With no type
        // checked, the theme is not stored but is still drawn below.
        switch (true)
        {
            case true when IsIsolationAreaChecked:
                CurrentConfig.IsolationAreaTheme = CurrentTheme;
                break;
            case true when IsValveChecked:
                CurrentConfig.ValveTheme = CurrentTheme;
                break;
            case true when IsPipeSegmentChecked:
                CurrentConfig.PipeSegmentTheme = CurrentTheme;
                break;
        }

        // The map display reads the theme under the key "theme". Nothing is persisted here, so an
        // applied theme stays unsaved until SaveConfig runs.
        Dictionary<string, object> dictionary = new Dictionary<string, object>()
        {
            {"theme", CurrentTheme}
        };
        MapDisplayContext display = new MapDisplayContext(new CriticalityMapDisplay(dictionary));
        await display.UpdateMap();
    }

    [Command]
    public void SaveConfig()
    {
        // Stores CurrentTheme into the slot of the checked type, records that type and persists
        // the configuration through the service. A failed save leaves IsDirty unchanged, so the
        // unload prompt still appears.
        if (CurrentConfig != null)
        {
            switch (true)
            {
                case true when IsIsolationAreaChecked:
                    CurrentConfig.IsolationAreaTheme = CurrentTheme;
                    CurrentConfig.SelectedThemeType = "IsolationArea";
                    break;
                case true when IsValveChecked:
                    CurrentConfig.ValveTheme = CurrentTheme;
                    CurrentConfig.SelectedThemeType = "SystemValve";
                    break;
                case true when IsPipeSegmentChecked:
                    CurrentConfig.PipeSegmentTheme = CurrentTheme;
                    CurrentConfig.SelectedThemeType = "PipeSegment";
                    break;
            }

            if (CHaSrvCriticalityAnalysis.Instance.SaveConfigurations(CurrentConfig))
            {
                IsDirty = false;
            }
        }
    }
    [Command]
    public void RunModeChanged(EditValueChangedEventArgs e)
    {
        // Maps the selected text to its position in RunModes: "Background" gives 1, and a value
        // not in the list gives -1, which falls back to 0. The number is written straight to the
        // data bag, apart from SaveConfig, and LoadItems reads 0 back as "Standard" and any other
        // value as "Background".
        int index = RunModes.IndexOf(e.NewValue as string);
        int num = (-1 < index && index < 3) ? index : 0;
        HxDll.Hx_DataBagSaveLong(1, "General", "Use Simulation Server", num);
    }

    [Command]
    public void GeneralEditValueChanged(EditValueChangedEventArgs e)
    {
        // Ignored until a configuration and its baseline exist and the control has loaded.
        if (CurrentConfig == null || _originalConfigure == null) return;
        if (!_initialized) return;

        // A null old or new value counts as the first binding of an editor rather than a user
        // edit, so it does not mark the settings dirty.
        if (e.OldValue == null || e.NewValue == null) return;
        IsDirty = true;
    }

    [Command]
    public void DisplayFieldChanged(EditValueChangedEventArgs e)
    {
        if (e.NewValue == null || e.NewValue is not DisplayFieldDropdownItem) return;
        ActiveField = e.NewValue as DisplayFieldDropdownItem;
        if (CurrentTheme != null && ActiveField != null)
        {
            CurrentTheme.Field = ActiveField.FieldName ?? "";
            // Double and Single map to Double, Integer and SmallInteger map to Int, and any other
            // field type falls to String. For example, a SmallInteger field gives Int.
            CurrentTheme.DataFormat = ActiveField.FieldType switch
            {
                FieldType.Double => DBConst.XDBFieldType.Double,
                FieldType.Single => DBConst.XDBFieldType.Double,
                FieldType.Integer => DBConst.XDBFieldType.Int,
                FieldType.SmallInteger => DBConst.XDBFieldType.Int,
                _ => DBConst.XDBFieldType.String
            };

            // Only numeric formats use a class count. String fields get one breaker per unique
            // value in SetBreaks.
            if (CurrentTheme.DataFormat != DBConst.XDBFieldType.String)
            {
                IsBreakCountEnabled = true;
            }
            else
            {
                IsBreakCountEnabled = false;
            }
        }
    }

    [Command]
    public async void ThemeTypeChecked(RoutedEventArgs e)
    {
        // The button's Tag carries the theme type as text, "IsolationArea", "SystemValve" or
        // "PipeSegment", the same strings stored in SelectedThemeType.
        if (e.Source is RadioButton { Tag: not null } rb)
        {
            if (CurrentConfig != null)
            {
                // The selection is recorded on the configuration before the fields are loaded, so
                // it holds even if the handler returns early below.
                CurrentConfig.SelectedThemeType = rb.Tag.ToString();

                // The field list is fetched again from the service for the chosen type each time a
                // button is checked.
                var fields = await CHaSrvCriticalityAnalysis.Instance.LoadFields(rb.Tag.ToString());
                List<DisplayFieldDropdownItem> list = new List<DisplayFieldDropdownItem>();
                foreach (var field in fields)
                {
                    list.Add(new DisplayFieldDropdownItem()
                    {
                        FieldDescription = field.AliasName,
                        FieldName = field.Name,
                        FieldType = field.FieldType,
                        FieldUnit = ""
                    });
                }

                DisplayFields = new ObservableCollection<DisplayFieldDropdownItem>(list);

                // Points CurrentTheme at the configuration's own theme object for this type, which
                // may be null.
                if (rb.Tag.ToString() == "IsolationArea")
                {
                    CurrentTheme = CurrentConfig.IsolationAreaTheme;
                }
                else if (rb.Tag.ToString() == "SystemValve")
                {
                    CurrentTheme = CurrentConfig.ValveTheme;
                }
                else if (rb.Tag.ToString() == "PipeSegment")
                {
                    CurrentTheme = CurrentConfig.PipeSegmentTheme;
                }

                // With no stored theme, a default is built from the tag parsed as
                // CriticalityElementType. If the tag does not parse, CurrentTheme stays null.
                // Either way the method returns without choosing ActiveField, because a new theme
                // has an empty Field.
                if (CurrentTheme == null)
                {
                    string themeTypeStr = rb?.Tag?.ToString();
                    if (Enum.TryParse(themeTypeStr, out CriticalityElementType elementType))
                    {
                        // The default has no field and no breakers, five breaks, and size 16 for
                        // valves or 1 otherwise. It is not put into CurrentConfig here.
                        CurrentTheme = new CriticalityTheme()
                        {
                            ElementType = (int)elementType,
                            Name = $"{themeTypeStr}Theme",
                            Category = -1,
                            ColorOption = 0,
                            DecimalPlacement = 2,
                            Description = "",
                            Field = "",
                            FlowArrowSize = -1,
                            Heading = "",
                            IsColorEnabled = true,
                            IsShowFlowDirection = false,
                            IsShowLabel = false,
                            IsSizeEnabled = false,
                            IsShowSymbol = true,
                            LabelSetting = null,
                            LinePlaceOption = 0,
                            PointPlaceOption = 0,
                            Prefix = "",
                            RendererMethod = 1,
                            SrcType = 0,
                            UseAdvancedTextSymbol = false,
                            YOffset = 0,
                            FromColor = "#fffffa00",
                            ToColor = "#ff00ff00",
                            FromSize = themeTypeStr == "SystemValve" ? 16 : 1,
                            ToSize = themeTypeStr == "SystemValve" ? 16 : 1,
                            BreaksCount = 5,
                            Surfix = "",
                            Breakers = []
                        };
                    }

                    return;
                }

                // Reselects the dropdown entry whose FieldName equals the theme's Field, ignoring
                // case, or null when none matches.
                ActiveField = DisplayFields?.Where(FieldPredicate).FirstOrDefault();
            }
        }
    }


    [Command]
    public void ThemeTypeUnchecked(RoutedEventArgs e)
    {
        // Writes the edited theme into the slot of the button losing its check. This needs
        // CurrentTheme to still hold that button's theme when the event runs.
        if (e.Source is RadioButton { Tag: not null } rb)
        {
            if (rb.Tag.ToString() == "IsolationArea")
            {
                CurrentConfig.IsolationAreaTheme = CurrentTheme;
            }
            else if (rb.Tag.ToString() == "SystemValve")
            {
                CurrentConfig.ValveTheme = CurrentTheme;
            }
            else if (rb.Tag.ToString() == "PipeSegment")
            {
                CurrentConfig.PipeSegmentTheme = CurrentTheme;
            }
        }
    }

    [Command]
    public async void RenderBreaksCellValueChanged(CellValueChangedEventArgs e)
    {
        // Only breaker rows of a theme that already has breakers are handled.
        if (e.Row is not DisplayDataBreaker) return;
        if (CurrentTheme == null || CurrentTheme.Breakers == null || CurrentTheme.Breakers.Count == 0) return;
        DisplayDataBreaker dataBreaker = e.Row as DisplayDataBreaker;
        // The default symbol kind depends on whether ElementType is 2. A breaker size of 0 or less
        // previews at size 4.
        var symbol =CHaSrvRendererBase.Instance.DefaultSymbol(CurrentTheme.ElementType == 2 ? 4 : 5);
        if (symbol == null) return;
        await SetSymbolPreview(symbol, dataBreaker.Color,
            dataBreaker.Size > 0 ? dataBreaker.Size : 4);

        // Labels are rebuilt only when the Break column changes. Colour or size edits refresh just
        // the preview.
        if (e.Column.FieldName == "Break")
        {
            if (CurrentTheme.DataFormat == DBConst.XDBFieldType.Double)
            {
                // Every breaker's Break is converted, not only the edited one, and all labels are
                // rewritten from the results in breaker order.
                var breakValues = CurrentTheme.Breakers.Select(b =>
                {
                    return Convert.ToDouble(b.Break);
                }).ToArray();

                string[] labels = new string[breakValues.Length];
                // The decimal place system setting is passed to ComputeBreakLabels for doubles, and the same
                // value is used in SetBreaks. Integer breaks pass 0 instead.
                int length = HxDll.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace);

                // The labels array has one slot per breaker, so labels[i] lines up with
                // Breakers[i] in the loop below.
                MapDisplayUtil.ComputeBreakLabels(ref labels, breakValues.Cast<object>().ToArray(), CurrentTheme.DataFormat,length, CurrentTheme.Surfix);

                for (int i = 0; i < CurrentTheme.Breakers.Count; i++)
                {
                    CurrentTheme.Breakers[i].Label = labels[i];
                }
            }
            else if (CurrentTheme.DataFormat == DBConst.XDBFieldType.Int)
            {
                // Same as the Double branch but with Int64 values and zero decimal places.
                var breakValues = CurrentTheme.Breakers.Select(b =>
                {
                    return Convert.ToInt64(b.Break);
                }).ToArray();

                string[] labels = new string[breakValues.Length];

                MapDisplayUtil.ComputeBreakLabels(ref labels, breakValues.Cast<object>().ToArray(), CurrentTheme.DataFormat, 0, CurrentTheme.Surfix);

                for (int i = 0; i < CurrentTheme.Breakers.Count; i++)
                {
                    CurrentTheme.Breakers[i].Label = labels[i];
                }
            }
            else
            {
                // String breaks are labelled with their own text.
                for (int i = 0; i < CurrentTheme.Breakers.Count; i++)
                {
                    CurrentTheme.Breakers[i].Label = Convert.ToString(CurrentTheme.Breakers[i].Break);
                }
            }
        }
    }

    [Command]
    public async void RenderBreaksSelectedItemChanged(SelectedItemChangedEventArgs e)
    {
        // Shows a preview of the newly selected breaker; any other selection, including none,
        // clears the image.
        if (e.NewItem != null && e.NewItem is DisplayDataBreaker)
        {
            DisplayDataBreaker dataBreaker = e.NewItem as DisplayDataBreaker;
            var symbol = CHaSrvRendererBase.Instance.DefaultSymbol(CurrentTheme.ElementType == 2 ? 4 : 5);
            if (symbol == null)
            {
                SymbolPreviewImage = null;
                return;
            }

            await SetSymbolPreview(symbol, dataBreaker.Color,
                dataBreaker.Size > 0 ? dataBreaker.Size : 4);
            return;
        }

        SymbolPreviewImage = null;
    }

    /// <summary>
    /// Converts the hex colour to an OLE colour and applies it with the size to the symbol through
    /// CHaRenderer.SetSymbol. It then renders a 60 by 60 patch inside QueuedTask.Run, the ArcGIS
    /// Pro worker thread, and publishes its PreviewImage.
    /// </summary>
    private async Task SetSymbolPreview(CIMSymbol sym, string hexColor, double size)
    {
        // Without a theme there is nothing to preview, so the image is cleared.
        if (CurrentTheme == null)
        {
            SymbolPreviewImage = null;
            return;
        }

        int oleColor = MapDisplayUtil.HexToOleColor(hexColor);

        sym = await CHaRenderer.SetSymbol(sym, size, oleColor);

        await QueuedTask.Run(() =>
        {
            var styleItem = new SymbolStyleItem()
            {
                Symbol = sym,
                PatchWidth = 60,
                PatchHeight = 60
            };

            SymbolPreviewImage = styleItem.PreviewImage;
        });
    }

    /// <summary>
    /// Rebuilds CurrentTheme.Breakers for the active field. Numeric formats get class breaks with
    /// ramped colours, and other formats get one breaker per unique value with random colours. A
    /// theme and a non-blank active field are required.
    /// </summary>
    [Command]
    public async void SetBreaks()
    {
        if (CurrentTheme is null) return;
        if (string.IsNullOrWhiteSpace(ActiveField?.FieldName)) return;

        ProgressDialog progress = null;
        try
        {
            // The dialog is hidden and disposed in finally, so it closes on both success and
            // failure.
            progress = new ProgressDialog("Setting class breaks...", true);
            progress.Show();

            // The display is created with no parameters and is used here only for queries.
            MapDisplayContext display = new MapDisplayContext(new CriticalityMapDisplay(null));
            string field = ActiveField.FieldName;
            if (CurrentTheme.DataFormat == DBConst.XDBFieldType.Double || CurrentTheme.DataFormat == DBConst.XDBFieldType.Int)
            {
                IList<DisplayDataBreaker> list = new List<DisplayDataBreaker>();
                // Asks for BreaksCount classes over the field for this element type. The returned
                // length can differ, and BreaksCount is then set to the actual count: a request
                // for 5 that returns 3 breaks leaves BreaksCount at 3.
                var breaks = await display.GetClassBreakArray(CurrentTheme.ElementType, -1, field, CurrentTheme.BreaksCount);
                if (breaks !=null && breaks.Length > 0)
                {
                    var colors = new int[breaks.Length];
                    var sizeList = new double[breaks.Length];
                    var labels = new string[breaks.Length];

                    // Every class starts at FromSize.
                    sizeList = Enumerable.Repeat(CurrentTheme.FromSize, sizeList.Length).ToArray();
                    
                    // Fills colors, by ref, with a ramp from FromColor to ToColor across
                    // breaks.Length entries.
                    Obvebex.Common.Core.CHaRenderer.UtilRampColors(ref colors, MapDisplayUtil.HexToOleColor(CurrentTheme.FromColor),
                        MapDisplayUtil.HexToOleColor(CurrentTheme.ToColor));
                    
                    // Despite its name this holds the decimal-place system setting, which is
                    // passed as the digit count. The text suffix comes from CurrentTheme.Surfix.
                    int surfix = HxDll.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace);
                    
                    MapDisplayUtil.ComputeBreakLabels(ref labels, breaks.Cast<object>().ToArray(), CurrentTheme.DataFormat,surfix, CurrentTheme.Surfix);

                    for (int i = 0; i < breaks.Length; i++)
                    {
                        DisplayDataBreaker dataBreaker = new DisplayDataBreaker()
                        {
                            Break = breaks[i],
                            Color = MapDisplayUtil.OleToHexColor(colors[i]),
                            Size = sizeList[i],
                            Label = labels[i]
                        };
                        list.Add(dataBreaker);
                    }
                }

                // When no breaks come back, the theme ends with an empty collection and
                // BreaksCount 0.
                CurrentTheme.Breakers = null;
                CurrentTheme.Breakers = new ObservableCollection<DisplayDataBreaker>(list);

                CurrentTheme.BreaksCount = list.Count;
                list = null;
            }
            else
            {
                IList<DisplayDataBreaker> list = new List<DisplayDataBreaker>();
                // Unique values are read synchronously. Each value is trimmed and then used both
                // as Break and as Label.
                var datas = display.GetUniqueValueArray(CurrentTheme.ElementType, -1, field, CurrentTheme.DataFormat);
                if (datas !=null && datas.Length > 0)
                {
                    int[] colors = new int[datas.Length];
                    Obvebex.Common.Core.CHaRenderer.UtilRndColors(ref colors, 0);

                    for (int i = 0; i < datas.Length; i++)
                    {
                        DisplayDataBreaker dataBreaker = new DisplayDataBreaker()
                        {
                            Break = CHaStrHandle.StrTrim(datas[i]),
                            Color = MapDisplayUtil.OleToHexColor(colors[i]),
                            Size = CurrentTheme.FromSize,
                            Label = CHaStrHandle.StrTrim(datas[i])
                        };
                        list.Add(dataBreaker);
                    }
                }

                CurrentTheme.Breakers = null;
                CurrentTheme.Breakers = new ObservableCollection<DisplayDataBreaker>(list);

                CurrentTheme.BreaksCount = list.Count;
            }
        }
        catch (Exception ex)
        {
            // Any exception from the queries is reported through CMsgSrv. If it happens before the
            // replacement, the previous breakers remain.
            CMsgSrv.SysMsg($"Error reading class breaks: {ex.Message}",
                CHaMsgInfo.MsgType.MT_ERROR | CHaMsgInfo.MsgType.MT_WITHEXIT,
                CHaMsgInfo.MsgPlace.MP_CLIENT,
                Microsoft.VisualBasic.MsgBoxStyle.Information, false, true, "GarsaLor Pro");
        }
        finally
        {
            progress?.Hide();
            progress?.Dispose();
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Builds the fixed lists and categories, reads the configuration and takes the baseline copy
    /// immediately. Only after that does it resolve unit tags, the checked theme type and the run
    /// mode.
    /// </summary>
    private void LoadItems()
    {
        RunModes = new ObservableCollection<string>(new List<string>() { "Standard", "Background" });
        
        // Choices for the class count, 0 through 8.
        ClassCountOptions = new ObservableCollection<int>(new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 8 });
        FromColor = "#fffffa00";
        ToColor = "#ff00ff00";

        IsPipeAssociationEnabled = true;

        IList<ConfigureCategoryItem> configCategoryItems = new List<ConfigureCategoryItem>()
        {
            new ConfigureCategoryItem() {Name = "Geo-Processing", IsActivated = false},
            new ConfigureCategoryItem() {Name = "Hydraulic setup", IsActivated = false},
            new ConfigureCategoryItem() {Name = "Map theme settings", IsActivated = false}
        };
        ConfigCategoryItems = new ObservableCollection<ConfigureCategoryItem>(configCategoryItems);
        CurrentConfig = CHaSrvCriticalityAnalysis.Instance.ReadConfigurations();
        DeepCopyItems();

        // Each unit is found by category name and its tag is read as a native ANSI string. A zero
        // pointer leaves that property unset, and any exception blanks all three.
        try
        {
            var pressureUnitIndex = HxDll.Hx_UnitCatFindUnitIndex(1, "Pressure", false);
            var tagPtr = HxDll.Hx_UnitCatGetUnitTag(1, pressureUnitIndex, false);
            if (tagPtr != IntPtr.Zero)
            {
                PressureUnit = Marshal.PtrToStringAnsi(tagPtr)??"";
            }

            var velocityUnitIndex = HxDll.Hx_UnitCatFindUnitIndex(4, "Velocity", false);
            tagPtr = HxDll.Hx_UnitCatGetUnitTag(4, velocityUnitIndex, false);
            if (tagPtr != IntPtr.Zero)
            {
                VelocityUnit = Marshal.PtrToStringAnsi(tagPtr)??"";
            }

            var lengthUnitIndex = HxDll.Hx_UnitCatFindUnitIndex(5, "Length", false);
            tagPtr = HxDll.Hx_UnitCatGetUnitTag(5, lengthUnitIndex, false);
            if (tagPtr != IntPtr.Zero)
            {
                LengthUnit = Marshal.PtrToStringAnsi(tagPtr)??"";
            }
        }
        catch
        {
            PressureUnit = "";
            VelocityUnit = "";
            LengthUnit = "";
        }

        // Restores the checked radio button from the saved SelectedThemeType. An empty or unknown
        // value falls back to isolation area.
        if (!string.IsNullOrEmpty(CurrentConfig?.SelectedThemeType))
        {
            switch (CurrentConfig.SelectedThemeType)
            {
                case "IsolationArea":
                    IsIsolationAreaChecked = true;
                    break;
                case "SystemValve":
                    IsValveChecked = true;
                    break;
                case "PipeSegment":
                    IsPipeSegmentChecked = true;
                    break;
                default:
                    IsIsolationAreaChecked = true;
                    break;
            }
        }
        else
        {
            IsIsolationAreaChecked = true;
        }

        // A data-bag value of 0 gives "Standard" and any other value "Background". This runs after
        // the baseline copy, so the baseline keeps the RunMode from the stored configuration.
        CurrentConfig.RunMode = HxDll.Hx_DataBagGetLong(1, "General", "Use Simulation Server", 0) == 0? RunModes[0]:RunModes[1];
    }


    /// <summary>
    /// A Json.NET round trip produces an object graph that shares no references with CurrentConfig.
    /// Only members that Json.NET serializes are copied.
    /// </summary>
    private void DeepCopyItems()
    {
        if (CurrentConfig == null) return;

        var serialObj = JsonConvert.SerializeObject(CurrentConfig);
        _originalConfigure = JsonConvert.DeserializeObject<CriticalityConfiguration>(serialObj);
    }
        
    /// <summary>
    /// Compares case-insensitively through ToUpper, and two null names count as a match.
    /// CurrentTheme must be non-null.
    /// </summary>
    private bool FieldPredicate(DisplayFieldDropdownItem f) =>
        f.FieldName?.ToUpper() == CurrentTheme.Field?.ToUpper();

    /// <summary>
    /// Item bound to a category tree node. Each setter raises PropertyChanged, even when the value
    /// is unchanged.
    /// </summary>
    public class ConfigureCategoryItem : INotifyPropertyChanged
    {
        private string _name;
        private bool _isActivated;

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool IsActivated
        {
            get => _isActivated;
            set
            {
                _isActivated = value;
                OnPropertyChanged("IsActivated");
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]
            string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Item in the display-field dropdown built from the service's field list. FieldType raises no
    /// change notification, unlike the other properties.
    /// </summary>
    public class DisplayFieldDropdownItem : INotifyPropertyChanged
    {
        private string _fieldDescription;
        private string _fieldName;
        private string _fieldUnit;

        public string FieldDescription
        {
            get => _fieldDescription;
            set
            {
                _fieldDescription = value;
                OnPropertyChanged("FieldDescription");
            }
        }

        public string FieldName
        {
            get => _fieldName;
            set
            {
                _fieldName = value;
                OnPropertyChanged("FieldName");
            }
        }

        public string FieldUnit
        {
            get => _fieldUnit;
            set
            {
                _fieldUnit = value;
                OnPropertyChanged("FieldUnit");
            }
        }

        public FieldType FieldType { get; set; }

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]
            string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    #endregion
}
