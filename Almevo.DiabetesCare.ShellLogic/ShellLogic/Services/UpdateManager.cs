using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using Almevo.DiabetesCare.Commons.Repositories;
using log4net;
using StructureMap;

namespace Almevo.DiabetesCare.ShellLogic.Services
{
    /// <summary>
    /// Offers the program's updates. The appSetting UpdateLocation names a folder or an address holding
    /// version.txt: the latest version on its first line, the installer's file name on its second.
    /// </summary>
    public class UpdateManager
    {
        public const string VersionFile = "version.txt";
        private const string PostponedUntilKey = "UpdatePostponedUntil";

        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateManager));
        private static readonly UpdateManager _instance = new UpdateManager();
        private VersionInfo _versionInfo;
        private string _installerPath;

        public static UpdateManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Told the percentage of the installer fetched so far
        /// </summary>
        public Action<int> Progress { get; set; }

        /// <summary>
        /// True once ApplyUpdated has fetched the installer
        /// </summary>
        public bool UpdateAvailable { get; private set; }

        /// <summary>
        /// What the update location offers; null when no location is set or it cannot be read
        /// </summary>
        public VersionInfo VersionInfo
        {
            get
            {
                if (_versionInfo == null)
                {
                    try
                    {
                        if (Location == null) return null;
                        using (var client = new WebClient())
                        {
                            var lines = client.DownloadString(new Uri(Location, VersionFile))
                                .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                            _versionInfo = new VersionInfo { LatestVersion = new Version(lines[0].Trim()), Installer = lines[1].Trim() };
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Warn("The update location cannot be read", e);
                    }
                }
                return _versionInfo;
            }
        }

        /// <summary>
        /// Whether to offer an update now: the location offers a newer version than the program's, and
        /// the offer is not postponed
        /// </summary>
        public bool IsUpdateOffered()
        {
            var program = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
            if (VersionInfo == null || VersionInfo.LatestVersion <= program) return false;

            var postponedUntil = ObjectFactory.GetInstance<ISettingsRepository>().GetKey(PostponedUntilKey);
            return postponedUntil == null || DateTime.Parse(postponedUntil, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) <= DateTime.Now;
        }

        /// <summary>
        /// Fetches the installer into a temporary folder, reporting Progress; sets UpdateAvailable when it has it
        /// </summary>
        public void ApplyUpdated()
        {
            try
            {
                var request = WebRequest.Create(new Uri(Location, VersionInfo.Installer));
                var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(folder);
                var path = Path.Combine(folder, VersionInfo.Installer);

                using (var response = request.GetResponse())
                using (var source = response.GetResponseStream())
                using (var target = File.Create(path))
                {
                    var buffer = new byte[64 * 1024];
                    long total = 0;
                    int read;
                    while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        target.Write(buffer, 0, read);
                        total += read;
                        if (Progress != null && response.ContentLength > 0)
                            Progress((int)(total * 100 / response.ContentLength));
                    }
                }
                _installerPath = path;
                UpdateAvailable = true;
            }
            catch (Exception e)
            {
                Log.Error("The update cannot be fetched", e);
            }
        }

        /// <summary>
        /// Starts the fetched installer
        /// </summary>
        public void UpdateAction()
        {
            Process.Start(_installerPath);
        }

        /// <summary>
        /// Offers the update again only after the interval
        /// </summary>
        public void PostponeUpdate(TimeSpan interval)
        {
            ObjectFactory.GetInstance<ISettingsRepository>().SetKey(PostponedUntilKey,
                DateTime.Now.Add(interval).ToString("o", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The folder or address of UpdateLocation, ending in a separator so that file names resolve inside it;
        /// a relative folder lies in the program's folder
        /// </summary>
        private static Uri Location
        {
            get
            {
                var location = ConfigurationManager.AppSettings["UpdateLocation"];
                if (string.IsNullOrEmpty(location)) return null;
                if (!location.EndsWith("/") && !location.EndsWith("\\")) location += "/";
                Uri uri;
                return Uri.TryCreate(location, UriKind.Absolute, out uri)
                    ? uri : new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, location));
            }
        }
    }
}
