using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;

namespace NorvaTix.HaAllocSrv
{
    /// <summary>
    /// This module is the main entry point for the add-in.
    /// Like a standard class, all public and private members and all methods on the Module are available to the FrameworkApplication
    /// in all Add-in code. It is likely that most FrameworkApplication related code for your add-in will be in, or accessed by, this module.
    /// 
    /// Module is a singleton class. *DO NOT* attempt to create an instance of this class.  Use the Current static accessor instance to gain access.
    /// FrameworkApplication.FindModule will return an instance of the "this" module. 
    /// The Current property is smart enough to know to use FrameworkApplication.FindModule to return itself.
    /// For example, Module1.Current can be called from anywhere in the project.
    /// 
    /// The Initialize and Uninitialize methods are AddIn lifecycle methods. They are called automatically by the framework when your addin is loaded and unloaded.
    /// 
    /// </summary>
    internal class Module1 : Obvebex.Common.ProUI.BaseModule
    {
        /// <summary>
        /// Cached module instance, filled on first access to Current.
        /// </summary>
        private static Module1 _this = null;

        /// <summary>
        /// Retrieve the singleton instance to this module here
        /// </summary>
        public static new Module1 Current
        {
            get
            {
                // The id passed to FindModule must match the module id the add-in declares; a
                // mismatch makes the cast return null.
                return _this ??= (Module1)FrameworkApplication.FindModule("NorvaTix.HaAllocSrv_Module");
            }
        }

        #region Overrides
        /// <summary>
        /// Called by Framework when ArcGIS Pro is closing
        /// </summary>
        /// <returns></returns>
        protected override bool CanUnload()
        {
            // Always allows ArcGIS Pro to close without a prompt from this module.
            return true;
        }

        #endregion Overrides

    }
}
