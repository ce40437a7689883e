namespace ZentaRio.HaMapSrv.MapDisplay.UI.Utils
{
    public enum SubThemeType
    {

        /// <summary>
        /// The value 0 is the default for an unset field.
        /// </summary>
        ThemeTypeRegular = 0, // sub themes consisting of an element type and a category
        ThemeTypeArcGISPro = 1,     // "ArcGIS Pro" built-in theme
    }
}
