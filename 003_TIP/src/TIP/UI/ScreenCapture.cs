/*
 * Freezes one monitor's image into a borderless, topmost full-screen form, lets the user drag out
 * a rectangle on it, and writes that region to an image file. CaptureFrom copies the screen into
 * capture_ with BitBlt, duplicates it into buffer_, and blocks in ShowDialog while the mouse and
 * key handlers run. capture_ stays untouched and is the source both for erasing overlays and for
 * cropping; buffer_ receives the selector outline and the magnifier, and only its changed
 * rectangles are copied onto the Picture control. Holding Shift shows a magnifier, holding Ctrl
 * widens the saved region and feathers its edges to white, and Escape cancels a drag or closes the
 * form.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Drawing2D = System.Drawing.Drawing2D;

using Caldelin.Config;
using Caldelin.Props;

namespace TIP.UI {
  /// <summary>
  /// Summary description for ScreenCapture.
  /// </summary>
  public class ScreenCapture : System.Windows.Forms.Form {
    /// <summary>
    /// Opens a device context for the display named by the Screen's DeviceName, so BitBlt can read
    /// that monitor's pixels from its own origin.
    /// </summary>
    [DllImport ("gdi32.dll")]
    private static extern IntPtr CreateDC (
      string lpszDriver, string lpszDevice, string lpszOutput, 
      IntPtr lpInitData
    );

    /// <summary>
    /// Copies a block of pixels between device contexts; CaptureFrom uses it with SRCCOPY to fill
    /// capture_ from the monitor.
    /// </summary>
    [DllImport ("gdi32.dll")]
    private static extern bool BitBlt (
      IntPtr hdcDest, //handle to destination device context
      int nXDest,     //x-coord of destination rectangle's upper-left corner
      int nYDest,     //...y-coord...
      int nWidth,     //width of destination rectangle
      int nHeight,    //height of the ...
      IntPtr hdcSrc,  //handle of source device context
      int nXSrc,      //x-coord of source rectangle's upper-left corner
      int nYSrc,      //...y...
      int dwRop       //raster operation code
    );

    // ROPs
    private const int SRCCOPY       = 0x00CC0020;
    private const int SRCPAINT      = 0x00EE0086;
    private const int SRCAND        = 0x008800C6;
    private const int SRCINVERT     = 0x00660046;
    private const int SRCERASE      = 0x00440328;
    private const int NOTSRCCOPY    = 0x00330008;
    private const int NOTSRCERASE   = 0x001100A6;
    private const int MERGECOPY     = 0x00C000CA;
    private const int MERGEPAINT    = 0x00BB0226;
    private const int PATCOPY       = 0x00F00021;
    private const int PATPAINT      = 0x00FB0A09;
    private const int PATINVERT     = 0x005A0049;
    private const int DSTINVERT     = 0x00550009;
    private const int BLACKNESS     = 0x00000042;
    private const int WHITENESS     = 0x00FF0062;
    
    // Required designer variable.
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Fills the whole form and shows capture_; overlays are painted straight onto it through
    /// CreateGraphics from buffer_.
    /// </summary>
    private System.Windows.Forms.PictureBox Picture;

    /// <summary>
    /// Untouched copy of the monitor, used to restore pixels under old overlays and as the crop
    /// source on save.
    /// </summary>
    private Bitmap capture_ = null;
    /// <summary>
    /// Working copy of capture_ that carries the selector and magnifier drawings.
    /// </summary>
    private Bitmap buffer_ = null;

    public ScreenCapture () {
      // Required for Windows Form Designer support
      InitializeComponent ();
    }

    /// <summary>
    /// -1 marks the value as not loaded yet; the getter then reads the configured integer, default
    /// 7.
    /// </summary>
    float zoomFactor_ = -1;
    public float ZoomScaleFactor {
      get {
        if (zoomFactor_ == -1) {
          zoomFactor_ = SimpleProperties.LoadInt (
            Properties, "ScreenCaptureZoomFactor", 7
          );
        }
        return zoomFactor_;
      }
      set {
        // A factor below 1 would make the magnifier's source square larger than the window it is
        // drawn into.
        if (value < 1) {
          throw new ArgumentException ("ZoomScaleFactor < 1 is not a zoom.");
        }
        zoomFactor_ = value;
      }
    }
    /// <summary>
    /// -1 means not loaded yet; the configured default of 210 pixels is the side of the square
    /// magnifier and of zoomBuffer_.
    /// </summary>
    int zoomSize_ = -1;
    public int ZoomWindowSize {
      get {
        if (zoomSize_ == -1) {
          zoomSize_ = SimpleProperties.LoadInt (
            Properties, "ScreenCaptureZoomWidth",
            210
          );
        }
        return zoomSize_;
      }
      set {
        zoomSize_ = value < 0 ? 0 : value;
      }
    }
    IGetProperty getproperty_ = null;
    public IGetProperty Properties {
      get {
        // Falls back to the application configuration whenever no source was set, including after
        // null was assigned.
        if (getproperty_ == null) {
          getproperty_ = ConfigurationManager.AppConfig;
        }

        return getproperty_;
      }
      set {
        getproperty_ = value;
      }
    }
    /// <summary>
    /// Returns true only if a selection remained in lastRect_ when the dialog closed, and false if
    /// anything in this block throws.
    /// </summary>
    public bool CaptureFrom (System.Windows.Forms.Screen s) {
      try {
        // This DC addresses the monitor alone, so source coordinates start at 0,0 even when
        // s.Bounds does not.
        IntPtr src = CreateDC ("DISPLAY", s.DeviceName, null, IntPtr.Zero);
        Graphics src_g = Graphics.FromHdc (src);

        // Both full-screen bitmaps match the monitor's pixel size and take their resolution from
        // the display Graphics.
        capture_ = new Bitmap (
          s.Bounds.Width, s.Bounds.Height,
          src_g
        );

        buffer_ = new Bitmap (
          s.Bounds.Width, s.Bounds.Height,
          src_g
        );

        // zoomBuffer_ has to exist before the dialog shows, because DrawZoom scales into it.
        zoomBuffer_ = new Bitmap (
          ZoomWindowSize, ZoomWindowSize
        );

        Graphics dest_g = Graphics.FromImage (capture_);
        IntPtr dest = dest_g.GetHdc ();
        
        BitBlt (dest, 0, 0,
          s.Bounds.Width, s.Bounds.Height,
          src,
          0, 0,
          SRCCOPY
        );
        // The HDC taken from dest_g has to be handed back before dest_g is disposed.
        dest_g.ReleaseHdc (dest);

        Picture.Image = capture_;
        // buffer_ starts as an exact copy so overlays can go on it while capture_ stays unchanged.
        Graphics buffer_g = Graphics.FromImage (buffer_);
        buffer_g.DrawImage (capture_, 0, 0);
        // Places the borderless form over the whole monitor, so mouse coordinates in the docked
        // Picture equal pixel coordinates in capture_.
        Bounds = s.Bounds;

        src_g.Dispose ();
        dest_g.Dispose ();
        buffer_g.Dispose ();

        // Blocks until Close ends the modal loop (Mono leaves the other windows disabled when
        // Hide ends it). The result depends on whether a selection
        // remained in lastRect_.
        ShowDialog ();
        return !lastRect_.IsEmpty;
      }
      catch (Exception e) {
        return false;
      }
    }
    /// <summary>
    /// Base path without extension; Ext is appended on save, giving c:\screencapture.jpg with the
    /// defaults.
    /// </summary>
    string fpath_ = @"c:\screencapture";
    public string FilePath {
      get {
        return fpath_;
      }
      set {
        fpath_ = value;
      }
    }
    /// <summary>
    /// Null means not loaded; the default image/jpeg picks both the encoder used on save and the
    /// file extension.
    /// </summary>
    string mimetype_ = null;
    public string Mimetype {
      get {
        if (mimetype_ == null) {
          mimetype_ = SimpleProperties.LoadString (
            Properties, "ScreenCaptureMimetype",
            "image/jpeg"
          );
        }

        return mimetype_;
      }
      set {
        mimetype_ = value;
      }
    }
    public string Ext {
      get {
        // image/jpeg maps to jpg; any other type just loses its image/ prefix, so image/png gives
        // png.
        switch (Mimetype) {
          case "image/jpeg":
            return "jpg";
          default:
            return Mimetype.Replace ("image/", "");
        }
      }
    }
    /// <summary>
    /// Anchor of the current drag, set on mouse down; -1 before any press.
    /// </summary>
    private int X_ = -1;
    private int Y_ = -1;
    /// <summary>
    /// Last pointer position, kept so key handlers can redraw there without a mouse event.
    /// </summary>
    Point mouse_ = Point.Empty;
    /// <summary>
    /// Selection drawn on the last move; the next draw erases it, and whether it is empty decides
    /// CaptureFrom's result.
    /// </summary>
    Rectangle lastRect_ = Rectangle.Empty;
    /// <summary>
    /// Where the magnifier currently sits in buffer_; Empty when none is drawn.
    /// </summary>
    Rectangle lastZoom_ = Rectangle.Empty;
    /// <summary>
    /// Color.Empty means the colour has not been loaded yet.
    /// </summary>
    Color color_ = Color.Empty;
    /// <summary>
    /// -1 in selectorWidth_ and fuzzyWidth_ means not yet loaded from configuration.
    /// </summary>
    int selectorWidth_ = -1;

    int fuzzyWidth_ = -1;
    /// <summary>
    /// Number of nested 1-pixel outlines drawn around the selection, each one pixel further out;
    /// default 3.
    /// </summary>
    public int SelectorWidth {
      get {
        if (selectorWidth_ == -1) {
          selectorWidth_ = SimpleProperties.LoadInt (
            Properties, "ScreenCaptureSelectionWidth",
            3
          );
        }

        return selectorWidth_;
      }
      set {
        selectorWidth_ = value;
      }
    }
    /// <summary>
    /// Margin in pixels added on every side of the selection while Ctrl is held, and the width of
    /// the feathered border; default 10.
    /// </summary>
    public int FuzzyWidth {
      get {
        if (fuzzyWidth_ == -1) {
          fuzzyWidth_ = SimpleProperties.LoadInt (
            Properties, "ScreenCaptureFuzzyWidth",
            10
          );
        }
        return fuzzyWidth_;
      }
      set {
        fuzzyWidth_ = value;
      }
    }
    public Color SelectorColor {
      get {
        if (color_.IsEmpty) {
          uint c = 0;
          string v;
          
          // The setting is read as a hexadecimal ARGB value.
          v = SimpleProperties.LoadString (
            Properties, "ScreenCaptureSelectionColor",
            null
          );
          if (v != null) {
            try {
              c = uint.Parse (v, System.Globalization.NumberStyles.HexNumber);
            }
            catch (Exception e) {
              c = 0;
            }
          }
          
          // An unparsable value and a configured 0 both fall back to the built-in default, since 0
          // doubles as not set.
          if (c == 0) {
            c = 0x780000ff;
          }
          
          // The cast keeps the bit pattern, so a high alpha byte gives a negative int, which
          // FromArgb takes as the same ARGB value.
          color_ = Color.FromArgb ((int)(c));
        }

        return color_;
      }
      set {
        color_ = value;
      }
    }
    /// <summary>
    /// Builds a new 1-pixel pen on every access.
    /// </summary>
    Pen SelectorPen {
      get {
        return new Pen (
          SelectorColor, 1
        );
      }
    }
    /// <summary>
    /// makingSelection_ is true from mouse down until release or Escape; fuzzyOn_ follows the Ctrl
    /// key.
    /// </summary>
    bool makingSelection_ = false, fuzzyOn_ = false;
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override
    void Dispose (bool disposing) {
      // Frees the three bitmaps made by CaptureFrom together with the designer components.
      if (disposing) {
        if (components != null) {
          components.Dispose ();
        }
        if (buffer_ != null) {
          buffer_.Dispose ();
        }
        if (capture_ != null) {
          capture_.Dispose ();
        }
        if (zoomBuffer_ != null) {
          zoomBuffer_.Dispose ();
        }
      }
      base.Dispose (disposing);
    }

    /// <summary>
    /// Turns the anchor and the given point into a rectangle of non-negative size whatever the drag
    /// direction; anchor (100,50) and point (40,80) give x 40, y 50, width 60, height 30.
    /// </summary>
    private Rectangle GetCurrentSelection (int X, int Y) {
      int x = Math.Min (X_, X);
      int y = Math.Min (Y_, Y);
      int w = Math.Abs (X_ - X);
      int h = Math.Abs (Y_ - Y);
      return new Rectangle (x, y, w, h);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent () {
      this.Picture = new PictureBox ();
      this.SuspendLayout ();
      // 
      // Picture
      // 
      this.Picture.BackColor = System.Drawing.Color.Transparent;
      this.Picture.Cursor = System.Windows.Forms.Cursors.Cross;
      this.Picture.Dock = System.Windows.Forms.DockStyle.Fill;
      this.Picture.Name = "Picture";
      this.Picture.Size = new System.Drawing.Size (292, 266);
      this.Picture.TabIndex = 0;
      this.Picture.TabStop = false;
      // Picture fills the form, so these handlers get most mouse events; the form's own handlers
      // below are wired to the same methods.
      this.Picture.MouseUp += new System.Windows.Forms.MouseEventHandler (this.ScreenCapture_MouseUp);
      this.Picture.MouseMove += new System.Windows.Forms.MouseEventHandler (this.ScreenCapture_MouseMove);
      this.Picture.MouseDown += new System.Windows.Forms.MouseEventHandler (this.ScreenCapture_MouseDown);
      // 
      // ScreenCapture
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size (5, 13);
      this.ClientSize = new System.Drawing.Size (292, 266);
      this.ControlBox = false;
      this.Controls.AddRange (new System.Windows.Forms.Control [] {
          this.Picture
        });
      // No border, control box or taskbar entry, plus TopMost, let the form cover the monitor with
      // the frozen image.
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "ScreenCapture";
      this.ShowInTaskbar = false;
      // A manual start position lets CaptureFrom place the form by setting Bounds.
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.TopMost = true;
      this.KeyDown += new System.Windows.Forms.KeyEventHandler (this.ScreenCapture_KeyDown);
      this.MouseDown += new System.Windows.Forms.MouseEventHandler (this.ScreenCapture_MouseDown);
      this.MouseUp += new System.Windows.Forms.MouseEventHandler (this.ScreenCapture_MouseUp);
      this.KeyUp += new System.Windows.Forms.KeyEventHandler (this.ScreenCapture_KeyUp);
      this.MouseMove += new System.Windows.Forms.MouseEventHandler (this.ScreenCapture_MouseMove);
      this.ResumeLayout (false);

    }

    private void ScreenCapture_MouseUp (
      object sender, System.Windows.Forms.MouseEventArgs e
    ) {
      // A release after Escape does nothing, since Escape clears this flag.
      if (makingSelection_) {
        Rectangle cur = GetCurrentSelection (e.X, e.Y);
        // Trims one pixel in each dimension, and when dragging right or down also moves the origin
        // by one, so the dropped row and column lie on the anchor's side; anchor (10,10) and
        // release (20,30) give (10,10,10,20) and then (11,11,9,19).
        cur.Width -= 1;
        cur.Height -= 1;
        if (e.X > X_) cur.X += 1;
        if (e.Y > Y_) cur.Y += 1;

        // A click without movement or a one-pixel drag ends here with no file and an empty
        // lastRect_, so CaptureFrom returns false.
        if (cur.Width > 0 && cur.Height > 0) {
          int f = FuzzyWidth;
          // With Ctrl held the region grows by f on each side; with f = 10, a 100x50 selection at
          // (200,100) becomes 120x70 at (190,90).
          if (fuzzyOn_) {
            cur = new Rectangle (
              cur.X - f, cur.Y - f,
              cur.Width + 2 * f, cur.Height + 2 * f
            );
          }
          Bitmap dest;

          // The DrawImage below copies that region of capture_ unscaled to the new bitmap's
          // origin.
          dest = new Bitmap (
            cur.Width, cur.Height
          );
          Graphics dest_g = Graphics.FromImage (dest);

          dest_g.DrawImage (
            capture_, 0, 0,
            cur, GraphicsUnit.Pixel
          );

          #region Feathering
          // Paints white over the outer f pixels, fading to transparent inward. The edge strips
          // skip the corners, and because the width and height were at least 1 before widening,
          // each strip length cur.Width - 2f or cur.Height - 2f is at least 1.
          if (fuzzyOn_) {
            int s = f;
            
            Rectangle left_edge = new Rectangle (
              0, s, s, cur.Height - s * 2
            );
            // Angles 0, 180, 90 and 270 put the white end on the left, right, top and bottom outer
            // edge.
            Brush left = new Drawing2D.LinearGradientBrush (
              left_edge, Color.White, Color.Transparent, 0f
            );
            dest_g.FillRectangle (left, left_edge);
            
            Rectangle right_edge = new Rectangle (
              cur.Width - s, s, s, cur.Height - 2 * s
            );
            Brush right = new Drawing2D.LinearGradientBrush (
              right_edge, Color.White, Color.Transparent,
              180
            );
            dest_g.FillRectangle (right, right_edge);
            
            Rectangle top_edge = new Rectangle (
              s, 0, cur.Width - 2 * s, s
            );
            Brush top = new Drawing2D.LinearGradientBrush (
              top_edge, Color.White, Color.Transparent, 90
            );
            dest_g.FillRectangle (top, top_edge);
            
            Rectangle btm_edge = new Rectangle (
              s, cur.Height - s, cur.Width - 2 * s, s
            );
            Brush btm = new Drawing2D.LinearGradientBrush (
              btm_edge, Color.White, Color.Transparent, 270
            );
            dest_g.FillRectangle (btm, btm_edge);
            left.Dispose ();
            right.Dispose ();
            top.Dispose ();
            btm.Dispose ();

            // The corner squares get a radial fade instead, so their white meets the white outer
            // ends of the adjacent strips.
            Rectangle tl_corner = new Rectangle (
              0, 0, s, s
            );
            Rectangle tr_corner = new Rectangle (
              cur.Width - s, 0, s, s
            );
            Rectangle bl_corner = new Rectangle (
              0, cur.Height - s, s, s
            );
            Rectangle br_corner = new Rectangle (
              cur.Width - s, cur.Height - s, s, s
            );
            DoQuarterCircularGradient (
              dest_g, tl_corner, Corner.TopLeft
            );
            DoQuarterCircularGradient (
              dest_g, tr_corner, Corner.TopRight
            );
            DoQuarterCircularGradient (
              dest_g, bl_corner, Corner.BottomLeft
            );
            DoQuarterCircularGradient (
              dest_g, br_corner, Corner.BottomRight
            );
          }
          #endregion

          // Writes fpath_ plus Ext with the encoder matching Mimetype; the JPEG quality parameter
          // is passed whatever the type.
          dest.Save (
            fpath_ + "." + Ext,
            GetImageCodecInfo (Mimetype), 
            JpegEncoderParameters
          );
          dest_g.Dispose ();
          dest.Dispose ();
        }
        else {
          lastRect_ = Rectangle.Empty;
        }
        makingSelection_ = false;
        // Close ends the modal loop in CaptureFrom, which then reports whether lastRect_ holds a
        // selection.
        this.Close ();
      }
    }

    private enum Corner {
      TopLeft,
      TopRight,
      BottomLeft,
      BottomRight
    }

    /// <summary>
    /// Paints one corner square: the part beyond a quarter circle of radius equal to the square's
    /// side turns solid white, and inside it alpha rises from transparent at the inner corner to
    /// white on the arc.
    /// </summary>
    private void DoQuarterCircularGradient (
      Graphics g, Rectangle area, Corner corner
    ) {
      Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath ();
      path.StartFigure ();
      Drawing2D.PathGradientBrush brush;

      switch (corner) {
        case Corner.TopLeft:
          // The ellipse is twice the square's size and centred on the square's inner corner; for
          // TopLeft with area (0,0,10,10) it is (0,0,20,20) centred on (10,10).
          path.AddEllipse (
            area.Left, area.Top,
            area.Width * 2, area.Height * 2
          );
          break;
        case Corner.TopRight:
          path.AddEllipse (
            area.Left - area.Width, area.Top,
            area.Width * 2, area.Height * 2
          );
          break;
        case Corner.BottomLeft:
          path.AddEllipse (
            area.Left, area.Top - area.Height,
            area.Width * 2, area.Height * 2
          );
          break;
        case Corner.BottomRight:
          path.AddEllipse (
            area.Left - area.Width, area.Top - area.Height,
            area.Width * 2, area.Height * 2
          );
          break;
      }

      brush = new Drawing2D.PathGradientBrush (path);

      // The gradient centre is the same inner corner, the one facing the bitmap's interior.
      brush.CenterColor = Color.Transparent;
      switch (corner) {
        case Corner.TopLeft:
          brush.CenterPoint = new PointF (
            area.Right, area.Bottom
          );
          break;
        case Corner.TopRight:
          brush.CenterPoint = new PointF (
            area.Left, area.Bottom
          );
          break;
        case Corner.BottomLeft:
          brush.CenterPoint = new PointF (
            area.Right, area.Top
          );
          break;
        case Corner.BottomRight:
          brush.CenterPoint = new PointF (
            area.Left, area.Top
          );
          break;
      }
      // One surround colour makes the whole ellipse boundary white.
      brush.SurroundColors = new Color [] { Color.White };
      // Clipping out the ellipse lets this white fill reach only the outer corner beyond the arc.
      g.ExcludeClip (new Region (path));
      g.FillRectangle (new SolidBrush (Color.White), area);
      g.ResetClip ();

      // A path gradient brush paints only inside its path, so this fill shades just the quarter
      // disc within area.
      g.FillRectangle (brush, area);
      brush.Dispose ();
      path.Dispose ();
    }
    /// <summary>
    /// Builds a new one-element parameter set on each access with the configured quality, default
    /// 95.
    /// </summary>
    private EncoderParameters JpegEncoderParameters {
      get {
        EncoderParameters jep = new EncoderParameters (1);
        int q = SimpleProperties.LoadInt (
          Properties, "ScreenCaptureJpegQuality",
          95
        );
        jep.Param [0] = new EncoderParameter (
          Encoder.Quality, q
        );

        return jep;
      }
    }
    /// <summary>
    /// Returns the first installed encoder whose MIME type equals mimetype exactly, or null when
    /// none matches.
    /// </summary>
    private ImageCodecInfo GetImageCodecInfo (string mimetype) {
      ImageCodecInfo [] codecs;

      codecs = ImageCodecInfo.GetImageEncoders ();
      for (int i = 0; i < codecs.Length; ++i) {
        if (codecs [i].MimeType == mimetype) {
          return codecs [i];
        }
      }

      return null;
    }

    /// <summary>
    /// Any mouse button starts a selection anchored at the press point.
    /// </summary>
    private void ScreenCapture_MouseDown (
      object sender, System.Windows.Forms.MouseEventArgs e
    ) {
      makingSelection_ = true;
      X_ = e.X;
      Y_ = e.Y;
    }

    /// <summary>
    /// Remembers the pointer so key handlers can redraw without a move, then redraws.
    /// </summary>
    private void ScreenCapture_MouseMove (
      object sender, System.Windows.Forms.MouseEventArgs e
    ) {
      mouse_.X = e.X;
      mouse_.Y = e.Y;

      UpdateSelectorAndZoom ();
    }
    /// <summary>
    /// While dragging, redraws selector and magnifier and records the selection. Otherwise, when
    /// the magnifier is on or still drawn, it is moved or removed in buffer_ and only the old and
    /// new magnifier areas are repainted.
    /// </summary>
    private void UpdateSelectorAndZoom () {
      if (makingSelection_) {
        Rectangle curSelect = GetCurrentSelection (mouse_.X, mouse_.Y);

        DrawSelectorAndZoom (curSelect, new Point (mouse_.X, mouse_.Y));
        lastRect_ = curSelect;
      }
      else if (zoomOn_ || !lastZoom_.IsEmpty) {
        Graphics buffer = Graphics.FromImage (buffer_);
        // Has to run before DrawZoom, which overwrites lastZoom_; its result is the old area to
        // repaint.
        Rectangle eraseClip = EraseLastZoom (buffer);
        if (zoomOn_) {
          DrawZoom (buffer, new Point (mouse_.X, mouse_.Y));
        }

        Graphics g = Picture.CreateGraphics ();
        // The clip becomes the old area plus the new one; either may be Empty.
        g.SetClip (eraseClip, Drawing2D.CombineMode.Replace);
        g.SetClip (lastZoom_, Drawing2D.CombineMode.Union);

        g.DrawImage (
          buffer_, 0, 0
        );

        buffer.Dispose ();
        g.Dispose ();
      }
    }
    /// <summary>
    /// Restores the magnifier's area in g from capture_, clears lastZoom_ and returns the old
    /// rectangle, or Empty if none. g's clip stays set to that area, so callers reset it before
    /// drawing elsewhere.
    /// </summary>
    private Rectangle EraseLastZoom (Graphics g) {
      Rectangle last = lastZoom_;
      if (!lastZoom_.IsEmpty) {
        g.SetClip (lastZoom_, Drawing2D.CombineMode.Replace);
        g.DrawImage (
          capture_, 0, 0
        );
        lastZoom_ = Rectangle.Empty;
      }

      return last;
    }
    Bitmap zoomBuffer_ = null;
    /// <summary>
    /// Draws a ZoomWindowSize square centred on cursor showing a smaller square of buffer_ enlarged
    /// by ZoomScaleFactor; with 210 and 7, dest is 210x210 from cursor-105 and source is 30x30 from
    /// cursor-15, so each source pixel becomes a 7x7 block.
    /// </summary>
    private void DrawZoom (Graphics g, Point cursor) {
      if (zoomOn_) {
        // Erasing first keeps the old magnifier out of the pixels being magnified.
        EraseLastZoom (g);
        Rectangle dest = new Rectangle (cursor, new Size (0, 0));
        int destWidth = ZoomWindowSize / 2;
        dest.Inflate (destWidth, destWidth);

        Rectangle source = new Rectangle (cursor, new Size (0, 0));
        int sourceWidth = (int)(ZoomWindowSize / ZoomScaleFactor / 2.0);
        source.Inflate (sourceWidth, sourceWidth);

        g.ResetClip ();
        GraphicsUnit u = GraphicsUnit.Pixel;
        RectangleF zb = zoomBuffer_.GetBounds (ref u);
        Graphics zoomBuff_g = Graphics.FromImage (zoomBuffer_);
        zoomBuff_g.SmoothingMode = Drawing2D.SmoothingMode.None;
        // Nearest-neighbour scaling keeps the enlarged pixels as sharp blocks.
        zoomBuff_g.InterpolationMode = Drawing2D.InterpolationMode.NearestNeighbor;
        // The source is buffer_, so the selector outline shows in the magnifier.
        zoomBuff_g.DrawImage (buffer_, zb, source, GraphicsUnit.Pixel);
        zoomBuff_g.DrawRectangle (new Pen (Color.Black),
          new Rectangle (0, 0, dest.Width - 1, dest.Height - 1)
        );
        g.DrawImage (zoomBuffer_, dest, zb, GraphicsUnit.Pixel);
        zoomBuff_g.Dispose ();

        // Recorded so the next draw can erase and repaint this area.
        lastZoom_ = dest;
      }
      else {
        lastZoom_ = Rectangle.Empty;
      }
    }
    /// <summary>
    /// Redraws the selection overlay in buffer_, then copies to the screen only the union of the
    /// old and new overlay areas.
    /// </summary>
    private void DrawSelectorAndZoom (Rectangle cur, Point cursor) {
      int sw = SelectorWidth;
      Graphics g;
      
      g = Graphics.FromImage (buffer_);

      /* if there is a previous selection then redraw the area that was
       * underneath it.
       */
      Rectangle eraseClip;
      Rectangle eraseKeep;
      if (!lastRect_.IsEmpty) {
        // The erase ring runs from just inside the old rectangle out past both the widest outline
        // and the fuzzy outline; lastRect_ (100,100,50,40) with width 3 and margin 10 gives
        // (86,86,78,68) minus (101,101,48,38). The interior is left alone because every outline
        // lies on or outside the rectangle's border.
        eraseClip = Rectangle.Inflate (lastRect_, sw + FuzzyWidth + 1, sw + FuzzyWidth + 1);
        eraseKeep = Rectangle.Inflate (lastRect_, -1, -1);
        g.SetClip (eraseClip, Drawing2D.CombineMode.Replace);
        g.SetClip (eraseKeep, Drawing2D.CombineMode.Xor);
        g.DrawImage (capture_, 0, 0);
      }
      else {
        eraseClip = eraseKeep = Rectangle.Empty;
      }

      // Also removes the old magnifier and keeps its area for the screen repaint.
      Rectangle eraseZoom = EraseLastZoom (g);

      g.ResetClip ();
      // Drawing needs makingSelection_, so after Escape clears it this method only erases.
      DrawSelectorRectangle (g, cur, SelectorPen, sw);

      if (fuzzyOn_) {
        Rectangle fuzz = new Rectangle (
          cur.Left - FuzzyWidth, cur.Top - FuzzyWidth,
          cur.Width + FuzzyWidth * 2, cur.Height + FuzzyWidth * 2
        );

        // With Ctrl held, a 1-pixel outline marks the widened region that will be saved.
        DrawSelectorRectangle (g, fuzz, SelectorPen, 1);
      }

      DrawZoom (g, cursor);

      Graphics pg = Picture.CreateGraphics ();
      /* assumes that redrawn rectangles only overlap in the selection, drawing 
       * pen and erasure areas.
       */
      pg.SetClip (
        eraseClip, Drawing2D.CombineMode.Replace
      );
      // Covers the new selection with its outlines and fuzzy margin, using the same inflation as
      // the erase ring.
      pg.SetClip (
        Rectangle.Inflate (cur, sw + FuzzyWidth + 1, sw + FuzzyWidth + 1),
        Drawing2D.CombineMode.Union
      );
      pg.SetClip (
        eraseZoom, Drawing2D.CombineMode.Union
      );
      pg.SetClip (
        lastZoom_, Drawing2D.CombineMode.Union
      );

      pg.DrawImage (
        buffer_, 0, 0
      );

      g.Dispose ();
      pg.Dispose ();
    }

    /// <summary>
    /// A rectangle under 2 pixels in either dimension is not outlined.
    /// </summary>
    private bool IsValidSelection (Rectangle r) {
      int selectorSize = 2;
      if (r.Width < selectorSize || r.Height < selectorSize) {
        return false;
      }
      return true;
    }
    
    /// <summary>
    /// Draws width outlines, each one pixel further out, so width 3 draws cur and cur inflated by 1
    /// and by 2; nothing is drawn unless a drag is active and cur is valid.
    /// </summary>
    private void DrawSelectorRectangle (
      Graphics g, Rectangle cur, Pen pen, int width
    ) {
      if (makingSelection_ && IsValidSelection (cur))  {
        for (int i = 0; i < width; ++i) {
          Rectangle r2 = Rectangle.Inflate (cur, i, i);
          g.DrawRectangle (pen, r2);
        }
      }
    }
    private void ScreenCapture_KeyDown (
      object sender, System.Windows.Forms.KeyEventArgs e
    ) {
      // The !zoomOn_ test ignores key repeats while Shift is held, and the redraw shows the
      // magnifier at once without a mouse move.
      if (e.KeyCode == Keys.ShiftKey && !zoomOn_) {
        zoomOn_ = true;
        UpdateSelectorAndZoom ();
      }
      else if (e.KeyCode == Keys.Escape) {
        // The flag is cleared before redrawing so DrawSelectorAndZoom only erases the old outline;
        // emptying lastRect_ means a later close returns false unless a new selection is made.
        if (makingSelection_) {
          makingSelection_ = false;
          DrawSelectorAndZoom (lastRect_, new Point (mouse_.X, mouse_.Y));
          lastRect_ = Rectangle.Empty;
        }
        else {
          // Escape with no drag in progress ends the dialog.
          Close ();
        }
      }
      else if (e.KeyCode == Keys.ControlKey) {
        // Ctrl switches on the widened, feathered mode and shows its outline right away.
        fuzzyOn_ = true;
        UpdateSelectorAndZoom ();
      }
    }
    bool zoomOn_ = false;

    private void ScreenCapture_KeyUp (
      object sender, System.Windows.Forms.KeyEventArgs e
    ) {
      // Releasing Shift removes the magnifier through UpdateSelectorAndZoom.
      if (e.KeyCode == Keys.ShiftKey && zoomOn_) {
        zoomOn_ = false;
        UpdateSelectorAndZoom ();
      }
      else if (e.KeyCode == Keys.ControlKey) {
        fuzzyOn_ = false;
        UpdateSelectorAndZoom ();
      }
    }
  }
}
