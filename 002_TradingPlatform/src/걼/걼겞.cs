/*
 * Implements a toggle button drawn with GDI+ on a chart. Each colour property caches a brush or
 * pen, and the parameterless 겅, which the constructor calls, fills them from the current theme.
 * Chart mouse events move the button between hover, normal and pressed states, and a click with an
 * accepted button flips IsActive and raises ActiveChanged. The drawing 겅 stores the client
 * rectangle before painting, so the mouse handlers hit-test against where the button was last
 * drawn.
 */
namespace 걼
{
	using System;
	using System.Drawing;
	using TradingPlatform.BusinessLayer.Chart;

	internal class 걼겞 : 걼겵
	{
		/// <summary>
		/// Centres the text both horizontally and vertically in the client rectangle.
		/// </summary>
		private StringFormat stringFormat;
		private bool isActive;
		/// <summary>
		/// Set by the mouse handlers and read by the drawing 겅 to choose which brush set to paint
		/// with.
		/// </summary>
		private 걼걥 state;

		/// <summary>
		/// Each Color field has a matching brush or pen built from it by its property setter.
		/// Painting passes the brush and pen for background and border, and the Color for the text.
		/// </summary>
		private Color textColorNormal;
		private Brush textBrushNormal;
		private Color textColorHovered;
		private Brush textBrushHovered;
		private Color activeTextColorNormal;
		private Brush activeTextBrushNormal;
		private Color activeTextColorHovered;
		private Brush activeTextBrushHovered;
		private Color clickedTextColor;
		private Brush clickedTextBrush;
		private Color backgroundColorNormal;
		private Brush backgroundBrushNormal;
		private Color backgroundColorHovered;
		private Brush backgroundBrushHovered;
		private Color activeBackgroundColorNormal;
		private Brush activeBackgroundBrushNormal;
		private Color activeBackgroundColorHovered;
		private Brush activeBackgroundBrushHovered;
		private Color clickedBackgroundColor;
		private Brush clickedBackgroundBrush;
		private Color borderColorNormal;
		private Pen borderPenNormal;
		private Color borderColorHovered;
		private Pen borderPenHovered;
		private Color activeBorderColorNormal;
		private Pen activeBorderPenNormal;
		private Color activeBorderColorHovered;
		private Pen activeBorderPenHovered;
		private Color clickedBorderColor;
		private Pen clickedBorderPen;

		public bool IsActive
		{
			get
			{
				return this.isActive;
			}
			// Setting IsActive directly raises no ActiveChanged; only a click in 걼 does, so an
			// owner can resync it every frame without triggering its own handler.
			set
			{
				this.isActive = value;
			}
		}

		public 걼걥 State
		{
			get
			{
				return this.state;
			}
			set
			{
				this.state = value;
			}
		}

		/// <summary>
		/// Receives the button itself after a click has flipped IsActive, so handlers read the new
		/// value from it.
		/// </summary>
		internal virtual event Action<걼겞> ActiveChanged;

		public Color TextColorNormal
		{
			get
			{
				return this.textColorNormal;
			}
			set
			{
				// Every colour setter keeps the colour and its brush or pen in step: an unchanged
				// colour keeps the existing object, and a new colour builds a new one.
				if (this.textColorNormal.Equals(value))
				{
					return;
				}

				this.textColorNormal = value;
				this.textBrushNormal = new SolidBrush(value);
			}
		}

		public Color TextColorHovered
		{
			get
			{
				return this.textColorHovered;
			}
			set
			{
				if (this.textColorHovered.Equals(value))
				{
					return;
				}

				this.textColorHovered = value;
				this.textBrushHovered = new SolidBrush(value);
			}
		}

		public Color ActiveTextColorNormal
		{
			get
			{
				return this.activeTextColorNormal;
			}
			set
			{
				if (this.activeTextColorNormal.Equals(value))
				{
					return;
				}

				this.activeTextColorNormal = value;
				this.activeTextBrushNormal = new SolidBrush(value);
			}
		}

		public Color ActiveTextColorHovered
		{
			get
			{
				return this.activeTextColorHovered;
			}
			set
			{
				if (this.activeTextColorHovered.Equals(value))
				{
					return;
				}

				this.activeTextColorHovered = value;
				this.activeTextBrushHovered = new SolidBrush(value);
			}
		}

		public Color ClickedTextColor
		{
			get
			{
				return this.clickedTextColor;
			}
			set
			{
				if (this.clickedTextColor.Equals(value))
				{
					return;
				}

				this.clickedTextColor = value;
				this.clickedTextBrush = new SolidBrush(value);
			}
		}

		public Color BackgroundColorNormal
		{
			get
			{
				return this.backgroundColorNormal;
			}
			set
			{
				if (this.backgroundColorNormal.Equals(value))
				{
					return;
				}

				this.backgroundColorNormal = value;
				this.backgroundBrushNormal = new SolidBrush(value);
			}
		}

		public Color BackgroundColorHovered
		{
			get
			{
				return this.backgroundColorHovered;
			}
			set
			{
				if (this.backgroundColorHovered.Equals(value))
				{
					return;
				}

				this.backgroundColorHovered = value;
				this.backgroundBrushHovered = new SolidBrush(value);
			}
		}

		public Color ActiveBackgroundColorNormal
		{
			get
			{
				return this.activeBackgroundColorNormal;
			}
			set
			{
				if (this.activeBackgroundColorNormal.Equals(value))
				{
					return;
				}

				this.activeBackgroundColorNormal = value;
				this.activeBackgroundBrushNormal = new SolidBrush(value);
			}
		}

		public Color ActiveBackgroundColorHovered
		{
			get
			{
				return this.activeBackgroundColorHovered;
			}
			set
			{
				if (this.activeBackgroundColorHovered.Equals(value))
				{
					return;
				}

				this.activeBackgroundColorHovered = value;
				this.activeBackgroundBrushHovered = new SolidBrush(value);
			}
		}

		public Color ClickedBackgroundColor
		{
			get
			{
				return this.clickedBackgroundColor;
			}
			set
			{
				if (this.clickedBackgroundColor.Equals(value))
				{
					return;
				}

				this.clickedBackgroundColor = value;
				this.clickedBackgroundBrush = new SolidBrush(value);
			}
		}

		public Color BorderColorNormal
		{
			get
			{
				return this.borderColorNormal;
			}
			set
			{
				if (this.borderColorNormal.Equals(value))
				{
					return;
				}

				this.borderColorNormal = value;
				this.borderPenNormal = new Pen(value);
			}
		}

		public Color BorderColorHovered
		{
			get
			{
				return this.borderColorHovered;
			}
			set
			{
				if (this.borderColorHovered.Equals(value))
				{
					return;
				}

				this.borderColorHovered = value;
				this.borderPenHovered = new Pen(value);
			}
		}

		public Color ActiveBorderColorNormal
		{
			get
			{
				return this.activeBorderColorNormal;
			}
			set
			{
				if (this.activeBorderColorNormal.Equals(value))
				{
					return;
				}

				this.activeBorderColorNormal = value;
				this.activeBorderPenNormal = new Pen(value);
			}
		}

		public Color ActiveBorderColorHovered
		{
			get
			{
				return this.activeBorderColorHovered;
			}
			set
			{
				if (this.activeBorderColorHovered.Equals(value))
				{
					return;
				}

				this.activeBorderColorHovered = value;
				this.activeBorderPenHovered = new Pen(value);
			}
		}

		public Color ClickedBorderColor
		{
			get
			{
				return this.clickedBorderColor;
			}
			set
			{
				if (this.clickedBorderColor.Equals(value))
				{
					return;
				}

				this.clickedBorderColor = value;
				this.clickedBorderPen = new Pen(value);
			}
		}

		public 걼겞()
		{
			this.Text = string.Empty;
			this.stringFormat = new StringFormat
			{
				Alignment = StringAlignment.Center,
				LineAlignment = StringAlignment.Center,
			};
			// Applies the theme colours at construction, so the brushes and pens are built before
			// the first draw.
			this.겅();
		}

		/// <summary>
		/// Inactive normal and hovered states share SecondaryBackColor, active states use
		/// PrimaryBackColor, and the pressed state uses AccentColor for both border and background.
		/// The owning view calls this again when the theme changes.
		/// </summary>
		public override void 겅()
		{
			this.Font = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.Regular10F;

			this.TextColorNormal = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
			this.BorderColorNormal = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.SecondaryBorderColor;
			this.BackgroundColorNormal = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.SecondaryBackColor;

			this.TextColorHovered = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
			this.BorderColorHovered = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryBorderColor;
			this.BackgroundColorHovered = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.SecondaryBackColor;

			this.ActiveTextColorNormal = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
			this.ActiveBorderColorNormal = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.SecondaryBorderColor;
			this.ActiveBackgroundColorNormal = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryBackColor;

			this.ActiveTextColorHovered = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.ActiveTextColor;
			this.ActiveBorderColorHovered = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryBorderColor;
			this.ActiveBackgroundColorHovered = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryBackColor;

			this.ClickedTextColor = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.ActiveTextColor;
			this.ClickedBorderColor = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.AccentColor;
			this.ClickedBackgroundColor = TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.AccentColor;
		}

		internal virtual void 겅(ChartMouseNativeEventArgs e)
		{
			// Inside the rectangle, a pressed state is kept until the click; otherwise the state
			// becomes 걪걾, which the drawing 겅 paints with the hovered set. Leaving the rectangle
			// sets 걪겲, which also drops a pressed state.
			if (this.ClientRectangle.Contains(e.Location))
			{
				if (this.State == 걼걥.걪걡)
				{
					return;
				}

				this.State = 걼걥.걪걾;
			}
			else
			{
				this.State = 걼걥.걪겲;
			}
		}

		internal void 걤(ChartMouseNativeEventArgs e)
		{
			if (this.ClientRectangle.Contains(e.Location))
			{
				// Only a press inside the rectangle that passes the base CheckMouseButton test
				// sets 걪걡, which is painted with the clicked set.
				if (!base.CheckMouseButton(e))
				{
					return;
				}

				this.State = 걼걥.걪걡;
			}
		}

		internal virtual void 걼(ChartMouseNativeEventArgs e)
		{
			// A click outside the rectangle changes nothing. Inside, with an accepted button, the
			// state returns to 걪걾, IsActive flips (for example false becomes true), and
			// ActiveChanged fires.
			if (this.ClientRectangle.Contains(e.Location))
			{
				if (!base.CheckMouseButton(e))
				{
					return;
				}

				this.State = 걼걥.걪걾;
				this.IsActive = !this.IsActive;

				this.ActiveChanged?.Invoke(this);
			}
		}

		public override void 겅(Graphics graphics, int x, int y)
		{
			// Updating the rectangle first means the next mouse events test against this draw's
			// position and size.
			this.UpdateClientRectangle(graphics, x, y);

			// Picks the active or inactive set: the default state draws the normal brushes and 걪걾
			// the hovered ones. For example, active and hovered uses activeBackgroundBrushHovered,
			// activeBorderPenHovered and ActiveTextColorHovered.
			if (this.IsActive)
			{
				if (this.State == default(걼걥))
				{
					걼걽.겅(graphics, this.ClientRectangle, this.Text, this.Font, this.activeBackgroundBrushNormal, this.activeBorderPenNormal, this.ActiveTextColorNormal, this.stringFormat, 2);
				}
				else
				{
					if (this.State == 걼걥.걪걾)
					{
						걼걽.겅(graphics, this.ClientRectangle, this.Text, this.Font, this.activeBackgroundBrushHovered, this.activeBorderPenHovered, this.ActiveTextColorHovered, this.stringFormat, 2);
					}
				}
			}
			else
			{
				if (this.State == default(걼걥))
				{
					걼걽.겅(graphics, this.ClientRectangle, this.Text, this.Font, this.backgroundBrushNormal, this.borderPenNormal, this.textColorNormal, this.stringFormat, 2);
				}
				else
				{
					if (this.State == 걼걥.걪걾)
					{
						걼걽.겅(graphics, this.ClientRectangle, this.Text, this.Font, this.backgroundBrushHovered, this.borderPenHovered, this.textColorHovered, this.stringFormat, 2);
					}
				}
			}

			// The pressed state is painted last with the clicked set, regardless of IsActive.
			if (this.State == 걼걥.걪걡)
			{
				걼걽.겅(graphics, this.ClientRectangle, this.Text, this.Font, this.clickedBackgroundBrush, this.clickedBorderPen, this.clickedTextColor, this.stringFormat, 2);
			}
		}
	}
}
