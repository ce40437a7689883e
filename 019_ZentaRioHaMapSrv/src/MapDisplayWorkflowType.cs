namespace ZentaRio.HaMapSrv
{
    public enum MapDisplayWorkflowType
    {
        Default = 0,
        /// <summary>
        /// GDAL shares value 0 with Default, so converting 0 back to a name is ambiguous.
        /// </summary>
        GDAL = 0,
        PluginDataSource = 1
    }
}
