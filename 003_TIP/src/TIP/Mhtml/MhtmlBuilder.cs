/*
 * Writes a loaded HTML document and the resources it references into one multipart/related MIME
 * (MHTML) file. Build opens the file and writes the top-level headers. WriteDocument then emits
 * the page's markup as a quoted-printable part, repeats that for each frame, and walks the element
 * tree, fetching each referenced resource through WritePart. Text resources are buffered and
 * written in one step. Other resources stream through a base64 encoder, and the download event
 * handlers write their part header and trailer around the encoded bytes using prepend_ and
 * append_. A cancel from the progress display sets cancelled_, which the loops check, and aborts
 * the request in flight.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;
using mshtml;
using Microsoft.CSharp.RuntimeBinder;

using Caldelin;
using Caldelin.IO;
using Caldelin.Net;
using Caldelin.Types;
using TIP.UI;

namespace TIP.Mhtml
{
    public class MhtmlBuilder {

        /// <summary>
        /// Set only by HandleCancel; the frame loop, the element walk and WritePart all stop early
        /// once it is true.
        /// </summary>
        private bool cancelled_ = false;
        public bool Cancelled {
            get { return cancelled_; }
        }

        /// <summary>
        /// Subscribes to the progress display's Cancel event so a user cancel reaches this builder.
        /// </summary>
        public MhtmlBuilder( MhtmlContext ctx ) {
            ctx_ = ctx;
            ctx.Progress.Cancel += new CancelHandler( HandleCancel );
        }

        /// <summary>
        /// Does not subscribe to Cancel, so a cancel raised through the progress display never sets
        /// cancelled_ on an instance built this way.
        /// </summary>
        public MhtmlBuilder( MhtmlContext ctx, bool other ) {
            ctx_ = ctx;
        }

        /// <summary>
        /// Kept as a field so HandleCancel can abort whichever download is currently running.
        /// </summary>
        private WebDownloadRequest currentRequest = null;

        /// <summary>
        /// Returns FAILED for a null document or for any exception during the build. Returns
        /// CANCELLED when a cancel arrived, even though the file was still closed with a final
        /// boundary.
        /// </summary>
        public static MhtmlResult Build( IHTMLDocument2 doc, 
                string fpath,
                IProgressDisplay progress,
                int depth, PublishContext pctx ) {

            if( doc == null ) return MhtmlResult.FAILED;

            FileStream output;
            MhtmlContext ctx;
            MhtmlBuilder bld;
            string mimeBoundary;
            StreamWriter sw;
            MimePartHeaders mimeHeaders;

            try {
                progress.Clear();
                progress.Title = "Creating Copy of Original";
                
                output = new FileStream( fpath, FileMode.Create, FileAccess.Write );
                ctx = new MhtmlContext( doc.url,
                                        output,
                                        progress, pctx );

                bld = new MhtmlBuilder( ctx );

                // One boundary is taken here and passed down to every part, frame and resource,
                // and it is also used for the closing delimiter.
                mimeBoundary = ctx.NextBoundary;
                sw = ctx.OutputWriter;

                mimeHeaders = new MimePartHeaders();
                mimeHeaders[ "From" ] = "<Saved by Caldelin Instant Publisher v3>";
                mimeHeaders[ "Subject" ] = doc.title;
                mimeHeaders[ "Date" ] = DateTime.Now.ToString( "r" );
                mimeHeaders[ "MIME-Version" ] = "1.0";
                mimeHeaders.ContentType = "multipart/related";
                mimeHeaders.Boundary = mimeBoundary;
                sw.Write( mimeHeaders.HeaderBlock );
                sw.WriteLine( "This is a multi-part message in MIME format." );
                sw.WriteLine();
                sw.Flush();
        
                bld.WriteDocument( doc, mimeBoundary, depth );
        
                // The trailing "--" after the boundary marks the end of the multipart body.
                sw.WriteLine( "--" + mimeBoundary + "--" );
                sw.Flush();

                output.Flush();
                output.Close();

                return bld.Cancelled ? MhtmlResult.CANCELLED : MhtmlResult.SUCCESS;
            }
            catch( Exception ) {
                return MhtmlResult.FAILED;
            }

        }

        /// <summary>
        /// Order matters: this document's own part comes first, then its frames (each recursing
        /// through this method), then the resources of its body.
        /// </summary>
        public void WriteDocument( IHTMLDocument2 doc, 
                        string boundary,
                        int depth ) {

            IProgressDisplay progress = ctx_.Progress;

            progress.Progress1.SetText( "Writing Content:", doc.url, "" );

            StreamWriter sw = ctx_.OutputWriter;

            sw.WriteLine( "--" + boundary );

            MimePartHeaders mimeheaders = new MimePartHeaders();

            mimeheaders.ContentLocation = doc.url;
            mimeheaders.ContentType = "text/html";
            mimeheaders.ContentTransferEncoding = "quoted-printable";

            sw.Write( mimeheaders.HeaderBlock );
            sw.Flush();

            progress.Progress1.SetText( "Writing Content:", doc.url, "" );
            progress.Progress1.Value = 0;
            // The markup is serialized from the document's current DOM through outerHTML, not
            // re-downloaded from the server.
            string html = ((IHTMLDocument3)doc).documentElement.outerHTML;
            MimeEncoder.WriteQuotedPrintable( sw, html );
            sw.WriteLine();
            sw.Flush();
            progress.Progress1.Value = 100;

            ReportMHTSize();

            try {
                // A failing frame is logged and skipped so the resources of this document are
                // still processed.
                WriteDocumentFrames( doc.frames, boundary, depth );
            }
            catch( Exception e ) {
                DebugLog.Write( "Exception thrown: " + e.ToString() +
                    " Message is: " + e.Message + " StackTrace is: " + e.StackTrace );
            }
            
            progress.Progress2.SetText( "Processing Content:", doc.url, null );
            progress.Progress2.Value = 0;
            progress.Progress2.Minimum = 0;
            // The maximum is the count of every element in the body, matching the one step per
            // visited element taken in ProcessDocumentChildren.
            progress.Progress2.Maximum = progressTotalMax_ = ((IHTMLElementCollection)doc.body.all).length;

            ProcessDocumentChildren( doc.body.children, boundary, depth );
        }

        /// <summary>
        /// Does the same writing as WriteDocument but takes the output writer from the given
        /// context and updates no progress. Frames and resources still go through ctx_.
        /// </summary>
        public void WriteDocument2( IHTMLDocument2 doc, 
                        string boundary,
                        int depth, MhtmlContext cntx ) {

            StreamWriter sw = cntx.OutputWriter;

            sw.WriteLine( "--" + boundary );

            MimePartHeaders mimeheaders = new MimePartHeaders();

            mimeheaders.ContentLocation = doc.url;
            mimeheaders.ContentType = "text/html";
            mimeheaders.ContentTransferEncoding = "quoted-printable";

            sw.Write( mimeheaders.HeaderBlock );
                sw.Flush();

            string html = ((IHTMLDocument3)doc).documentElement.outerHTML;
            MimeEncoder.WriteQuotedPrintable( sw, html );
            sw.WriteLine();
            sw.Flush();

                // Check for frames in this doc
                
            try {
                WriteDocumentFrames( doc.frames, boundary, depth );
            }
            catch( Exception e ) {
                DebugLog.Write( "Exception thrown: " + e.ToString() +
                    " Message is: " + e.Message + " StackTrace is: " + e.StackTrace );
            }
                
            ProcessDocumentChildren( doc.body.children, boundary, depth );
        }

        private void WriteDocumentFrames( IHTMLFramesCollection2 frames, string boundary, int depth ) {
            
            try {
                if( frames == null ) return;
            
                for( int p=0;
                    p < frames.length && !cancelled_;
                    p++ ) {
                    try {
                        // frames.item takes its index by ref as an object, so the loop counter is
                        // boxed first.
                        object ndx = p;

                        IHTMLWindow2 frame = (IHTMLWindow2)frames.item( ref ndx );
                        IHTMLDocument2 framedoc = frame.document;
                        // Each frame document is written as its own part with the unchanged depth,
                        // so nested frames are handled by this same recursion.
                        WriteDocument( framedoc, boundary, depth );
                    }
                    catch( Exception e ) {
                        DebugLog.Write( "Exception thrown: " + e.ToString() +
                            " Message is: " + e.Message + 
                            " StackTrace is: " + e.StackTrace );
                    }
                }
            }
            catch( Exception e ) {
                DebugLog.Write( "Exception thrown: " + e.ToString() +
                    " Message is: " + e.Message + 
                    " StackTrace is: " + e.StackTrace );
            }
        }
    
        /// <summary>
        /// Walks depth-first and handles an element's descendants before the element itself. An
        /// exception on one element is swallowed and the walk continues with its next sibling.
        /// </summary>
        private void ProcessDocumentChildren( object children, string boundary, int depth ) {

            if( children == null || cancelled_ ) return;

            foreach( IHTMLElement element in (IHTMLElementCollection)children ) {
                try {
                    ProcessDocumentChildren( element.children, boundary, depth );

            
                    {
                        ctx_.Progress.Progress2.Maximum = progressTotalMax_;
                        // progressTotalCur_ is never reset, so the count keeps rising across every
                        // document walked by this builder.
                        ctx_.Progress.Progress2.Value = progressTotalCur_++;
                        
                        string url = ctx_.Config.GetResourceUrl( element );
                        if( url != null ) {
                            // For example, with depth 1 an element whose tag is in DepthTags gets
                            // ndepth 0 and is fetched. With depth 0 it gets -1 and is skipped.
                            // Tags not in the list keep the depth and are still fetched at 0.
                            int ndepth = depth;
                            if( ctx_.Config.DepthTags.Contains(
                                    element.tagName.ToLower() ) )
                                --ndepth;
                            if( ndepth >= 0 ) {
                                // WritePart does not parse what it fetches, so ndepth only decides
                                // whether this one resource is included.
                                WritePart( ctx_.Url.FullyQualify( url ), boundary, ndepth );
                            }
                        }
                    }
                }
                catch( Exception ) {
                }
            }
        }

        private void WritePart( string url, string boundary, int depth ) {
            // IsIncluded makes a URL that is referenced several times appear as a single part.
            if( depth < 0 || ctx_.IsIncluded( url ) || cancelled_ ) return;

            ctx_.Progress.Progress1.SetText( "Downloading file:", url, "" );

            currentRequest = new WebDownloadRequest( url,
                                                     ctx_.Url.Url );
            currentRequest.DownloadProgress += new DownloadProgressHandler( HandleDownloadProgress );
            currentRequest.DownloadComplete += new DownloadCompleteHandler( HandleDownloadComplete );

            // The response is obtained first because its content type decides between the text and
            // binary paths.
            WebDownloadResponse res = currentRequest.GetResponse();

            MimePartHeaders mimeHeaders = new MimePartHeaders();

            mimeHeaders.ContentType = res.WebResponse.ContentType;
            mimeHeaders.ContentLocation = currentRequest.Url;

            string ct = res.WebResponse.ContentType;
            // Text is buffered whole in memory and decoded with the response's encoding. If
            // reading that encoding throws, Encoding.Default is used.
            if( ct.StartsWith( "text/" ) ) {
                mimeHeaders.ContentTransferEncoding = "quoted-printable";

                MemoryStream output = new MemoryStream();
                currentRequest.Download( output );

                Encoding enc;
                try { enc = res.Encoding; }
                catch { enc = Encoding.Default; }

                StreamWriter sw = ctx_.OutputWriter;

                // GetBuffer can return more bytes than were written, so the stream's Length bounds
                // the decode.
                string content = enc.GetString( output.GetBuffer(), 0, (int)output.Length );
 
                sw.Write( "--" + boundary + "\r\n" + mimeHeaders.ToString() );
                MimeEncoder.WriteQuotedPrintable( sw, content );
                sw.Write( "\r\n\r\n" );
                sw.Flush();

                ReportMHTSize();

                // The URL is marked only after its part is written. If the download throws first,
                // it stays unmarked and the exception reaches the caller's catch.
                ctx_.IncludePart( url );
            
                output.Close();
            }
            else {
                // The header cannot be written here: it is deferred to the first progress event so
                // it lands just ahead of the encoded bytes. The closing blank lines wait for the
                // completion event.
                mimeHeaders.ContentTransferEncoding = "base64";

                IByteStream output = new Base64EncoderStream( ctx_.OutputWriter );

                prepend_ =  "--" + boundary + "\r\n" + mimeHeaders.ToString();
                append_ = "\r\n\r\n";

                currentRequest.Download( output );
                    output.Close();
                ctx_.IncludePart( url );
            }
        }

        private void Navigate( SHDocVw.InternetExplorer ie, string url ) {
            object missing = System.Reflection.Missing.Value;
            // Missing.Value fills the optional COM parameters of Navigate.
            ie.Navigate( url, ref missing, ref missing, ref missing, ref missing );
        }
        
        /// <summary>
        /// Writes the pending part header once, on the event that reports zero bytes, then clears
        /// it. The bar shows a percentage: 512 of 2048 bytes gives 25, and an unknown total gives
        /// 0.
        /// </summary>
        private void HandleDownloadProgress( WebDownloadRequest req, WebDownloadResponse res, long numBytes, long totalBytes ) {
            
            if( numBytes == 0 && prepend_ != null ) {
                ctx_.OutputWriter.Write( prepend_ );
                prepend_ = null;
            }
            
            ctx_.Progress.Progress1.Value = totalBytes > 0 ? (int)((numBytes*100) / totalBytes) : 0;
            
            ctx_.Progress.Progress1.SetText( null,
                                            null,
                                            Attachment.FormatByteSize( numBytes ) +
                                            (totalBytes > 0 ?
                                                " of " + Attachment.FormatByteSize( totalBytes ) :
                                                "" ) );
            ReportMHTSize();
        }

        /// <summary>
        /// Reports the file stream's length, so text still buffered in the writer is not counted
        /// yet.
        /// </summary>
        private void ReportMHTSize() {
            ctx_.Progress.Progress2.SetText( null,
                                    null,
                                    "Saved " +
                                        Attachment.FormatByteSize( ctx_.OutputStream.Length ) );
        }

        /// <summary>
        /// Writes the pending trailer once and clears it, which closes the base64 part that
        /// WritePart began.
        /// </summary>
        private void HandleDownloadComplete( WebDownloadRequest req, WebDownloadResponse res, long totalBytes ) {

            if( append_ != null ) {
                ctx_.OutputWriter.Write( append_ );
                append_ = null;
            }
        }

        /// <summary>
        /// The flag stops the loops between items, while Cancel on the running request interrupts
        /// the download itself.
        /// </summary>
        private void HandleCancel( EventArgs e ) {
            cancelled_ = true;
            if( currentRequest != null )
                currentRequest.Cancel();
        }

# region Implementation
        
        /// <summary>
        /// One-shot strings for the current base64 part, consumed and nulled by the download
        /// handlers.
        /// </summary>
        private string prepend_ = null;
        private string append_ = null;

        private MhtmlContext ctx_;
        /// <summary>
        /// Drive the second progress bar across the element walk.
        /// </summary>
        private int progressTotalMax_ = 0;
        private int progressTotalCur_ = 0;

# endregion
    }
}
