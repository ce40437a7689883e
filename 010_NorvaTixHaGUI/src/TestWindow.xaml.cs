/*
 * A WPF window whose button reads the contour record keyed "CON1" through a new CHaCountourData
 * and casts the returned object to CHaContourInfo.
 */
using Obvebex.Common.Core;
using Obvebex.HaTools;

using ZentaRio.HaMapSrv;

using System.Windows;
using System.Windows.Controls;

namespace NorvaTix.HaGUI
{
    /// <summary>
    /// TestWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TestWindow : Window
    {
        public TestWindow()
        {
            InitializeComponent();
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            // The explicit cast throws InvalidCastException if ReadData returns an object of
            // another type; a null result passes the cast.
            var info = (CHaContourInfo)(new CHaCountourData()).ReadData("CON1");
        }
    }
}
