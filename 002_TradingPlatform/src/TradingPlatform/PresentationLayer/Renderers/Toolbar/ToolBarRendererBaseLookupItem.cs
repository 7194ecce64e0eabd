/*
 * An abstract toolbar item that shows a selected business object as main text, with its connection
 * name in a smaller font when connected, and three dots at the right edge. Setting SelectedObject
 * caches the connection name, marks the parent toolbar dirty and raises ValueChanged. Derived
 * classes supply MainText and handle clicks in MouseClickAction. The constructor sets fixed colors
 * and then calls OnThemeChanged, which replaces every one of them with current theme colors. Each
 * text color setter builds the brush that Draw uses.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
	public abstract class ToolBarRendererBaseLookupItem : ToolBarRendererButtonItem
	{
		public BusinessObject SelectedObject
		{
			get => selectedObject;
			set
			{
				selectedObject = value;
				if (selectedObject != null)
				{
					// The name is read once here, so a later connection state change is not shown
					// until the object is set again; a missing or disconnected connection leaves
					// null.
					Connection connection = Core.Instance.Connections[SelectedObject.ConnectionId];
					CachedConnectionName = connection != null && connection.State == ConnectionState.Connected ? connection.Name : null;
				}
				else
				{
					CachedConnectionName = null;
				}

				parentToolbar?.BGisDirty();

				ValueChanged?.Invoke();
			}
		}

		/// <summary>
		/// This is virtual so derived items can hide the name (the account item returns empty), and
		/// only the SelectedObject setter writes it.
		/// </summary>
		protected virtual string CachedConnectionName
		{
			get => cachedConnectionName;
			private set
			{
				cachedConnectionName = value;
			}
		}

		protected virtual string MainText
		{
			get
			{
				return string.Empty;
			}
		}

		private Color ForeColor
		{
			get => foreColor;
			set
			{
				foreColor = value;
				fontBrush = new SolidBrush(foreColor);
			}
		}

		private Color ForeColorDisabled
		{
			get => foreColorDisabled;
			set
			{
				foreColorDisabled = value;
				fontBrushDisabled = new SolidBrush(foreColorDisabled);
			}
		}

		private Color ForeColorSecondary
		{
			get => foreColorSecondary;
			set
			{
				foreColorSecondary = value;
				fontBrushSecondary = new SolidBrush(foreColorSecondary);
			}
		}

		/// <summary>
		/// One StringFormat is shared by all instances: text is left-aligned and vertically
		/// centered on the y passed to DrawString.
		/// </summary>
		static ToolBarRendererBaseLookupItem()
		{
			fontAlignment = new StringFormat();
			fontAlignment.Alignment = StringAlignment.Near;
			fontAlignment.LineAlignment = StringAlignment.Center;
		}

		private Font FontSecondary
		{
			get => fontSecondary;
			set
			{
				fontSecondary = value;
			}
		}

		public event Action ValueChanged;

		public ToolBarRendererBaseLookupItem()
			: base()
		{
			Width = 195;
			Height = 20;

			this.Font = Resources.Fonts.UbuntuBold10;
			this.FontSecondary = Resources.Fonts.UbuntuRegular7;
			this.BackGroundColorNormalState = Color.FromArgb(19, 30, 40);
			this.BackGroundColorHoverState = Color.FromArgb(19, 30, 40);
			this.BackGroundColorActiveHoverState = Color.FromArgb(19, 30, 40);
			this.BackGroundColorDisabled = Color.FromArgb(28, 38, 47);
			this.BorderColorActiveHoverState = Color.FromArgb(0, 86, 108);
			this.ForeColor = Color.FromArgb(186, 199, 215);
			this.ForeColorDisabled = Color.FromArgb(83, 92, 101);
			this.ForeColorSecondary = Color.FromArgb(83, 92, 101);

			// All colors set above are replaced by the theme here; only the two fonts remain.
			OnThemeChanged();
		}

		/// <summary>
		/// The height is fixed at 20 whatever Height holds, and the Graphics argument is not used.
		/// </summary>
		public override void CalcClientRectangle(int x, int y, Graphics gr)
		{
			ClientRectangle.X = x;
			ClientRectangle.Y = y;
			ClientRectangle.Width = Width;
			ClientRectangle.Height = 20;
		}

		public override void Draw(Graphics gr)
		{
			base.Draw(gr);

			// The current clip is saved so the finally block can restore it even if drawing
			// throws.
			RectangleF prevClip = gr.ClipBounds;
			string _text = MainText;

			try
			{
				SolidBrush sbForeColor = fontBrush;
				if (!Enabled && fontBrushDisabled != null)
					sbForeColor = fontBrushDisabled;

				// Main text
				if (SelectedObject != null && Font != null && fontBrush != null)
				{
					// There is a 4 px left inset and 20 px kept for the dots; a width of 195
					// leaves 171 px. If rc.Right is 250 and the clip's right edge is 240, the
					// width shrinks by 10.
					Rectangle rc = new Rectangle(ClientRectangle.X + 4, ClientRectangle.Y, ClientRectangle.Width - 20, ClientRectangle.Height);
					if (rc.Right > prevClip.Right)
						rc.Width -= (int)(rc.Right - prevClip.Right);
					gr.SetClip(rc);
					// The baseline is the vertical center minus 2; for Y 0 and height 20 the text
					// centers on y 8.
					gr.DrawString(_text, Font, sbForeColor, ClientRectangle.X + 4, ClientRectangle.Y + ClientRectangle.Height / 2 - 2, fontAlignment);
				}

				// Connection name
				if (SelectedObject != null && FontSecondary != null && fontBrushSecondary != null)
				{
					// The connection name starts after the measured main text plus 4 px. Text 100
					// px wide gives offset 104, so the area starts at X+108 with width
					// 195-20-104=71.
					int offset = (int)gr.MeasureString(_text, Font).Width + 4;
					if (!string.IsNullOrEmpty(CachedConnectionName))
					{
						Rectangle rc = new Rectangle(ClientRectangle.X + 4 + offset, ClientRectangle.Y, ClientRectangle.Width - 20 - offset, ClientRectangle.Height);
						// The name is drawn only if more than 10 px remain.
						if (rc.Width > 10)
						{
							if (rc.Right > prevClip.Right)
								rc.Width -= (int)(rc.Right - prevClip.Right);
							gr.SetClip(rc);
							gr.DrawString(CachedConnectionName, FontSecondary, fontBrushSecondary, ClientRectangle.X + 1 + offset, ClientRectangle.Y + ClientRectangle.Height / 2 - 1, fontAlignment);
						}
					}
				}
			}
			catch
			{
			}
			finally
			{
				gr.SetClip(prevClip);
			}

			// Menu dots
			if (fontBrushSecondary != null)
			{
				// The dots are three 2x2 squares at fixed y 10, 14 and 18, drawn after the clip is
				// restored.
				int x = ClientRectangle.Right - 11, size = 2;
				gr.FillRectangle(fontBrushSecondary, x, 10, size, size);
				gr.FillRectangle(fontBrushSecondary, x, 14, size, size);
				gr.FillRectangle(fontBrushSecondary, x, 18, size, size);
			}
		}

		public override bool ProcessMouseClick(NativeMouseEventArgs e)
		{
			// This does not call the base, so OnMouseClick and Command are not raised; clicks go
			// only to MouseClickAction.
			if (Visible && Enabled && ClientRectangle.Contains(e.Location.X, e.Location.Y))
			{
				this.MouseClickAction();

				return true;
			}

			return false;
		}

		protected virtual void MouseClickAction()
		{
		}

		public virtual void Populate()
		{
		}

		public override void OnThemeChanged()
		{
			base.OnThemeChanged();

			this.BackGroundColorNormalState = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
			this.BackGroundColorHoverState = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
			this.BackGroundColorActiveHoverState = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
			this.BackGroundColorDisabled = ThemeManager.Instance.CurrentTheme.MiddleBackColor;
			this.BorderColorNormalState = ThemeManager.Instance.CurrentTheme.PrimaryBorderColor;
			this.BorderColorHoverlState = ThemeManager.Instance.CurrentTheme.DisabledTextColor;
			this.BorderColorDisabledState = ThemeManager.Instance.CurrentTheme.MiddleBackColor;
			this.BorderColorActiveHoverState = ThemeManager.Instance.CurrentTheme.AccentColor;
			this.ForeColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
			this.ForeColorDisabled = ThemeManager.Instance.CurrentTheme.DisabledTextColor;
			// The hover brushes are created anew on each theme change from the theme's active text
			// color.
			this.FontBrushHovered = new SolidBrush(ThemeManager.Instance.CurrentTheme.ActiveTextColor);
			this.FontBrushActiveHovered = new SolidBrush(ThemeManager.Instance.CurrentTheme.ActiveTextColor);
			this.ForeColorSecondary = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
		}


		private BusinessObject selectedObject;
		private string cachedConnectionName;
		private Color foreColor;
		private SolidBrush fontBrush;
		private Color foreColorDisabled;
		private SolidBrush fontBrushDisabled;
		private Color foreColorSecondary;
		private SolidBrush fontBrushSecondary;
		private static StringFormat fontAlignment;
		private Font fontSecondary;
	}
}
