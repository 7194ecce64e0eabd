using System.Collections.Generic;
using System.Linq;
using HtmlPage;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.PresentationLayer.Renderers.Table;
using TradingPlatform.Start;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class TableFilterTests
    {
        /// <summary>
        /// A text column's filter on the filter popup's page: the value checked there is the only one
        /// the table's rows keep.
        /// </summary>
        [Fact]
        public void TheValueCheckedOnTheFilterPageIsTheOnlyOneTheRowsKeep()
        {
            Resources.Initialize();
            var columns = new[] { ObjectColumn<string>.Of("Side", TableComparingType.String, t => t) };
            var table = new Table(new NativeControlStub(), null);
            table.Initialize(new ObjectItem<string>(columns), null);
            foreach (string side in new[] { "Buy", "Sell", "Buy" })
                table.AddItem(new ObjectItem<string>(columns, side));
            TableFilterMenu menu = null;
            table.TableFilterMenuReady += m => menu = m;
            table.columns[0].ShowFilterMenu(default);
            var page = new PageModel();
            FilterPopupPlugin.ShowMenu(page, menu, new List<ViewController>());

            PageElement buy = page.Elements.SkipWhile(e => e.Text != "Buy").First(e => e.Kind == ElementKind.Check);
            page.Check(buy.Id, true);

            Assert.Equal(new[] { "Buy", "Buy" }, table.RowsArray.Where(r => r.Visible).Select(r => r.item.DataObject));
        }
    }
}
