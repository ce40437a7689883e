/*
 * A ProWindow subclass with an empty constructor that adds no behavior of its own.
 */
using ArcGIS.Desktop.Framework.Controls;


namespace ZentaRio.HaLiveDataSrv.Views;
public class CHaWindow : ProWindow
{
    public CHaWindow()
    {
    }
}
