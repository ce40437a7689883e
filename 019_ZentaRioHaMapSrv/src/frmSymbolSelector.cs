/*
 * Shows a symbol for editing and offers replacement symbols taken from the project's styles. Init
 * keeps a copy of the incoming symbol and picks its kind (point, line or text), which decides both
 * the editor panel hosted in pnlCurSym and the style item type that is searched.
 * SearchCustomSymbols then fills a grouped list view, one group per style. Picking an item
 * replaces m_pSym and raises OnChangeSymbol. OK stores the dynamic-rotation flag for element types
 * 3 and 4 and then closes.
 */
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common;
using Obvebex.Common.Core;
using ZentaRio.Common;
using ZentaRio.HaMapSrv.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

namespace ZentaRio.HaMapSrv
{
  public partial class frmSymbolSelector : Form
  {
    /// <summary>
    /// Current symbol: it starts as the one given to Init and is replaced at once by each single
    /// selection in the list, so it stays replaced even after Cancel.
    /// </summary>
    private CIMSymbol m_pSym;
    /// <summary>
    /// Set from CHaRenderer.CopySymbol on the symbol given to Init, before any panel receives that
    /// symbol.
    /// </summary>
    private CIMSymbol m_pOriSym;
    private bool _initialized = false;
    public event ChangeSymbolHandler OnChangeSymbol;
    public delegate void ChangeSymbolHandler(object sender, CIMSymbol pSym);

    public CIMSymbol Symbol
    {
      get { return this.m_pSym; }
      set { this.m_pSym = value; }
    }

    public bool Initialized
    {
      get { return this._initialized; }
      set { this._initialized = value; }
    }

    public bool IsSymbolDynamicRotation { get; set; }

    /// <summary>
    /// -1 when the parameterless constructor is used; it is passed to the point panel and decides
    /// whether OK saves the rotation flag.
    /// </summary>
    private int _networkElemType = -1;

    private List<StyleProjectItem> m_styleProjItms = new List<StyleProjectItem>(); // To use when searching for the style items in a custom style
    /// <summary>
    /// Left as it was when the symbol is none of the three handled kinds, and in that case no panel
    /// is shown.
    /// </summary>
    private StyleItemType m_itemTypeToSearch = StyleItemType.PointSymbol; // Will change to another type according to the desired type to search

    public frmSymbolSelector()
    {
      InitializeComponent();
    }

    public frmSymbolSelector(int elemType) : this()
    {
      _networkElemType = elemType;
    }

    /// <summary>
    /// Returns true once it finishes; a panel whose own Init fails is simply not shown.
    /// </summary>
    public async Task<bool> Init(CIMSymbol pSym)
    {
      this.m_pOriSym = await CHaRenderer.CopySymbol(pSym);
      this.m_pSym = pSym;

      this.pnlCurSym.Controls.Clear();

      if (pSym is CIMPointSymbol)
      {
        this.m_itemTypeToSearch = StyleItemType.PointSymbol;

        frmSymbolPoint pointPanel = new frmSymbolPoint();
        pointPanel.ElemType = _networkElemType;
        pointPanel.TopLevel = false;
        pointPanel.Parent = this.pnlCurSym;
        pointPanel.Dock = DockStyle.Fill;
        if (await pointPanel.Init(this, pSym))
        {
          pointPanel.Show();
        }
      }
      else if (pSym is CIMLineSymbol)
      {
        this.m_itemTypeToSearch = StyleItemType.LineSymbol;

        frmSymbolLine linePanel = new frmSymbolLine();
        linePanel.TopLevel = false;
        linePanel.Parent = this.pnlCurSym;
        linePanel.Dock = DockStyle.Fill;
        if (await linePanel.Init(this, pSym))
        {
          linePanel.Show();
        }
      }
      else if (pSym is CIMTextSymbol)
      {
        this.m_itemTypeToSearch = StyleItemType.TextSymbol;

        frmSymbolText textPanel = new frmSymbolText();
        textPanel.TopLevel = false;
        textPanel.Parent = this.pnlCurSym;
        textPanel.Dock = DockStyle.Fill;
        if (await textPanel.Init(this, pSym))
        {
          textPanel.Show();
        }
      }

      // Initial load of the custom symbols found in personal, global, system and other custom styles
      if (Project.Current != null)
      {
        // A fresh image list on each Init; item ImageIndex values refer to positions in this list.
        this.lstvCustomSymbolPicker.LargeImageList = new ImageList();
        this.lstvCustomSymbolPicker.LargeImageList.ImageSize = new System.Drawing.Size(40, 40);

        // Cleared so that calling Init again does not list a style twice.
        this.m_styleProjItms.Clear();
        await QueuedTask.Run(() =>
        {
          //Add "Favorites" style to the project items
          string sFavorites = @"%userprofile%\AppData\Roaming\Esri\ArcGISPro\Favorites.stylx";
          sFavorites = System.Environment.ExpandEnvironmentVariables(sFavorites);
          if (File.Exists(sFavorites))
          {
            // The Favorites style is added to the project before the items are listed, so that it
            // joins the list.
            StyleHelper.AddStyle(Project.Current, sFavorites);
          }

          foreach (StyleProjectItem spi in Project.Current.GetItems<StyleProjectItem>())
          {
            this.m_styleProjItms.Add(spi); // List of all project style items to load the symbols from
          }

          // For displaying the custom symbols in a predefined order
          IDictionary<string, int> sortMap = new Dictionary<string, int>
            {
              {"Personal Style", 1},
              {"Style", 2},
              {"System Style", 3}
            };

          // Personal, then plain, then system styles, and any other type after those three; for
          // example, "System Style" against "Personal Style" gives 3.CompareTo(1) = 1, so the
          // personal style comes first.
          this.m_styleProjItms.Sort(
            (s1, s2) => sortMap.ContainsKey(s1.Type)
              ? sortMap.ContainsKey(s2.Type)
                ? sortMap[s1.Type].CompareTo(sortMap[s2.Type])
                : -1
              : 1);
        });

        // Not awaited, because it is async void, so the list may still be filling when Init
        // returns.
        SearchCustomSymbols();
      }

      this._initialized = true;
      return true;
    }

    private void cmdOK_Click(object sender, EventArgs e)
    {
      // Only types 3 and 4 save the flag, under keys such as "Dynamic Rotation 3" in the "General"
      // section.
      if (_networkElemType == 4 ||
          _networkElemType == 3)
      {
        HxDll.Hx_DataBagSaveBool(0,
                                 "General",
                                 "Dynamic Rotation " + _networkElemType,
                                 this.IsSymbolDynamicRotation);
      }

      this.Close();
    }

    // Searches for all custom symbols found in the reference styles and loads them in the custom symbol picker
    private async void SearchCustomSymbols()
    {
      // Before refreshing the custom symbol picker, clears current symbols
      this.lstvCustomSymbolPicker.Items.Clear();
      // Images are cleared together with the items so that image indexes start again at 0.
      this.lstvCustomSymbolPicker.LargeImageList.Images.Clear();

      //Add sections to the style picker
      foreach (StyleProjectItem style in this.m_styleProjItms)
      {
        // The group key is style.Name, which is also used later to find the group for each symbol.
        ListViewGroup styleGroup = new ListViewGroup(style.Name, style.Title);
        this.lstvCustomSymbolPicker.Groups.Add(styleGroup);
      }

      // Populate the custom styles
      await QueuedTask.Run(() =>
        {
          // The counter runs across all styles, so ImageIndex follows the order in which images
          // are added: two symbols in the first style get 0 and 1, and the next style's first
          // symbol gets 2.
          int index = 0;
          foreach (StyleProjectItem style in this.m_styleProjItms)
          {
            // Searched with the kind chosen in Init and an empty search text.
            SymbolStyleItem[] styleItems = StyleHelper.SearchSymbols(style, this.m_itemTypeToSearch, "");
            foreach (SymbolStyleItem currentSi in styleItems)
            {
              // Track with local variables
              var currentSymStyleItem = currentSi;
              int currentImageIdx = index++;
              // Invoke runs each list-view change on the UI thread and waits for it, because this
              // loop runs inside QueuedTask.
              System.Windows.Application.Current.Dispatcher.Invoke(new Action(async () =>
              {
                // Symbol image
                this.lstvCustomSymbolPicker.LargeImageList.Images.Add(CHaRenderer.BitmapSourceToBitmap((System.Windows.Media.Imaging.BitmapSource)currentSymStyleItem.PreviewImage));

                // Symbol name
                System.Windows.Forms.ListViewItem lstvItem = new System.Windows.Forms.ListViewItem(currentSymStyleItem.Name);
                lstvItem.Tag = currentSymStyleItem;
                lstvItem.ImageIndex = currentImageIdx;
                lstvItem.Group = this.lstvCustomSymbolPicker.Groups[style.Name];
                this.lstvCustomSymbolPicker.Items.Add(lstvItem);
              }));
            }
          }
        });

      // Remove empty sections
      for (int i = this.lstvCustomSymbolPicker.Groups.Count - 1; i >= 0; i--)
      {
        // The loop walks backwards so RemoveAt does not shift groups that are still to be checked.
        if (this.lstvCustomSymbolPicker.Groups[i].Items.Count == 0)
        {
          this.lstvCustomSymbolPicker.Groups.RemoveAt(i);
        }
      }
    }

    private async void lstvCustomSymbolPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Both deselection (count 0) and multiple selection are ignored.
      if (this.lstvCustomSymbolPicker.SelectedItems.Count != 1)
      {
        return;
      }

      // Selected symbol
      ListViewItem lstvItem = this.lstvCustomSymbolPicker.SelectedItems[0];
      SymbolStyleItem selSi = lstvItem.Tag as SymbolStyleItem;
      if (selSi == null)
      {
        return;
      }
      await QueuedTask.Run(() =>
        {
          this.m_pSym = selSi.Symbol;
        });

      // Symbol display panel
      if (this.OnChangeSymbol != null)
      {
        // Handlers receive the symbol that has just replaced m_pSym.
        this.OnChangeSymbol(this, this.m_pSym);
      }
    }

    private void cmdCancel_Click(object sender, EventArgs e)
    {
      // Closing does not bring back the original symbol if a list pick has already replaced
      // m_pSym.
      this.Close();
    }
  }
}
