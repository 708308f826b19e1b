using System;
using Caldelin.Types;

namespace Caldelin {
    /// <summary>
    /// Flags of a CaldelinException; they are bitwise, so several can be set together.
    /// </summary>
    [Flags]
    public enum CaldelinExceptionFlags {
        None = 0,
        NoBugReport = 1,
        AskSureIfRunning = 2
    }

    /// <summary>
    /// Where the content of a publish comes from, and how it is to be cleaned.
    /// </summary>
    public enum PublishType {
        OTHER,
        MANUAL,
        IE,
        Office,
        Web,
        Paste,
        WithAttachment,
        ExistingAnchor,
        QuickPublish,
        SelectionPublish,
        DraftPublish
    }

    public delegate void PublishEventHandler(PublishType type);

    /// <summary>
    /// CACHED reads the cache first, SYNC asks the server now, ASYNC asks the server in the
    /// background and notifies when the answer arrives.
    /// </summary>
    public enum RefreshMode {
        CACHED,
        SYNC,
        ASYNC
    }

    /// <summary>
    /// The form in which an entry is fetched for editing.
    /// </summary>
    public enum EditFormat {
        Native,
        TEXT
    }

    /// <summary>
    /// Identifies one entry on one server.
    /// </summary>
    public class CaldelinId {
        private Server server_;
        private Project project_;
        private string id_;

        public CaldelinId(Server server, Project project, string id) {
            server_ = server;
            project_ = project;
            id_ = id;
        }
    }
}
