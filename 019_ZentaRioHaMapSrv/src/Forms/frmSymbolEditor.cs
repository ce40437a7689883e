/*
 * Edits a CIMSymbol by embedding a sub-form, chosen by the type of the symbol's first layer,
 * inside pnlContent. Init loads the given symbol and selects the matching combo entry, then sets
 * _initialized. Only after that does changing the combo call ChangeSymbolType, which replaces the
 * symbol with a new default and rebuilds the panel. The caller reads the result through Symbol.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;

namespace ZentaRio.HaMapSrv.Forms
{
    public partial class frmSymbolEditor : Form
    {
        /// <summary>
        /// The symbol being edited; ChangeSymbolType replaces it with a new instance.
        /// </summary>
        private CIMSymbol m_pSym;
        private bool _initialized = false;
        public frmSymbolEditor()
        {
            InitializeComponent();
        }

        #region Properties
        public CIMSymbol Symbol
        {
            get { return m_pSym; }
            set { m_pSym = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gives a panel only to point symbols whose first layer is a vector or character marker;
        /// any other symbol leaves the panel empty and the combo unselected, yet still returns
        /// true. A null or empty layer array makes the index access throw.
        /// </summary>
        public async Task<bool> Init(CIMSymbol pSym)
        {
            m_pSym = pSym;

            if (pSym is CIMPointSymbol)
            {
                CIMPointSymbol pointSym = (CIMPointSymbol)pSym;
                if (pointSym.SymbolLayers[0] is CIMVectorMarker)
                {
                    frmSymbolEditorSimplePoint pntPanel = new frmSymbolEditorSimplePoint();
                    // A Form must have TopLevel false before it can be parented inside another
                    // control.
                    pntPanel.TopLevel = false;
                    pntPanel.Parent = pnlContent;
                    pntPanel.Dock = DockStyle.Fill;

                    if (await pntPanel.Init(this, pSym))
                    {
                        pntPanel.Show();
                    }

                    // This raises SelectedIndexChanged, but _initialized is still false, so the
                    // passed symbol is not replaced.
                    cbxSymType.SelectedIndex = 0;
                }
                else if (pointSym.SymbolLayers[0] is CIMCharacterMarker)
                {
                    frmSymbolEditorCharacter characterPanel = new frmSymbolEditorCharacter();
                    characterPanel.TopLevel = false;
                    characterPanel.Parent = pnlContent;
                    characterPanel.Dock = DockStyle.Fill;

                    if (await characterPanel.Init(this, pSym))
                    {
                        characterPanel.Show();
                    }

                    cbxSymType.SelectedIndex = 1;
                }
            }

            _initialized = true;
            return true;
        }

        /// <summary>
        /// Symbol construction runs inside QueuedTask.Run; the panel is then built on the UI thread
        /// after the await. Being async void, its exceptions never reach the caller.
        /// </summary>
        public async void ChangeSymbolType()
        {
            // Clean up current panel...
            pnlContent.Controls.Clear();
            if (cbxSymType.SelectedIndex == 0)
            {
                await QueuedTask.Run(() =>
                {
                    m_pSym = SymbolFactory.Instance.ConstructPointSymbol(ColorFactory.Instance.BlackRGB, 4, SimpleMarkerStyle.Circle);
                });

                frmSymbolEditorSimplePoint pntPanel = new frmSymbolEditorSimplePoint();
                pntPanel.TopLevel = false;
                pntPanel.Parent = pnlContent;
                pntPanel.Dock = DockStyle.Fill;

                if (await pntPanel.Init(this, m_pSym))
                {
                    pntPanel.Show();
                }
            }
            else
            {
                // Create generic symbol and ensure the black outline doesn't display.
                await QueuedTask.Run(() =>
                {
                    // The cast below assumes this call returns a CIMCharacterMarker.
                    CIMMarker pMark = SymbolFactory.Instance.ConstructMarker(34, "ESRI Default Marker", "Regular", 16);
                    CIMPolygonSymbol pPoly = ((CIMCharacterMarker)pMark).Symbol;
                    // The outline is hidden only when the glyph polygon's first layer is a solid
                    // stroke.
                    if (pPoly.SymbolLayers[0] is CIMSolidStroke)
                    {
                        ((CIMStroke)((CIMSolidStroke)pPoly.SymbolLayers[0])).Width = 0.00;
                    }
                    m_pSym = SymbolFactory.Instance.ConstructPointSymbol(pMark);          
                });
                frmSymbolEditorCharacter characterPanel = new frmSymbolEditorCharacter();
                characterPanel.TopLevel = false;
                characterPanel.Parent = pnlContent;
                characterPanel.Dock = DockStyle.Fill;

                if (await characterPanel.Init(this, m_pSym))
                {
                    characterPanel.Show();
                }
            }
        }
        #endregion

        #region Event Handlers
        private void cmdCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// OK and Cancel both just close; the caller tells them apart by the DialogResult set on
        /// each button.
        /// </summary>
        private void cmdOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void cbxSymType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_initialized)
            {
                this.ChangeSymbolType();
            }
        }
        #endregion
    }
}
