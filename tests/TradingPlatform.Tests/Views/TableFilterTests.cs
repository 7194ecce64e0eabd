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
            using var table = new Table(new NativeControlStub(), null);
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

        /// <summary>
        /// A number column's range typed on the filter page: the rows keep the prices at least the
        /// From value and less than the To value.
        /// </summary>
        [Fact]
        public void TheRangeTypedOnTheFilterPageIsTheOnlyOneTheRowsKeep()
        {
            Resources.Initialize();
            var columns = new[] { ObjectColumn<object>.Of("Price", TableComparingType.Double, p => p) };
            using var table = new Table(new NativeControlStub(), null);
            table.Initialize(new ObjectItem<object>(columns), null);
            foreach (double price in new[] { 4505.5, 4506, 4506.5, 4507 })
                table.AddItem(new ObjectItem<object>(columns, price));
            TableFilterMenu menu = null;
            table.TableFilterMenuReady += m => menu = m;
            table.columns[0].ShowFilterMenu(default);
            var page = new PageModel();
            FilterPopupPlugin.ShowMenu(page, menu, new List<ViewController>());

            page.Edit(page.Elements.SkipWhile(e => e.Text != "From (at least)").First(e => e.Kind == ElementKind.Edit).Id, "4506");
            page.Edit(page.Elements.SkipWhile(e => e.Text != "To (less than)").First(e => e.Kind == ElementKind.Edit).Id, "4507");

            Assert.Equal(new object[] { 4506.5, 4506.0 }, table.RowsArray.Where(r => r.Visible).Select(r => r.item.DataObject));
        }
    }
}
