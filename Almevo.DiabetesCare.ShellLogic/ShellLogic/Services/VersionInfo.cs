using System;

namespace Almevo.DiabetesCare.ShellLogic.Services
{
    /// <summary>
    /// What the update location offers: the latest version and its installer's file name
    /// </summary>
    public class VersionInfo
    {
        public Version LatestVersion { get; set; }

        public string Installer { get; set; }
    }
}
