/*
 * A base toolbar item that holds layout, visibility, enabled state, tooltip, tag and a bindable
 * command, while derived items override drawing, layout and mouse handling. Mouse clicks and
 * mouse-downs are ignored for hidden or disabled items and are hit-tested against ClientRectangle,
 * which the base CalcClientRectangle leaves untouched. The Visible and Enabled setters go through
 * SetValue with their binding names and then mark the parent toolbar background dirty so the
 * change shows.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.BusinessLayer.DataBinding.Extensions;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using Localization = TradingPlatform.PresentationLayer.Plugins.Localization;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
	public class ToolBarRendererBaseItem : BindableEntity, ICommandBindableEntity, IThemeChanged, IDisposable
	{
		public ToolBarRendererBaseItemHorizontalAligment HorizontalAligment
		{
			get => horizontalAligment;
			set => horizontalAligment = value;
		}

		public ToolBarRendererBaseItemState State
		{
			get => state;
			set => state = value;
		}

		public int Padding
		{
			get => padding;
			set => padding = value;
		}

		[Bindable("visible")]
		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				SetValue(ref visible, value, Localization.Visible);
				parentToolbar?.BGisDirty();
			}
		}

		[Bindable("enabled")]
		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				SetValue(ref enabled, value, Localization.Enabled);
				parentToolbar?.BGisDirty();
			}
		}

		public string Tooltip
		{
			get => tooltip;
			set => tooltip = value;
		}

		public object Tag
		{
			get => tag;
			set => tag = value;
		}

		public event Action<ToolBarRendererBaseItem> OnMouseClick;

		public event Action OnMouseDown;

		/// <summary>
		/// The base draws nothing, so the Visible check here is only an early return.
		/// </summary>
		public virtual void Draw(Graphics gr)
		{
			if (!Visible)
				return;
		}

		public virtual void CalcClientRectangle(int x, int y, Graphics gr)
		{
		}

		/// <summary>
		/// On a hit, OnMouseClick is raised and then the bound command runs with the item's
		/// top-left corner. That corner is in screen coordinates, or in toolbar-local ones when
		/// there is no parent toolbar. Returning true tells the caller the click was taken.
		/// </summary>
		public virtual bool ProcessMouseClick(NativeMouseEventArgs e)
		{
			if (!Visible || !Enabled)
				return false;

			if (HitTest(e.Location.X, e.Location.Y))
			{
				OnMouseClick?.InvokeSafely(this);

				Point p = parentToolbar?.PointToScreen(ClientRectangle.X, ClientRectangle.Y) ?? new Point(ClientRectangle.X, ClientRectangle.Y);
				this.TryExecuteCommand(p);

				return true;
			}

			return false;
		}

		public virtual bool ProcessMouseMove(NativeMouseEventArgs e)
		{
			return false;
		}

		public virtual void ProcessMouseDown(NativeMouseEventArgs e)
		{
			if (!Visible || !Enabled)
				return;

			if (HitTest(e.Location.X, e.Location.Y))
			{
				OnMouseDown?.Invoke();
			}
		}

		public virtual void ProcessMouseLeave(NativeMouseEventArgs obj)
		{
		}

		/// <summary>
		/// With the default empty ClientRectangle no point is contained, so an item that was never
		/// laid out gets no clicks.
		/// </summary>
		public virtual bool HitTest(int x, int y)
		{
			return ClientRectangle.Contains(new Point(x, y));
		}

		public virtual void OnThemeChanged()
		{
		}

		public virtual void Dispose()
		{
		}

		[Bindable("command")]
		public System.Windows.Input.ICommand Command
		{
			get => command;
			set => SetValue(ref command, value, Localization.Command);
		}

		/// <summary>
		/// A public field rather than a property, so derived classes can assign ClientRectangle.X
		/// and similar members of the struct directly.
		/// </summary>
		public Rectangle ClientRectangle = Rectangle.Empty;
		public ToolBarRenderer parentToolbar;

		private bool visible = true;
		private bool enabled = true;
		private ToolBarRendererBaseItemHorizontalAligment horizontalAligment;
		private ToolBarRendererBaseItemState state;
		private int padding;
		private string tooltip;
		private object tag;
		private System.Windows.Input.ICommand command;
	}
}
