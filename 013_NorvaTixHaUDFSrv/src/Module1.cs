/*
 * Registers the add-in module with ArcGIS Pro, exposes it as a cached singleton and always allows
 * the framework to unload it.
 */
using System.Windows.Forms;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Core.Geoprocessing;
using ArcGIS.Desktop.Extensions;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Obvebex.Common.ProUI;

namespace NorvaTix.HaUDFSrv
{
	internal class Module1 : BaseModule
	{
		private static Module1 _this;

		/// <summary>
		/// The module is resolved by its id on first use and then cached.
		/// </summary>
		public static Module1 Current => _this ?? (_this = (Module1)FrameworkApplication.FindModule("NorvaTix.HaUDFSrv_Module"));

		protected override bool CanUnload()
		{
			return true;
		}
	}
}
