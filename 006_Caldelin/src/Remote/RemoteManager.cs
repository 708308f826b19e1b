using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using Caldelin;
using Caldelin.Config;
using Caldelin.Props;

namespace Caldelin.Remote
{
	/// <summary>
	/// Static class to encapsulate both the remoting client and server objects
	/// </summary>
	public class RemoteManager
	{
        private const string DEFAULT_PUBLISHAPI_SERVICE = "Caldelin/PublishAPI.soap";
        
        private static IRemoteHandler remote_ = null;  // interface back to the app
        private static bool registeredType_ = false;
		
        private RemoteManager()
		{
			// static class, do not instantiate
		}

        /// <summary>
        /// Returns remote application handler for synchronous access to some application methods
        /// </summary>
        public static IRemoteHandler Remote
        {
            get { // force thread synchronization with agent by requiring control's handle be created
                while (!remote_.Control.IsHandleCreated) System.Windows.Forms.Application.DoEvents(); 
                return remote_; 
            }
        }

        /// <summary>
        /// Sets up remoting server to support remote API calls.
        /// </summary>
        /// <param name="remote">app entry point</param>
        public static void SetupServer(IRemoteHandler remote) 
        {
            remote_ = remote;
            // The server listens on the configured RemotePort, the same port GetPublishAPI
            // connects to on 127.0.0.1.
            IDictionary props = new Hashtable();
            props["port"] = ConfigurationManager.AppConfig.RemotePort;
            // rejectRemoteRequests limits the channel to calls from the local machine.
            props["rejectRemoteRequests"] = true;
            TcpServerChannel channel = new TcpServerChannel(props,null);
            // Not secured: Mono's TCP channel is not securable and throws when asked to be.
            ChannelServices.RegisterChannel(channel, false);
            // The object URI must match the one built in GetPublishAPI. Both read "RemoteService"
            // with the same default.
            RemotingConfiguration.RegisterWellKnownServiceType(
                typeof(PublishAPI), 
                SimpleProperties.LoadString(ConfigurationManager.AppConfig, "RemoteService", DEFAULT_PUBLISHAPI_SERVICE),
                WellKnownObjectMode.Singleton);
        }

        /// <summary>
        /// Returns a publish API interface onto the locally running publisher, launching if not already running.
        /// In either case, ensures that this method will result in a valid interface being returned
        /// </summary>
        /// <returns>interface to running publisher</returns>
        public static PublishAPI GetPublishAPI()
        {
            PublishAPI api = null;
            int tries = SimpleProperties.LoadInt(ConfigurationManager.AppConfig, "RemoteExecTries", 10);
            int wait = SimpleProperties.LoadInt(ConfigurationManager.AppConfig, "RemoteExecWait", 1000);
            bool launched = false;
            // Each pass tries a connection, then sleeps for wait milliseconds on failure. With the
            // defaults, 10 tries at 1000 ms is about ten seconds, time for a launched publisher to
            // come up, before giving up with null.
            while (api == null && tries-- > 0)
            {
                try
                {
                    // The client channel and type mapping are registered once per process.
                    // Registering the channel a second time would throw.
                    if (!registeredType_)
                    {
                        // Not secured: Mono's TCP channel is not securable and throws when asked to be.
                        ChannelServices.RegisterChannel(new TcpClientChannel(), false);
                        RemotingConfiguration.RegisterWellKnownClientType(typeof(PublishAPI), 
                            "tcp://127.0.0.1:" + ConfigurationManager.AppConfig.RemotePort + "/"
                            + SimpleProperties.LoadString(ConfigurationManager.AppConfig, "RemoteService", DEFAULT_PUBLISHAPI_SERVICE));
                        registeredType_ = true;
                    }

                    // Because the type is registered as a well-known client type, this creates a
                    // proxy to the publisher, not a local object.
                    api = new PublishAPI();
                    // Creating the proxy does not contact the server. This call forces a round
                    // trip, so a failed connection throws here.
                    api.isValid();  // attempt a concrete connection
                }
                catch (Exception)
                {
                    api = null;
                }

                if (api == null)
                {
                    // The publisher is launched only on the first failure. Later retries only wait
                    // for it to start.
                    if (!launched)
                    {
                        RuntimeContext.LaunchInstantPublisher(false);
                        launched = true;
                    }

                    // give instant pub to start-up and try again
                    System.Threading.Thread.Sleep(wait);
                }
            }
            // Returns null if every try failed.
            return api;
        }
	}
}
