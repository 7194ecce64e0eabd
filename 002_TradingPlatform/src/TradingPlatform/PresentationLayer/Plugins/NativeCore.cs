namespace TradingPlatform.PresentationLayer.Plugins
{
    using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Windows.Input;
	using TradingPlatform.BusinessLayer;
	using TradingPlatform.BusinessLayer.DataBinding;
	using TradingPlatform.BusinessLayer.DataBinding.Extensions;
	using TradingPlatform.BusinessLayer.Utils;

	/// <summary>
	/// Contains the context menu items of the NativeWindow.
	/// </summary>
	public class NativeContextMenu
	{
		#region Instance fields

		private List<NativeMenuItem> _items;

		private Point _position;
		private ContextMenuType _menuType;
		private object _tag;
		private Action _onClosedCallback;

		#endregion

		#region Instance constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NativeContextMenu" /> class.
		/// </summary>
		/// <param name="items">The context menu items.</param>
		public NativeContextMenu(params NativeMenuItem[] items)
		{
			this.Items = new List<NativeMenuItem>(items);
		}

		#endregion

		#region Instance properties

		/// <summary>
		/// Gets or sets the context menu items.
		/// </summary>
		public List<NativeMenuItem> Items
		{
			get
			{
				return this._items;
			}
			set
			{
				this._items = value;
			}
		}

		/// <summary>
		/// Gets or sets the position to open context menu.
		/// </summary>
		public Point Position
		{
			get
			{
				return this._position;
			}
			set
			{
				this._position = value;
			}
		}

        /// <summary>
        /// Gets or sets the context menu type. By default the context menu has <see cref="ContextMenuType.ContextMenuStrip"/> type.
        /// If you need native platform context menu for performance reasons, set the type to <see cref="ContextMenuType.NativeContextMenu"/>.
        /// </summary>
		public ContextMenuType MenuType
		{
			get
			{
				return this._menuType;
			}
			set
			{
				this._menuType = value;
			}
		}

		/// <summary>
		/// Gets or sets the tag object.
		/// </summary>
		public object Tag
		{
			get
			{
				return this._tag;
			}
			set
			{
				this._tag = value;
			}
		}

		/// <summary>
		/// Gets or sets the callback invoking when context menu close.
		/// </summary>
		public Action OnClosedCallback
		{
			get
			{
				return this._onClosedCallback;
			}
			set
			{
				this._onClosedCallback = value;
			}
		}

		#endregion

		#region Instance methods

		/// <summary>
		/// Checks a collection with menu items on unused separators and hides them.
		/// <param name="menu">A collection with menu items.</param>
		/// </summary>
		public static void CheckExcessSeparator(List<NativeMenuItem> menu)
		{
			// Tracks whether a visible non-separator item has been seen since the last separator;
			// each separator resets it.
			bool isTurtleDownFound = false;
			NativeMenuItem item = null;

			// First pass: hides separators with no visible item before them and a separator in the
			// last position, recursing into submenus first.
			for (int i = 0; i < menu.Count; i++)
			{
				item = menu[i];
				if (!(item is NativeMenuSeparator))
				{
					if (item.Items != null && item.Items.Count > 0)
					{
						NativeContextMenu.CheckExcessSeparator(item.Items);
					}

					if (item.Visible)
					{
						isTurtleDownFound = true;
					}
				}
				else if (item is NativeMenuSeparator)
				{
					// This also hides the second of two adjacent separators.
					if (!isTurtleDownFound || i == menu.Count - 1)
					{
						item.Visible = false;
					}

					isTurtleDownFound = false;
				}
			}

			// Second pass: hides trailing separators back to the last visible regular item, since
			// hidden items after a separator are not caught by the first pass.
			for (int i = menu.Count - 1; i >= 0; i--)
			{
				item = menu[i];
				if (!(item is NativeMenuSeparator) && item.Visible)
				{
					break;
				}
				if (item is NativeMenuSeparator)
				{
					item.Visible = false;
				}
			}

			// Third pass: hides leading separators up to the first visible regular item.
			for (int i = 0; i < menu.Count; i++)
			{
				item = menu[i];
				if (!(item is NativeMenuSeparator) && item.Visible)
				{
					break;
				}
				if (item is NativeMenuSeparator)
				{
					item.Visible = false;
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Provides the context menu item.
	/// </summary>
	public class NativeMenuItem : BindableEntity, ICommandBindableEntity
	{
		#region Instance fields

		private string _text;
		private string _imagePath;
		private NativeMenuItemHandler _action;
		private bool _checked;
		private bool _enabled;
		private List<NativeMenuItem> _items;
		private Func<List<NativeMenuItem>> _itemsInitializationFunc;
		private object _tag;
		private bool _visible = true;
		private NativeMenuClickType _clickType;
        private string _tooltipKey;
		private bool _isCheckable;
		private ICommand _command;
		private object _commandParameter;

		#endregion

		#region Instance constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NativeMenuItem" /> class.
		/// </summary>
		public NativeMenuItem()
		{
			// Items are enabled by default, while Visible is set by its field initializer.
			this._enabled = true;
		}

		#endregion

		#region Instance properties

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		public string Text
		{
			get
			{
				return this._text;
			}
			set
			{
				this._text = value;
			}
		}

		/// <summary>
		/// Gets or sets the colour of the item's text; Color.Empty leaves the menu's own colour.
		/// </summary>
		public Color Color { get; set; }

		/// <summary>
		/// Gets or sets the image path.
		/// </summary>
		public string ImagePath
		{
			get
			{
				return this._imagePath;
			}
			set
			{
				this._imagePath = value;
			}
		}

		/// <summary>
		/// Gets or sets the action.
		/// </summary>
		public NativeMenuItemHandler Action
		{
			get
			{
				return this._action;
			}
			set
			{
				this._action = value;
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether context menu item is checked.
		/// </summary>
		[Bindable("checked")]
		public bool Checked
		{
			get
			{
				return this._checked;
			}
			set
			{
				// Bindable properties go through SetValue so bound views receive change
				// notifications; plain properties do not notify.
				this.SetValue(ref this._checked, value, null, nameof(this.Checked));
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether context menu item is enabled.
		/// </summary>
		[Bindable("enabled")]
		public bool Enabled
		{
			get
			{
				return this._enabled;
			}
			set
			{
				this.SetValue(ref this._enabled, value, null, nameof(this.Enabled));
			}
		}

		/// <summary>
		/// Gets or sets the child items.
		/// </summary>
		public List<NativeMenuItem> Items
		{
			get
			{
				return this._items;
			}
			set
			{
				this._items = value;
			}
		}

		/// <summary>
		/// Gets or sets the function to initialize child items.
		/// </summary>
		public Func<List<NativeMenuItem>> ItemsInitizalizationFunc
		{
			get
			{
				return this._itemsInitializationFunc;
			}
			set
			{
				this._itemsInitializationFunc = value;
			}
		}

		/// <summary>
		/// Gets or sets the tag object.
		/// </summary>
		public object Tag
		{
			get
			{
				return this._tag;
			}
			set
			{
				this._tag = value;
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether context menu item is visible.
		/// </summary>
		public bool Visible
		{
			get
			{
				return this._visible;
			}
			set
			{
				this._visible = value;
			}
		}

		/// <summary>
		/// Gets of sets the localization key for the tooltip to be displayed when the mouse hovers over the control.
		/// </summary>
		public string TooltipKey
		{
			get
			{
				return this._tooltipKey;
			}
			set
			{
				this._tooltipKey = value;
			}
		}

		/// <summary>
		/// Gets or sets the behavior after clicking on item.
		/// </summary>
		public NativeMenuClickType ClickType
		{
			get
			{
				return this._clickType;
			}
			set
			{
				this._clickType = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether context menu item is checkable.
		/// </summary>
		public bool IsCheckable
		{
			get
			{
				return this._isCheckable;
			}
			set
			{
				this._isCheckable = value;
			}
		}

		#endregion

		#region Instance methods

		/// <summary>
		/// Executes the action and command if command exists.
		/// </summary>
		public void ExecuteAction()
		{
			// The action runs before the command; with no CommandParameter the item itself is
			// passed to the command.
			this.Action?.InvokeSafely(this);
			this.TryExecuteCommand(this.CommandParameter ?? this);
		}

		#endregion

		#region ICommandBindableEntity implementation

		/// <summary>
		/// Gets or sets the command.
		/// </summary>
		[Bindable("command")]
		public ICommand Command
		{
			get
			{
				return this._command;
			}
			set
			{
				this.SetValue(ref this._command, value, null, nameof(this.Command));
			}
		}

		/// <summary>
		/// Gets or sets the command parameter.
		/// </summary>
		public object CommandParameter
		{
			get
			{
				return this._commandParameter;
			}
			set
			{
				this._commandParameter = value;
			}
		}

		#endregion

		/// <summary>
		/// Returns a string that represents the current menu item.
		/// </summary>
		/// <returns>The string that represents the current menu item.</returns>
		public override string ToString()
        {
            return this.Text;
        }
    }

	/// <summary>
	/// Provides the separator context menu item.
	/// </summary>
	public class NativeMenuSeparator : NativeMenuItem
    {
    }

	/// <summary>
	/// Defines the four dimensions of a margin or padding measurement.
	/// </summary>
	public class NativeThickness
	{
		#region Instance fields

		private double _left;
		private double _top;
		private double _right;
		private double _bottom;

		#endregion

		#region Instance constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NativeThickness" /> class.
		/// </summary>
		public NativeThickness()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NativeThickness" /> class.
		/// </summary>
		/// <param name="original">The original instance to copy.</param>
		public NativeThickness(NativeThickness original)
		{
			this.Left = original.Left;
			this.Top = original.Top;
			this.Right = original.Right;
			this.Bottom = original.Bottom;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NativeThickness" /> class.
		/// </summary>
		/// <param name="rect">The rectangle.</param>
		/// <param name="clientRect">The client rectangle.</param>
		public NativeThickness(Rectangle rect, Rectangle clientRect)
		{
			// Computes the frame thickness between an outer rectangle and its client area; outer
			// (0, 0, 100, 80) and client (5, 20, 95, 75) give 5, 20, 5, 5.
			this.Left = clientRect.Left - rect.Left;
			this.Top = clientRect.Top - rect.Top;
			this.Right = rect.Right - clientRect.Right;
			this.Bottom = rect.Bottom - clientRect.Bottom;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NativeThickness" /> class.
		/// </summary>
		/// <param name="value">The value.</param>
		public NativeThickness(double value)
		{
			this.Right = this.Bottom = this.Top = this.Left = value;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NativeThickness" /> class.
		/// </summary>
		/// <param name="left">The left thickness.</param>
		/// <param name="top">The top thickness.</param>
		/// <param name="right">The right thickness.</param>
		/// <param name="bottom">The bottom thickness.</param>
		public NativeThickness(double left, double top, double right, double bottom)
		{
			this.Left = left;
			this.Top = top;
			this.Right = right;
			this.Bottom = bottom;
		}

		#endregion

		#region Instance methods

		/// <summary>
		/// Adds the specified left, top, right and bottom values to the appropriate sides of the thickness.
		/// </summary>
		/// <param name="left">The left.</param>
		/// <param name="top">The top.</param>
		/// <param name="right">The right.</param>
		/// <param name="bottom">The bottom.</param>
		/// <returns>The current thickness.</returns>
		public NativeThickness Add(double left, double top, double right, double bottom)
		{
			// Mutates and returns this instance so calls can be chained; it does not make a copy.
			this.Left += left;
			this.Top += top;
			this.Right += right;
			this.Bottom += bottom;

			return this;
		}

		/// <summary>
		/// Adds the specified top value to the top of the thickness.
		/// </summary>
		/// <param name="top">The top.</param>
		/// <returns>The current thickness.</returns>
		public NativeThickness AddTop(double top)
		{
			this.Top += top;
			return this;
		}

		#endregion

		#region Instance properties

		/// <summary>
		/// Gets or sets the left.
		/// </summary>
		public double Left
		{
			get
			{
				return this._left;
			}
			set
			{
				this._left = value;
			}
		}

		/// <summary>
		/// Gets or sets the top.
		/// </summary>
		public double Top
		{
			get
			{
				return this._top;
			}
			set
			{
				this._top = value;
			}
		}

		/// <summary>
		/// Gets or sets the right.
		/// </summary>
		public double Right
		{
			get
			{
				return this._right;
			}
			set
			{
				this._right = value;
			}
		}

		/// <summary>
		/// Gets or sets the bottom.
		/// </summary>
		public double Bottom
		{
			get
			{
				return this._bottom;
			}
			set
			{
				this._bottom = value;
			}
		}

		#endregion

		/// <summary>
		/// Returns a string that represents the current thickness.
		/// </summary>
		/// <returns>The string that represents the current thickness.</returns>
		public override string ToString()
		{
			return $"{this.Left}, {this.Top}, {this.Right}, {this.Bottom}";
		}
	}

	/// <summary>
	/// Defines grid columns and rows properties.
	/// </summary>
	public class NativeGridDefinition
	{
		/// <summary>
		/// Collection of grid columns.
		/// </summary>
		public List<NativeGridItemDefinitionDefinition> Columns;

		/// <summary>
		/// Collection of grid rows.
		/// </summary>
		public List<NativeGridItemDefinitionDefinition> Rows;
	}

	/// <summary>
	/// Item definition defining size of the grid row or column.
	/// </summary>
	public class NativeGridItemDefinitionDefinition
	{
		#region Instance fields

		private bool _autoSize;
		private int _size = 100;

		#endregion

		#region Instance constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NativeGridItemDefinitionDefinition"/> class.
		/// </summary>
		/// <param name="autoSize">Indicates whether grid item must be automatically sized by its content.</param>
		/// <param name="size">Size of grid column or row.</param>
		public NativeGridItemDefinitionDefinition(bool autoSize = false, int size = 100)
        {
			this.AutoSize = autoSize;
			this.Size = size;
        }

		#endregion

		#region Instance Properties

		/// <summary>
		/// Gets or sets value indicating whether gris column or row must be automatically sized by its content.
		/// </summary>
		public bool AutoSize
        {
            get
			{
				return this._autoSize;
			}
            set
			{
				this._autoSize = value;
			}
        }

		/// <summary>
		/// Gets or sets the size of grid column or row in pixels.
		/// </summary>
        public int Size
        {
            get
			{
				return this._size;
			}
            set
			{
				this._size = value;
			}
        }

		#endregion
	}

	/// <summary>
	/// Provides event data to event handlers subscribed to <see cref="INativeWindow.Closing"/>.
	/// </summary>
	public class NativeCancelEventArgs : EventArgs
	{
		#region Instance fields

		private bool _cancel;
		private PluginClosingContext _context;

		#endregion

		#region Instance properties

		/// <summary>
		/// Gets or sets the closing context. Closing context defines the reason why window is being closed.
		/// </summary>
		public PluginClosingContext Context
		{
			get
			{
				return this._context;
			}
			set
			{
				this._context = value;
			}
		}

		#endregion

		#region Instance constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NativeCancelEventArgs" /> class.
		/// </summary>
		public NativeCancelEventArgs()
			: this(false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NativeCancelEventArgs" /> class.
		/// </summary>
		/// <param name="cancel">The cancel.</param>
		public NativeCancelEventArgs(bool cancel)
		{
			this._cancel = cancel;
		}

		#endregion

		#region Instance properties

		/// <summary>
		/// Gets or sets value indicating whether event must be cancelled.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return this._cancel;
			}
			set
			{
				this._cancel = value;
			}
		}

		#endregion
	}
	/// <summary>
	/// Moving-cancel data whose mouse capture is released by default unless a handler clears
	/// ReleaseMouseCapture.
	/// </summary>
	public class NativeMovingCancelEventArgs : NativeCancelEventArgs
	{
		#region Instance fields

        private bool _releaseMouseCapture = true;

		#endregion

		#region Instance constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NativeMovingCancelEventArgs" /> class.
		/// </summary>
		public NativeMovingCancelEventArgs()
		{
		}

		#endregion

		#region Instance properties

		/// <summary>
		/// Gets or sets value indicating whether the mouse capture must be released.
		/// </summary>
		public bool ReleaseMouseCapture
		{
			get
			{
				return this._releaseMouseCapture;
			}
			set
			{
				this._releaseMouseCapture = value;
			}
		}

		#endregion
	}

	/// <summary>
	/// Represents the response from native call of JavaScript.
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	[System.Runtime.Serialization.KnownType(typeof(object[]))]
	[System.Runtime.Serialization.KnownType(typeof(Dictionary<string, object>))]
	public class NativeJavascriptResponse
	{
		#region Instance fields

		private string _message;
		private bool _success;
		private object _result;

		#endregion

		#region Instance Properties

		/// <summary>
		/// Gets or sets the call message.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		public string Message
		{
			get
			{
				return this._message;
			}
			set
			{
				this._message = value;
			}
		}

		/// <summary>
		/// Gets or sets note whether successful execution occurred.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		public bool Success
		{
			get
			{
				return this._success;
			}
			set
			{
				this._success = value;
			}
		}

		/// <summary>
		/// Gets or sets the execution result.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		public object Result
		{
			get
			{
				return this._result;
			}
			set
			{
				this._result = value;
			}
		}

		#endregion
	}

	/// <summary>
	/// Describes padding of the element.
	/// </summary>
	public struct NativePadding
    {
        #region Constants

        /// <summary>
        /// Gets the fill padding structure which contain zero values to fill whole height and weight of the parent element.
        /// </summary>
        public static readonly NativePadding Fill = new NativePadding(0, 0, 0, 0);

        #endregion

        #region Instance Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NativePadding"/> structure.
        /// </summary>
        /// <param name="padding">Value of padding element.</param>
        public NativePadding(int padding)
        {
            this.Right = this.Bottom = this.Top = this.Left = padding;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NativePadding"/> structure.
        /// </summary>
        /// <param name="left">Value of left padding element.</param>
        /// <param name="top">Value of top padding element.</param>
        /// <param name="right">Value of right padding element.</param>
        /// <param name="bottom">Value of bottom padding element.</param>
        public NativePadding(int left, int top, int right, int bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }
        #endregion

        #region Instance Properties

        /// <summary>
        /// Gets or sets a value of left padding element.
        /// </summary>
        public int Left { readonly get; set; }

        /// <summary>
        /// Gets or sets a value of top padding element.
        /// </summary>
        public int Top { readonly get; set; }

        /// <summary>
        /// Gets or sets a value of right padding element.
        /// </summary>
        public int Right { readonly get; set; }

        /// <summary>
        /// Gets or sets a value of bottom padding element.
        /// </summary>
        public int Bottom { readonly get; set; }
        #endregion
    }

	/// <summary>
	/// Encapsulates the monitor for the <see cref="Screen"/> class.
	/// </summary>
	public class NativeScreen
	{
		#region Instance fields

		private Rectangle _bounds;
		private Rectangle _workingArea;

		#endregion

		#region Instance Properties

		/// <summary>
		/// Gets or sets the entire size of the screen in pixels.
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				return this._bounds;
			}
			set
			{
				this._bounds = value;
			}
		}

		/// <summary>
		/// Gets or sets the height and width of the working area of the screen in pixels.
		/// </summary>
		public Rectangle WorkingArea
		{
			get
			{
				return this._workingArea;
			}
			set
			{
				this._workingArea = value;
			}
		}

		#endregion
	}

	/// <summary>
	/// Provides data for the web-browser.
	/// </summary>
	public class NativeWebBrowserEventArgs
	{
		#region Instance fields

		private string _url;

		#endregion

		#region Instance constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NativeWebBrowserEventArgs" /> class.
		/// </summary>
		/// <param name="url">The URL.</param>
		public NativeWebBrowserEventArgs(string url)
		{
			this.Url = url;
		}

		#endregion

		#region Instance properties

		/// <summary>
		/// Gets the URL.
		/// </summary>
		public string Url
		{
			get
			{
				return this._url;
			}
			private set
			{
				this._url = value;
			}
		}

		#endregion
	}

	/// <summary>
	/// Provides the native window factory which used in different environments.
	/// </summary>
	public class NativeWindowFactoryManager
	{
		/// <summary>
		/// Returns the currently used native window factory.
		/// If the concrete window factory does not exist in a current environment the exception will be occurred.
		/// </summary>
		/// <returns>The concrete currently used native window factory.</returns>
		/// <exception cref="Exception">Concrete native window factory does not exist in current environment.</exception>.
		public static INativeWindowFactory GetCurrentNativeWindowFactory()
		{
			// Only Windows is handled; the factory type is loaded from the WinForms subfolder of
			// the plugins directory.
			string pluginsDirectoryPath = Paths.PluginsDirectory;
			Type nativeWindowFactoryType = null;

			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				pluginsDirectoryPath = Path.Combine(pluginsDirectoryPath, "TradingPlatform.PresentationLayer.Plugins.WinForms");

				// The first type found implementing the factory interface is used, so several
				// implementations in that folder make the choice depend on load order.
				nativeWindowFactoryType = AssemblyLoader
					.LoadTypes(pluginsDirectoryPath, typeof(INativeWindowFactory), null, SearchOption.TopDirectoryOnly, false, false)
					.FirstOrDefault();
			}
			else
			{
				throw new Exception("Current OS is not supported.");
			}

			// No factory type found is reported with the same message as an unsupported OS.
			if (nativeWindowFactoryType == null)
			{
				throw new Exception("Current OS is not supported.");
			}

			// The type needs a public parameterless constructor; the "as" cast yields null instead
			// of throwing on a mismatch.
			return Activator.CreateInstance(nativeWindowFactoryType) as INativeWindowFactory;
		}
	}
}
