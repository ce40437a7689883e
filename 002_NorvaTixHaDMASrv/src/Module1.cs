/*
 * Exposes the add-in module as a lazily found singleton and always lets it unload.
 */
#pragma warning disable CS0109

using ArcGIS.Desktop.Framework;
using Obvebex.Common.ProUI;

namespace NorvaTix.HaDMASrv
{
    internal class Module1 : BaseModule
    {
        private static Module1 _this = null;

        /// <summary>
        /// Retrieve the singleton instance to this module here
        /// </summary>
        public static Module1 Current
        {
            get
            {
                // The first access finds the module by its id and caches it in _this.
                return _this ?? (_this = (Module1)FrameworkApplication.FindModule("NorvaTix_HaDMASrv_Module"));
            }
        }

       protected override bool CanUnload()
        {
            return true;
        }
    }
}
