using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    #region HorizontalAligment

    /// <summary>
    /// Direction of the horizontal aligment (a type of horisontal orientation).
    /// </summary>
    public enum ToolBarRendererBaseItemHorizontalAligment
    {
        /// <summary>
        /// Aligns in left direction.
        /// </summary>
        Left,
        /// <summary>
        /// Aligns in right direction.
        /// </summary>
        Right
    }

    /// <summary>
    /// Returns current location on screen.
    /// </summary>
    public delegate Point ToolBarRendererBaseItemPointToScreenHandler(Point p);

    #endregion

    #region State

    /// <summary>
    /// Indicates the item state.
    /// </summary>
    public enum ToolBarRendererBaseItemState
    {
        /// <summary>
        /// Item is in normal state.
        /// </summary>
        None,
        /// <summary>
        /// The mouse points to the item.
        /// </summary>
        Hover,
        /// <summary>
        /// Item was clicked.
        /// </summary>
        Clicked
    }

    /// <summary>
    /// Item's colors type.
    /// </summary>
    public enum ToolBarRendererButtonItemColorStyle
    {
        /// <summary>
        /// The colors were set by a user
        /// </summary>
        Custom,
        /// <summary>
        /// Non-accented colors, adapting to various themes.
        /// </summary>
        Default,
        /// <summary>
        /// Accent colors adapting to themes.
        /// </summary>
        Accent
    }

    /// <summary>
    /// Type of render for button item on toolbar. Which data of the item will be drawn
    /// </summary>
    public enum ToolBarRendererButtonItemContentType
    {
        /// <summary>
        /// Only images
        /// </summary>
        Image,
        /// <summary>
        /// Only text
        /// </summary>
        Text,
        /// <summary>
        /// Images and text
        /// </summary>
        ImageWithText
    }

    /// <summary>
    /// Select type of rendering image  on button item: Image or Glyph.
    /// </summary>
    public enum ToolBarRendererImageButtonItemMode
    {
        /// <summary>
        /// Image will be drawn
        /// </summary>
        Image,
        /// <summary>
        /// Glyph will be drawn. High quality image. 
        /// </summary>
        Glyph
    }

    /// <summary>
    /// Placing type of the toolbar items.
    /// </summary>
    public enum ToolBarRendererPlacingType
    {
        /// <summary>
        /// Items are placed horizontally.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Items are placed vertically.
        /// </summary>
        Vertical
    }

    /// <summary>
    /// Represents a type of the symbol item.
    /// </summary>
    public enum ToolBarRendererSymbolItemType
    {
        /// <summary>
        /// Includes all except Options and Futures.
        /// </summary>
        General,
        /// <summary>
        /// Filter including Options.
        /// </summary>
        Options,
        /// <summary>
        /// Filter including Futures.
        /// </summary>
        Futures
    }

    #endregion
}
