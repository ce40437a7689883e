using System;
using System.Linq;
using System.Windows.Forms;

namespace InfoSync {
	internal static class Program {
		/// <summary>
		///  The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args) {
			// To customize application configuration such as set high DPI settings or default font,
			// see https://aka.ms/applicationconfiguration.
			ApplicationConfiguration.Initialize();
			// Only the first argument is used; with no arguments FormMain receives null.
			Application.Run(new FormMain(args.FirstOrDefault()));
		}
	}
}
