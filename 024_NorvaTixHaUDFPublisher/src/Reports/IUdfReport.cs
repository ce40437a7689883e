namespace NorvaTix.HaUDFPublisher.Reports
{
    /// <summary>
    /// Interface for accessing UDfReports.
    /// </summary>
    internal interface IUdfReport
    {
        /// <summary>
        /// Gets the map ratio for a one-hydrant flow test graphic
        /// </summary>
        double GetOneHydrantMapRatio();

        /// <summary>
        /// Gets the map ratio for a two-hydrant flow test graphic
        /// </summary>
        double GetTwoHydrantMapRatio();
    }
}
