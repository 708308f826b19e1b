using System;

namespace LordeVik.TIPServerSetup
{
    public interface IServerConfig
    {
        string Name { get; }
        string Address { get; }
        string Username { get; }
        string Password { get; }
    }

    /// <summary>
    /// Stored in the registry as its number, shared with the Caldelin programs.
    /// </summary>
    public enum AuthenticationMethod
    {
        COOKIES,
        NTLM
    }

    public delegate void OfflineStatusChangedHandler(bool offline);
}
