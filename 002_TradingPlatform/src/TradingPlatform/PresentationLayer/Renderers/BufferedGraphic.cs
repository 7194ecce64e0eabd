namespace TradingPlatform.PresentationLayer.Renderers
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// Double-buffered off-screen image. It alternates between two bitmaps, is rendered by a pooled
    /// background thread, and publishes the result as an HBITMAP through CurrentImage.
    /// </summary>
    public class BufferedGraphic : IDisposable
    {
        /// <summary>
        /// Shared by all instances; the constructor registers each graphic with it and Dispose
        /// removes it.
        /// </summary>
        private static readonly BufferedGraphicsManager manager;

        /// <summary>
        /// Held while a frame is drawn, so frames are drawn one at a time: under Mono, libgdiplus lays
        /// out all text through one pango font map, which breaks when two threads use it at once. A
        /// host whose UI thread draws text through the same library holds it while it does.
        /// </summary>
        internal static readonly object DrawingLock = new object();

        private Bitmap bmp;
        private Bitmap bmp1;
        private bool IsFirst;
        private bool isDrawing;
        private Size newSize;
        private Size size;
        private readonly object sync;
        public nint CurrentImage;
        public bool IsDirty;

        private Action<Graphics> _prepareImage;
        private Action _renderImageFunc;
        private Action<nint> _disposeImageFunc;
        private Func<bool> _isDisplayed;

        public Action AfterPaintCall;

        /// <summary>
        /// Last image that was displayed, needs to be disposed later/after creation of new image.
        /// </summary>
        private nint _lastImage = IntPtr.Zero;

        public BufferedGraphicRequiredThreadType RequiredThreadType { get; private set; }

        static BufferedGraphic()
        {
            manager = new BufferedGraphicsManager();
        }

        public BufferedGraphic(Action<Graphics> PrepareImageFunc, Action RenderImageFunc, Action<nint> DisposeImageFunc, Func<bool> IsDisplayedFunc, BufferedGraphicRequiredThreadType requiredThreadType)
        {
            this._prepareImage = PrepareImageFunc;
            this._renderImageFunc = RenderImageFunc;
            this._disposeImageFunc = DisposeImageFunc;
            this._isDisplayed = IsDisplayedFunc;

            this.bmp = new Bitmap(1, 1);
            this.bmp1 = new Bitmap(1, 1);
            this.size = new Size(1, 1);
            this.newSize = new Size(1, 1);

            this.sync = new object();
            this._lastImage = IntPtr.Zero;

            this.RequiredThreadType = requiredThreadType;
            manager.AddBufferedGraphic(this);
        }

        /// <summary>
        /// Unregisters from the rendering thread and waits for a frame it is drawing before freeing
        /// images, so the loop stops picking up this graphic and no frame draws into freed bitmaps.
        /// </summary>
        public void Dispose()
        {
            manager.RemoveBufferedGraphic(this);
            WaitForFinishDrawing();

            //INSTANCES should be disposed in RENDERER'S code, then IT IS!
            if (_disposeImageFunc != null)
            {
                if (this.CurrentImage != IntPtr.Zero)
                {
                    this._disposeImageFunc(this.CurrentImage);
                    this.CurrentImage = IntPtr.Zero;
                }

                if (this._lastImage != IntPtr.Zero)
                {
                    this._disposeImageFunc(this._lastImage);
                    this._lastImage = IntPtr.Zero;
                }
            }

            AfterPaintCall = null;

            _renderImageFunc   = null;
            _prepareImage      = null;
            _isDisplayed       = null;
            _disposeImageFunc  = null;

            try
            {
                if (this.bmp != null) { this.bmp.Dispose(); this.bmp = null; }
            }
            catch { }

            try
            {
                if (this.bmp1 != null) { this.bmp1.Dispose(); this.bmp1 = null; }
            }
            catch { }
        }

        /// <summary>
        /// Called repeatedly from the rendering thread loop. isDrawing stops a nested or concurrent
        /// call from drawing at the same time.
        /// </summary>
        internal void RequestRender()
        {
            if (isDrawing) return;
            isDrawing = true;
            try
            {
                // Resize only records the requested size under the lock. The bitmaps are rebuilt
                // here, on the rendering thread. The old bitmaps are disposed only after the new
                // ones are assigned.
                if (this.size != this.newSize)
                {
                    var itemSize = Size.Empty;
                    lock (this.sync)
                    {
                        itemSize = this.size;
                        newSize = this.size;
                    }
                    Bitmap bmp = this.bmp;
                    Bitmap bmp1 = this.bmp1;
                    this.bmp = new Bitmap(itemSize.Width, itemSize.Height, PixelFormat.Format24bppRgb);
                    this.bmp1 = new Bitmap(itemSize.Width, itemSize.Height, PixelFormat.Format24bppRgb);
                    bmp.Dispose();
                    bmp1.Dispose();
                }

                // Draws only when something marked the image dirty and the owner reports it as
                // visible.
                if (IsDirty && _isDisplayed())
                {
                    // AfterPaintCall is taken and cleared before drawing, so each callback runs
                    // for at most one frame.
                    var afterPaint = AfterPaintCall;
                    AfterPaintCall = null;
                    IsDirty = false;
                    // IsFirst flips after every frame, so the next frame draws into the other
                    // bitmap.
                    Bitmap bm = this.IsFirst ? this.bmp1 : this.bmp;

                    Graphics graphics = Graphics.FromImage(bm);
                    lock (DrawingLock)
                        this._prepareImage(graphics);
                    graphics.Dispose();
                    if (this._lastImage != IntPtr.Zero)
                    {
                        this._disposeImageFunc(this._lastImage);
                        this._lastImage = IntPtr.Zero;
                    }

                    // The HBITMAP from two frames back is released first. The current one then
                    // becomes "last", and a new handle is taken from the bitmap just drawn.
                    this._lastImage = this.CurrentImage;
                    this.CurrentImage = bm.GetHbitmap();

                    this.IsFirst = !this.IsFirst;
                    this._renderImageFunc?.Invoke();

                    // Errors from the callback are swallowed so they cannot stop the frame.
                    try { if (afterPaint != null) { afterPaint(); } }
                    catch { }
                }
            }
            catch { }
            finally
            {
                isDrawing = false;
            }
        }

        // Resize
        public void Resize(int w, int h)
        {
            // Non-positive sizes are ignored, so a bitmap is never requested with zero width or
            // height.
            if (w <= 0 || h <= 0) return;

            lock (this.sync)
            {
                this.size = new Size(w, h);
            }
        }

        // WaitForFinishDrawing
        public void WaitForFinishDrawing()
        {
            // Polls at most 100 times, 10 ms apart, so it waits about one second before giving up. A
            // caller holding DrawingLock (the UI thread) lets go of it meanwhile, so the frame can finish.
            int timeout = 0;
            while (isDrawing && timeout < 100)
            {
                ++timeout;
                if (System.Threading.Monitor.IsEntered(DrawingLock))
                    System.Threading.Monitor.Wait(DrawingLock, 10);
                else
                    System.Threading.Thread.Sleep(10);
            }
        }
    }
}
