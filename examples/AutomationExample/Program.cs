// Opens a project through the automation entry (HaAppSrv), which finds the product through
// $ALLUSERSPROFILE/Lanbevel/INFOWRPR.ini, then closes it and resets the application.
using GarsaLor.Automation;

var app = new HaAppSrv();
bool opened = app.InitProject(args[0]);
Console.WriteLine((opened ? "Opened " : "Could not open ") + args[0]);
app.ResetProject();
app.ResetApp();
Console.WriteLine("Reset.");
return opened ? 0 : 1;
