/*
 * Three ArcGIS Pro buttons for an import menu, each overriding OnClick with an empty body, so
 * pressing any of them does nothing.
 */
using ArcGIS.Desktop.Framework.Contracts;

namespace NorvaTix.HaGUI
{
    internal class MenuImport_button1 : Button
    {
        protected override void OnClick()
        {
        }
    }

    internal class MenuImport_button2 : Button
    {
        protected override void OnClick()
        {
        }
    }

    internal class MenuImport_button3 : Button
    {
        protected override void OnClick()
        {
        }
    }
}
