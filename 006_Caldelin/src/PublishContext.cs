/*
 * Holds the state of one publish operation: the source window, its HTML document, the selected
 * HTML or text, the source and frame urls, and helper objects created on first use. BeginPublish
 * chooses the source, either from a given WindowInfo or by searching the shell's open browser
 * windows for one whose page or frame has a matching url, and then raises BeforePublish. Setting
 * SourceWindow does the gathering: for an IE window it reads the title, the selection and the
 * frame that holds it, for Word it reads the window's selection, and for any other window it takes
 * the window text as the title. CompletePublish raises AfterPublish with the same publish type.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Web;
using System.Net;
using SHDocVw; //reference added for IE interop
using mshtml; //reference added for HTML interop
using Microsoft.Office.Interop.Word;


using Caldelin.Util;
using Caldelin.Types;
using TIP;

namespace Caldelin {
  public class PublishContext {
    private Form form_ = null;

    public PublishContext() {
    }

    public PublishContext(Form form) {
      this.form_ = form;
    }

    public Form Form {
      get {
        return form_;
      }
      set {
        this.form_ = value;
      }
    }

    /// <summary>
    /// Set by FindWord only when the matched Word window has a selection; SetSourceUrl does not
    /// clear it.
    /// </summary>
    public Document WordDocument=null;

    private TempFileSet temps_ = null;
    private WebClient webClient_ = null;
    private LabelSet labels_ = null;
    private InlineResourceSet inlineResources_ = null;
    private String defaultTitle_ = null;
    /// <summary>
    /// Each source url that SourceCitation builds a citation for is added here.
    /// </summary>
    private ArrayList cited_ = new ArrayList();

    private WindowInfo windowInfo_ = null;
        private String sourceSelection_ = null;
        private String sourceUrl_ = null;
        private String sourceCitation_ = null;
        private IHTMLDocument2 sourceDocument_ = null;
        /// <summary>
        /// Set by the first pass of FindIE(String) when a top-level page url matches. The next IE
        /// window assigned to SourceWindow uses it and clears it.
        /// </summary>
        SHDocVw.InternetExplorer ieFromURL = null;
    
    private bool attachOriginal_ = false;
    public bool AttachOriginal {
      get {
        return this.attachOriginal_;
      }
      set {
        this.attachOriginal_ = value;
      }
    }

    /// <summary>
    /// Starts as a wrapper around null rather than as null, so the Frame properties always have an
    /// object to forward to.
    /// </summary>
    private UrlWrapper frameUrl_ = new UrlWrapper(null);
      

    /// <summary>
    /// Created on first read; assigning null makes the next read create a fresh set.
    /// </summary>
    public LabelSet Labels {
      get {
        return (this.labels_==null) ?
          (this.labels_ = new LabelSet()) :
          this.labels_;
      }
      set {
        this.labels_ = value;
      }
    }

    /// <summary>
    /// Passes the type stored by the last BeginPublish, or OTHER if BeginPublish was never called.
    /// </summary>
    public void CompletePublish() {
      if(this.AfterPublish!=null)
        this.AfterPublish(this.publishType_);
    }
    
    private PublishType publishType_ = PublishType.OTHER;

    /// <summary>
    /// The SourceWindow setter gathers the title, urls and selection, so BeforePublish handlers
    /// already see them.
    /// </summary>
    public void BeginPublish(WindowInfo sourceWindow, PublishType type) {
        this.publishType_ = type;
        this.SourceWindow = sourceWindow;

        if(this.BeforePublish!=null)
            this.BeforePublish( this.publishType_ );
    }
        /// <summary>
        /// Counts exact, case-sensitive matches; for example ('a', "banana") gives 3. A null string
        /// throws at str.Length.
        /// </summary>
        public int charOccurrences(char letter, String str)
        {
            int count = 0;

            for (int i = 0; i < str.Length; i++ )
            {
                if (letter == str[i])
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Creates the shell windows collection from its class id and returns the entry whose HWND
        /// equals the handle as a 32-bit integer. Entries that throw are skipped without logging.
        /// It returns null when no entry matches or when the collection cannot be created, which is
        /// logged.
        /// </summary>
        public SHDocVw.InternetExplorer FindIE(IntPtr hwnd) {

            try
            {
                Type shellWindowsType = Type.GetTypeFromCLSID(
                    new Guid("9BA05972-F6A8-11CF-A442-00A0C90A8F39"));
                ShellWindows shellWindows
                    = (ShellWindows)Activator.CreateInstance(shellWindowsType);
                foreach (object o in shellWindows)
                {
                    try
                    {
                        SHDocVw.InternetExplorer ie = (SHDocVw.InternetExplorer)o;
                        IHTMLDocument2 doc = (IHTMLDocument2)ie.Document;
                        if (ie.HWND == hwnd.ToInt32())
                        {
                            return ie;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Write("Exception thrown: " + ex.ToString() + " Message is: " + ex.Message + " StackTrace is: " + ex.StackTrace);
            }

            return null;
        }
        private IHTMLDocument2 FindFrameWithUrl(IHTMLDocument2 doc, String url)
        {
            return FindFrameWithUrl(doc, url, doc.GetHashCode() );
        }
        private IHTMLDocument2 FindFrameWithUrl(IHTMLDocument2 doc, String url, int docid) {
            
            // Also ends the recursion at documents that have no frames.
            if (doc == null || doc.frames == null) return null;

            IHTMLFramesCollection2 frames = doc.frames;
        for (int i = 0; i < frames.length; i++) {
            
            try {
                    // frames.item takes a variant argument, so the index is boxed into an object.
                    object index = i;
              IHTMLWindow2 frame = (IHTMLWindow2)frames.item(index);

              IHTMLDocument2 frameDoc = frame.document;
              if (StripAnchor(frameDoc.url) == StripAnchor(url)) {
                return frameDoc;
              }
                IHTMLDocument2 frameNested = FindFrameWithUrl(frameDoc, 
                  url, docid);
                if (frameNested != null) {
                  return frameNested;
                }
            }
            catch(Exception ex) {
              DebugLog.Write("Exception thrown: "+ex.ToString()+
                " Message is: "+ex.Message+
                " StackTrace is: "+ex.StackTrace
                );
            }

        }

        return null;
      }

        ///Added to find the frame with selected text when activating publish from IE 
        private IHTMLDocument2 FindFrameWithSelection(IHTMLDocument2 doc)
        {
            return FindFrameWithSelection(doc, doc.GetHashCode());
        }
        /// <summary>
        /// Same walk as FindFrameWithUrl, but it stops at the first frame whose selection type
        /// isn't "None". The top document's own selection is not checked, so a page without frames
        /// gives null.
        /// </summary>
        private IHTMLDocument2 FindFrameWithSelection(IHTMLDocument2 doc, int docid)
        {

            if (doc == null || doc.frames == null) return null;

            IHTMLFramesCollection2 frames = doc.frames;
            for (int i = 0; i < frames.length; i++)
            {

                try
                {
                    object index = i;
                    IHTMLWindow2 frame = (IHTMLWindow2)frames.item(index);

                    IHTMLDocument2 frameDoc = frame.document;
                    if (frameDoc.selection.type != "None")
                    {
                        return frameDoc;
                    }
                    IHTMLDocument2 frameNested = FindFrameWithSelection(frameDoc, docid);
                    if (frameNested != null)
                    {
                        return frameNested;
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Write("Exception thrown: " + ex.ToString() +
                      " Message is: " + ex.Message +
                      " StackTrace is: " + ex.StackTrace
                      );
                }

            }

            return null;
        }

        /// <summary>
        /// Cuts at the first '#'; for example "page.html#top" becomes "page.html". A null url
        /// throws.
        /// </summary>
        private String StripAnchor(String url) {
            int pos = url.IndexOf('#');
            return (pos != -1) ?
                url.Substring(0, pos) :
                url
                ;
        }

        /// <summary>
        /// The first pass matches top-level page urls and records the window in ieFromURL. The
        /// second pass looks inside each window's frames. Errors are logged, and null is returned
        /// when nothing matches.
        /// </summary>
        private SHDocVw.InternetExplorer FindIE(String url) {
            try {
          Type shellWindowsType = Type.GetTypeFromCLSID(
            new Guid("9BA05972-F6A8-11CF-A442-00A0C90A8F39"));
          ShellWindows shellWindows
            = (ShellWindows)Activator.CreateInstance(shellWindowsType);
                
          /*
           * Search through the open windows first looking first for a window with 
           * a URL set to the first URL (base URL of frame), otherwise try to find 
           * any window with a doc containing matching url.
           */
          foreach (object o in shellWindows) {
            try {
              SHDocVw.InternetExplorer ie = (SHDocVw.InternetExplorer)o;
              IHTMLDocument2 doc = (IHTMLDocument2)ie.Document;
              if (StripAnchor(doc.url) == StripAnchor(url)) {
                ieFromURL = ie;
                return ie;
              }
            } catch(Exception ex) {
              DebugLog.Write("Exception thrown: "+ex.ToString()+
                " Message is: "+ex.Message+
                " StackTrace is: "+ex.StackTrace
                );
            }
          }

          // A match found here does not set ieFromURL, so SourceWindow later looks the window up
          // again by its handle.
          foreach (object o in shellWindows) {
            try {
              SHDocVw.InternetExplorer ie = (SHDocVw.InternetExplorer)o;
              IHTMLDocument2 doc = (IHTMLDocument2)ie.Document;
              if (FindFrameWithUrl(doc, url) != null) {
                return ie;
              }
            } catch(Exception ex) {
              DebugLog.Write("Exception thrown: "+ex.ToString()+
                " Message is: "+ex.Message+
                " StackTrace is: "+ex.StackTrace
                );
            }
          }
            }
        catch (Exception ex) {
          DebugLog.Write("Exception thrown: "+ex.ToString()+
            " Message is: "+ex.Message+
            " StackTrace is: "+ex.StackTrace
            );
        }

        return null;
      }
      
      /// <summary>
      /// Passes the current foreground window to the three-argument overload.
      /// </summary>
      public void BeginPublish(String sourceUrl, PublishType type) {
          BeginPublish(sourceUrl, type, WindowUtil.GetForegroundWindowInfo() );
      }
        /// <summary>
        /// Helper function to publish content from IE window or create an open window to do the same
        /// 
        /// </summary>
      public void BeginPublish(String sourceUrl, PublishType type, WindowInfo foregroundWindow) {

          WindowInfo winInfo = null;
          // MANUAL skips the window search and goes straight to the url-only path below.
          if (type != PublishType.MANUAL)
          {
              if (winInfo == null)
              {
                  try
                  {
                      SHDocVw.InternetExplorer ie = FindIE(sourceUrl);
                      if (ie != null)
                      {
                          winInfo = new WindowInfo(new IntPtr(ie.HWND));
                      }
                  }
                  catch (Exception ex)
                  {
                      DebugLog.Write("Exception thrown: " + ex.ToString() +
                        " Message is: " + ex.Message +
                        " StackTrace is: " + ex.StackTrace
                        );
                      // Answering Yes opens the url in a browser and returns without raising
                      // BeforePublish. Answering No falls through to the url-only path.
                      DialogResult result = MessageBox.Show("Sorry, but content cannot be published from this Internet Explorer window.\nWould you like to open a new window with the same source url?",
                          "Publish failed", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                      if (result == DialogResult.Yes)
                      {
                          try
                          {
                              // Failures to launch the browser are ignored.
                              RuntimeContext.LaunchInBrowser(sourceUrl);
                          }
                          catch (Exception)
                          {
                          }
                          return;
                      } 
                  }
              }
          }
          // A window was found, so the window overload stores the type, gathers the source and
          // raises BeforePublish.
          if (winInfo != null)
          {
              BeginPublish(winInfo, type);
          }
          else
          {
              this.publishType_ = type;
              // Setting SourceWindow to null clears urls, citation and selection through
              // SetSourceUrl(null, null) before the url is set again below.
              this.SourceWindow = null;

              if (sourceUrl != null
                  && (sourceUrl.StartsWith("http://")
                  || sourceUrl.StartsWith("https://")
                  || sourceUrl.StartsWith("ftp://"))
              )
              {
              }
              else
              {
                  sourceUrl = null;
              }

              // With no frame information, the page url is used for both the source and the frame.
              this.SetSourceUrl(sourceUrl, sourceUrl);


              if (this.BeforePublish != null)
                  this.BeforePublish(this.publishType_);
          }
      }

      public PublishType PublishType {
        get {
          return this.publishType_;
        }
      }

      /// <summary>
      /// One client is created on first use and reused for the life of this context.
      /// </summary>
      public WebClient WebClient {
        get {
          if(this.webClient_==null) {
            this.webClient_ = new WebClient();
          }
          return this.webClient_;
        }
      }

      /// <summary>
      /// Created on first use and reused afterwards.
      /// </summary>
      public InlineResourceSet InlineResources {
        get {
          if(this.inlineResources_==null) {
            this.inlineResources_ = new InlineResourceSet();
          }
          return this.inlineResources_;
        }
      }
      
      /// <summary>
      /// Created on first use and reused afterwards.
      /// </summary>
      public TempFileSet TempFiles {
        get {
          if(this.temps_==null) {
            this.temps_ = new TempFileSet();
          }
          return this.temps_;
        }
      }

      public IHTMLDocument2 SourceDocument {
        get {
          return this.sourceDocument_;
        }
      }

      public WindowInfo SourceWindow {
        get {
          return this.windowInfo_;
        }
        set {
          this.windowInfo_ = value;

          // Stays true for a null window, for a non-IE, non-Word window and for an IE window that
          // can't be found. In those cases the urls, citation and selection are cleared at the
          // end.
          bool resetUrl = true;

          if(this.windowInfo_!=null) {

            if(this.windowInfo_.Type==WindowType.IE) {

              SHDocVw.InternetExplorer ie = null;
                // A window just found by url is preferred over a lookup by handle; it is used
                // for this window only.
                if (this.ieFromURL == null)
                     ie = FindIE(this.windowInfo_.HWnd);
                else
                    ie = this.ieFromURL;
                // Cleared at once, so a url match from one BeginPublish is never applied to a
                // later window.
                this.ieFromURL = null;
              

              if(ie!=null) {
                IHTMLDocument2 doc = (IHTMLDocument2)ie.Document;

                /// The base url / document url of the main window
                IHTMLDocument2 frame = doc;


                // The title always comes from the top page, even when the selection lies in a
                // frame.
                this.defaultTitle_ = doc.title;
                /// The url of the main document
                String windowUrl = frame.url;
                String selectedHTML = null;

                // A selected element such as an image gives a control range, which has no text.
                IHTMLTxtRange docRange = doc.selection.createRange() as IHTMLTxtRange;
                // HTML of the top page's own selection; it is used when no frame selection with
                // text exists.
                String docSelection = (docRange != null) ? docRange.htmlText : null;

                /// Find the deepest frame within the main doc
                /// which contains the currently selected text
                  frame = FindFrameWithSelection(doc);
                  
                // Null when the page has no frames or no frame has a selection. The top page url
                // and its selection are then used.
                if(frame!=null) {

                /// Get reference to the selected html (this
                /// won't fail, but it's not the most efficient
                /// way to do this.  Using selection type == "text"
                /// might be faster, but you'd then have to use
                /// selection.createRange().duplicate().htmlText to 
                /// get the html.
                    IHTMLTxtRange frameRange = frame.selection.createRange() as IHTMLTxtRange;
                    selectedHTML = (frameRange != null) ? frameRange.htmlText : null;
                    // The frame's url becomes the frame url, so FullyQualify and the Frame
                    // properties work from the frame that holds the selection.
                    windowUrl = frame.url;
                }

                // Must come before the selection is stored, because SetSourceUrl clears
                // sourceSelection_ and the citation.
                this.SetSourceUrl(doc.url, windowUrl);

                resetUrl = false;
                
                /// Access to the html of the main document
                this.sourceDocument_ = doc;

                // The frame's HTML is preferred unless it is null or only whitespace; a frame
                // selection of "  " falls back to the top page's selection.
                this.sourceSelection_ = (selectedHTML != null && selectedHTML.Trim().Length > 0) ?
                  selectedHTML :
                  docSelection;

                  }
              }
            else if (windowInfo_.Type == WindowType.WORD)
            {
                // The urls are not reset here; FindWord clears them itself, and only when the
                // window has a selection.
                FindWord(windowInfo_.HWnd);
                resetUrl = false;
            }
            else {
              /// Some non-IE window will use the window text as
              /// the default title
              this.defaultTitle_ = this.windowInfo_.Text;
            }
          }

          if (resetUrl)
          {
              this.SetSourceUrl(null, null);
          }

        }
      }
        ///Support to publish Word content 
        public void FindWord(IntPtr hwnd)
        {
            // Takes the running Word instance. Marshal.GetActiveObject throws when none is
            // registered, and that exception leaves the SourceWindow setter uncaught.
            Microsoft.Office.Interop.Word.Application word = (Microsoft.Office.Interop.Word.Application)Marshal.GetActiveObject("Word.Application");
            foreach (Microsoft.Office.Interop.Word.Window win in word.Windows)
            {
                // Reads Hwnd through late-bound reflection and converts it to an IntPtr so it can
                // be compared with the handle.
                IntPtr winHwnd = new IntPtr(Convert.ToInt32(win.GetType().InvokeMember("Hwnd", System.Reflection.BindingFlags.GetProperty, null, win, null)));
                if (hwnd == winHwnd)
                {
                    // With a selection, it takes the selected text and the document and clears the
                    // HTML document and urls. Otherwise it takes the whole document's text.
                    if (win.Selection != null)
                    {
                        sourceSelection_ = win.Selection.Text;
                        WordDocument = win.Document;
                        this.sourceDocument_ = null;
                        this.sourceUrl_ = null;
                        this.frameUrl_ = new UrlWrapper(null);
                    }
                    else
                    {
                        sourceSelection_ = win.Document.Content.Text;
                    }
                }
            }
        }

        public String SourceSelection 
        {
          get {
            return this.sourceSelection_;
          }
        }

        public WindowType SourceType {
          get {
            return (this.windowInfo_!=null) ?
              this.windowInfo_.Type : WindowType.NONE;
          }
        }

        public String SourceCitation {
          get {
            if(this.sourceCitation_ == null
              && this.sourceUrl_!=null
            ) {
              if(this.SourceUrl.ToLower().StartsWith("file://")) {
              } else {
              this.sourceCitation_ = "From "+
                "<a href=\"" + this.FrameServerUrl + "\">"
                + this.FrameServerUrl + "</a>, see "
                + "<a href=\"" + this.SourceUrl + "\">original source</a>."
                ;
              this.cited_.Add(this.SourceUrl);
              }
            }
            return this.sourceCitation_;
          }
        }

        public String DefaultTitle {
          get {
            return this.defaultTitle_;
          }
        }

        /// <summary>
        /// The citation and selection belong to the previous source, so both are reset with the
        /// urls.
        /// </summary>
        private void SetSourceUrl(String source, String frame) {
            this.sourceUrl_ = source;
            this.frameUrl_ = new UrlWrapper(frame);
            
            this.sourceCitation_ = null;
            this.sourceSelection_ = null;
        }

        public String SourceUrl {
            get {
              return this.sourceUrl_;
            }
        }

        public UrlWrapper FrameUrlWrapper {
            get {
              return this.frameUrl_;
            }
        }
        public String FrameUrl {
            get {
              return this.frameUrl_.Url;
            }
        }

        public String FrameProtocol {
            get {
              return this.frameUrl_.Protocol;
            }
        }

        public String FrameServerUrl {
            get {
              return this.frameUrl_.ServerUrl;
            }
        }

        public String FrameBaseUrl {
            get {
              return this.frameUrl_.BaseUrl;
            }
        }

        /// <summary>
        /// Resolves against the frame url rather than the top page url, which matters when the
        /// selection came from a frame.
        /// </summary>
        public String FullyQualify(String url) {
          return this.frameUrl_.FullyQualify(url);
        }



        

        public event PublishEventHandler BeforePublish;
        public event PublishEventHandler AfterPublish;

    }
}
