/*
 * Describes one file attached from an AttachmentSource, with its path, number and description. It
 * also holds cid, cloc and cbase as plain strings. The file's name and size are read from disk on
 * demand through FileInfo. Name is cached until Path changes, while ByteSize is read again on each
 * access and turns any failure into -1. FormattedSize and DisplayName build on ByteSize, so a
 * missing file is shown without a size instead of raising an error.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

using Caldelin;

namespace Caldelin.Types
{
    public class Attachment
    {
        private string fname_ = null;
        private string fpath_ = null;
        private string desc_ = null;
        private AttachmentSource source_;
        private int number_;
        private string cid_ = null;
        private string cloc_ = null;
        private string cbase_ = null;
        private bool isReference_ = false;

        /// <summary>
        /// Units in steps of 1024; the last entry caps the scaling in getFormattedSize.
        /// </summary>
        private static string[] UNITS = new string[] { " B", " KB", " MB", " GB", " TB",
            " PB" };

        public Attachment()
        {
        }

        public Attachment(string path, AttachmentSource source)
        {
            Path = path;
            Source = source;
            if (Source == AttachmentSource.OUTLOOK)
            {
                string p = Path.Replace("\\", "/");
                p = p.Replace(" ", "%20");
                p = "file:///" + p;
                cloc = p;
            }
        }
        
        public bool IsReference
        {
            set {isReference_ = value;}
            get {return(isReference_);}
        }

        public string cid
        {
            set { cid_ = value; }
            get { return (cid_); }
        }

        public string cloc
        {
            set { cloc_ = value; }
            get { return (cloc_); }
        }

        public string cbase
        {
            set { cbase_ = value; }
            get { return (cbase_); }
        }

        //
        // Public properties
        //
        public int Number
        {
            set { number_ = value; }
            get { return (number_); }
        }

        public string Description
        {
            set { desc_ = value; }
            get { return (desc_); }
        }
        
        public string Name
        {
            set { fname_ = value; }
            get
            {
                // The name is derived lazily from Path and cached. On failure, for example with a
                // null Path, the exception is logged and null is returned, and the next access
                // tries again.
                if (fname_ == null)
                {
                    try
                    {
                        FileInfo finfo = new FileInfo(Path);
                        fname_ = finfo.Name;
                    }
                    catch (Exception e)
                    {
                        DebugLog.Write("Exception thrown: " + e.ToString() +
                                       " Message is: " + e.Message +
                                       " StackTrace is: " + e.StackTrace);
                    }
                }
                return (fname_);
            }
        }

        public string Path
        {
            set
            {
                fpath_ = value;
                // Clearing the cached name forces Name to be derived from the new path.
                fname_ = null;
            }
            get
            {
                return (fpath_);
            }
        }

        public long ByteSize
        {
            get
            {
                // -1 stands for "size unknown" whenever FileInfo fails or the file is missing;
                // getFormattedSize maps it to null.
                long length = -1;
                try
                {
                    FileInfo finfo = new FileInfo(Path);
                    length = finfo.Length;
                }
                catch
                {
                }
                return (length);
            }
        }

        /**
         * Returns a string containing the file size, formatted in a
         * user-friendly way. 
         *
         * Returns null if the file doesn't exist anymore.
         */
        public string FormattedSize
        {
            get
            {
                return FormatByteSize(ByteSize);
            }
        }

        /// <summary>
        /// Divides by 1024 with integer division per unit step until the value is below 1024 or the
        /// unit reaches PB. For example, 5000 bytes becomes 4 at unit 1, giving "4 KB"; 1536 gives
        /// "1 KB".
        /// </summary>
        private static string getFormattedSize(long size, int unit)
        {
            if (size == -1)
                return null;
            else
                if ((size < 1024) || (unit == (UNITS.Length - 1)))
                    return String.Format("{0:#.#}", size) + UNITS[unit];
                else
                    return getFormattedSize((size/1024), unit+1);
        }

        public static string FormatByteSize(long bytes)
        {
            return getFormattedSize(bytes, 0);
        }
        
        public AttachmentSource Source
        {
            get
            {
                return(source_);
            }
            set
            {
                source_ = value;
            }
        }

        // Open the file with shell execute
        public void Open()
        {
            // Only opens files that still exist; otherwise the user gets a message box with the
            // path.
            if (File.Exists(Path))
                RuntimeContext.LaunchUsingShell(Path);
            else MessageBox.Show("Sorry," + Path + " could not be found");
        }

        public string DisplayName
        {
            get
            {
                // When the size is unknown, the parenthesised size is left off, for example "2.
                // report.doc".
                string size = FormattedSize;
                if (size == null)
                    return Number + ". " + Name;
                else return Number + ". " + Name + " (" + size + ")";
            }
        }

    }
}
