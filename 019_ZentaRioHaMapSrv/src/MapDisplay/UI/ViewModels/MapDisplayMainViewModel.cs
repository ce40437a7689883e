/*
 * Backs a map display dialog that edits map themes and the sub-themes that style each of six
 * element-type categories, numbered 0 to 5. The constructor decodes the tree icons and fills the
 * fixed drop-down lists. WindowLoaded then loads themes and sub-themes through CHaSrvMapDisplay
 * and builds the category tree. Selecting a tree node fills the editor panels, and edits mark the
 * row dirty. The _isUIReady flag is lowered whenever this class sets bound properties itself, so
 * the change handlers those assignments fire neither run their logic nor mark rows dirty. Applying
 * copies the activated sub-themes into CurrentMapTheme and asks the renderer and map display
 * services to rebuild the map layers.
 */
#region Namespaces

using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.Xpf;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.Common.Core.Classes;
using Obvebex.DataAccess;
using static Obvebex.DataAccess.DBConst;
using Obvebex.HaSrvReg;
using Obvebex.HaTools;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.MapDisplay.Strategies;
using ZentaRio.HaMapSrv.MapDisplay.UI.Utils;
using ZentaRio.HaMapSrv.Services;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using MapDisplay_ArcGISProSubTheme = ZentaRio.HaMapSrv.MapDisplay.UI.Models.ArcGISProSubTheme;
using MapDisplay_DisplayDataBreaker = ZentaRio.HaMapSrv.MapDisplay.UI.Models.DisplayDataBreaker;
using MapDisplay_MapTheme = ZentaRio.HaMapSrv.MapDisplay.UI.Models.MapTheme;
using MapDisplay_StandardSubTheme = ZentaRio.HaMapSrv.MapDisplay.UI.Models.StandardSubTheme;
using MapDisplay_SubTheme = ZentaRio.HaMapSrv.MapDisplay.UI.Models.SubTheme;


#endregion

namespace ZentaRio.HaMapSrv.MapDisplay.UI.ViewModels
{
    public class MapDisplayMainViewModel : ViewModelBase
    {
        #region Variables

        /// <summary>
        /// Guard shared by nearly every change handler. It is false while LoadThemeData or
        /// CurrentTreeNodeChanged assigns bound properties, so the handlers those assignments fire
        /// return early or skip setting IsDirty. LoadThemeData sets it true at its end, which
        /// WindowLoaded relies on when it selects the remembered node.
        /// </summary>
        private bool _isUIReady;

        /// <summary>
        /// PNG bytes for the category icon. InitializeIconResources fills it in the constructor,
        /// before LoadThemeData hands it to each DisplayCategoryUI.
        /// </summary>
        private byte[] _mapThemeArr;

        /// <summary>
        /// PNG bytes for a standard sub-theme row that is activated in the current map theme. Every
        /// activation change swaps a row's ImageFieldPath between this array and
        /// _inactivatedSubThemeArr.
        /// </summary>
        private byte[] _activatedSubThemeArr;

        private byte[] _inactivatedSubThemeArr;

        /// <summary>
        /// PNG bytes for an activated ArcGIS Pro sub-theme row, paired with
        /// _inactivatedAGSSubThemeArr in the same way as the standard pair. Which pair is used is
        /// chosen by testing whether the row's SubTheme is a StandardSubTheme.
        /// </summary>
        private byte[] _activatedAGSSubThemeArr;

        private byte[] _inactivatedAGSSubThemeArr;

        #endregion Variables

        #region Constructors

        /// <summary>
        /// The theme is stored before anything is loaded, so that LoadThemeData can later find its
        /// database copy by name. InitializeControls must run here because LoadThemeData reads the
        /// icon arrays and DomainDisplayModes it creates. No theme data is read until WindowLoaded.
        /// </summary>
        public MapDisplayMainViewModel(MapDisplay_MapTheme theme)
        {
            CurrentMapTheme = theme;

            InitializeControls();
        }

        /// <summary>
        /// Starts with no current theme; LoadThemeData then reads CurrentMapTheme.Name to look up
        /// the theme.
        /// </summary>
        public MapDisplayMainViewModel() : this(null)
        {
        }

        #endregion Constructors

        #region Services

        /// <summary>
        /// Both dialog services are looked up by key in the DevExpress service container, so the
        /// keys must match the names the view registers. Each dialog gets this view model as its
        /// content and binds to the NewSubTheme or NewMapTheme name and description properties.
        /// </summary>
        protected IDialogService SubThemeDialogService => GetService<IDialogService>("dlgSubTheme");
        protected IDialogService MapThemeDialogService => GetService<IDialogService>("dlgMapTheme");

        #endregion Services

        #region Properties

        /// <summary>
        /// Assigned by the view. It owns the message boxes and text symbol editors, and it receives
        /// focus. Every command that shows a progress dialog turns its IsEnabled off and back on,
        /// so it must be set before such a command runs.
        /// </summary>
        public Window CurrentWindow { get; set; }

        /// <summary>
        /// Two-way bound to the sub-theme dialog. CreateSubTheme and CloneSubTheme prefill it with
        /// an auto-assigned ID before showing the dialog, read it after OK, and reset it to empty
        /// on most exit paths.
        /// </summary>
        public string NewSubThemeName { get; set; }

        public string NewSubThemeDescription { get; set; }

        /// <summary>
        /// Bound to the map theme dialog. CreateMapTheme prefills it with an auto-assigned ID;
        /// RenameMapTheme prefills it with the current name, so leaving it unchanged counts as
        /// keeping the name.
        /// </summary>
        public string NewMapThemeName { get; set; }

        public string NewMapThemeDescription { get; set; }

        /// <summary>
        /// Set after a sub-theme is created or cloned, so the bound tree can move its selection to
        /// the new row.
        /// </summary>
        public object CurrentDisplayNodeItem
        {
            get { return GetValue<object>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Always rebuilt whole by LoadThemeData, with one entry for each element type from 0 to 5.
        /// Methods that need a category look it up here by ElementType rather than by position.
        /// </summary>
        public ObservableCollection<DisplayCategoryUI> DisplayCategories
        {
            get { return GetValue<ObservableCollection<DisplayCategoryUI>>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Fixed list of classification method names. The selected entry travels in
        /// ActiveClassificationMethod to ApplyColorScheme.
        /// </summary>
        public ObservableCollection<string> ClassificationMethods
        {
            get { return GetValue<ObservableCollection<string>>(); }
            set { SetValue(value); }
        }

        public ObservableCollection<ColorRampItem> ColorRamps
        {
            get { return GetValue<ObservableCollection<ColorRampItem>>(); }
            set { SetProperty(() => ColorRamps, value); }
        }

        /// <summary>
        /// The setter refreshes MapThemeCaption from the new theme. For example, Name "T1" with an
        /// empty Description gives "T1", and Description "Peak" gives "T1, Peak". Setting null
        /// leaves the old caption in place.
        /// </summary>
        public MapDisplay_MapTheme CurrentMapTheme
        {
            get { return GetProperty(() => CurrentMapTheme); }
            set
            {
                SetProperty(() => CurrentMapTheme, value);

                if (CurrentMapTheme != null)
                {
                    MapThemeCaption = string.IsNullOrEmpty(CurrentMapTheme.Description) ? CurrentMapTheme.Name : $"{CurrentMapTheme.Name}, {CurrentMapTheme.Description}";
                }
            }
        }

        /// <summary>
        /// Replaced by LoadThemeData from the database list. CreateMapTheme appends to it after the
        /// service has created a theme.
        /// </summary>
        public ObservableCollection<MapDisplay_MapTheme> MapThemes
        {
            get { return GetProperty(() => MapThemes); }
            set { SetProperty(() => MapThemes, value); }
        }

        /// <summary>
        /// Chosen from DomainDisplayModes by matching DisplayMode whenever a theme is loaded or
        /// switched. GeneralMapThemeEditValueChanged copies its DisplayMode back into
        /// CurrentMapTheme.
        /// </summary>
        public DomainDisplayDropDownItem CurrentDomainDisplayModeItem
        {
            get { return GetProperty(() => CurrentDomainDisplayModeItem); }
            set { SetProperty(() => CurrentDomainDisplayModeItem, value); }
        }

        /// <summary>
        /// Three fixed entries built by InitializeControls. Entries are matched by DisplayMode, not
        /// by position.
        /// </summary>
        public ObservableCollection<DomainDisplayDropDownItem> DomainDisplayModes
        {
            get { return GetProperty(() => DomainDisplayModes); }
            set { SetProperty(() => DomainDisplayModes, value); }
        }
        
        /// <summary>
        /// The sub-theme shown in the editor. Most commands cast its SubTheme to StandardSubTheme
        /// or ArcGISProSubTheme, after checking the type with "is".
        /// </summary>
        public SubThemeUI ActiveSubThemeUI
        {
            get { return GetProperty(() => ActiveSubThemeUI); }
            set { SetProperty(() => ActiveSubThemeUI, value); }
        }

        /// <summary>
        /// Rebuilt by ResetFields for the active sub-theme's source type. ActiveField and the Field
        /// checks in ApplySubTheme are matched against FieldName in this list.
        /// </summary>
        public ObservableCollection<DisplayFieldDropdownItem> DisplayFields
        {
            get { return GetProperty(() => DisplayFields); }
            set { SetProperty(() => DisplayFields, value); }
        }

        /// <summary>
        /// Two fixed options whose Value codes, 0 and 1, are the SrcType values that ResetFields
        /// accepts and that SetBreaks reads.
        /// </summary>
        public IList<DisplayDataSourceDropdownItem> DisplayDataSource
        {
            get; set;
        }

        /// <summary>
        /// Choices for BreaksCount. SetBreaks treats the chosen count as a request; BreaksCount is
        /// then overwritten with the number of breaks actually produced.
        /// </summary>
        public ObservableCollection<int> ClassCountOptions
        {
            get; set;
        }

        /// <summary>
        /// Text shown for the current map theme. IsMapThemeDirty appends a trailing "*" to it or
        /// removes it.
        /// </summary>
        public string MapThemeCaption
        {
            get { return GetProperty(() => MapThemeCaption); }
            set { SetProperty(() => MapThemeCaption, value); }
        }

        /// <summary>
        /// A true value appends a single "*" to the caption unless one is already there; false cuts
        /// the caption at its last "*". For example, "T1, Peak" becomes "T1, Peak*" and then "T1,
        /// Peak" again. SaveMapTheme clears the flag.
        /// </summary>
        public bool IsMapThemeDirty
        {
            get { return GetValue<bool>(); }
            set
            {
                SetProperty(() => IsMapThemeDirty, value);

                if (value)
                {
                    if (MapThemeCaption.EndsWith("*") == false) MapThemeCaption += "*";
                }
                else
                {
                    if (MapThemeCaption.EndsWith("*"))
                    {
                        MapThemeCaption = MapThemeCaption.Remove(MapThemeCaption.LastIndexOf("*"));
                    }
                }
            }
        }

        public string ContextActivateCaption
        {
            get { return GetProperty(() => ContextActivateCaption); }
            set { SetProperty(() => ContextActivateCaption, value); }
        }

        /// <summary>
        /// Shows the standard sub-theme editor panel. CurrentTreeNodeChanged keeps it and
        /// IsArcGISProSubThemeEnabled mutually exclusive, and turns both off when a category node
        /// is selected.
        /// </summary>
        public bool IsSubThemeEnabled
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsSubThemeEnabled, value); }
        }

        public bool IsArcGISProSubThemeEnabled
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsArcGISProSubThemeEnabled, value); }
        }

        /// <summary>
        /// Tracks whether the active sub-theme is listed in CurrentMapTheme.ActiveSubThemes.
        /// ActivateSubTheme and CurrentTreeNodeChanged keep it in step with that list.
        /// </summary>
        public bool IsActivateItemChecked
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsActivateItemChecked, value); }
        }

        public string CurrentFromColor
        {
            get { return GetValue<string>(); }
            set { SetProperty(() => CurrentFromColor, value); }
        }

        public string CurrentToColor
        {
            get { return GetValue<string>(); }
            set { SetProperty(() => CurrentToColor, value); }
        }

        public bool IsApplyToDomainOnly
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsApplyToDomainOnly, value); }
        }

        /// <summary>
        /// Marks the row dirty only when _isUIReady is true, so loading a sub-theme into the editor
        /// does not flag it as changed.
        /// </summary>
        public bool IsColorChecked
        {
            get { return GetValue<bool>(); }
            set 
            { 
                SetProperty(() => IsColorChecked, value);

                if (_isUIReady && ActiveSubThemeUI != null)
                {
                    ActiveSubThemeUI.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Same dirty rule as IsColorChecked, applied to the size option.
        /// </summary>
        public bool IsSizeChecked
        {
            get { return GetValue<bool>(); }
            set 
            { 
                SetProperty(() => IsSizeChecked, value);

                if (_isUIReady && ActiveSubThemeUI != null)
                {
                    ActiveSubThemeUI.IsDirty = true;
                }
            }
        }

        public bool IsFromSizeEnabled
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsFromSizeEnabled, value); }
        }

        public bool IsToSizeEnabled
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsToSizeEnabled, value); }
        }

        /// <summary>
        /// A checked value writes ColorOption 0 into a standard sub-theme. An unchecked value
        /// writes nothing, which leaves ColorOption to the setter of the other radio button.
        /// </summary>
        public bool IsColorGradientChecked
        {
            get { return GetValue<bool>(); }
            set
            {
                SetProperty(() => IsColorGradientChecked, value);
                if (ActiveSubThemeUI != null && ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme && value)
                {
                    ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).ColorOption = 0;
                }
            }
        }

        /// <summary>
        /// A checked value writes ColorOption 1, the counterpart of IsColorGradientChecked.
        /// CurrentTreeNodeChanged sets both flags from ColorOption, so exactly one of them is
        /// checked when ColorOption is 0 or 1.
        /// </summary>
        public bool IsColorSchemesChecked
        {
            get { return GetValue<bool>(); }
            set
            {
                SetProperty(() => IsColorSchemesChecked, value);
                if (ActiveSubThemeUI != null && ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme && value)
                {
                    ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).ColorOption = 1;
                }
            }
        }

        public bool IsColorSchemesEnabled
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsColorSchemesEnabled, value); }
        }

        /// <summary>
        /// Enabled only while the selected field is numeric. DisplayFieldChanged sets it, because
        /// unique-value breaks take their count from the data rather than from BreaksCount.
        /// </summary>
        public bool IsBreakCountEnabled
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsBreakCountEnabled, value); }
        }

        public bool IsFromColorEnabled
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsFromColorEnabled, value); }
        }

        public bool IsToColorEnabled
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsToColorEnabled, value); }
        }

        public bool IsFlowDirectionEnabled
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsFlowDirectionEnabled, value); }
        }

        /// <summary>
        /// Raised by the break grid validation and by the cell-change handler while the last edited
        /// Break or Size value is not a number. Each successful parse of those cells clears it
        /// again.
        /// </summary>
        public bool IsRenderBreakInvalid
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsRenderBreakInvalid, value); }
        }

        /// <summary>
        /// The ramp that SetBreaks hands to ApplyColorScheme when a numeric field uses ColorOption
        /// 1.
        /// </summary>
        public ColorRampItem ActiveColorRamp
        {
            get { return GetProperty(() => ActiveColorRamp); }
            set { SetProperty(() => ActiveColorRamp, value); }
        }

        public DisplayFieldDropdownItem ActiveField
        {
            get { return GetProperty(() => ActiveField); }
            set { SetProperty(() => ActiveField, value); }
        }

        /// <summary>
        /// Starts at "Natual Breaks", an exact entry of ClassificationMethods, so the combo box
        /// shows a selection. It is passed on under the "classificationMethod" key.
        /// </summary>
        public string ActiveClassificationMethod
        {
            get { return GetProperty(() => ActiveClassificationMethod); }
            set { SetProperty(() => ActiveClassificationMethod, value); }
        }

        /// <summary>
        /// A 60 by 60 patch of the break symbol, rendered by SetSymbolPreview whenever a break row
        /// is selected or edited.
        /// </summary>
        public ImageSource SymbolPreviewImage
        {
            get { return GetProperty(() => SymbolPreviewImage); }
            set { SetProperty(() => SymbolPreviewImage, value); }
        }

        /// <summary>
        /// The getter always asks CHaOutputControl for the current index; the value handed to the
        /// setter is stored through SetProperty and raises a change notification, but reads never
        /// come from it. The apply methods compare this index with 1 to decide whether flow
        /// direction may stay on.
        /// </summary>
        public int ActiveOutputIndex
        {
            get
            {
                return CHaOutputControl.Instance.GetActiveOutputIndex();
            }
            set
            {
                SetProperty(() => ActiveOutputIndex, value);
            }
        }

        /// <summary>
        /// Shows "No Loaded Symbology" or "Loaded " followed by the stored load time for the
        /// selected ArcGIS Pro sub-theme.
        /// </summary>
        public string SymbologyStatusDescription
        {
            get { return GetValue<string>(); }
            set { SetProperty(() => SymbologyStatusDescription, value);  }
        }

        /// <summary>
        /// This flag and the two after it mirror JoinedTables entries with TableIndex 0, 1 and 2 of
        /// the selected ArcGIS Pro sub-theme. Each is true only when exactly one table has that
        /// index.
        /// </summary>
        public bool IsInfoDataChecked
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsInfoDataChecked, value); }
        }

        public bool IsHydDataChecked
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsHydDataChecked, value); }
        }

        public bool IsOutputDataChecked
        {
            get { return GetValue<bool>(); }
            set { SetProperty(() => IsOutputDataChecked, value); }
        }

        /// <summary>
        /// A 60 by 60 patch of the label text symbol, produced by SetLabelPreview.
        /// </summary>
        public ImageSource LabelPreviewImage
        {
            get { return GetProperty(() => LabelPreviewImage); }
            set { SetProperty(() => LabelPreviewImage, value); }
        }

        /// <summary>
        /// True on load only when the sub-theme reads from output (SrcType 1) and has a non-empty
        /// suffix. ShowUnitCheckChanged writes the suffix back from this flag.
        /// </summary>
        public bool IsShowUnitChecked
        {
            get { return GetProperty(() => IsShowUnitChecked); }
            set { SetProperty(() => IsShowUnitChecked, value); }
        }

        /// <summary>
        /// Decimal place choices 0 to 9, the same range InputVerify accepts for DecimalPlacement.
        /// </summary>
        public ObservableCollection<int> DecimalPlacementOptions
        {
            get; set;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Loads all theme data, then selects the sub-theme that WindowClosing last stored under
        /// "Last Display Set". LoadThemeData leaves _isUIReady true, so setting CurrentNode fires
        /// CurrentTreeNodeChanged, which fills the editor. An empty stored name leaves the tree
        /// without a selection.
        /// </summary>
        public void WindowLoaded(TreeViewControl tvc)
        {
            // load all map theme data first.
            LoadThemeData();

            // As the user input sub-theme can be used to replace each other, it doesn't matter which sub-theme which is selected when first time open this dialog.
            // So, will set the last selected sub-theme is selected when the window is opened.
            var subThemeName = HxDll.DataBagGetString(1, "General", "Last Display Set", "");
            if (!string.IsNullOrEmpty(subThemeName))
            {
                foreach (TreeListNode catNode in tvc.Nodes)
                {
                    if (catNode.HasChildren)
                    {
                        // Only the children of each category are searched, and the first match
                        // wins. Both names are upper-cased, so a stored "pipe1" matches a
                        // sub-theme named "Pipe1".
                        TreeListNode subNode = catNode.Nodes.Where(n => n.Content is SubThemeUI && 
                        ((SubThemeUI)((dynamic)n).Content).SubTheme.Name.ToUpper() == subThemeName.ToUpper()).FirstOrDefault();
                        if (subNode != null)
                        {
                            tvc.CurrentNode = subNode;
                            break;
                        }
                    }
                }
            }

            if (this.CurrentWindow != null) this.CurrentWindow.Focus();
        }

        [Command]
        public void WindowClosing(CancelEventArgs e)
        {
            bool needSave = false;
            foreach (var categoryUI in DisplayCategories)
            {
                if (categoryUI.SubThemes != null)
                {
                    foreach (var subThemeUI in categoryUI.SubThemes)
                    {
                        if (subThemeUI.IsDirty)
                        {
                            needSave = true;
                            break;
                        }
                    }
                }
            }

            if (needSave)
            {
                var msgResult = Obvebex.Common.Core.CMsgSrv.SysMsg("Save all unsaved sub-theme settings?", CHaMsgInfo.MsgType.Question, CHaMsgInfo.MsgPlace.Self, MsgBoxStyle.YesNoCancel, false, true, "GarsaLor Pro");
                if (msgResult == MsgBoxResult.Yes) 
                {
                    SaveAllSubTheme();
                }
                else if (msgResult == MsgBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Runs after a Yes or No answer, or when nothing was dirty, so map theme edits are
            // stored even when sub-theme edits are discarded.
            SaveMapTheme();

            // Both names go into data bag slot 1, section "General". WindowLoaded reads "Last
            // Display Set" back on the next opening; rows without a name are not recorded.
            if (CurrentMapTheme != null && string.IsNullOrEmpty(CurrentMapTheme.Name) == false)
            {
                HxDll.Hx_DataBagSaveString(1, "General", "Last Map Theme", CurrentMapTheme.Name);
            }

            if (ActiveSubThemeUI != null && ActiveSubThemeUI.SubTheme != null && 
                string.IsNullOrEmpty(ActiveSubThemeUI.SubTheme.Name) == false)
            {
                HxDll.Hx_DataBagSaveString(1, "General", "Last Display Set", ActiveSubThemeUI.SubTheme.Name);
            }
        }

        [Command]
        public void WindowActivated(EventArgs e)
        {
            CurrentWindow.Focus();
        }

        [Command]
        public void WindowPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                if (ActiveSubThemeUI != null && ActiveSubThemeUI.SubTheme is MapDisplay_ArcGISProSubTheme)
                {
                    HxDll.Hx_RunHelp(new WindowInteropHelper(this.CurrentWindow).Handle, 0xf, 6231);
                }
                else
                {
                    HxDll.Hx_RunHelp(new WindowInteropHelper(this.CurrentWindow).Handle, 0xf, 6230);
                }
            }
            e.Handled = false;
        }

        [Command]
        public void WindowPreviewMouseDown(MouseButtonEventArgs e)
        {
            
        }

        [Command]
        public void TreeLoaded(RoutedEventArgs e)
        {
            if (e.Source != null)
            {
                var tvc = e.Source as TreeViewControl;
                tvc?.ExpandAllNodes();
            }
        }

        [Command]
        public async void CurrentTreeNodeChanged(CurrentNodeChangedEventArgs e)
        {
            if (!_isUIReady) return;

            _isUIReady = false;

            if (e.NewNode == null || e.NewNode.Content == null || !(e.NewNode.Content is SubThemeUI))
            {
                IsSubThemeEnabled = false;
                IsArcGISProSubThemeEnabled = false;
                IsActivateItemChecked = false;

                _isUIReady = true;
                return;
            }

            if (((SubThemeUI)((dynamic)e.NewNode).Content).SubTheme is MapDisplay_StandardSubTheme)
            {
                IsSubThemeEnabled = true;
                IsArcGISProSubThemeEnabled = false;

                // ActiveSubThemeUI must be set before ResetFields, because ResetFields reads its
                // element type and sub-theme kind.
                ActiveSubThemeUI = e.NewNode.Content as SubThemeUI;

                ResetFields(((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).SrcType);
                // Stays null when the sub-theme has no Field, or when its Field is not offered for
                // the current source type.
                ActiveField = DisplayFields.Where(f => ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Field != null && f.FieldName == ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Field).FirstOrDefault();

                if (ActiveSubThemeUI.SubTheme != null && ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme)
                {
                    IsColorGradientChecked = ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).ColorOption == 0 ? true : false;
                    IsColorSchemesChecked = ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).ColorOption == 1 ? true : false;
                }

                if (CurrentMapTheme != null && CurrentMapTheme.ActiveSubThemes != null && 
                    ActiveSubThemeUI != null && ActiveSubThemeUI.SubTheme != null)
                {
                    // The row counts as activated only when exactly one entry of the theme has the
                    // same name. This comparison is case-sensitive, while LoadThemeData compares
                    // lower-cased names.
                    IsActivateItemChecked = CurrentMapTheme.ActiveSubThemes.Where(d => d.Name == ActiveSubThemeUI.SubTheme.Name).Count() == 1 ? true : false;
                } 
                else
                {
                    IsActivateItemChecked = false;
                }

                // Units apply only to output fields (SrcType 1); a non-empty suffix is read as the
                // unit having been switched on.
                IsShowUnitChecked = ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).SrcType == 1 && string.IsNullOrEmpty(((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Surfix) == false;

                await SetLabelPreview();
            }
            else
            {
                IsSubThemeEnabled = false;
                IsArcGISProSubThemeEnabled = true;

                ActiveSubThemeUI = e.NewNode.Content as SubThemeUI;

                var agsSubTheme = ((SubThemeUI)((dynamic)e.NewNode).Content).SubTheme as MapDisplay_ArcGISProSubTheme;
                // Reads the stored load time of the ArcGIS Pro sub-theme to build the status line.
                SymbologyStatusDescription = string.IsNullOrEmpty(agsSubTheme.LastLoadedStr) ? $"No Loaded Symbology" : $"Loaded {agsSubTheme.LastLoadedStr}";

                if (agsSubTheme != null)
                {
                    // Each flag counts the joined tables with one index; two tables with the same
                    // index leave that flag false.
                    IsInfoDataChecked = agsSubTheme.JoinedTables.Where(t => t.TableIndex == 0).Count() == 1;
                    IsHydDataChecked = agsSubTheme.JoinedTables.Where(t => t.TableIndex == 1).Count() == 1;
                    IsOutputDataChecked = agsSubTheme.JoinedTables.Where(t => t.TableIndex == 2).Count() == 1;
                }
            }

            _isUIReady = true;
        }

        /// <summary>
        /// Menu and toolbar entry point. The mode is compared in lower case, and unknown modes do
        /// nothing. "new" on a sub-theme row creates a sibling in its parent category, while "new
        /// custom sub-theme" works only on a category row. "activate" toggles the row's current
        /// state.
        /// </summary>
        public void DisplayItemClick(TreeViewControl tvc, string mode)
        {
            TreeListNode node = tvc.CurrentNode;
            if (node == null || node.Content == null) return;

            switch (mode.ToLower())
            {
                case "new": case "new sub-theme":
                    if (node.Content is DisplayCategoryUI)
                    {
                        CreateSubTheme(node.Content as DisplayCategoryUI);
                    }
                    else if (node.Content is SubThemeUI && node.ParentNode != null && node.ParentNode.Content != null)
                    {                        
                        CreateSubTheme(node.ParentNode.Content as DisplayCategoryUI);
                    }
                    break;
                case "new custom sub-theme":
                    if (node.Content is DisplayCategoryUI)
                    {
                        CreateAGPSubTheme(node.Content as DisplayCategoryUI);
                    }
                    break;
                case "delete":
                    if (node.Content is SubThemeUI)
                    {
                        DeleteSubTheme(node.Content as SubThemeUI);
                    }
                    break;
                case "activate":
                    if (node.Content is SubThemeUI)
                    {
                        // Passes the negated IsActivated, so clicking an active row deactivates it
                        // and clicking an inactive row activates it.
                        ActivateSubTheme(((SubThemeUI)((dynamic)node).Content), !((SubThemeUI)((dynamic)node).Content).IsActivated);
                    }
                    break;
                case "save":
                    if (node.Content is SubThemeUI)
                    {
                        SaveSubTheme(node.Content as SubThemeUI);
                    }
                    break;
                case "save all":
                    SaveAllSubTheme();
                    break;
                case "clone":
                    if (node.Content is SubThemeUI)
                    {
                        CloneSubTheme(node.Content as SubThemeUI);
                    }
                    break;
            }
        }

        [Command]
        public async void RenderBreaksCellValueChanged(CellValueChangedEventArgs e)
        {
            if (e.Row == null || e.Row is MapDisplay_DisplayDataBreaker == false) return;

            var breakItem = e.Row as MapDisplay_DisplayDataBreaker;
            // The default symbol depends on the element type; without one there is nothing to
            // preview, and the edit is not checked or marked dirty.
            CIMSymbol sym = CHaSrvRendererBase.Instance.DefaultSymbol(ActiveSubThemeUI.SubTheme.ElementType);
            if (sym == null) return;

            await SetSymbolPreview(sym, breakItem.Color, breakItem.Size > 0 ? breakItem.Size : 4);

            if (e.Column.FieldName == "Break")
            {
                // Labels are rebuilt only for numeric data; unique-value labels are left as the
                // user typed them.
                if (((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).DataFormat == XDBFieldType.eTypeNumeric)
                {
                    if (e.Value == null || double.TryParse(e.Value.ToString(), out _) == false)
                    {
                        IsRenderBreakInvalid = true;
                        return;
                    }

                    // Converts every break, not just the edited one, into a double array that
                    // feeds ComputeBreakLabels.
                    var resultArr = (from b in ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Breakers 
                                     select Convert.ToDouble(b.Break)).ToArray();

                    var sArr = new string[resultArr.Length];
                    int dp = HxDll.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace); // decimal placement number

                    // Labels are computed for the whole breaks array so each label can use its
                    // neighbouring break. The decimal places come from their system setting.
                    MapDisplayUtil.ComputeBreakLabels(ref sArr, resultArr.Cast<object>().ToArray(), ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).DataFormat, dp, ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).Surfix);
                    // Copies the computed labels back by position, so label n always belongs to
                    // break n.
                    for (int n = 0; n < ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Breakers.Count; n++)
                    {
                        ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Breakers[n].Label = sArr[n];
                    }
                }

                IsRenderBreakInvalid = false;
            }
            else if (e.Column.FieldName == "Size")
            {
                if (e.Value == null || double.TryParse(e.Value.ToString(), out _) == false)
                {
                    IsRenderBreakInvalid = true;
                    return;
                }

                IsRenderBreakInvalid = false;
            }

            ActiveSubThemeUI.IsDirty = true;
        }

        [Command]
        public async void RenderBreaksSelectedItemChanged(SelectedItemChangedEventArgs e)
        {
            if (e.NewItem == null || e.NewItem is MapDisplay_DisplayDataBreaker == false) return;

            var breakItem = e.NewItem as MapDisplay_DisplayDataBreaker;
            CIMSymbol sym = CHaSrvRendererBase.Instance.DefaultSymbol(ActiveSubThemeUI.SubTheme.ElementType);
            if (sym == null) return;

            await SetSymbolPreview(sym, breakItem.Color, breakItem.Size > 0 ? breakItem.Size : 4);
        }

        [Command]
        public void ValidateBreaksCell(RowCellValidationArgs e)
        {
            IsRenderBreakInvalid = false;

            if (e.FieldName != "Break" && e.FieldName != "Size") return;

            try
            {
                if (ActiveSubThemeUI != null && ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).DataFormat == XDBFieldType.eTypeNumeric)
                {
                    if (e.NewValue == null || double.TryParse(e.NewValue.ToString(), out _) == false)
                    {
                        IsRenderBreakInvalid = true;
                        e.Result = "Please enter a number for the break.";
                        return;
                    }
                }

                IsRenderBreakInvalid = false;
            }
            catch
            {
                IsRenderBreakInvalid = true;
            }
        }

        /// <summary>
        /// Converts the hex color to an OLE color, applies color and size to the symbol, and then
        /// renders the preview inside QueuedTask.Run, the ArcGIS Pro worker thread used for CIM
        /// work.
        /// </summary>
        private async Task SetSymbolPreview(CIMSymbol sym, string hexColor, double size)
        {
            if (ActiveSubThemeUI == null || ActiveSubThemeUI.SubTheme == null) return;

            int oleColor = MapDisplayUtil.HexToOleColor(hexColor);
            sym = await CHaRenderer.SetSymbol(sym, size, oleColor);
            await QueuedTask.Run(() =>
            {
                SymbolStyleItem style = new SymbolStyleItem { Symbol = sym, PatchWidth = 60, PatchHeight = 60 };
                SymbolPreviewImage = style.PreviewImage;
            });
        }

        [Command]
        public async void SetBreaks()
        {
            if (ActiveSubThemeUI == null || ActiveSubThemeUI.SubTheme == null) return;
            if (string.IsNullOrWhiteSpace(((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).Field)) return;
            ProgressDialog progDlg = null;

            try
            {
                CurrentWindow.IsEnabled = false;
                progDlg = new ProgressDialog("Setting class breaks...", true);
                progDlg.Show();

                // Retrieve unique or numeric values from database.
                IMapDisplayStrategy strategy;
                // The strategy follows the configured map display workflow: the standard one, or
                // the one that reads from a plugin data source.
                if (CHaMapSrv.Instance.GetMapDisplayWorkflow() == MapDisplayWorkflowType.Standard) strategy = new StandardMapDisplay(null);
                else strategy = new StandardMapDisplayPluginDataSource(null);
                MapDisplayContext context = new MapDisplayContext(strategy);

                int src = 0;
                string lgcname = string.Empty;
                var csh = new CHaStrHandle();
                // Maps the sub-theme source to the data code. Output fields (SrcType 1) become
                // source 2 with the field name as given; for database fields the table part
                // decides. For example, "HYDJUNC.PRESSURE" gives source 1 and "PRESSURE", and
                // "JUNCTION.ELEV" gives source 0 and "ELEV".
                if (((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).SrcType == 1)
                {
                    src = 2;
                    lgcname = ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Field;
                }
                else
                {
                    string tableName = csh.GetFirstToken(((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Field, ".");
                    // The table name is matched case-sensitively by substring, so any table name
                    // containing "HYD" or "DEMAND" selects source 1.
                    if (tableName.IndexOf("HYD") > -1 || tableName.IndexOf("DEMAND") > -1)
                    {
                        src = 1;
                    }
                    else
                    {
                        src = 0;
                    }
                    lgcname = csh.AfterFirstToken(((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Field, ".");
                }

                if (((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).DataFormat == XDBFieldType.eTypeNumeric)
                {
                    // Get the Breaks using standard classifiction algorithm provided by NorvaTix
                    var breakers = new List<MapDisplay_DisplayDataBreaker>();
                    // Asks the strategy for BreaksCount class breaks. The result may hold fewer
                    // values; the count written back below is the actual one.
                    var results = await context.GetClassBreakArray(ActiveSubThemeUI.SubTheme.ElementType, src, lgcname, ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).BreaksCount);

                    if (results != null && results.Length > 0)
                    {
                        var colorArr = new int[results.Length];
                        var sizeArr = new double[results.Length];
                        var labelArr = new string[results.Length];
                        int dp;

                        // Sizes step from FromSize to ToSize across the breaks when sizing is on;
                        // otherwise every break gets FromSize. IsSizeEnabled is nullable, and
                        // .Value reads it directly.
                        if (((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).IsSizeEnabled.Value)
                        {
                            MapDisplayUtil.RampSizes(ref sizeArr, ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).FromSize, ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).ToSize);
                        }
                        else
                        {
                            sizeArr = Enumerable.Repeat(((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).FromSize, sizeArr.Length).ToArray();
                        }

                        if (((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).IsColorEnabled.Value)
                        {
                            if (((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).ColorOption == 0)
                            {
                                // ColorOption 0 ramps from FromColor to ToColor, filling one OLE
                                // color for each break.
                                CHaRenderer.UtilRampColors(ref colorArr, MapDisplayUtil.HexToOleColor(((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).FromColor), MapDisplayUtil.HexToOleColor(((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).ToColor));
                            }
                            else
                            {
                                // ColorOption 1 hands the work to ApplyColorScheme and returns
                                // here, so this method builds no breakers and leaves Breakers as
                                // they were.
                                await ApplyColorScheme(ActiveColorRamp.ColorRamp);
                                return;
                            }
                        }
                        else
                        {
                            // With color off, every break gets FromColor.
                            colorArr = Enumerable.Repeat(MapDisplayUtil.HexToOleColor(((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).FromColor), colorArr.Length).ToArray();
                        }

                        dp = HxDll.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace); // decimal placement number
                        // Labels come from the whole result array, so each label can refer to its
                        // neighbouring break, formatted with the system decimal setting and the
                        // sub-theme's suffix.
                        MapDisplayUtil.ComputeBreakLabels(ref labelArr, results.Cast<object>().ToArray(), ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).DataFormat, dp, ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).Surfix);

                        // Builds one breaker for each result value, taking color, size and label
                        // from the arrays at the same index.
                        for (int n = 0; n < results.Length; n++)
                        {
                            var breaker = new MapDisplay_DisplayDataBreaker
                            {
                                Break = results[n],
                                Color = MapDisplayUtil.OleToHexColor(colorArr[n]),
                                Size = sizeArr[n],
                                Label = labelArr[n],
                            };
                            breakers.Add(breaker);
                        }
                    }

                    ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).Breakers = null;
                    ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).Breakers = new ObservableCollection<MapDisplay_DisplayDataBreaker>(breakers);
                    ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).BreaksCount = breakers.Count;
                    // The list is not reused after its contents are copied into the new
                    // ObservableCollection.
                    breakers = null;
                }
                else
                {
                    var uniqueBreakers = new List<MapDisplay_DisplayDataBreaker>();
                    // Non-numeric fields get one break per distinct value. This call is
                    // synchronous, unlike the numeric path.
                    object[] results = context.GetUniqueValueArray(ActiveSubThemeUI.SubTheme.ElementType, src, lgcname, ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).DataFormat);

                    if (results != null && results.Length > 0)
                    {
                        var colorArr = new int[results.Length];
                        // Fills one random color for each unique value; sizes below all use
                        // FromSize.
                        CHaRenderer.UtilRndColors(ref colorArr, 0);
                        for (int n = 0; n < results.Length; n++)
                        {
                            // The trimmed value serves as both the break and its label, so a value
                            // with padding such as "PVC  " shows as "PVC".
                            var breaker = new MapDisplay_DisplayDataBreaker
                            {
                                Break = CHaStrHandle.StrTrim(results[n]),
                                Color = MapDisplayUtil.OleToHexColor(colorArr[n]),
                                Size = ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).FromSize,
                                Label = CHaStrHandle.StrTrim(results[n]),
                            };
                            uniqueBreakers.Add(breaker);
                        }
                    }

                    ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).Breakers = null;
                    ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).Breakers = new ObservableCollection<MapDisplay_DisplayDataBreaker>(uniqueBreakers);
                    ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).BreaksCount = uniqueBreakers.Count;
                }
            } 
            catch (Exception ex)
            {
                // Any failure while reading breaks is shown as one message; the breaks that
                // existed before are kept.
                Obvebex.Common.Core.CMsgSrv.SysMsg("Read class breaks error: " + ex.Message, CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.Self, MsgBoxStyle.Information, false, true, "GarsaLor Pro");
            }
            finally
            {
                // Runs on every exit path, including the early return for color schemes, so the
                // window never stays disabled.
                CurrentWindow.IsEnabled = true;
                progDlg?.Hide();
                progDlg?.Dispose();
            }
        }

        [Command]
        public async void ClearBreaks()
        {
            if (ActiveSubThemeUI == null || ActiveSubThemeUI.SubTheme == null) return;

            ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).Breakers = new ObservableCollection<MapDisplay_DisplayDataBreaker>();
            ActiveSubThemeUI.IsDirty = true;
        }

        /// <summary>
        /// Settings are read before the queued task starts. Inside it the text symbol comes from
        /// LabelSetting unless UseAdvancedTextSymbol is true; when the advanced load returns null,
        /// the symbol falls back to one built from LabelSetting, so the preview always has a
        /// symbol.
        /// </summary>
        private async Task SetLabelPreview()
        {
            if (ActiveSubThemeUI == null || ActiveSubThemeUI.SubTheme == null) return;

            CIMTextSymbol textSymbol = null;
            var labelSetting = ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).LabelSetting;
            var useAdvTxtSymbol = ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).UseAdvancedTextSymbol;

            await QueuedTask.Run(async () =>
            {
                // GetValueOrDefault turns a null flag into false, so sub-themes without the
                // setting use the LabelSetting symbol.
                if (!useAdvTxtSymbol.GetValueOrDefault())
                {
                    textSymbol = CHaSrvMapDisplay.Instance.GetTextSymbol(labelSetting);
                }
                else
                {
                    textSymbol = await CHaSrvMapDisplay.Instance.LoadAdvancedTextSymbol(ActiveSubThemeUI.SubTheme as MapDisplay_StandardSubTheme);
                }

                if (textSymbol == null)
                {
                    textSymbol = CHaSrvMapDisplay.Instance.GetTextSymbol(labelSetting);
                }

                SymbolStyleItem style = new SymbolStyleItem { Symbol = textSymbol, PatchWidth = 60, PatchHeight = 60 };
                LabelPreviewImage = style.PreviewImage;
            });
        }

        [Command]
        public async void OpenTextSymbol()
        {
            if (ActiveSubThemeUI == null || ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme == false) return;

            CHaSrvMapDisplay.Instance.SetTextSymbol((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme), CurrentWindow);
            await SetLabelPreview();

            ActiveSubThemeUI.IsDirty = true;
        }

        [Command]
        public async void OpenTextPlacement()
        {
            if (ActiveSubThemeUI == null || ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme == false) return;

            ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).LabelSetting = CHaSrvMapDisplay.Instance.SetTextPlacement(ActiveSubThemeUI.SubTheme.ElementType, ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).LabelSetting, CurrentWindow);
            ActiveSubThemeUI.IsDirty = true;
        }

        [Command]
        public void ShowUnitCheckChanged(EditValueChangedEventArgs e)
        {
            if (ActiveSubThemeUI == null || ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme == false) return;

            if (((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).SrcType == 1)
            {
                if (IsShowUnitChecked)
                {
                    ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Surfix = ActiveField != null ? ActiveField.FieldUnit : "";
                }
                else
                {
                    ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Surfix = "";
                }
            }

            if (_isUIReady)
            {
                ActiveSubThemeUI.IsDirty = true;
            }
        }

        [Command]
        public void CreateMapTheme()
        {
            NewMapThemeName = CHaSrvMapDisplay.Instance.GetAutoAssignedID(39);
            NewMapThemeDescription = "New Description";

            if (MapThemeDialogService.ShowDialog(MessageButton.OKCancel, "New Map Theme", this) == MessageResult.OK)
            {
                if (!string.IsNullOrEmpty(NewMapThemeName))
                {
                    if (CHaSrvMapDisplay.Instance.IsMapThemeNameExists(NewMapThemeName))
                    {
                        Obvebex.Common.Core.CMsgSrv.SysMsg("Map theme " + NewMapThemeName + " already exists! Please use another name.", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.Self, MsgBoxStyle.Information, false, true, "GarsaLor Pro");
                        return;
                    }

                    if (CHaSrvMapDisplay.Instance.IsNameValid(NewMapThemeName, "Map Theme") == false)
                    {
                        return;
                    }

                    // New themes start with six hidden visibilities, no active sub-themes, and
                    // domain display set to the entire model.
                    var theme = new MapDisplay_MapTheme
                    {
                        Name = NewMapThemeName,
                        Description = NewMapThemeDescription,
                        Visibilities = Enumerable.Repeat(false, 6).ToList(),
                        ActiveSubThemes = new List<MapDisplay_SubTheme>(),
                        IsApplyDomainOnly = false,
                        DomainDisplayMode = DomainDisplayMode.Entire,
                    };

                    if (CHaSrvMapDisplay.Instance.CreateMapTheme(theme))
                    {
                        CHaMapIDSuggest.IDConsumed(39, NewMapThemeName);
                        MapThemes.Add(theme);
                        CurrentMapTheme = theme;
                    }                    

                    // The dialog fields are cleared whether or not CreateMapTheme succeeded.
                    NewMapThemeName = string.Empty;
                    NewMapThemeDescription = string.Empty;
                }
            }
        }

        [Command]
        public void SaveMapTheme()
        {
            if (CurrentMapTheme == null) return;

            CHaSrvMapDisplay.Instance.UpdateMapTheme(CurrentMapTheme);
            IsMapThemeDirty = false;
        }

        [Command]
        public void RenameMapTheme()
        {
            if (CurrentMapTheme == null) return;

            string prvName = CurrentMapTheme.Name;
            NewMapThemeName = CurrentMapTheme.Name;
            NewMapThemeDescription = CurrentMapTheme.Description;

            if (MapThemeDialogService.ShowDialog(MessageButton.OKCancel, "Rename Map Theme", this) == MessageResult.OK)
            {
                if (!string.IsNullOrEmpty(NewMapThemeName))
                {
                    if (NewMapThemeName != prvName && CHaSrvMapDisplay.Instance.IsMapThemeNameExists(NewMapThemeName))
                    {
                        Obvebex.Common.Core.CMsgSrv.SysMsg("Map theme " + NewMapThemeName + " already exists! Please use another name.", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.Self, MsgBoxStyle.Information, false, true, "GarsaLor Pro");
                        NewMapThemeName = string.Empty;
                        NewMapThemeDescription = string.Empty;
                        return;
                    }

                    if (CHaSrvMapDisplay.Instance.IsNameValid(NewMapThemeName, "Map Theme") == false)
                    {
                        NewMapThemeName = string.Empty;
                        NewMapThemeDescription = string.Empty;
                        return;
                    }

                    CHaSrvMapDisplay.Instance.RenameMapTheme(CurrentMapTheme, NewMapThemeName, NewMapThemeDescription);

                    CurrentMapTheme.Name = NewMapThemeName;
                    CurrentMapTheme.Description = NewMapThemeDescription;

                    MapThemeCaption = string.IsNullOrEmpty(CurrentMapTheme.Description) ? CurrentMapTheme.Name : $"{CurrentMapTheme.Name}, {CurrentMapTheme.Description}";

                    NewMapThemeName = string.Empty;
                    NewMapThemeDescription = string.Empty;
                }
            }
        }

        [Command]
        public async System.Threading.Tasks.Task ResetMapTheme()
        {
            MapDisplayContext dpContext = new MapDisplayContext(new StandardMapDisplay(new Dictionary<string, object>()));
            await dpContext.RemoveAllThemeDisplay();

            CHaMapSrv.Instance.SrvGeodatabaseSync.DeleteGeodatabase();
            CHaSrvMapDisplay.Instance.ClearInMemoryDatabaseTables();
        }

        [Command]
        public void MapThemeChanged(RoutedEventArgs args)
        {
            if (!_isUIReady) return;

            SaveMapTheme(); // save the current map theme first

            _isUIReady = false;

            BarEditItem be = args.Source as BarEditItem;
            if (be == null) return;

            if (be.EditValue is MapDisplay_MapTheme)
            {
                CurrentMapTheme = be.EditValue as MapDisplay_MapTheme;
                IsApplyToDomainOnly = CurrentMapTheme.IsApplyDomainOnly;
                CurrentDomainDisplayModeItem = DomainDisplayModes.Where(d => d.DisplayMode == CurrentMapTheme.DomainDisplayMode).FirstOrDefault();
                ResetSubThemes(CurrentMapTheme);
            }

            _isUIReady = true;
        }

        [Command]
        public async void ApplyMapTheme()
        {
            var map = CHaMapSrv.Instance.GetAoFocusMap();
            if (map == null) return;
            if (CurrentMapTheme == null) return;
            ProgressDialog progDlg = null;

            try
            {
                CurrentWindow.IsEnabled = false;
                progDlg = new ProgressDialog("Apply ArcGIS Pro SubTheme...", false);
                progDlg.Show();

                await QueuedTask.Run(() =>
                {
                    // The group layer is matched by name without regard to case and removed on the
                    // worker thread before anything is redrawn.
                    var groupLayer = map.GetLayersAsFlattenedList().OfType<GroupLayer>().Where(gl => gl.Name.ToUpper() == "Map Theme".ToUpper()).FirstOrDefault();
                    if (groupLayer != null)
                    {
                        map.RemoveLayer(groupLayer);
                    }
                });

                var activeSubThemes = new List<MapDisplay_SubTheme>();
                foreach (var categoryUI in DisplayCategories)
                {
                    if (categoryUI != null && categoryUI.SubThemes != null)
                    {
                        // Takes the first activated row, so each category adds at most one
                        // sub-theme.
                        var subThemeUI = categoryUI.SubThemes.Where(d => d.IsActivated).FirstOrDefault();
                        if (subThemeUI != null && subThemeUI.SubTheme != null)
                        {
                            if (subThemeUI.SubTheme is MapDisplay_StandardSubTheme  && ((MapDisplay_StandardSubTheme)(subThemeUI.SubTheme)).Field != null)
                            {
                                // For element type 5 with output index 1, flow direction is turned
                                // off on the sub-theme itself before it is applied.
                                if (subThemeUI.SubTheme.ElementType == 5 && ActiveOutputIndex == 1)
                                {
                                    ((MapDisplay_StandardSubTheme)(subThemeUI.SubTheme)).IsShowFlowDirection = false;
                                }

                                activeSubThemes.Add(subThemeUI.SubTheme);
                                CHaSrvMapDisplay.Instance.SetActiveSubTheme(subThemeUI.SubTheme);
                            }
                            else if (subThemeUI.SubTheme is MapDisplay_ArcGISProSubTheme && 
                                CHaSrvMapDisplay.Instance.IsArcGISSubThemeReady((MapDisplay_ArcGISProSubTheme)(subThemeUI.SubTheme)) == true)
                            {
                                activeSubThemes.Add(subThemeUI.SubTheme);
                                CHaSrvMapDisplay.Instance.SetActiveSubTheme(subThemeUI.SubTheme);
                            }
                        }
                    }
                }

                CurrentMapTheme.ActiveSubThemes = activeSubThemes;
                await CHaMapSrv.Instance.SrvRenderer.UpdateMap(CurrentMapTheme);

                // Closes the dialog through the DevExpress window service; if no service is
                // registered, the window stays open.
                var currentWindowService = this.GetService<ICurrentWindowService>();
                currentWindowService?.Close();
            }
            catch
            {
 
            }
            finally
            {
                if (progDlg != null)
                {
                    progDlg.Hide();
                    progDlg.Dispose();
                }

                CurrentWindow.IsEnabled = true;
            }
        }

        public void InitializeControls()
        {
            InitializeIconResources();

            DomainDisplayModes = new ObservableCollection<DomainDisplayDropDownItem>()
            {
                new DomainDisplayDropDownItem { DisplayMode = DomainDisplayMode.Entire, Description = "Entire Model" },
                new DomainDisplayDropDownItem { DisplayMode = DomainDisplayMode.SymbologyWithDomain, Description = "Symbology with Domain" },
                new DomainDisplayDropDownItem { DisplayMode = DomainDisplayMode.DomainOnly, Description = "Domain Only" },
            };

            DisplayDataSource = new List<DisplayDataSourceDropdownItem>()
            {
                new DisplayDataSourceDropdownItem
                {
                    DisplayName = "Database",
                    Value = 0
                },
                new DisplayDataSourceDropdownItem
                {
                    DisplayName = "Output",
                    Value = 1
                }
            };

            // Allowed class counts: 1 to 10, then 20, 25, 30, 40 and 50.
            ClassCountOptions = new ObservableCollection<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 20, 25, 30, 40, 50 };

            ClassificationMethods = new ObservableCollection<string>()
            {
                "Equal Interval", "Natual Breaks", "Quantile", "Standard Deviation"
            };

            ActiveClassificationMethod = "Natual Breaks";

            DecimalPlacementOptions = new ObservableCollection<int>()
            {
                0, 1, 2, 3, 4 ,5, 6, 7, 8, 9
            };
        }

        public void LoadThemeData()
        {
            _isUIReady = false;

            var DbThemes = CHaSrvMapDisplay.Instance.LoadAllMapThemes();

            MapThemes = new ObservableCollection<MapDisplay_MapTheme>(DbThemes);
            // Finds the database copy of the current theme by lower-cased name; when no copy
            // matches, CurrentMapTheme becomes null and no row is marked activated.
            CurrentMapTheme = MapThemes.Where(m => m.Name.ToLower() == CurrentMapTheme.Name.ToLower()).FirstOrDefault();
            if (CurrentMapTheme != null)
            {
                IsApplyToDomainOnly = CurrentMapTheme.IsApplyDomainOnly;
                CurrentDomainDisplayModeItem = DomainDisplayModes.Where(d => d.DisplayMode == CurrentMapTheme.DomainDisplayMode).FirstOrDefault();
            }

            var standardSubTehems = CHaSrvMapDisplay.Instance.LoadAllStandardSubThemes();
            var agsSubThemes = CHaSrvMapDisplay.Instance.LoadAllArcGISProSubThemes();

            var categories = new List<DisplayCategoryUI>();
            // Builds all six categories, 0 to 5, even those that have no sub-themes.
            for (int i = 0; i <= 5; i ++)
            {
                var subThemes = new List<SubThemeUI>();
                if (standardSubTehems != null)
                {
                    foreach (var standard in standardSubTehems.Where(s => s.ElementType == i).ToList())
                    {
                        if (standard != null)
                        {
                            var activated = false;
                            if (CurrentMapTheme != null && CurrentMapTheme.ActiveSubThemes != null)
                            {
                                activated = CurrentMapTheme.ActiveSubThemes.Where(d => d.Name.ToLower() == standard.Name.ToLower()).Count() == 1 ? true : false;
                            }

                            var subTheme = new SubThemeUI
                            {
                                Name = standard.Name,
                                SubTheme = standard,
                                IsActivated = activated,
                                ImageFieldPath = activated ? _activatedSubThemeArr : _inactivatedSubThemeArr
                            };
                            subThemes.Add(subTheme);
                        }
                    }
                }

                if (agsSubThemes != null)
                {
                    foreach (var agp in agsSubThemes.Where(s => s.ElementType == i).ToList())
                    {
                        if (agp != null)
                        {
                            var activated = false;
                            if (CurrentMapTheme != null && CurrentMapTheme.ActiveSubThemes != null)
                            {
                                activated = CurrentMapTheme.ActiveSubThemes.Where(d => d.Name.ToLower() == agp.Name.ToLower()).Count() == 1 ? true : false;
                            }

                            var subTheme = new SubThemeUI
                            {
                                Name = agp.Name,
                                SubTheme = agp,
                                IsActivated = activated,
                                ImageFieldPath = activated ? _activatedAGSSubThemeArr : _inactivatedAGSSubThemeArr
                            };
                            subThemes.Add(subTheme);
                        }
                    }
                }

                // The category caption comes from the element type's layer name, and ElementType
                // is the key every later category lookup uses.
                var categoryUI = new DisplayCategoryUI
                {
                    Name = CHaModelBaseSrv.Instance.ElmType2LayerName(i),
                    ElementType = i,
                    SubThemes = new ObservableCollection<SubThemeUI>(subThemes),
                    ImageFieldPath = _mapThemeArr
                };

                categories.Add(categoryUI);
            }

            DisplayCategories = new ObservableCollection<DisplayCategoryUI>(categories);

            _isUIReady = true;
        }

        [Command]
        public async void LoadCurrentSymbol()
        {
            if (ActiveSubThemeUI == null || 
                ActiveSubThemeUI.SubTheme is MapDisplay_ArcGISProSubTheme == false) return;

            var subTheme = (MapDisplay_ArcGISProSubTheme)(ActiveSubThemeUI.SubTheme);

            await QueuedTask.Run(async () => {
                var groupLayer = CHaLayerSrv.GetGroupLayer(MapView.Active.Map, "Map Theme", 0, null, true);
                var prifix = CHaModelBaseSrv.Instance.GetStringElmType(subTheme.ElementType);
                // The layer is found by the title "<element prefix> Display" inside the "Map
                // Theme" group. Element type 5 looks for a polyline layer; all others look for a
                // point layer.
                var featureLayer = CHaLayerSrv.GetFeatureLayerByLayerTitle(MapView.Active.Map, $"{prifix} Display", groupLayer, 
                    subTheme.ElementType == 5 ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPoint);
                
                if(featureLayer != null)
                {
                    var isProcess = true;
                    if (CHaSrvMapDisplay.Instance.IsArcGISSubThemeReady(subTheme))
                    {
                        ((DispatcherObject)(Application.Current)).Dispatcher.Invoke(() => {
                            var res = System.Windows.MessageBox.Show(CurrentWindow, 
                                Properties.Resources.STR_WARN_OVERWRITE_ACT_SETTING, 
                                "GarsaLor Pro", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                            isProcess = res == MessageBoxResult.Yes;
                        });
                    }
                    
                    if (isProcess)
                    {
                        var userWkDir = CHaPrjSrv.GetPrjDBPath();
                        // The file lives under the project database folder in "MapDisp", named
                        // after the sub-theme, so a later save for the same sub-theme overwrites
                        // it.
                        var requestPath = $"{userWkDir}\\{"MapDisp"}\\{subTheme.Name}.lyrx";

                        // create new stardalone lyrx file
                        subTheme.LyrxFile = requestPath;
                        // The load time is stored in "yyyy-MM-dd HH:mm:ss" form; the status line
                        // shows this text.
                        subTheme.LastLoadedStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                        if (await CHaSrvMapDisplay.Instance.SaveLyrxFile(subTheme, featureLayer))
                        {
                            SymbologyStatusDescription = $"Loaded {subTheme.LastLoadedStr}";
                        }
                        else
                        {
                            Obvebex.Common.Core.CMsgSrv.SysMsg("Create lyrx file error!", CHaMsgInfo.MsgType.Critical, CHaMsgInfo.MsgPlace.Self, MsgBoxStyle.Exclamation, false, true, "GarsaLor Pro");
                        }
                    }
                }
                else
                {
                    ((DispatcherObject)(Application.Current)).Dispatcher.Invoke(() =>
                    {
                        // Shown when the map has no display layer for this element type, so there
                        // is nothing to capture.
                        System.Windows.MessageBox.Show(CurrentWindow, Properties.Resources.STR_AGS_NO_MAPDISP_LAYER, "GarsaLor Pro", MessageBoxButton.OK, MessageBoxImage.Error);
                    });
                }
            });
        }

        [Command]
        public void DataSourceChanged(EditValueChangedEventArgs e)
        {
            if (!_isUIReady || ActiveSubThemeUI == null || 
                ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme == false || 
                (MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme) == null) return;

            ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).SrcType = Convert.ToInt32(e.NewValue);
            ResetFields(((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).SrcType);
            if(DisplayFields.Count > 0)
            {
                ActiveField = DisplayFields.Where(d => d.FieldType == XDBFieldType.eTypeNumeric).FirstOrDefault();
            }
            else
            {
                ClearBreaks();
            }

            ActiveSubThemeUI.IsDirty = true;
        }

        [Command]
        public void DisplayFieldChanged(EditValueChangedEventArgs e)
        {
            var fieldItem = e.NewValue as DisplayFieldDropdownItem;
            if (fieldItem == null) return;

            if (fieldItem.FieldType == XDBFieldType.eTypeNumeric)
            {
                IsFromColorEnabled = true;
                IsBreakCountEnabled = true;
            }
            else
            {
                IsFromColorEnabled = false;
                IsBreakCountEnabled = false;
            }

            if (!_isUIReady || ActiveSubThemeUI == null ||
                ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme == false ||
                (MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme) == null) return;

            ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Field = CHaStrHandle.StrTrim(fieldItem.FieldName);
            ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).DataFormat = fieldItem.FieldType;
            ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Heading = fieldItem.FieldDescription;
            ActiveField = fieldItem;
            IsShowUnitChecked = false;

            ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).IsShowLabel = false;
            ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Prefix = "";
            ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Surfix = "";

            SetBreaks();

            ActiveSubThemeUI.IsDirty = true;
        }

        [Command]
        public void GeneralEditValueChanged(EditValueChangedEventArgs e)
        {
            if (!_isUIReady || ActiveSubThemeUI == null || 
                ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme == false || 
                (MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme) == null) return;

            ActiveSubThemeUI.IsDirty = true;
        }

        [Command]
        public void GeneralMapThemeEditValueChanged(RoutedEventArgs e)
        {
            if (!_isUIReady || CurrentMapTheme == null) return;

            CurrentMapTheme.DomainDisplayMode = CurrentDomainDisplayModeItem.DisplayMode;
            CurrentMapTheme.IsApplyDomainOnly = IsApplyToDomainOnly;
        }

        [Command]
        public void NumberEditValueChanged(EditValueChangedEventArgs e)
        {
            if (!_isUIReady || ActiveSubThemeUI == null || 
                ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme == false || 
                (MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme) == null) return;
            if (e.NewValue == null) return;

            double result = 0;
            if (double.TryParse(e.NewValue.ToString(), out result) == false)
            {
                Obvebex.Common.Core.CMsgSrv.SysMsg("Please enter a number.", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.Self, MsgBoxStyle.Information, false, true, "GarsaLor Pro");
                e.Handled = false;
                return;
            }

            ActiveSubThemeUI.IsDirty = true;
        }

        [Command]
        public async void ColorSchemeChanged(EditValueChangedEventArgs args)
        {
            if (ActiveSubThemeUI == null ||
                ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme == false || 
                (MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme) == null) return;
            if (MapView.Active == null || MapView.Active.Map == null) return;

            ColorRampItem colorRampItem = args.NewValue as ColorRampItem;
        }

        [Command]
        public void RenderTypeCheckChanged(RoutedEventArgs e)
        {
            if (ActiveSubThemeUI != null && 
                ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme && (MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme) != null &&
                ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).IsColorEnabled.Value)
            {
                if (IsColorGradientChecked)
                {
                    IsFromColorEnabled = true;
                    IsToColorEnabled = true;
                    IsColorSchemesEnabled = false;
                    ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).ColorOption = 0;
                }
                else if (IsColorSchemesChecked)
                {
                    IsFromColorEnabled = false;
                    IsToColorEnabled = false;
                    IsColorSchemesEnabled = true;
                    ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).ColorOption = 1;
                }
            }
            else
            {
                IsFromColorEnabled = false;
                IsToColorEnabled = false;
                IsColorSchemesEnabled = false;
                // Through its setter this also writes ColorOption 0 into a standard sub-theme, so
                // switching color off resets the stored option as well.
                IsColorGradientChecked = true;
                IsColorSchemesChecked = false;
            }

            if (ActiveSubThemeUI != null && 
                ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme &&
                ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).IsSizeEnabled.Value)
            {
                IsFromSizeEnabled = true;
                IsToSizeEnabled = true;
            }
            else
            {
                IsFromSizeEnabled = false;
                IsToSizeEnabled = false;
            }

            if (ActiveSubThemeUI != null && _isUIReady)
            {
                ActiveSubThemeUI.IsDirty = true;
            }
        }

        [Command]
        public void AdvancedSymbolOptionChanged(RoutedEventArgs e)
        {
            GeneralEditValueChanged(null);
        }

        [Command]
        public async void ApplySubTheme()
        {
            if (ActiveSubThemeUI == null || ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme == false) return;

            if (((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).ElementType < 0 || 
                ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).ElementType > 5) return;
            if (DisplayFields == null || DisplayFields.Count == 0) return;
            if (DisplayFields.Where(f => ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Field != null && 
                    f.FieldName == ((MapDisplay_StandardSubTheme)(ActiveSubThemeUI.SubTheme)).Field).FirstOrDefault() == null) return;
            ProgressDialog progDlg = null;

            try
            {
                progDlg = new ProgressDialog("Apply Standard SubTheme...", false);
                progDlg.Show();
                CurrentWindow.IsEnabled = false;

                // Skipped only for element type 5 with flow direction on and an output index other
                // than 1. In that case flow direction is kept, and the sub-theme may be applied
                // with no breaks. Every other sub-theme has flow direction turned off and must
                // have a Field and at least one break.
                if (((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).ElementType != 5 || 
                    ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).IsShowFlowDirection == false || 
                    ActiveOutputIndex == 1)
                {
                    ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).IsShowFlowDirection = false;

                    if (string.IsNullOrWhiteSpace(((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).Field)) return;
                    if (((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).Breakers == null || 
                        ((MapDisplay_StandardSubTheme)ActiveSubThemeUI.SubTheme).Breakers.Count == 0) return;
                }

                // The sub-theme is stored first; SaveSubTheme clears IsDirty only when the service
                // reports success. ActivateSubTheme then makes it the only active row of its
                // category, and the map theme is saved with that choice.
                SaveSubTheme(ActiveSubThemeUI);
                
                ActivateSubTheme(ActiveSubThemeUI);
                
                SaveMapTheme();

                var categoryUI = DisplayCategories.Where(c => c.ElementType == ActiveSubThemeUI.SubTheme.ElementType).FirstOrDefault();
                if (categoryUI != null)
                {
                    if (ActiveSubThemeUI.IsActivated)
                    {
                        CHaSrvMapDisplay.Instance.SetActiveSubTheme(ActiveSubThemeUI.SubTheme);
                        // Redraws only this sub-theme's layer, not the whole map theme.
                        await CHaSrvMapDisplay.Instance.UpdateMapDisplayWithMapTheme(CurrentMapTheme, new List<MapDisplay_SubTheme>() { ActiveSubThemeUI.SubTheme });
                    }
                    else
                    {
                        // Reached only when the row is still inactive after activation; the
                        // element type's display layer is then removed from the "Map Theme" group.
                        await QueuedTask.Run(() =>
                        {
                            var groupLayer = CHaLayerSrv.GetGroupLayer(MapView.Active.Map, "Map Theme", 0, null, true);
                            var prifix = CHaModelBaseSrv.Instance.GetStringElmType(categoryUI.ElementType);
                            CHaLayerSrv.DeleteLayerFromMap(MapView.Active.Map, groupLayer, $"{prifix} Display", categoryUI.ElementType == 5 ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPoint);
                        });
                    }
                }
            }
            catch
            {

            }
            finally
            {
                CurrentWindow.IsEnabled = true;

                if (progDlg != null)
                {
                    progDlg.Hide();
                    progDlg.Dispose();
                }
            }
        }

        [Command]
        public async void ApplyArcGISProSubTheme()
        {
            if (ActiveSubThemeUI == null || ActiveSubThemeUI.SubTheme is MapDisplay_ArcGISProSubTheme == false) return;
            ProgressDialog progDlg = null;

            try
            {
                CurrentWindow.IsEnabled = false;
                progDlg = new ProgressDialog("Apply ArcGIS Pro SubTheme...", false);
                progDlg.Show();

                ActivateSubTheme(ActiveSubThemeUI);
                SaveMapTheme();

                var categoryUI = DisplayCategories.Where(c => c.ElementType == ActiveSubThemeUI.SubTheme.ElementType).FirstOrDefault();
                if (categoryUI != null)
                {
                    if (ActiveSubThemeUI.IsActivated)
                    {
                        if (CHaSrvMapDisplay.Instance.IsArcGISSubThemeReady((MapDisplay_ArcGISProSubTheme)(ActiveSubThemeUI.SubTheme)))
                        {
                            CHaSrvMapDisplay.Instance.SetActiveSubTheme(ActiveSubThemeUI.SubTheme);
                            await CHaSrvMapDisplay.Instance.UpdateMapDisplayWithMapTheme(CurrentMapTheme, new List<MapDisplay_SubTheme>() { ActiveSubThemeUI.SubTheme });
                        }
                        else
                        {
                            await CHaSrvMapDisplay.Instance.GenerateAGPSubThemeTempLayer(ActiveSubThemeUI.SubTheme as MapDisplay_ArcGISProSubTheme);
                        }
                    }
                    else
                    {
                        await QueuedTask.Run(() =>
                        {
                            var groupLayer = CHaLayerSrv.GetGroupLayer(MapView.Active.Map, "Map Theme", 0, null, true);
                            var prifix = CHaModelBaseSrv.Instance.GetStringElmType(categoryUI.ElementType);
                            CHaLayerSrv.DeleteLayerFromMap(MapView.Active.Map, groupLayer, $"{prifix} Display", categoryUI.ElementType == 5 ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPoint);
                        });
                    }
                }
            }
            catch
            {

            }
            finally
            {
                if (progDlg != null)
                {
                    progDlg.Hide();
                    progDlg.Dispose();
                }

                CurrentWindow.IsEnabled = true;
            }
        }

        public void CreateSubTheme(DisplayCategoryUI categoryUI)
        {
            if (categoryUI == null) return;

            try
            {
                NewSubThemeName = CHaSrvMapDisplay.Instance.GetAutoAssignedID(42 + categoryUI.ElementType);

                if (SubThemeDialogService.ShowDialog(MessageButton.OKCancel, "New Sub-Theme", this) == MessageResult.OK)
                {
                    if (!string.IsNullOrEmpty(NewSubThemeName))
                    {
                        if (CHaSrvMapDisplay.Instance.IsSubThemeNameExists(NewSubThemeName))
                        {
                            Obvebex.Common.Core.CMsgSrv.SysMsg("Sub-theme " + NewSubThemeName + " already exists! Please use another name.", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.Self, MsgBoxStyle.Information, false, true, "GarsaLor Pro");
                            NewSubThemeName = string.Empty;
                            NewSubThemeDescription = string.Empty;
                            return;
                        }

                        if (CHaSrvMapDisplay.Instance.IsNameValid(NewSubThemeName, "Sub-theme") == false)
                        {
                            NewSubThemeName = string.Empty;
                            NewSubThemeDescription = string.Empty;
                            return;
                        }

                        IsSubThemeEnabled = true;
                        IsArcGISProSubThemeEnabled = false;

                        var subTheme = new MapDisplay_StandardSubTheme
                        {
                            Name = NewSubThemeName,
                            Description = NewSubThemeDescription,

                            ElementType = categoryUI.ElementType,
                            IsSizeEnabled = false,
                            FromSize = categoryUI.ElementType == 5 ? 1 : categoryUI.ElementType == 0 ? 4 : 16,
                            ToSize = categoryUI.ElementType == 5 ? 1 : categoryUI.ElementType == 0 ? 4 : 16,
                            IsColorEnabled = true,
                            ColorOption = 0,
                            FromColor = "#ffffff00",
                            ToColor = "#ff008000",
                            BreaksCount = 4,
                            IsShowSymbol = true,
                            IsShowLabel = false,
                            Prefix = "",
                            Surfix = "",
                            Heading = "",
                            DecimalPlacement = CHaBase.SysCallSrv.Hx_GetSysLong((int)GlobalEnum.EMSystemVarType.kSVDecimalPlace),
                            FlowArrowSize = CHaSrvRendererBase.Instance.m_rSymSizeArrow > 0 ? CHaSrvRendererBase.Instance.m_rSymSizeArrow : 10,
                        };

                        // Object initializers assign members in the order written, so Name is set
                        // before IsDirty, and the IsDirty setter turns "ABC" into "ABC*" on the
                        // row.
                        ActiveSubThemeUI = new SubThemeUI
                        {
                            Name = subTheme.Name,
                            SubTheme = subTheme,
                            IsActivated = false,
                            IsDirty = true,
                            ImageFieldPath = _inactivatedSubThemeArr
                        };
                        categoryUI.SubThemes.Add(ActiveSubThemeUI);

                        // The ID is marked consumed only after the row exists, so a cancelled
                        // dialog leaves the suggested ID free.
                        CHaMapIDSuggest.IDConsumed(42 + categoryUI.ElementType, NewSubThemeName);

                        CurrentDisplayNodeItem = ActiveSubThemeUI;

                        NewSubThemeName = string.Empty;
                        NewSubThemeDescription = string.Empty;
                    }
                }
            }
            catch
            {
            }
        }

        public async Task CreateAGPSubTheme(DisplayCategoryUI categoryUI)
        {
            if (categoryUI == null) return;

            try
            {
                var param = new Dictionary<string, object>()
                {
                    { "status", "create" },
                    { "elementType", categoryUI.ElementType },
                };

                var strategy = new AGPMapDisplay(param);
                var context = new MapDisplayContext(strategy);
                var result = await context.ShowDialog(this.CurrentWindow);
                var dict = strategy.GetSettingInfo();
                if (result && dict.ContainsKey("addedSubTheme"))
                {
                    if (dict["addedSubTheme"] is MapDisplay_ArcGISProSubTheme)
                    {
                        var subTheme = dict["addedSubTheme"] as MapDisplay_ArcGISProSubTheme;

                        ActiveSubThemeUI = new SubThemeUI
                        {
                            Name = subTheme.Name,
                            SubTheme = subTheme,
                            IsActivated = false,
                            IsDirty = true,
                            ImageFieldPath = _inactivatedAGSSubThemeArr
                        };
                        categoryUI.SubThemes.Add(ActiveSubThemeUI);
                    }

                }
            }
            catch
            {
            }
        }

        public void DeleteSubTheme(SubThemeUI subThemeUI)
        {
            if (subThemeUI == null || subThemeUI.SubTheme == null) return;

            try
            {
                var result = Obvebex.Common.Core.CMsgSrv.SysMsg("Delete sub-theme: " + subThemeUI.SubTheme.Name + "?", CHaMsgInfo.MsgType.Question, CHaMsgInfo.MsgPlace.Self, MsgBoxStyle.YesNo, false, true, "GarsaLor Pro");
                if (result == MsgBoxResult.Yes)
                {
                    CHaSrvMapDisplay.Instance.DeleteSubTheme(subThemeUI.SubTheme);

                    var categoryUI = DisplayCategories.Where(c => c.ElementType == subThemeUI.SubTheme.ElementType).FirstOrDefault();
                    if (categoryUI != null && categoryUI.SubThemes != null)
                    {
                        categoryUI.SubThemes.Remove(subThemeUI);

                        if (subThemeUI.IsActivated)
                        {
                            RemoveSubTheme(subThemeUI);
                        }
                    }
                }
            }
            catch
            {
                
            }
        }

        public void ResetSubThemes(MapDisplay_MapTheme mapTheme)
        {
            if (mapTheme == null) return;

            try
            {
                for (int i = 0; i <= 5; i++)
                {
                    var categoryUI = DisplayCategories.Where(c => c.ElementType == i).FirstOrDefault();

                    foreach (var subThemeUI in categoryUI.SubThemes)
                    {
                        subThemeUI.IsActivated = false;
                        subThemeUI.ImageFieldPath = subThemeUI.SubTheme is MapDisplay_StandardSubTheme ? _inactivatedSubThemeArr : _inactivatedAGSSubThemeArr;
                    }

                    if (mapTheme.ActiveSubThemes != null)
                    {
                        var activeSubTheme = mapTheme.ActiveSubThemes.Where(d => d != null && d.ElementType == i).FirstOrDefault();
                        if (activeSubTheme != null)
                        {
                            var subThemeUI = categoryUI.SubThemes.Where(du => du.SubTheme.Name == activeSubTheme.Name).FirstOrDefault();
                            if (subThemeUI != null)
                            {
                                subThemeUI.IsActivated = true;
                                subThemeUI.ImageFieldPath = subThemeUI.SubTheme is MapDisplay_StandardSubTheme ? _activatedSubThemeArr : _activatedAGSSubThemeArr;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public void ActivateSubTheme(SubThemeUI subThemeUI, bool turnActivated = true)
        {
            if (subThemeUI == null || subThemeUI.SubTheme == null) return;

            try
            {
                var categoryUI = DisplayCategories.Where(c => c.ElementType == subThemeUI.SubTheme.ElementType).FirstOrDefault();
                if (categoryUI != null && categoryUI.SubThemes != null)
                {
                    foreach (var subThemeU in categoryUI.SubThemes)
                    {
                        subThemeU.IsActivated = false;
                        subThemeU.ImageFieldPath = subThemeU.SubTheme is MapDisplay_StandardSubTheme ? _inactivatedSubThemeArr : _inactivatedAGSSubThemeArr;
                    }
                }

                if (CurrentMapTheme.ActiveSubThemes == null) CurrentMapTheme.ActiveSubThemes = new List<MapDisplay_SubTheme>();
                // ToList takes a snapshot, so entries can be removed from ActiveSubThemes while
                // looping over them.
                foreach (var theme in CurrentMapTheme.ActiveSubThemes.Where(d => d.ElementType == subThemeUI.SubTheme.ElementType).ToList())
                {
                    CurrentMapTheme.ActiveSubThemes.Remove(theme);
                }

                if (turnActivated)
                {
                    subThemeUI.IsActivated = true;
                    subThemeUI.ImageFieldPath = subThemeUI.SubTheme is MapDisplay_StandardSubTheme ? _activatedSubThemeArr : _activatedAGSSubThemeArr;
                    // The name is compared ignoring case, so an entry with the same name is not
                    // added twice.
                    if (CurrentMapTheme.ActiveSubThemes.Where(d => d.Name.ToLower() == subThemeUI.SubTheme.Name.ToLower()).Count() == 0)
                    {
                        CurrentMapTheme.ActiveSubThemes.Add(subThemeUI.SubTheme);
                    }

                    IsActivateItemChecked = true;
                }
                else
                {
                    subThemeUI.IsActivated = false;
                    subThemeUI.ImageFieldPath = subThemeUI.SubTheme is MapDisplay_StandardSubTheme ? _inactivatedSubThemeArr : _inactivatedAGSSubThemeArr;
                    IsActivateItemChecked = false;
                }
            }
            catch
            {
            }
        }

        private void SaveSubTheme(SubThemeUI subThemeUI)
        {
            if (subThemeUI == null) return;

            try
            {
                if (subThemeUI.SubTheme is MapDisplay_StandardSubTheme)
                {
                    if (CHaSrvMapDisplay.Instance.CreateStandardSubTheme((MapDisplay_StandardSubTheme)(subThemeUI.SubTheme)))
                    {
                        subThemeUI.IsDirty = false;
                    }
                }
                else if (subThemeUI.SubTheme is MapDisplay_ArcGISProSubTheme)
                {
                    if (CHaSrvMapDisplay.Instance.CreateArcGISProSubTheme((MapDisplay_ArcGISProSubTheme)(subThemeUI.SubTheme)))
                    {
                        subThemeUI.IsDirty = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Obvebex.Common.Core.CMsgSrv.SysMsg("Save sub-theme " + subThemeUI.SubTheme?.Name + " error: " + ex.Message, CHaMsgInfo.MsgType.Critical, CHaMsgInfo.MsgPlace.Self, MsgBoxStyle.Exclamation, false, true, "GarsaLor Pro");
            }
        }

        private void CloneSubTheme(SubThemeUI subThemeUI)
        {
            if (subThemeUI == null || subThemeUI.SubTheme is MapDisplay_StandardSubTheme == false) return;

            NewSubThemeName = CHaSrvMapDisplay.Instance.GetAutoAssignedID(42 + subThemeUI.SubTheme.ElementType);
            if (SubThemeDialogService.ShowDialog(MessageButton.OKCancel, "New Sub-Theme", this) == MessageResult.OK)
            {
                if (!string.IsNullOrEmpty(NewSubThemeName))
                {
                    if (CHaSrvMapDisplay.Instance.IsSubThemeNameExists(NewSubThemeName))
                    {
                        Obvebex.Common.Core.CMsgSrv.SysMsg("Sub-theme " + NewSubThemeName + " already exists! Please use another name.", CHaMsgInfo.MsgType.Information, CHaMsgInfo.MsgPlace.Self, MsgBoxStyle.Information, false, true, "GarsaLor Pro");
                        return;
                    }

                    if (CHaSrvMapDisplay.Instance.IsNameValid(NewSubThemeName, "Sub-theme") == false)
                    {
                        return;
                    }

                    IsSubThemeEnabled = true;
                    IsArcGISProSubThemeEnabled = false;

                    var cloneSubTheme = CHaSrvMapDisplay.Instance.CloneStandardSubTheme(subThemeUI.SubTheme as MapDisplay_StandardSubTheme, NewSubThemeName, NewSubThemeDescription);
                    ActiveSubThemeUI = new SubThemeUI
                    {
                        Name = cloneSubTheme.Name,
                        SubTheme = cloneSubTheme,
                        IsActivated = false,
                        IsDirty = true,
                        ImageFieldPath = _inactivatedSubThemeArr
                    };

                    DisplayCategories.Where(c => c.ElementType == subThemeUI.SubTheme.ElementType).FirstOrDefault().SubThemes.Add(ActiveSubThemeUI);
                    CurrentDisplayNodeItem = ActiveSubThemeUI;

                    SaveSubTheme(ActiveSubThemeUI);

                    CHaMapIDSuggest.IDConsumed(42 + subThemeUI.SubTheme.ElementType, NewSubThemeName);

                    NewSubThemeName = string.Empty;
                    NewSubThemeDescription = string.Empty;
                }
            }
        }

        private void SaveAllSubTheme()
        {
            foreach (var categoryUI in DisplayCategories)
            {
                if (categoryUI.SubThemes != null)
                {
                    foreach (var subThemeUI in categoryUI.SubThemes)
                    {
                        if (subThemeUI.SubTheme != null)
                        {
                            if (subThemeUI.IsDirty || File.Exists(CHaSrvMapDisplay.Instance.GetSubThemeFilePath(subThemeUI.SubTheme.Name)) == false)
                            {
                                SaveSubTheme(subThemeUI);
                            }
                        }
                    }
                }
            }
        }

        private async Task RemoveSubTheme(SubThemeUI subThemeUI)
        {
            IMapDisplayStrategy strategy = null;
            IDictionary<string, object> argList = new Dictionary<string, object>();

            if (subThemeUI.SubTheme is MapDisplay_StandardSubTheme)
            {
                if (CHaMapSrv.Instance.GetMapDisplayWorkflow() == MapDisplayWorkflowType.Standard)
                {
                    strategy = new StandardMapDisplay(argList);
                }
                else
                {
                    strategy = new StandardMapDisplayPluginDataSource(argList);
                }
            }
            else if (subThemeUI.SubTheme is MapDisplay_ArcGISProSubTheme)
            {
                strategy = new AGPMapDisplay(argList);
            }

            MapDisplayContext context = new MapDisplayContext(strategy);
            await context.RemoveThemeDisplay(subThemeUI.SubTheme.ElementType);
        }

        private async Task ApplyColorScheme(CIMColorRamp colorRamp)
        {
            var argList = new Dictionary<string, object>();
            argList.Add("displaySet", ActiveSubThemeUI.SubTheme);
            argList.Add("colorRamp", colorRamp);
            argList.Add("classificationMethod", ActiveClassificationMethod);

            MapDisplayContext context = new MapDisplayContext(new StandardMapDisplay(argList));
            await context.ApplyColorScheme();
        }

        private void ResetFields(int srcType)
        {
            if (DisplayFields != null)
            {
                DisplayFields.Clear();
            }
            else
            {
                DisplayFields = new ObservableCollection<DisplayFieldDropdownItem>();
            }

            if (srcType < 0 || srcType > 1) return; // 0 - NETDB, 1 - Output
            if (ActiveSubThemeUI == null || ActiveSubThemeUI.SubTheme is MapDisplay_StandardSubTheme == false) return;

            IList<DisplayFieldDropdownItem> items = new List<DisplayFieldDropdownItem>();
           
            CHaStrHandle csh = new CHaStrHandle();
            if (srcType == 0)
            {
                // Two join tables are read for the element type, with selectors 0 and 1; fields
                // from the first are listed before those from the second.
                int ntable_junc = CHaXDBSrv.Instance.GetJoinTableInfo(0, ActiveSubThemeUI.SubTheme.ElementType);
                int ntable_pipe = CHaXDBSrv.Instance.GetJoinTableInfo(1, ActiveSubThemeUI.SubTheme.ElementType);
                HnTableInfo pTable = CHaXDBSrv.Instance.TableInfo(ntable_junc);
                string unitTag = string.Empty;

                if (pTable != null)
                {
                    // Field numbering starts at 2 and runs up to m_nTotalFields inclusive, so
                    // fields 0 and 1 are never offered.
                    for (int i = 2; i <= pTable.m_nTotalFields; i++)
                    {
                        pTable.field(i);
                        unitTag = CHaCommonMapUtl.GetUnitTag(pTable.ItemEx(i).m_nUnitIndex, -1, false);
                        // A field with a unit tag is shown as "Title (unit)", for example
                        // "Elevation (ft)"; one without a unit tag shows only its title.
                        string description = unitTag.Length > 0 ? pTable.field(i).m_sTitle + " (" + unitTag + ")" : pTable.field(i).m_sTitle;
                        var item = new DisplayFieldDropdownItem
                        {
                            FieldDescription = description,
                            FieldName = pTable.m_sName + "." + pTable.field(i).m_strName,
                            FieldType = pTable.field(i).m_nType,
                            FieldUnit = unitTag,
                        };
                        items.Add(item);
                    }
                }

                pTable = CHaXDBSrv.Instance.TableInfo(ntable_pipe);
                if (pTable != null)
                {
                    for (int i = 2; i <= pTable.m_nTotalFields; i++)
                    {
                        pTable.field(i);
                        unitTag = CHaCommonMapUtl.GetUnitTag(pTable.ItemEx(i).m_nUnitIndex, -1, false);
                        string description = unitTag.Length > 0 ? pTable.field(i).m_sTitle + " (" + unitTag + ")" : pTable.field(i).m_sTitle;
                        var item = new DisplayFieldDropdownItem
                        {
                            FieldDescription = description,
                            FieldName = pTable.m_sName + "." + pTable.field(i).m_strName,
                            FieldType = pTable.field(i).m_nType,
                            FieldUnit = unitTag,
                        };
                        items.Add(item);
                    }
                }
            }
            else
            {
                // get Geodatabase field list, first value null is OID
                string[] strOutputFields = CHaMapSrv.Instance.SrvGeodatabaseSync.GetOutputFields(ActiveSubThemeUI.SubTheme.ElementType);

                // Entry 0 of the output field array is the object ID, so the array must be exactly
                // one longer than the panel field count; otherwise the list stays empty.
                if (strOutputFields == null) return;
                int nPanelDataFieldCount = HxDll.Hx_GetPanelDataFieldCount(ActiveSubThemeUI.SubTheme.ElementType); // exclude first one OID, count(strOutputFields) = count(nPanelDataFieldCount) + 1
                if (nPanelDataFieldCount + 1 != strOutputFields.Length) return;

                for (int i = 0; i < nPanelDataFieldCount; i++)
                {
                    string fieldName = strOutputFields[i + 1];
                    string fieldDescription = Marshal.PtrToStringAnsi(HxDll.Hx_GetPanelDataFieldTag(ActiveSubThemeUI.SubTheme.ElementType, i));
                    // The unit tag is requested with -10000 for the first field and with the
                    // negated index for the others.
                    string unitTag = Marshal.PtrToStringAnsi(HxDll.Hx_GetPanelDataFieldTag(ActiveSubThemeUI.SubTheme.ElementType, i == 0 ? -10000 : -i));
                    // Only the text before the first comma of the field tag becomes the
                    // description, with the unit appended when both the tag and the unit are
                    // non-empty.
                    string description = csh.GetFirstToken(fieldDescription, ",");
                    if (fieldDescription?.Length > 0 && unitTag?.Length > 0)
                    {
                        description = description + " (" + unitTag + ")";
                    }

                    if (fieldName?.Length > 0)
                    {
                        var item = new DisplayFieldDropdownItem
                        {
                            FieldDescription = description,
                            FieldName = fieldName,
                            FieldType = XDBFieldType.eTypeNumeric,
                            FieldUnit = unitTag,
                        };
                        items.Add(item);
                    }
                }
            }

            // The new collection replaces the one cleared at the top, so bindings receive a single
            // change notification.
            DisplayFields = new ObservableCollection<DisplayFieldDropdownItem>(items);
        }

        private void InitializeIconResources()
        {
            var image = new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().FullName + ";component/Resources/MapTheme.png"));
            using (var memstream = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(memstream);
                this._mapThemeArr = memstream.ToArray();
            }

            var activatedImage = new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().FullName + ";component/Resources/SubTheme_Active.png"));
            using (var memstream = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(activatedImage));
                encoder.Save(memstream);
                this._activatedSubThemeArr = memstream.ToArray();
            }

            var inactivatedImage = new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().FullName + ";component/Resources/SubTheme_Inactive.png"));
            using (var memstream = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(inactivatedImage));
                encoder.Save(memstream);
                this._inactivatedSubThemeArr = memstream.ToArray();
            }

            var activatedAGSImage = new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().FullName + ";component/Resources/AGSSubTheme_Active.png"));
            using (var memstream = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(activatedAGSImage));
                encoder.Save(memstream);
                this._activatedAGSSubThemeArr = memstream.ToArray();
            }

            var inactivatedAGSImage = new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().FullName + ";component/Resources/AGSSubTheme_Inactive.png"));
            using (var memstream = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(inactivatedAGSImage));
                encoder.Save(memstream);
                this._inactivatedAGSSubThemeArr = memstream.ToArray();
            }
        }

        private bool InputVerify(MapDisplay_StandardSubTheme subTheme, bool isPopupMsg = true)
        {
            if (subTheme.IsShowLabel)
            {
                if (subTheme.DecimalPlacement < 0 || subTheme.DecimalPlacement > 9)
                {
                    if (isPopupMsg)
                    {
                        System.Windows.MessageBox.Show(CurrentWindow, Properties.Resources.STR_PLEASE_ENTER_AN_INTEGER_BETWEEN_TO_FOR, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    return false;
                }
            }

            if (subTheme.ElementType==5 && subTheme.IsShowFlowDirection)
            {
                if (subTheme.FlowArrowSize < 1 || subTheme.FlowArrowSize > 72)
                {
                    if (isPopupMsg)
                    {
                        System.Windows.MessageBox.Show(CurrentWindow, "Please enter an integer between 1 to 72 for Flow Arrow Size.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    return false;
                }
            }

            return true;
        }

        #endregion Methods

        #region Classes

        /// <summary>
        /// Top-level tree node for one element type. Only Name and ImageFieldPath raise change
        /// notifications; changes inside SubThemes reach the tree through the ObservableCollection
        /// itself.
        /// </summary>
        public class DisplayCategoryUI : INotifyPropertyChanged
        {
            private string _name;

            private byte[] imageFieldPath;

            public string Name
            {
                get { return _name; }
                set
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }

            public int ElementType { get; set; }

            public ObservableCollection<SubThemeUI> SubThemes { get; set; }

            public byte[] ImageFieldPath
            {
                get { return imageFieldPath; }
                set
                {
                    imageFieldPath = value;
                    OnPropertyChanged("ImageFieldPath");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// CallerMemberName supplies the property name when none is passed, but the setters
            /// here pass the name explicitly.
            /// </summary>
            protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Tree row for one sub-theme, holding the display name, activation state, unsaved-changes
        /// flag and icon. The wrapped SubTheme is what gets saved and applied.
        /// </summary>
        public class SubThemeUI : INotifyPropertyChanged
        {
            private string _name;

            private MapDisplay_SubTheme _subTheme;

            private bool _isActivated;

            private bool _isDirty;

            private byte[] imageFieldPath;

            public string Name
            {
                get { return _name; }
                set
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
            public MapDisplay_SubTheme SubTheme
            {
                get { return _subTheme; }
                set
                {
                    _subTheme = value;
                    OnPropertyChanged("SubTheme");
                }
            }
            public bool IsActivated
            {
                get { return _isActivated; }
                set
                {
                    _isActivated = value;
                    OnPropertyChanged("IsActivated");
                }
            }
            /// <summary>
            /// Setting true appends one "*" to the row's Name, and setting false removes from the
            /// last "*" onward; "A" becomes "A*" and then "A". The star is only on the row's Name,
            /// and lookups in this view model use SubTheme.Name.
            /// </summary>
            public bool IsDirty
            {
                get { return _isDirty; }
                set
                {
                    _isDirty = value;

                    OnPropertyChanged("IsDirty");

                    if (value)
                    {
                        if (Name.EndsWith("*") == false) Name += "*";
                    }
                    else
                    {
                        if (Name.EndsWith("*"))
                        {
                            Name = Name.Remove(Name.LastIndexOf("*"));
                        }
                    }
                }
            }

            public byte[] ImageFieldPath
            {
                get { return imageFieldPath; }
                set
                {
                    imageFieldPath = value;
                    OnPropertyChanged("ImageFieldPath");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Drop-down entry pairing a ramp name and preview image with the CIM color ramp that
        /// ApplyColorScheme receives.
        /// </summary>
        public class ColorRampItem : INotifyPropertyChanged
        {
            private ImageSource _prevImage;

            public string Name { get; set; }

            public ImageSource PreviewImage
            {
                get { return _prevImage; }
                set
                {
                    _prevImage = value;
                    OnPropertyChanged("PreviewImage");
                }
            }

            public CIMColorRamp ColorRamp { get; set; }

            public event PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Drop-down entry for the data source; Value holds the SrcType code, 0 or 1.
        /// </summary>
        public class DisplayDataSourceDropdownItem
        {
            public string DisplayName { get; set; }

            public int Value { get; set; }
        }

        /// <summary>
        /// Field drop-down entry. FieldName is the key copied into the sub-theme's Field, FieldType
        /// decides numeric or unique-value breaks, and FieldUnit is the suffix used by the unit
        /// option.
        /// </summary>
        public class DisplayFieldDropdownItem : INotifyPropertyChanged
        {
            private string _fieldDescription;

            private string _fieldName;

            private string _fieldUnit;
            public string FieldDescription
            {
                get { return _fieldDescription; }
                set
                {
                    _fieldDescription = value;
                    OnPropertyChanged("FieldDescription");
                }
            }

            public string FieldName
            {
                get { return _fieldName; }
                set
                {
                    _fieldName = value;
                    OnPropertyChanged("FieldName");
                }
            }

            public string FieldUnit
            {
                get { return _fieldUnit; }
                set
                {
                    _fieldUnit = value;
                    OnPropertyChanged("FieldUnit");
                }
            }

            public XDBFieldType FieldType { get; set; }

            public event PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Drop-down entry pairing a domain display mode with its caption; entries are matched by
        /// DisplayMode.
        /// </summary>
        public class DomainDisplayDropDownItem
        {
            public DomainDisplayMode DisplayMode { get; set; }

            public string Description { get; set; }
        }

        #endregion Classes
    }
}
