using System.Collections;
using System.Windows.Forms;
using ArcGIS.Core.Data;
using Obvebex.Common.Graph;
using Obvebex.DataAccess;

namespace NorvaTix.HaUDFSrv
{
    internal partial class frmUDFSequence : Form
    {
        /// <summary>
        /// State of SelectPipePath: the pipes found around the picked line and the tables they are
        /// read from. LoadNetwork adds them to the spanning tree on the worker thread.
        /// </summary>
        private class PipePathState
        {
            public XDBTable oTableLink;
            public XDBTable oTablePipeHyd;
            public RowCursor pFeatureCursor;
            public Feature pFeature;
            public string sID;
            public Hashtable pHashtable;
            public CHnSpanningTree pSpanningTree;
            public HnField oFld;
            public int nFromFld;
            public int nToFld;
            public int nLengthFld;

            public void LoadNetwork()
            {
                AddPipesToSpanningTree(pFeatureCursor, pFeature, oTableLink, oTablePipeHyd, oFld, nFromFld, nToFld, nLengthFld, pSpanningTree, ref pHashtable);
            }
        }
    }
}
