/*
 * Reduces the installer property ARCGISREGISTERADDINPATH to its first comma-separated entry,
 * logging the value before and after.
 */
using System.Linq;
using WixToolset.Dtf.WindowsInstaller;

namespace Actions {

    public class CustomActions {

        [CustomAction]
        public static ActionResult TrimARCGISREGISTERADDINPATH(Session session) {
            session.Log("Begin TrimARCGISREGISTERADDINPATH");
            try {
                var paths = session["ARCGISREGISTERADDINPATH"];                
                session.Log("ARCGISREGISTERADDINPATH Before: " + paths);
                // Split always returns at least one element, so First does not throw on a string;
                // for example "x,y" becomes "x".
                var path = paths.Split(',').First();
                session.Log("ARCGISREGISTERADDINPATH After : " + path);
                session["ARCGISREGISTERADDINPATH"] = path;
            }
            catch (System.Exception ex) {
                session.Log(ex.Message);
                // Any exception clears the property, and the action still returns Success rather
                // than failing.
                session["ARCGISREGISTERADDINPATH"] = "";
            }

            return ActionResult.Success;
        }

    }

}
