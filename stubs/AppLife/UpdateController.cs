// Stand-in for the commercial update controller that MLApplicationUpdater uses (not served by any
// registry here). A local folder, the UpdateLocation, stands in for the update server: it holds the
// list "<ApplicationId>.txt", one update a line as "version|package file|check value|summary", and
// the package files. The check value is the package's HMAC-SHA256 keyed with PublicKeyToken, in hex.
// The elevation service that applies an update and restarts the program is not rebuilt: ApplyUpdate
// copies the package into the host program's folder and ends the process.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Kjs.AppLife.Update.Controller
{
    public enum UpdateElevationType
    {
        AppLifeUpdateService
    }

    /// <summary>
    /// One line of the update list.
    /// </summary>
    public class UpdateInformation
    {
        internal UpdateInformation(Version version, string sPackageFile, string sCheckValue, string sSimpleSummary)
        {
            Version = version;
            PackageFile = sPackageFile;
            CheckValue = sCheckValue;
            SimpleSummary = sSimpleSummary;
        }

        public Version Version { get; }
        public string SimpleSummary { get; }
        internal string PackageFile { get; }
        internal string CheckValue { get; }
    }

    public class UpdateController
    {
        private string _sDownloadedFile;
        private string _sValidatedFile;

        /// <summary>
        /// Kept only: a local folder needs no proxy.
        /// </summary>
        public bool BypassProxyOnLocal { get; set; }
        public bool UseHostAssemblyVersion { get; set; }
        public Guid ApplicationId { get; set; }
        public string UpdateLocation { get; set; }
        public string PublicKeyToken { get; set; }
        public UpdateElevationType ElevationType { get; set; }
        public UpdateInformation CurrentUpdate { get; private set; }

        /// <summary>
        /// The version now running: the host program's when UseHostAssemblyVersion is set, else
        /// none, so that every listed update is newer.
        /// </summary>
        public Version Version
        {
            get { return UseHostAssemblyVersion ? Assembly.GetEntryAssembly().GetName().Version : new Version(); }
        }

        /// <summary>
        /// Keeps the newest update above Version as CurrentUpdate. A list that can't be read throws.
        /// </summary>
        public bool CheckForUpdate()
        {
            CurrentUpdate = null;
            string sList = Path.Combine(UpdateLocation, ApplicationId.ToString() + ".txt");
            foreach (string sLine in File.ReadAllLines(sList))
            {
                if (sLine.Trim().Length == 0) continue;
                string[] fields = sLine.Split(new[] { '|' }, 4);
                var update = new UpdateInformation(new Version(fields[0].Trim()), fields[1].Trim(), fields[2].Trim(), fields[3].Trim());
                if (update.Version > Version && (CurrentUpdate == null || update.Version > CurrentUpdate.Version))
                {
                    CurrentUpdate = update;
                }
            }
            return CurrentUpdate != null;
        }

        /// <summary>
        /// Copies the package of CurrentUpdate to a download folder.
        /// </summary>
        public void ShowDownloadUpdateDialog()
        {
            string sFolder = Path.Combine(Path.GetTempPath(), ApplicationId.ToString());
            Directory.CreateDirectory(sFolder);
            _sDownloadedFile = Path.Combine(sFolder, Path.GetFileName(CurrentUpdate.PackageFile));
            _sValidatedFile = null;
            File.Copy(Path.Combine(UpdateLocation, CurrentUpdate.PackageFile), _sDownloadedFile, true);
        }

        /// <summary>
        /// Compares the downloaded package's check value with the list's.
        /// </summary>
        public bool ValidateUpdate()
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(PublicKeyToken)))
            {
                string sValue = BitConverter.ToString(hmac.ComputeHash(File.ReadAllBytes(_sDownloadedFile))).Replace("-", "");
                _sValidatedFile = string.Equals(sValue, CurrentUpdate.CheckValue, StringComparison.OrdinalIgnoreCase) ? _sDownloadedFile : null;
            }
            return _sValidatedFile != null;
        }

        /// <summary>
        /// Copies the validated package into the host program's folder and ends the process, as
        /// the elevation service does before it restarts the program. Throws when it can't.
        /// </summary>
        public void ApplyUpdate()
        {
            if (_sValidatedFile == null)
            {
                throw new InvalidOperationException("No downloaded and validated update to apply.");
            }
            string sHostFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            File.Copy(_sValidatedFile, Path.Combine(sHostFolder, Path.GetFileName(_sValidatedFile)), true);
            Environment.Exit(0);
        }
    }
}
