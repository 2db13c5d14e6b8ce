using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using ErrorHandling;

namespace Updater
{
    public class Updater
    {
        public event EventHandler<BoolArgs> UpdateAvailable;

        public string output;

        public string UpdateUrl { get; set; }
        public string ApplicationName { get; set; }
        public string AcctualVersion { get; set; }
        public string Channel { get; set; }
        public bool UseSetup { get; private set; }
        public int PID { get;private set ; }
        public string StartUpPath { get; set; }
        public Updater(string updateurl, string applicationname, bool UseHttps = false, string channel = "Release")
        {
            if (UseHttps == false)
            {
                if (!updateurl.StartsWith("https://"))
                {
                    throw new UnauthorizedAccessException("Unsicher Update-URL");
                }
            }
            if (!updateurl.EndsWith("/"))
            {
                updateurl = updateurl + @"/";
            }

            UpdateUrl = updateurl;
            ApplicationName = applicationname;
            AcctualVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            Channel = channel;
            UseSetup = false;
        }   
        public void CheckForUpdate(bool NotifyIfFalse,string text="")
        {
            EventHandler<BoolArgs> UpdaterEventHandler = UpdateAvailable;
            if (ApplicationName == null)
            {
                if (UpdaterEventHandler != null)
                {
                    UpdaterEventHandler(this, new BoolArgs(false, false, NotifyIfFalse, "Fehler: Application name wurde nicht gesetzt"));
                }
                return;
            }
#if DEBUG
            var updaterfilename = UpdateUrl + "/Update/Debug/UpdateTest.xml";
#else
            var updaterfilename = UpdateUrl + @"Update/Release/UpdateTest.xml";
#endif
            try
            {
                var webrequest = WebRequest.CreateHttp(updaterfilename);
                string responestring;
                using (var responese = webrequest.GetResponse())
                    responestring = new StreamReader(responese.GetResponseStream()).ReadToEnd();
                var pm = Newtonsoft.Json.JsonConvert.DeserializeObject<Update>(responestring);

                var neuversion = NewIsHigherVersion(AcctualVersion, pm.Version);
                if (neuversion == true || pm.Force == true)
                {
                    if (UpdaterEventHandler != null)
                    {
                        UpdaterEventHandler(this, new BoolArgs(true, pm.Force, true));
                    }
                }else
                if (UpdaterEventHandler != null)
                {
                    UpdaterEventHandler(this, new BoolArgs(false, pm.Force, NotifyIfFalse));
                }
            }
            catch (Exception e)
            {
                ErrorHandling.ErrorHandling.LogError(e.Message, ApplicationName);
            }
            

        }
        bool RemoteFileExsits(string url)
        {
            try
            {
                var headrequest = HttpWebRequest.Create(url);
                var headresponse = headrequest.GetResponse();
                var status = headresponse.GetResponseStream();
                headresponse.Close();
                return true;
            }
            catch (Exception e)
            {
                ErrorHandling.ErrorHandling.LogError(e.Message, ApplicationName);
                return false;
            }
           
        }
        /// <returns>Given as a result if the first param value is lower</returns>
        bool NewIsHigherVersion(string currentVersion, string newVersion)
        {
            try
            {
                char[] cVersion = currentVersion.ToCharArray();
                char[] nVersion = newVersion.ToCharArray();

                var charUpdate1 = from c in cVersion where Char.IsLetter(c) select c;
                var charUpdate2 = from c in nVersion where Char.IsLetter(c) select c;

                if (charUpdate1.Any() && !charUpdate2.Any())
                    return true;
                // each part's digits padded to 7 places and 4 parts, so 1.10 compares above 1.9 and below 2.0
                var intUpdate1 = from p in currentVersion.Split('.') select new string(p.Where(Char.IsDigit).ToArray()).PadLeft(7, '0');
                var intUpdate2 = from p in newVersion.Split('.') select new string(p.Where(Char.IsDigit).ToArray()).PadLeft(7, '0');

                string intUpdateCurrent = string.Concat(intUpdate1).PadRight(28, '0');
                string intUpdateNew = string.Concat(intUpdate2).PadRight(28, '0');

                Decimal decUpdate1;
                Decimal decUpdate2;
                //comparing update versions
                if (Decimal.TryParse(intUpdateCurrent, out decUpdate1))
                {
                    if (Decimal.TryParse(intUpdateNew, out decUpdate2))
                    {
                        // if the new update version is higher than the current version
                        if (decUpdate2 > decUpdate1)
                            return true;
                    }
                }
                else
                {
                    return false;
                }
                return false;

            }
            catch (Exception ex)
            {
                ErrorHandling.ErrorHandling.LogError(ex.Message, ApplicationName);
            }
            
            return false;
        }
    }

    public class BoolArgs : EventArgs
    {
        public BoolArgs(bool updateAvailable, bool forceUpdate, bool showNotify, string text = "")
        {
            UpdateAvailable = updateAvailable;
            ForceUpdate = forceUpdate;
            ShowNotification = showNotify;
            Text = text;
        }

        public bool UpdateAvailable { get; set; }
        public bool ForceUpdate { get; set; }
        public bool ShowNotification { get; set; }
        public string Text { get; set; }
    }
}
