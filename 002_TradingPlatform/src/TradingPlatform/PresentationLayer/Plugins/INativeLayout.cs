/*
 * Layout contract for a native control. It covers alignment, margin, size, visibility and grid
 * placement by row, column and spans. It also derives from IBindableEntity and
 * INotifyPropertyChanged, so changes to its properties can be observed. A relative margin is set
 * against a parent window.
 */
using System.ComponentModel;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface INativeLayout : IBindableEntity, INotifyPropertyChanged
    {
        NativeHorizontalAlignment HorizontalAlignment { get; set; }

        NativeVerticalAlignment VerticalAlignment { get; set; }

        NativeThickness Margin { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        bool Visible { get; set; }

        void SetRelativeMarginType(NativeThickness value, INativeWindow parent, NativeThickness fixedValue = null);

        NativeThickness MarginRelative { get; }

        NativeThickness MarginNonClient { get; }

        int Row { get; set; }

        int Column { get; set; }

        int RowSpan { get; set; }

        int ColumnSpan { get; set; }
    }
}
