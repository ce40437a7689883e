// A stand-in of the GIS host's catalog dialogs (ArcGIS.Desktop.Catalog) for building and running Program: the user's choice is the next file the host
// was given (HOST_DIALOG_FILES, which ProHost's file= arguments fill); with none the dialog returns no choice.
using ArcGIS.Desktop.Core;

namespace ArcGIS.Desktop.Catalog
{
    public class OpenItemDialog
    {
        public string Title { get; set; }
        public string Filter { get; set; }
        public string InitialLocation { get; set; }
        public bool MultiSelect { get; set; }
        public IList<Item> Items { get; private set; } = new List<Item>();
        public bool? ShowDialog()
        {
            var file = NextFile();
            Console.WriteLine("[dialog] " + (Title ?? "Open") + ": " + (file ?? "no item chosen"));
            if (file == null) return false;
            Items = new List<Item> { ItemFactory.Instance.Create(file) };
            return true;
        }

        /// <summary>The first of the files the host was given for its dialogs (separated by the path separator), taken off the list.</summary>
        static string NextFile()
        {
            var files = (Environment.GetEnvironmentVariable("HOST_DIALOG_FILES") ?? "").Split(new[] { System.IO.Path.PathSeparator }, 2);
            Environment.SetEnvironmentVariable("HOST_DIALOG_FILES", files.Length > 1 ? files[1] : null);
            return files[0].Length > 0 ? files[0] : null;
        }
    }
}

// Namespaces the add-ins import without using a type of them.
namespace ArcGIS.Desktop.Catalog.ContentsDockPane { internal static class Imported { } }
