/*
 * Keeps a small preview window, with its own preview price renderer, tied to the owner chart's
 * windows container. Draw paints nothing itself. The renderer counts as visible only when both the
 * base flag and the user's "Showing" setting are on, and leaving the mouse hides it. Title font,
 * brush and pen are rebuilt on theme changes only when Utils.ResetLayouts is set. The "Showing"
 * flag is exposed inside a "Preview" settings group and read back from that same path.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartPreviewRenderer : ChartBaseRenderer
{
	private Chart ownerChart;

	public ChartWindow previewWindow;

	public ChartMainPriceRenderer priceRenderer;

	private Rectangle previewRectangle;

	private Rectangle contentRectangle;

	private Rectangle titleRectangle;

	private StringFormat titleFormat;

	private Font titleFont;

	private SolidBrush textBrush;

	private Pen borderPen;

	private int bottom;

	private bool showPreview;

	public int Bottom
	{
		set
		{
			bottom = value;
		}
	}

	public override bool Visible
	{
		get
		{
			return base.Visible && showPreview;
		}
		set
		{
			base.Visible = value;
		}
	}

	public ChartPreviewRenderer(Chart chart, int width = 150, int height = 104)
	{
		// With the 150x104 defaults, the content area is 150x100, four pixels shorter. The title
		// strip starts 10 pixels tall at the top and is later resized to the font height.
		previewRectangle = new Rectangle(Point.Empty, new Size(width, height));
		contentRectangle = new Rectangle(previewRectangle.Location, new Size(previewRectangle.Width, previewRectangle.Height - 4));
		titleRectangle = new Rectangle(contentRectangle.Location, new Size(contentRectangle.Width, 10));
		ownerChart = chart;
		priceRenderer = new ChartPreviewPriceRenderer(chart);
		previewWindow = new ChartPreviewWindow();
		previewWindow.WindowsContainer = chart.windowsContainer;
		previewWindow.Rectangle = previewRectangle;
		previewWindow.Renderers.Add(priceRenderer);
		titleFormat = new StringFormat();
		titleFormat.Alignment = StringAlignment.Center;
		// Both flags start off; since the Visible getter also needs showPreview, setting Visible
		// alone cannot show the preview.
		showPreview = false;
		Visible = false;
	}

	public override void ThemeChanged(bool applyToTable)
	{
		// Theme resources are replaced only when layouts are being reset; otherwise the previous
		// font, brush and pen stay in use.
		if (Utils.ResetLayouts)
		{
			priceRenderer.ThemeChanged(applyToTable);
			titleFont = Resources.Fonts.Regular1125F;
			textBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
			borderPen = new Pen(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
			// The title strip height follows the new font so the text fits.
			titleRectangle.Height = titleFont.Height;
		}
	}

	public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
	{
	}

	/// <summary>
	/// The preview hides itself before the base handles the leave.
	/// </summary>
	public override void ProcessMouseLeave(NativeMouseEventArgs e)
	{
		Visible = false;
		base.ProcessMouseLeave(e);
	}

	public override void Dispose()
	{
		ownerChart = null;
		previewWindow = null;
		priceRenderer = null;
		base.Dispose();
	}

	public override IList<SettingItem> Settings
	{
		get
		{
			// The base settings are nested inside one "Preview" group together with the "Showing"
			// flag.
			SettingItemSeparatorGroup separatorGroup = new SettingItemSeparatorGroup(loc._("Preview", null, "PreviewSettingsGroup"), 50);
			IList<SettingItem> list = base.Settings;
			list.Add(new SettingItemBoolean("Showing", showPreview, 30)
			{
				Text = loc._("Show preview", null, "PreviewSettingsGroup"),
				VisibilityMode = VisibilityMode.HideChildren,
				SeparatorGroup = separatorGroup
			});
			return new List<SettingItem>
			{
				new SettingItemGroup("Preview", list)
			};
		}
		set
		{
			base.Settings = value;
			SettingItem value2;
			// If either the group or the flag is missing, showPreview keeps its current value.
			if (new SettingsHolder(value).TryGetValue("Preview", out value2) && new SettingsHolder((IList<SettingItem>)value2.Value).TryGetValue("Showing", out value2))
			{
				showPreview = (bool)value2.Value;
			}
		}
	}
}
