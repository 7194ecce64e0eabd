using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using TradingPlatform.PresentationLayer.Renderers;
using Xunit;

namespace TradingPlatform.Tests.Rendering
{
    public class BufferedGraphicTests
    {
        /// <summary>
        /// Two graphics on two rendering threads that draw text draw their frames one at a time:
        /// libgdiplus lays out all text through one font map, which breaks (and at times crashes the
        /// program) when two threads use it at once.
        /// </summary>
        [Fact]
        public void GraphicsOnTwoRenderingThreadsDrawTheirFramesOneAtATime()
        {
            int drawing = 0, overlaps = 0, frames = 0;
            void Draw(Graphics g)
            {
                // A frame that finds another one drawing counts it and draws no text itself, so the
                // test fails rather than corrupting the process's memory.
                if (Interlocked.Increment(ref drawing) > 1)
                    Interlocked.Increment(ref overlaps);
                else
                    using (var font = new Font(FontFamily.GenericSansSerif, 9))
                        for (int i = 0; i < 20; i++)
                            g.DrawString("4505.25  " + i, font, Brushes.White, 0, i * 12);
                Thread.Sleep(2);
                Interlocked.Decrement(ref drawing);
                Interlocked.Increment(ref frames);
            }
            var chart = new BufferedGraphic(Draw, null, image => GdipDisposeImage(image), () => true, BufferedGraphicRequiredThreadType.Default);
            var table = new BufferedGraphic(Draw, null, image => GdipDisposeImage(image), () => true, BufferedGraphicRequiredThreadType.LowPriority);
            chart.Resize(200, 250);
            table.Resize(200, 250);

            for (var watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 1000; Thread.Sleep(5))
                chart.IsDirty = table.IsDirty = true;
            Thread.Sleep(50);
            chart.WaitForFinishDrawing();
            table.WaitForFinishDrawing();
            chart.Dispose();
            table.Dispose();

            Assert.True(frames > 20, $"{frames} frames");
            Assert.Equal(0, overlaps);
        }

        /// <summary>
        /// A graphic disposed, while a frame of it is in hand, on the thread that holds the drawing lock (the UI
        /// thread holds it from a message until it is idle, and a panel is closed there) frees its bitmaps and
        /// images only after that frame: freed under it, the frame drew into freed memory and crashed the program.
        /// </summary>
        [Fact]
        public void AGraphicDisposedOnTheThreadHoldingTheDrawingLockFinishesItsFrameFirst()
        {
            var frameDue = new ManualResetEventSlim();
            var locked = new ManualResetEventSlim();
            bool shown = false;
            var graphic = new BufferedGraphic(g => g.Clear(Color.Black), () => shown = true, image => GdipDisposeImage(image),
                () => { frameDue.Set(); locked.Wait(); return true; }, BufferedGraphicRequiredThreadType.Default);
            graphic.IsDirty = true;
            Assert.True(frameDue.Wait(5000));
            lock (BufferedGraphic.DrawingLock)
            {
                locked.Set();
                graphic.Dispose();
                Assert.True(shown);
            }
        }

        // The frames' images, made by Bitmap.GetHbitmap, are libgdiplus images under Mono.
        [DllImport("gdiplus.dll")]
        private static extern int GdipDisposeImage(nint image);
    }
}
