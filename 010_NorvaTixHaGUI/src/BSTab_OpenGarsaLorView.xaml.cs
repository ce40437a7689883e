/*
 * Code-behind for a XAML user control, whose constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Dialogs;
using ZentaRio.Common;
namespace NorvaTix.HaGUI
{
    public partial class BSTabOpenGarsaLorView : UserControl
    {
        public BSTabOpenGarsaLorView()
        {
            InitializeComponent();
        }
    }
}
