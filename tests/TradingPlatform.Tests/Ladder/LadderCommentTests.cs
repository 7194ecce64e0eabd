/*
 * Checks the ladder panel's comment column end to end. It opens the panel with comments switched
 * on and reaches its private DOM control, model and comment renderer by reflection. It then clicks
 * the cell of the 99.75 row, hands the last item recorded by OpeningApplication to
 * StartApplication.SendCommand, and types into the NumberBox edit box before pressing Enter.
 * Finally it compares one pixel of that cell before and after.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Controls;
using TradingPlatform.Start;
using TradingPlatform.Start.Shell;
using TradingPlatform.Tests.Views;
using Xunit;
using static TradingPlatform.Tests.Ladder.LadderClickOrderTests;
using WinForms = System.Windows.Forms;

namespace TradingPlatform.Tests.Ladder
{
    public class LadderCommentTests
    {
        /// <summary>
        /// The ladder panel's comment column switched on in its settings, then a click on a row of it: the start
        /// opens its edit box for the comment, and the text typed there, on Enter, is drawn in that row.
        /// </summary>
        [DisplayFact]
        public void ACommentTypedInTheBoxOfARowIsDrawnInTheCommentColumn()
        {
            // Of the five values WithLadder passes in, only the symbol, the third, is used here.
            WithLadder((_, __, symbol, ___, ____) =>
            {
                // The Opened record is kept so that its last entry can be passed to SendCommand
                // after the click.
                var opened = OpeningApplication.Install(new SettingsStore(symbol)).Opened;
                Plugin ladder = NativeWindowStub.Open(Plugin.LADDER_VIEW);
                try
                {
                    // The panel's settings are replaced by one group that holds only ShowComments
                    // set to true.
                    ladder.Settings = new[] { new SettingItemGroup("Settings", new[] { new SettingItemBoolean("ShowComments", true) }) };
                    // These members are looked up by their private names, so renaming any of them
                    // breaks the test at run time.
                    var dom = (DOMControl)Field(ladder, typeof(LadderPanel), "dom");
                    var native = (NativeControlStub)typeof(Renderer).GetProperty("NativeControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dom);
                    var model = (Level2ModelBase)Field(dom, typeof(ScalperControlBase), "model");
                    var column = (CommentRenderer)Field(dom, typeof(DOMControl), "_commentRenderer");
                    // The wait is needed before FindIndex below: without a 99.75 row it gives -1,
                    // and the cell would land a row above the column.
                    NativeControlStub.WaitFor(() => Rows(model).Any(it => it.Price == 99.75));
                    // The point sits 2 pixels inside the row's corner; with a row index of 3 and a
                    // Tick_HeightPixel of 20, Y is column.Rectangle.Y + 62.
                    var cell = new Point(column.Rectangle.X + 2, column.Rectangle.Y + Rows(model).FindIndex(it => it.Price == 99.75) * model.Tick_HeightPixel + 2);
                    // Each call draws only the comment column onto a new bitmap the size of the
                    // native control, so the colour read reflects the column's current state.
                    int Pixel()
                    {
                        using (var bitmap = new Bitmap(native.Size.Width, native.Size.Height))
                        {
                            using (var gr = Graphics.FromImage(bitmap))
                                column.Draw(gr);
                            return bitmap.GetPixel(cell.X, cell.Y).ToArgb();
                        }
                    }
                    int empty = Pixel();

                    native.Click(cell);
                    ((IApplication)FormatterServices.GetUninitializedObject(typeof(StartApplication))).SendCommand(opened.Last());
                    // Single throws unless exactly one NumberBox is open and it holds exactly one
                    // TextBox.
                    var box = WinForms.Application.OpenForms.OfType<NumberBox>().Single().Controls.OfType<WinForms.TextBox>().Single();
                    box.Text = "stop here";
                    // OnKeyDown is protected, so reflection is used to invoke it with Enter.
                    typeof(WinForms.Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new WinForms.KeyEventArgs(WinForms.Keys.Enter) });

                    Assert.NotEqual(empty, Pixel());
                    // After Enter the edit box must be closed as well as the text drawn.
                    Assert.Empty(WinForms.Application.OpenForms.OfType<NumberBox>());
                }
                finally
                {
                    ladder.Window.Close();
                }
            });
        }
    }
}
