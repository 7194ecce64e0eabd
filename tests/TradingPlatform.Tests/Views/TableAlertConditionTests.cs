using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Table;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class TableAlertConditionTests
    {
        [Fact]
        public void AConditionRestoredFromItsSettingsComparesTheSameColumnsWithTheValueParsedAgain()
        {
            var saved = new TableAlertCondition(2, TableConditionType.MoreEqual, "1250", 1, 3, 0);

            var restored = new TableAlertCondition { Settings = saved.Settings };

            Assert.Equal(TableConditionType.MoreEqual, restored.type);
            Assert.Equal(2, restored.ColumnIndex);
            Assert.Equal(1, restored.Offset);
            Assert.Equal(3, restored.Column2Index);
            Assert.Equal(1250d, restored.ConditionObject.doubleValue);
        }
    }
}
