using System;
using System.Linq;

// Arguments: update URL, application name, optionally the current version and the word http.
var updater = new Updater.Updater(args[0], args[1], args.Contains("http"));
if (args.Length > 2 && args[2] != "http")
    updater.AcctualVersion = args[2];
updater.UpdateAvailable += (sender, e) => Console.WriteLine(
    $"UpdateAvailable {e.UpdateAvailable}, ForceUpdate {e.ForceUpdate}, ShowNotification {e.ShowNotification}, Text {e.Text}");
updater.CheckForUpdate(true);
