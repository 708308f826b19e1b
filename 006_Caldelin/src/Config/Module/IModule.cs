using System;
using System.Windows.Forms;

namespace Caldelin.Config.Module
{
    /// <summary>
    /// An optional part that the Settings dialog lists and can install or uninstall.
    /// </summary>
    public interface IModule
    {
        string Name { get; }
        string Description { get; }
        Form MoreInfo { get; }
        bool InstallAtSetup { get; }
        bool InstallAtLaunch { get; }
        bool IsInstalled();
        void Install();
        void Uninstall();
    }
}
