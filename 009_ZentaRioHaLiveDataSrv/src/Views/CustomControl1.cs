/*
 * Control whose static constructor points the default style key at its own type, so a theme style
 * keyed CustomControl1 defines its look.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZentaRio.HaLiveDataSrv.Views
{
    public class CustomControl1 : Control
    {
        static CustomControl1()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomControl1), new FrameworkPropertyMetadata(typeof(CustomControl1)));
        }
    }
}
