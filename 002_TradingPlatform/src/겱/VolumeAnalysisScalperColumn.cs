/*
 * Draws a volume-analysis profile inside a scalper ladder column. For each visible price row it
 * looks that price up in a calculated profile, draws a bar scaled against the largest value and
 * prints the formatted value, coloured by point of control and value area; it can also overlay the
 * base column's LTS cell. Settings, menu actions and the Range and InnerSessionContainer setters
 * never calculate anything themselves: they call TryReload, which only raises the pending
 * ReloadRequest. TickAsync later consumes that request through RecalculateMinMax, which drops the
 * current task and result and starts a new profile calculation. Progress_StateChanged stores the
 * finished result in VolumeAnalysisResult, which Draw reads and RecalculatePOC turns into cached
 * POC and value-area prices at most once per second.
 */
namespace 겱
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Drawing;
	using TradingPlatform.BusinessLayer;
	using TradingPlatform.PresentationLayer.Plugins;
	using TradingPlatform.PresentationLayer.Renderers;
	using TradingPlatform.PresentationLayer.Renderers.Chart;
	using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
	using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
	using v = TradingPlatform.PresentationLayer.Renderers.Scalper.Model.DOMDataModelBase;
	using TradingPlatform.BusinessLayer.Utils;
	using c = TradingPlatform.BusinessLayer.Utils.DateTimeRange;
	using TradingPlatform.PresentationLayer.Plugins.Model.Columns;

	/// <summary>
	/// Members such as ShowLTS, DrawCellImpl, contentWidth, contentFormat, Font and the base
	/// settings list are not declared here, so they come from the base column; the overrides below
	/// add the profile on top of that behaviour.
	/// </summary>
	class VolumeAnalysisScalperColumn : global::ScalperColumns.TEXT_SIZE_TICS_COL
	{
		#region Public proprties

		public override string ColumnId
		{
			get
			{
				return j.ll.걹겹();				
			}
		}

		/// <summary>
		/// VolumeAnalysisResult
		/// </summary>
		internal VolumeAnalysisData VolumeAnalysisResult { get; private set; }

		/// <summary>
		/// FieldType
		/// </summary>
		internal VolumeAnalysisField FieldType { get; set; }

		/// <summary>
		/// ValueAreaPercent
		/// </summary>
		internal double ValueAreaPercent { get; private set; }

		/// <summary>
		/// ShowValueArea
		/// </summary>
		internal bool ShowValueArea { get; private set; }

		/// <summary>
		/// ShowPOC
		/// </summary>
		internal bool ShowPOC { get; private set; }

		/// <summary>
		/// Range
		/// </summary>
		internal DateTimeRange Range 
		{
			// Reads the backing field directly, so it returns null only if a caller stored null.
			get { return this.range; }
			private set
			{
				// Only From and To are compared, so a new range object with the same bounds is
				// ignored and queues no reload, even if its range type differs. A change, or null
				// on either side, is stored and queues a Recalculate.
				if (this.range != null &&
					value != null &&
					this.range.From == value.From &&
					this.range.To == value.To)
					return;

				// The field is written before TryReload, so RecalculateMinMax on the next tick
				// already sees the new bounds.
				this.range = value;
				this.TryReload();
			}
		}

		/// <summary>
		/// Alignment
		/// </summary>
		internal Alignment Alignment { get; private set; }

		/// <summary>
		/// ShowOnlyCurrentSession
		/// </summary>
		internal bool ShowOnlyCurrentSession { get; private set; }

		/// <summary>
		/// UniqueID
		/// </summary>
		internal int UniqueID { get; set; }

		/// <summary>
		/// ReloadRequest
		/// </summary>
		private ReloadType ReloadRequest { get; set; }

		/// <summary>
		/// IsLoading
		/// </summary>
		public override bool IsLoading
		{
			get
			{
				// Reports loading only while a task exists and its progress state equals the value
				// compared here; with no task, or in any other state, it reports false.
				return this.VolumeAnalysisTask != null &&
					this.VolumeAnalysisTask.Progress.State == (TradingPlatform.BusinessLayer.VolumeAnalysisCalculationState)4;
			}
		}

		/// <summary>
		/// InnerSessionContainer
		/// </summary>
		internal ISessionsContainer InnerSessionContainer
		{
			get { return this.innerSessionContainer; }
			private set
			{
				// Compares references, so assigning the container already in use does not queue
				// another reload.
				if(this.innerSessionContainer == value)
					return;
				
				this.innerSessionContainer = value;
				
				// A new container queues the forced Recache level, which RecalculateMinMax turns
				// into ForceReload = true on the request.
				this.TryReload(true);
			}
		}

		/// <summary>
		/// LTSContentAligment
		/// </summary>
		internal NativeAlignment LTSContentAligment
		{
			get { return this.ltsContentAligment; }
			private set
			{
				// Each assignment rebuilds LTSCenterFormat: Center maps to Center, Left to Near
				// and any other value to Far, always vertically centred, without wrapping and
				// trimmed with an ellipsis.
				ltsContentAligment = value;

				this.LTSCenterFormat = new StringFormat()
				{
					Alignment = ltsContentAligment == NativeAlignment.Center ? StringAlignment.Center : ltsContentAligment == NativeAlignment.Left ? StringAlignment.Near : StringAlignment.Far,
					LineAlignment = StringAlignment.Center,
					Trimming = StringTrimming.EllipsisCharacter,
					FormatFlags = StringFormatFlags.NoWrap
				};
			}
		}

		/// <summary>
		/// Null after construction; Draw passes it to DrawCellImpl unchanged, together with
		/// LTSCenterFormat.
		/// </summary>
		internal Font LTSFont { get; private set; }

		#endregion

		#region Private proprties

		/// <summary>
		/// Colour resources that OnThemeChanged fills from the theme, the Settings setter
		/// overwrites from user colour pairs, and GetDOMColors chooses from. Each Darkback is used
		/// inside the value area and each Lightback outside it; Fore colours the text.
		/// </summary>
		private readonly TradingPlatform.PresentationLayer.Renderers.ColorResource colorResVolumeBuyDarkback = new TradingPlatform.PresentationLayer.Renderers.ColorResource();
		private readonly TradingPlatform.PresentationLayer.Renderers.ColorResource colorResVolumeBuyLightback = new TradingPlatform.PresentationLayer.Renderers.ColorResource();
		private readonly TradingPlatform.PresentationLayer.Renderers.ColorResource colorResVolumeBuyFore = new TradingPlatform.PresentationLayer.Renderers.ColorResource();
		private readonly TradingPlatform.PresentationLayer.Renderers.ColorResource colorResVolumeSellDarkback = new TradingPlatform.PresentationLayer.Renderers.ColorResource();
		private readonly TradingPlatform.PresentationLayer.Renderers.ColorResource colorResVolumeSellLightback = new TradingPlatform.PresentationLayer.Renderers.ColorResource();
		private readonly TradingPlatform.PresentationLayer.Renderers.ColorResource colorResVolumeSellFore = new TradingPlatform.PresentationLayer.Renderers.ColorResource();
		private readonly TradingPlatform.PresentationLayer.Renderers.ColorResource colorReadingsDeltaPositiveDarkback = new TradingPlatform.PresentationLayer.Renderers.ColorResource();
		private readonly TradingPlatform.PresentationLayer.Renderers.ColorResource colorReadingsDeltaPositiveLightback = new TradingPlatform.PresentationLayer.Renderers.ColorResource();
		private readonly TradingPlatform.PresentationLayer.Renderers.ColorResource colorReadingsDeltaPositiveFore = new TradingPlatform.PresentationLayer.Renderers.ColorResource();
		private readonly TradingPlatform.PresentationLayer.Renderers.ColorResource colorReadingsDeltaNegativeDarkback = new TradingPlatform.PresentationLayer.Renderers.ColorResource();
		private readonly TradingPlatform.PresentationLayer.Renderers.ColorResource colorReadingsDeltaNegativeLightback = new TradingPlatform.PresentationLayer.Renderers.ColorResource();
		private readonly TradingPlatform.PresentationLayer.Renderers.ColorResource colorReadingsDeltaNegativeFore = new TradingPlatform.PresentationLayer.Renderers.ColorResource();
		private readonly TradingPlatform.PresentationLayer.Renderers.ColorResource colorResPOC = new TradingPlatform.PresentationLayer.Renderers.ColorResource();
		private readonly TradingPlatform.PresentationLayer.Renderers.ColorResource colorResPOCBackground = new TradingPlatform.PresentationLayer.Renderers.ColorResource();

		private StringFormat leftFormat;
		private StringFormat rightFormat;

		/// <summary>
		/// Cached results of RecalculatePOC that Draw compares with row prices for exact equality.
		/// They keep their previous value whenever a recalculation yields no valid index.
		/// </summary>
		private double pocPrice;
		private double valueAreaTopPrice;
		private double valueAreaBottomPrice;

		/// <summary>
		/// Starts at DateTime.MinValue, so the first tick that has a result recalculates the POC at
		/// once; after that updatePOCDelay spaces recalculations at least one second apart.
		/// </summary>
		private DateTime lastPocUpdated;
		private TimeSpan updatePOCDelay = TimeSpan.FromSeconds(1);


		/// <summary>
		/// Delays recalculation after settings changes: TickAsync acts only once a full second has
		/// passed since the latest SetForceSettingsUpdate call, so repeated calls within that
		/// second keep moving the deadline.
		/// </summary>
		private bool forceSettingsUpdate;
		private DateTime timeSettingsUpdateRequest;
		private readonly TimeSpan timeSettingsUpdateDelay = TimeSpan.FromSeconds(1);

		/// <summary>
		/// Range
		/// </summary>
		private DateTimeRange range;

		/// <summary>
		/// VolumeAnalysisTask
		/// </summary>
		private IVolumeAnalysisCalculationTask VolumeAnalysisTask;

		/// <summary>
		/// innerSessionContainer
		/// </summary>
		private ISessionsContainer innerSessionContainer;

		/// <summary>
		/// ltsContentAligment
		/// </summary>
		private NativeAlignment ltsContentAligment;

		/// <summary>
		/// LTSCenterFormat
		/// </summary>
		protected StringFormat LTSCenterFormat;

		#endregion

		/// <summary>
		/// Sets the defaults: traded quantity field, left alignment, a rolling one-day range, POC
		/// and value area shown at 70 percent, and LTS hidden.
		/// </summary>
		public VolumeAnalysisScalperColumn(ScalperGeneralSettings scalperSettings, Level2ModelBase model, IModifierKeys modifierKeys)
			: base(scalperSettings, model, modifierKeys)
		{
			
			this.AllowCustomizeForeColor = false;
			this.FieldType = VolumeAnalysisField.GTradedQty;
			this.Alignment = Alignment.Left;
			this.ContentAligment = NativeAlignment.Left;
			this.AllowManageVisibility = true;

			// Writes the field rather than the Range property, so no reload is queued here and
			// ReloadRequest stays None.
			this.range = new DateTimeRange(TradingPlatform.BusinessLayer.Period.DAY1, DateTimeRangeType.Rolling);
			this.ReloadRequest = ReloadType.None;
			this.ShowOnlyCurrentSession = false;

			this.ShowPOC = true;
			this.ShowValueArea = true;
			this.ValueAreaPercent = 70;

			this.ShowLTS = false;
			// Goes through the property so that LTSCenterFormat exists before the first Draw can
			// pass it to DrawCellImpl.
			this.LTSContentAligment = NativeAlignment.Center;
			this.LTSFont = null;
		}

		#region Public methods

		public override void Draw(Graphics gr)
		{
			// Until a result has arrived nothing is drawn, not even the base column's cells,
			// because the base drawing call comes after this check.
			if (this.Level2Model == null ||
				this.Level2Model.Symbol == null ||
				!Visible ||
				this.VolumeAnalysisResult == null)
				return;
#region Draw DOM Histogram
			// The base column draws its cells with ShowLTS switched off; the saved value is
			// restored so the LTS cell can be drawn last, over the bars, with this column's own
			// font and format.
			bool previousVal = ShowLTS;
			ShowLTS = false;
			base.Draw(gr);
			ShowLTS = previousVal;

			// The column's own font is used when set; otherwise the general main text font is
			// used.
			Font drawFont = this.Font == null ? this.GeneralSettings.MainTextFont : this.Font;

			// The largest size of a value, so that a profile of negative values (a delta) scales
			// its bars too. If there are no price levels it stays at MinValue, but then the row
			// loop finds no level to draw.
			double maxPrice = double.MinValue;

			// The scan covers every price level in the result, not only the visible rows, so bar
			// lengths do not change while the ladder scrolls.
			foreach (KeyValuePair<double, VolumeAnalysisItem> price in this.VolumeAnalysisResult.PriceLevels)
			{
				double currentPriceVolume = price.Value.GetValue(this.FieldType);

				maxPrice = Math.Max(maxPrice, Math.Abs(currentPriceVolume));
			}

			// The field's group decides which colour family GetDOMColors uses.
			VolumeAnalysisResultItemFieldTypeGroup typeGroup = VolumeAnalysisUtils.GetGroup(this.FieldType);

			for (int tickIndex = 0; tickIndex < this.Level2Model.Items.Count; tickIndex++)
			{
				ScalperDataItemBase tick = this.Level2Model.Items[tickIndex];
				// Rows are stacked from the column top. Example: top 40, tick height 18, row index
				// 3 gives y = 40 + 3 * 18 = 94.
				int currentYPos = this.Rectangle.Y + tickIndex * this.Level2Model.Tick_HeightPixel;
				Rectangle fullPosDataCell = new Rectangle(this.Rectangle.X, currentYPos, this.Rectangle.Width, this.Level2Model.Tick_HeightPixel);

				// The lookup uses the exact double price as the key, so a row whose price has no
				// level draws neither a bar nor a label.
				if (!this.VolumeAnalysisResult.PriceLevels.TryGetValue(tick.Price, out VolumeAnalysisItem priceItem))
					continue;

				double priceVolume = priceItem.GetValue(this.FieldType);

				string priceLabel = VolumeAnalysisUtils.GetValueString(priceVolume, this.FieldType, this.Level2Model.Symbol, this.GeneralSettings.FormattedValueProvider);

				double vaMaxVolume = maxPrice;

				float valueToPrint = gr.MeasureString(priceLabel, drawFont).Width;
				// The content width only grows here, to the widest label measured plus 6 pixels.
				this.contentWidth = Math.Max(this.contentWidth, (int)valueToPrint + 6);

				// The bar length is the absolute value scaled against the largest absolute value in
				// the profile. Example: 40 against a maximum of 200 in a 100 pixel column gives 20
				// pixels. A profile of zeros has no bars.
				int lengthInPixels = vaMaxVolume > 0 ? (int)(Math.Abs(priceVolume) / vaMaxVolume * this.Rectangle.Width) : 0;
				// Clamped so that a bar never runs past the column.
				lengthInPixels = Math.Min(lengthInPixels, this.Rectangle.Width);

				// POC matching is exact equality with the cached price. When the value area is off
				// every row counts as inside it; otherwise both bounds are inclusive, so with
				// bottom 100.25 and top 101.00 the row at 101.00 gets the darker background.
				bool drawPOC = this.ShowPOC && tick.Price == this.pocPrice;
				bool drawInRange = !this.ShowValueArea || (tick.Price <= this.valueAreaTopPrice && tick.Price >= this.valueAreaBottomPrice);

				(Brush WordBrush, Brush VolumeBrush) colors = this.GetDOMColors(typeGroup, priceVolume, drawPOC, drawInRange);

				Brush wordBrush = colors.WordBrush;
				Brush volumeBrush = colors.VolumeBrush;

				// For delta, the bar is drawn in two coloured parts instead of one, and the label
				// takes the text colour of the volume group rather than a colour that depends on
				// the sign.
				if (this.FieldType == VolumeAnalysisField.GDelta)
				{
					double vAsk = priceItem.GetValue(VolumeAnalysisField.GAsk);
					double vBid = priceItem.GetValue(VolumeAnalysisField.GBid);

					// Splits the bar into an ask part and a bid part in proportion to the ask
					// volume's share of ask and bid. Example: ask 30, bid 20, bar length 50 gives
					// 30 * 50 / 50 = 30 pixels of ask and 20 of bid.
					int lengthInPixelsDelta = (int)Math.Floor(vAsk * lengthInPixels / (vAsk + vBid));

					// Passing the bid volume negated and the ask volume as it is selects the
					// negative-delta background for the bid part and the positive-delta background
					// for the ask part.
					Brush wordBrushBid = this.GetDOMColors(typeGroup, -vBid, drawPOC, drawInRange).VolumeBrush;
					Brush wordBrushAsk = this.GetDOMColors(typeGroup, vAsk, drawPOC, drawInRange).VolumeBrush;

					wordBrush = this.GetDOMColors(VolumeAnalysisResultItemFieldTypeGroup.Volume, priceVolume, drawPOC, drawInRange).WordBrush;

					Rectangle reqArea1, reqArea2;
					// With left alignment the ask part starts at the left edge and the bid part
					// follows it. With right alignment the whole bar ends at the right edge and
					// the ask part still comes first: width 100, bar 50, ask part 30 gives ask
					// from 50 to 80 and bid from 80 to 100.
					if (this.Alignment == Alignment.Left)
					{
						reqArea1 = new Rectangle(this.Rectangle.Left, currentYPos, lengthInPixelsDelta, this.Level2Model.Tick_HeightPixel);
						reqArea2 = new Rectangle(this.Rectangle.Left + lengthInPixelsDelta, currentYPos, lengthInPixels - lengthInPixelsDelta, this.Level2Model.Tick_HeightPixel);
					}
					else
					{
						reqArea1 = new Rectangle(this.Rectangle.Right - lengthInPixels, currentYPos, lengthInPixelsDelta, this.Level2Model.Tick_HeightPixel);
						reqArea2 = new Rectangle(this.Rectangle.Right - lengthInPixels + lengthInPixelsDelta, currentYPos, lengthInPixels - lengthInPixelsDelta, this.Level2Model.Tick_HeightPixel);
					}

					// A part with zero width (no ask or no bid volume) is skipped.
					if (reqArea1.Width > 0)
						gr.FillRectangle(wordBrushAsk, reqArea1);

					if (reqArea2.Width > 0)
						gr.FillRectangle(wordBrushBid, reqArea2);
				}
				else
				{

					// Any field other than delta draws one bar in the volume background, anchored
					// to the left edge or, for right alignment, to the right edge.
					Rectangle volumeRect = new Rectangle(this.Rectangle.Left, currentYPos, lengthInPixels, this.Level2Model.Tick_HeightPixel);

					if (this.Alignment == Alignment.Right)
						volumeRect = new Rectangle(this.Rectangle.Right - lengthInPixels, currentYPos, lengthInPixels, this.Level2Model.Tick_HeightPixel);

					gr.FillRectangle(volumeBrush, volumeRect);
				}


				// The label is drawn over the bar with 2 pixels of padding on each side, using the
				// base column's content format.
				if (wordBrush != null)
				{
					fullPosDataCell.Inflate(-2, 0);
					gr.DrawString(priceLabel, drawFont, wordBrush, fullPosDataCell, this.contentFormat);
				}
			}
#endregion
#region Draw LTS
			// Drawn after every row so the LTS cell sits on top of the profile bars.
			if (ShowLTS)
				this.DrawCellImpl(gr, LTSFont, this.LTSCenterFormat);
#endregion
		}

		/// <summary>
		/// Returns the text brush and the bar brush for one cell. POC overrides every other rule;
		/// trade fields use the sell colours, delta picks by sign with zero counted as positive,
		/// and volume or any other group uses the buy colours. Being inside or outside the value
		/// area chooses the dark or the light background.
		/// </summary>
		private (Brush WordBrush, Brush VolumeBrush) GetDOMColors(VolumeAnalysisResultItemFieldTypeGroup typeGroup, double priceVolume, bool drawPOC, bool drawInRange)
		{
			if (drawPOC)
				return (this.colorResPOC.Brush, this.colorResPOCBackground.Brush);

			switch (typeGroup)
			{
				case VolumeAnalysisResultItemFieldTypeGroup.Trade:
					return drawInRange ?
						(this.colorResVolumeSellFore.Brush, this.colorResVolumeSellDarkback.Brush) :
						(this.colorResVolumeSellFore.Brush, this.colorResVolumeSellLightback.Brush);

				case VolumeAnalysisResultItemFieldTypeGroup.Delta:

					if (drawInRange)
						return priceVolume < 0 ?
							(this.colorReadingsDeltaNegativeFore.Brush, this.colorReadingsDeltaNegativeDarkback.Brush) :
							(this.colorReadingsDeltaPositiveFore.Brush, this.colorReadingsDeltaPositiveDarkback.Brush);
					else
						return priceVolume < 0 ?
							(this.colorReadingsDeltaNegativeFore.Brush, this.colorReadingsDeltaNegativeLightback.Brush) :
							(this.colorReadingsDeltaPositiveFore.Brush, this.colorReadingsDeltaPositiveLightback.Brush);

				case VolumeAnalysisResultItemFieldTypeGroup.Volume:
				default:
					return drawInRange ?
						(this.colorResVolumeBuyFore.Brush, this.colorResVolumeBuyDarkback.Brush) :
						(this.colorResVolumeBuyFore.Brush, this.colorResVolumeBuyLightback.Brush);
			}
		}

		/// <summary>
		/// Resets every colour from the current theme, replacing colours the user set through
		/// Settings. Dark backgrounds use alpha 127 and light ones alpha 64 over the same theme
		/// colour.
		/// </summary>
		public override void OnThemeChanged()
		{
			base.OnThemeChanged();

			// Both formats are rebuilt on each theme change with near or far horizontal alignment,
			// vertical centring, no wrapping and ellipsis trimming.
			this.leftFormat = new StringFormat()
			{
				Alignment = StringAlignment.Near,
				LineAlignment = StringAlignment.Center,
				Trimming = StringTrimming.EllipsisCharacter,
				FormatFlags = StringFormatFlags.NoWrap
			};

			this.rightFormat = new StringFormat()
			{
				Alignment = StringAlignment.Far,
				LineAlignment = StringAlignment.Center,
				Trimming = StringTrimming.EllipsisCharacter,
				FormatFlags = StringFormatFlags.NoWrap
			};

			colorResVolumeBuyDarkback.Color = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.AccentColor);
			colorResVolumeBuyLightback.Color = Color.FromArgb(64, ThemeManager.Instance.CurrentTheme.AccentColor);
			colorResVolumeBuyFore.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
			colorResVolumeSellDarkback.Color = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.WarningColor);
			colorResVolumeSellLightback.Color = Color.FromArgb(64, ThemeManager.Instance.CurrentTheme.WarningColor);
			colorResVolumeSellFore.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
			colorReadingsDeltaPositiveDarkback.Color = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.SuccessColor);
			colorReadingsDeltaPositiveLightback.Color = Color.FromArgb(64, ThemeManager.Instance.CurrentTheme.SuccessColor);
			colorReadingsDeltaPositiveFore.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
			colorReadingsDeltaNegativeDarkback.Color = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.DangerColor);
			colorReadingsDeltaNegativeLightback.Color = Color.FromArgb(64, ThemeManager.Instance.CurrentTheme.DangerColor);
			colorReadingsDeltaNegativeFore.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
			// POC text uses the theme's secondary back colour over a warning-coloured background.
			colorResPOC.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
			colorResPOCBackground.Color = ThemeManager.Instance.CurrentTheme.WarningColor;
		}

		/// <summary>
		/// Never calculates itself; it records the request for TickAsync. The pending value is
		/// replaced only by a greater ReloadType, so a pending request is not lowered by a later
		/// call, and TickAsync clears it after one RecalculateMinMax.
		/// </summary>
		public void TryReload(bool forceCacheUpdate = false)
		{
			ReloadType newStatus = forceCacheUpdate ? ReloadType.Recache : ReloadType.Recalculate;

			if (this.ReloadRequest < newStatus)
				this.ReloadRequest = newStatus;
		}

		/// <summary>
		/// Records the request time; TickAsync recalculates without forced reload once a second has
		/// passed since the latest call.
		/// </summary>
		internal void SetForceSettingsUpdate()
		{
			this.forceSettingsUpdate = true;
			this.timeSettingsUpdateRequest = TradingPlatform.BusinessLayer.Core.Instance.TimeUtils.DateTimeUtcNow;
		}

		public override void Localize()
		{
			base.Localize();
			// The header text depends on the field and on the symbol's volume type, falling back
			// to REGULAR when there is no model or symbol.
			this.HeaderText = VolumeAnalysisUtils.GetLocalized(this.FieldType, this.Level2Model == null || this.Level2Model.Symbol == null ? SymbolVolumeType.REGULAR : this.Level2Model.Symbol.VolumeType);
		}

		/// <summary>
		/// Builds the column's settings on top of the base list: visibility, field, period, custom
		/// range, alignment, session, colour pairs, POC and value area, and LTS items. The setter
		/// reads them back by the same names.
		/// </summary>
		public override IList<SettingItem> Settings
		{
			get
			{
				var settingstype = base.Settings;
				// The visibility key ends with UniqueID, which keeps the key distinct per
				// UniqueID; the setter rebuilds the same key.
				settingstype.Add(new SettingItemBooleanSwitcher(j.ll.걉겹() + this.UniqueID.ToString(), this.Visible, 0) { Text = TradingPlatform.BusinessLayer.loc.@_(j.ll.견(), null, j.ll.걹걉()), SortIndex = 10 });

				SettingItemSeparatorGroup cSep = new SettingItemSeparatorGroup(string.Empty, 200);
				settingstype.Add(new SettingItemSelectorLocalized(j.ll.걼겼(), new SelectItem(j.ll.걁(), (int)this.FieldType), VolumeAnalysisUtils.GetLocalizedVAFieldTypes(this.Level2Model != null && this.Level2Model.Symbol != null ? this.Level2Model.Symbol.VolumeType : SymbolVolumeType.REGULAR, false, false, true, false), 0) { Text = TradingPlatform.BusinessLayer.loc.@_(j.ll.걼걈(), null, j.ll.걹걉()), SortIndex = 50, SeparatorGroup = cSep });

				var periodsItems = GetPeriods().Select(item => new SelectItem(item.Key, item.Value)).ToList();
				// An extra period entry with a MinValue to MaxValue range is added after the fixed
				// periods; when ShowOnlyCurrentSession is on, the getter shows this entry as
				// selected.
				periodsItems.Add(new SelectItem(TradingPlatform.BusinessLayer.loc.@_(j.ll.걹겇(), null, j.ll.걹걉()), new DateTimeRange(DateTime.MinValue, DateTime.MaxValue)));

				settingstype.Add(new SettingItemSelectorLocalized(j.ll.걹건(), new SelectItem(j.ll.걁(), this.ShowOnlyCurrentSession ? new DateTimeRange(DateTime.MinValue, DateTime.MaxValue) : this.Range), periodsItems, 0) { Text = TradingPlatform.BusinessLayer.loc.@_(j.ll.걼걒(), null, j.ll.걹걉()), SortIndex = 60, ApplyingType = SettingItemApplyingType.Manual, SeparatorGroup = cSep });
				// A separate range item under a name also used as a text key above; the setter
				// reads it only when the period selector does not hold a DateTimeRange.
				settingstype.Add(new SettingItemRangeSelector(j.ll.걼걒(), this.Range, 0) { VisibilityMode = VisibilityMode.Manual });

				// Alignment values 0 and 1 are cast straight back to Alignment in the setter.
				var alignments = new List<SelectItem>()
				{
					new SelectItem(j.ll.겇걹(), 0),
					new SelectItem(j.ll.겇겂(), 1)
				};

				settingstype.Add(new SettingItemSelectorLocalized(j.ll.겍걿(), new SelectItem(j.ll.걁(), (int)this.Alignment), alignments, 0) { Text = TradingPlatform.BusinessLayer.loc.@_(j.ll.겍걿(), null, j.ll.걹걉()), SortIndex = 70, SeparatorGroup = cSep });
				// The session list starts with an entry whose value is null, followed by the
				// custom sessions keyed by Id. The current container is matched by Id, and the
				// first entry is selected when nothing matches.
				var seesionitems = new List<SelectItem>() { new SelectItem(j.ll.걹겛(), null) };
				seesionitems.AddRange(Core.Instance.CustomSessions.Select(item => new SelectItem(item.Name, item.Id)));

				var selectedSession = this.InnerSessionContainer as CustomSessionsContainer;
				SelectItem selected = seesionitems.FirstOrDefault(sessItem => object.Equals(sessItem.Value, selectedSession?.Id)) ?? seesionitems.First();

				settingstype.Add(new SettingItemSelectorLocalized(j.ll.걹겕(), selected, seesionitems, 0) { Text = loc.@_(j.ll.걼겫(), null, j.ll.걹걉()), ApplyingType = SettingItemApplyingType.Manual, SeparatorGroup = cSep, SortIndex = 80 });

				SettingItemSeparatorGroup cSep1 = new SettingItemSeparatorGroup(string.Empty, 300);
				// Each colour pair edits only the text colour and the dark background; the setter
				// derives the light background from the dark one.
				settingstype.Add(new SettingItemPairColor(j.ll.걹걳(), new PairColor(this.colorResVolumeBuyFore.Color, this.colorResVolumeBuyDarkback.Color, loc.@_(j.ll.걧(), null, j.ll.걹걉()), loc.@_(j.ll.것(), null, j.ll.걹걉())), 80) { Text = loc.@_(j.ll.걼겥(), null, j.ll.걹걉()), SeparatorGroup = cSep1 });
				settingstype.Add(new SettingItemPairColor(j.ll.걹겋(), new PairColor(this.colorResVolumeSellFore.Color, this.colorResVolumeSellDarkback.Color, loc.@_(j.ll.걧(), null, j.ll.걹걉()), loc.@_(j.ll.것(), null, j.ll.걹걉())), 90) { Text = loc.@_(j.ll.걹걢(), null, j.ll.걹걉()), SeparatorGroup = cSep1 });
				settingstype.Add(new SettingItemPairColor(j.ll.걹겍(), new PairColor(this.colorReadingsDeltaPositiveFore.Color, this.colorReadingsDeltaPositiveDarkback.Color, loc.@_(j.ll.걧(), null, j.ll.걹걉()), loc.@_(j.ll.것(), null, j.ll.걹걉())), 100) { Text = TradingPlatform.BusinessLayer.loc.@_(j.ll.걹겨(), null, j.ll.걹걉()), SeparatorGroup = cSep1 });
				settingstype.Add(new SettingItemPairColor(j.ll.걹걬(), new PairColor(this.colorReadingsDeltaNegativeFore.Color, this.colorReadingsDeltaNegativeDarkback.Color, loc.@_(j.ll.걧(), null, j.ll.걹걉()), loc.@_(j.ll.것(), null, j.ll.걹걉())), 110) { Text = loc.@_(j.ll.걹걮(), null, j.ll.걹걉()), SeparatorGroup = cSep1 });

				SettingItemSeparatorGroup cSep2 = new SettingItemSeparatorGroup(string.Empty, 400);
				// The checkbox on the POC colour pair carries ShowPOC.
				settingstype.Add(new SettingItemPairColor(j.ll.걹겵(), new PairColor(this.colorResPOC.Color, this.colorResPOCBackground.Color, loc.@_(j.ll.걧(), null, j.ll.걹걉()), loc.@_(j.ll.것(), null, j.ll.걹걉())), 10) { Text = loc.@_(j.ll.걉걹(), null, j.ll.걹걉()), SeparatorGroup = cSep2, WithCheckBox = true, Checked = this.ShowPOC });
				settingstype.Add(new SettingItemBoolean(j.ll.걳겱(), ShowValueArea, 20) { Text = TradingPlatform.BusinessLayer.loc.@_(j.ll.걹걥(), null, j.ll.걹걉()), SeparatorGroup = cSep2 });
				// The percentage is shown only while the show-value-area item is true.
				settingstype.Add(new SettingItemDouble(j.ll.걹갾(), ValueAreaPercent, 30) { Text =loc.@_(j.ll.겕걄(), null, j.ll.걹걉()), SeparatorGroup = cSep2, Relation = new SettingItemRelationVisibility(j.ll.걳겱(), true) });

				SettingItemSeparatorGroup cSep3 = new SettingItemSeparatorGroup(string.Empty, 500);

				settingstype.Add(new SettingItemBoolean(j.ll.걌걠(), this.ShowLTS, 10) { Text = loc.@_(j.ll.걹걎(), null, j.ll.걹걉()), SeparatorGroup = cSep3 });

				var relLTS = new SettingItemRelationVisibility(j.ll.걌걠(), true);

				// Four base items, found by name, are moved into the LTS group and shown only
				// while the LTS switch is on; all of them share one relation object.
				foreach (var item in settingstype)
				{
					if (item.Name == j.ll.걭겂() || item.Name == j.ll.걭걾() || item.Name == j.ll.걭걯() || item.Name == j.ll.걭겥())
					{
						item.SeparatorGroup = cSep3;
						item.Relation = relLTS;
					}
				}

				settingstype.Add(new SettingItemFont(j.ll.걹걌(), LTSFont, 0) { Text = loc.@_(j.ll.걨(), null, j.ll.걹걉()), SortIndex = 12, UseGeneral = true, SeparatorGroup = cSep3, Relation = relLTS });
				settingstype.Add(new SettingItemAlignment(j.ll.걹겺(), this.LTSContentAligment, 0) { Text = loc.@_(j.ll.걹걪(), null, j.ll.걹걉()), SortIndex = 13, SeparatorGroup = cSep3, Relation = relLTS });

				return settingstype;
			}
			// Applies the base settings first, then every known key that is present; keys missing
			// from the list leave the current state unchanged.
			set
			{
				base.Settings = value;
				SettingsHolder holder = new SettingsHolder(value);

				if (holder.TryGetValue(j.ll.걼겼(), out SettingItem item))
				{
					// Localize follows so the header names the new field. No reload is queued,
					// because Draw and RecalculatePOC read the field from the result already
					// loaded.
					this.FieldType = (VolumeAnalysisField)(int)(item.Value as SelectItem).Value;
					this.Localize();
				}

				// The period selector wins when it holds a DateTimeRange; only otherwise is the
				// custom range item consulted. A SessionCustom range switches to the current
				// trading session instead of using the given bounds.
				if (holder.TryGetValue(j.ll.걹건(), out item) && (item.Value as SelectItem).Value is DateTimeRange range)
				{
					if (range.RangeType == DateTimeRangeType.SessionCustom)
					{
						this.ShowOnlyCurrentSession = true;
						// Assigning Range queues a reload only if the bounds differ from the
						// current ones.
						this.Range = this.CalculateTradingSessionPeriod();
					}
					else
					{
						this.ShowOnlyCurrentSession = false;
						this.Range = range;
					}
				}
				else
				{
					if (holder.TryGetValue(j.ll.걼걒(), out item))
					{
						if (item.Value is DateTimeRange customRange)
						{
							if (customRange.RangeType == DateTimeRangeType.SessionCustom)
							{
								this.ShowOnlyCurrentSession = true;
								this.Range = this.CalculateTradingSessionPeriod();
							}
							else
							{
								this.ShowOnlyCurrentSession = false;
								this.Range = customRange;
							}
						}
					}
				}

				// The session selector is looked up on the incoming list itself; its selected
				// value is used to index the custom sessions, and a different container queues a
				// forced Recache.
				var sel = value.GetItemByName(j.ll.걹겕()) as SettingItemSelectorLocalized;
				if (sel != null)
				{
					var selectedSession = sel.GetValue<string>();
					this.InnerSessionContainer = Core.Instance.CustomSessions[selectedSession];
				}

				// Must match the key built in the getter, or the visibility setting is not found.
				string visibleKey = j.ll.걉겹() + this.UniqueID.ToString();
				if (holder.TryGetValue(visibleKey, out SettingItem i))
					this.Visible = (bool)i.Value;

				if (holder.TryGetValue(j.ll.겍걿(), out SettingItem al))
					this.Alignment = (Alignment)(int)(al.Value as SelectItem).Value;

				if (holder.TryGetValue(j.ll.걹걳(), out SettingItem c1))
				{
					PairColor col = (PairColor)c1.Value;
					this.colorResVolumeBuyFore.Color = col.Color1;
					this.colorResVolumeBuyDarkback.Color = col.Color2;
					// The light background halves the chosen alpha with integer division. Example:
					// alpha 200 gives 100, alpha 127 gives 63.
					this.colorResVolumeBuyLightback.Color = Color.FromArgb(col.Color2.A / 2, col.Color2);

				}

				if (holder.TryGetValue(j.ll.걹겋(), out SettingItem c2))
				{
					PairColor col = (PairColor)c2.Value;
					this.colorResVolumeSellFore.Color = col.Color1;
					this.colorResVolumeSellDarkback.Color = col.Color2;
					this.colorResVolumeSellLightback.Color = Color.FromArgb(col.Color2.A / 2, col.Color2);
				}

				if (holder.TryGetValue(j.ll.걹겍(), out SettingItem color1))
				{
					PairColor col = (PairColor)color1.Value;
					this.colorReadingsDeltaPositiveFore.Color = col.Color1;
					this.colorReadingsDeltaPositiveDarkback.Color = col.Color2;
					this.colorReadingsDeltaPositiveLightback.Color = Color.FromArgb(col.Color2.A / 2, col.Color2);
				}

				if (holder.TryGetValue(j.ll.걹걬(), out SettingItem color2))
				{
					PairColor col = (PairColor)color2.Value;
					this.colorReadingsDeltaNegativeFore.Color = col.Color1;
					this.colorReadingsDeltaNegativeDarkback.Color = col.Color2;
					this.colorReadingsDeltaNegativeLightback.Color = Color.FromArgb(col.Color2.A / 2, col.Color2);
				}

				// Applied only when the item is a colour pair with a checkbox; its checked state
				// becomes ShowPOC.
				if (holder.TryGetValue(j.ll.걹겵(), out SettingItem color3))
				{
					if (color3 is SettingItemPairColor pairItem)
					{
						PairColor col = (PairColor)pairItem.Value;
						this.colorResPOC.Color = col.Color1;
						this.colorResPOCBackground.Color = col.Color2;

						ShowPOC = pairItem.Checked;
					}
				}

				// Value-area changes queue no reload; they take effect at the next throttled
				// RecalculatePOC.
				if (holder.TryGetValue(j.ll.걳겱(), out SettingItem showva))
					this.ShowValueArea = (bool)showva.Value;

				if (holder.TryGetValue(j.ll.걹갾(), out SettingItem valueva))
					this.ValueAreaPercent = (double)valueva.Value;

				if (holder.TryGetValue(j.ll.걌걠(), out SettingItem showlts))
					this.ShowLTS = (bool)showlts.Value;

				if (holder.TryGetValue(j.ll.걹겺(), out SettingItem aligm))
					this.LTSContentAligment = (NativeAlignment)aligm.Value;

				if (holder.TryGetValue(j.ll.걹걌(), out SettingItem font))
					this.LTSFont = (Font)font.Value;
			}
		}

		/// <summary>
		/// Unsubscribes, aborts and disposes the running task before the base is disposed, so no
		/// state callback arrives after disposal.
		/// </summary>
		public override void Dispose()
		{
			this.ResetVolumeAnalysisTask();

			base.Dispose();
		}

		/// <summary>
		/// Runs in a fixed order each tick: roll the range forward, follow the current session,
		/// apply a delayed settings recalculation, consume a pending reload, then refresh POC and
		/// value area. A range change in an earlier step skips the session and settings steps for
		/// that tick.
		/// </summary>
		public override void TickAsync()
		{
			base.TickAsync();

			bool rangeChanged = false;

			// Saves the start before Update so the shift of a rolling range can be measured.
			DateTime lastPeriodTime = this.Range.From;
			this.Range.Update();

			if (this.Visible && this.Range != null && TradingPlatform.BusinessLayer.Core.Instance.TimeUtils.DateTimeUtcNow >= this.Range.From)
			{
				TimeSpan diff = this.Range.From - lastPeriodTime;

				// A shift of more than one minute counts as a new period and queues a Recalculate.
				// A shift of exactly one minute, or any shift while now is before the range start,
				// does not.
				if (Math.Abs(diff.TotalMinutes) > 1)
				{
					//Обновить время периода, если выбран DateTimeRange с цикличное обновление по периоду
					this.Range.Update();
					this.TryReload();
					rangeChanged = true;
				}
			}

			if (!rangeChanged && this.ShowOnlyCurrentSession)
			{
				// A different range object with the same bounds is dropped by the Range setter and
				// queues no reload, but it still marks the range as changed for this tick.
				DateTimeRange sessionTime = this.CalculateTradingSessionPeriod();

				if (sessionTime != null && sessionTime != this.Range)
				{
					this.Range = sessionTime;
					rangeChanged = true;
				}
			}

			if (!rangeChanged && this.Visible && this.forceSettingsUpdate)
			{
				// Compares raw ticks against the one-second delay measured from the latest
				// SetForceSettingsUpdate.
				if (TradingPlatform.BusinessLayer.Core.Instance.TimeUtils.DateTimeUtcNow.Ticks - this.timeSettingsUpdateRequest.Ticks >= this.timeSettingsUpdateDelay.Ticks)
				{
					this.forceSettingsUpdate = false;
					this.RecalculateMinMax(false);
				}
			}

			if (this.Visible && this.ReloadRequest != ReloadType.None)
			{
				// A pending Recache becomes ForceReload = true on the request; a Recalculate sends
				// false. The request is cleared even if RecalculateMinMax returns early.
				this.RecalculateMinMax(this.ReloadRequest == ReloadType.Recache);
				this.ReloadRequest = ReloadType.None;
			}

			if (this.Visible && this.VolumeAnalysisResult != null)
			{
				if (this.ShowPOC || this.ShowValueArea)
				{
					// Throttled to one recalculation per second; the timestamp is written at the
					// start of RecalculatePOC.
					if (TradingPlatform.BusinessLayer.Core.Instance.TimeUtils.DateTimeUtcNow.Ticks - this.lastPocUpdated.Ticks >= this.updatePOCDelay.Ticks)
						this.RecalculatePOC();
				}
			}
		}

		/// <summary>
		/// Derives the POC and the value-area bounds from the current result for the selected
		/// field. An index that is negative or past the end of the data items leaves the matching
		/// cached price unchanged.
		/// </summary>
		private void RecalculatePOC()
		{
			this.lastPocUpdated = TradingPlatform.BusinessLayer.Core.Instance.TimeUtils.DateTimeUtcNow;

			CalculationResult calculationObject = CalculationResult.Create(this.VolumeAnalysisResult, this.FieldType, this.ShowValueArea, double.MaxValue, double.MinValue);

			if (this.ShowPOC && calculationObject.MaxItemIndex >= 0 && calculationObject.DataItems.Length > calculationObject.MaxItemIndex)
				this.pocPrice = calculationObject.DataItems[calculationObject.MaxItemIndex].Price;

			if (this.ShowValueArea)
			{
				// Uses the percentage currently set, so a changed percentage takes effect here
				// without a new profile calculation.
				ValueAreaResult values = calculationObject.CalculateValueArea(this.ValueAreaPercent);

				if (values.BottomPriceIndex >= 0 && calculationObject.DataItems.Length > values.BottomPriceIndex)
					this.valueAreaBottomPrice = calculationObject.DataItems[values.BottomPriceIndex].Price;

				if (values.TopPriceIndex >= 0 && calculationObject.DataItems.Length > values.TopPriceIndex)
					this.valueAreaTopPrice = calculationObject.DataItems[values.TopPriceIndex].Price;
			}
		}

		/// <summary>
		/// Builds the UTC window of the session that contains the current time from the model's
		/// sessions container, not from InnerSessionContainer. With no model, no container, no
		/// active session or no session for now, it returns a zero-length range at now.
		/// </summary>
		private DateTimeRange CalculateTradingSessionPeriod()
		{
			DOMDataModelBase level2Model = this.Level2Model as DOMDataModelBase;

			if (level2Model != null && level2Model.SessionsContainer != null && level2Model.SessionsContainer.ActiveSessions.Any())
			{
				ISession currentSession = level2Model.SessionsContainer.GetSessionForDate(TradingPlatform.BusinessLayer.Core.Instance.TimeUtils.DateTimeUtcNow);

				if (currentSession != null)
				{
					DateTime from, to;
					long todayStartTicks = TradingPlatform.BusinessLayer.Core.Instance.TimeUtils.DateTimeUtcNow.Date.Ticks;

					// Same-day session: open 08:00, close 16:00 gives today 08:00 to 16:00.
					if (currentSession.OpenTime < currentSession.CloseTime)
					{
						from = new DateTime(todayStartTicks + currentSession.OpenTime.Ticks, DateTimeKind.Utc);
						to = new DateTime(todayStartTicks + currentSession.CloseTime.Ticks, DateTimeKind.Utc);
					}
					else
					{
						// Overnight session: open 22:00, close 05:00, now 02:00. Today 22:00 is
						// still ahead, so the start moves to yesterday 22:00; close minus open is
						// -17 hours, plus one day gives 7 hours, ending today 05:00.
						from = new DateTime(todayStartTicks + currentSession.OpenTime.Ticks, DateTimeKind.Utc);

						if (from > TradingPlatform.BusinessLayer.Core.Instance.TimeUtils.DateTimeUtcNow)
							from -= TimeSpan.FromDays(1);

						to = from + (currentSession.CloseTime - currentSession.OpenTime) + TimeSpan.FromDays(1);
					}

					return new DateTimeRange(from, to);
				}
			}

			DateTime now = TradingPlatform.BusinessLayer.Core.Instance.TimeUtils.DateTimeUtcNow;
			return new DateTimeRange(now, now);
		}

		/// <summary>
		/// Starts a new profile calculation for the current range. It always drops the previous
		/// task and result first, so Draw shows nothing until the new result arrives, including
		/// when it then returns early.
		/// </summary>
		private void RecalculateMinMax(bool hasFilters)
		{
			this.ResetVolumeAnalysisTask();

			this.Range?.Update();

			DateTime from = this.range.From;
			// Taking one tick off the end makes the upper bound exclusive.
			DateTime to = this.range.To.AddTicks(-1);

			if (this.Level2Model == null || this.Level2Model.Symbol == null)
				return;
			if (!this.ShowOnlyCurrentSession)
			{
				Period period = this.range.Period;
				// Only outside session mode, and only for periods of a day or longer or whose
				// BasePeriod equals zero, are both bounds shifted by the session offset in ticks.
				if (period.BasePeriod == 0 || period.Ticks >= TimeSpan.FromDays(1).Ticks)
				{
					DateTime now = TradingPlatform.BusinessLayer.Core.Instance.TimeUtils.DateTimeUtcNow;
					DateTime tommorowStart = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, DateTimeKind.Utc).AddDays(1);

					var containser = (this.Level2Model as v).SessionsContainer;
					var timeZone = (this.Level2Model as v).CurrentTimeZone;
					var period1 = this.range.Period;
					long hoursOffset = containser.GetSessionOffset(timeZone, period1.BasePeriod == BasePeriod.Tick, true);

					from = from.AddTicks(hoursOffset);
					to = to.AddTicks(hoursOffset);

					// With a negative offset, once now reaches tomorrow's start plus the offset
					// the window moves a day ahead. Example: offset -2 hours gives a threshold of
					// 22:00 today, so at 23:00 both bounds move forward one day.
					if (hoursOffset < 0 && !(now < tommorowStart.AddTicks(hoursOffset)))
					{
						from = from.AddDays(1);
						to = to.AddDays(1);
					}
				}
			}
			else if (this.range.From == this.range.To)
				return;

			// A session container chosen in settings takes priority over the model's own
			// container.
			ISessionsContainer sessionsContainer = this.InnerSessionContainer ?? (this.Level2Model as v).SessionsContainer;

			// Price levels are requested because Draw and RecalculatePOC read PriceLevels;
			// ForceReload carries the Recache level from TryReload.
			this.VolumeAnalysisTask = Core.Instance.VolumeAnalysis.CalculateProfile(new VolumeAnalysisCalculationRequest()
			{
				Symbol = this.Level2Model.Symbol,
				From = from,
				To = to,
				FilteredVolume = (this.Level2Model as v).VolumeAnalysisFilterVolume,
				CustomStep = 1,
				DeltaCalculationType = VolumeAnalysisUtils.ConvertToDeltaCalculationType((this.Level2Model as DOMDataModelBase).DeltaCalculationType, this.Level2Model.Symbol),
				ForceReload = hasFilters,
				CustomTickSize = (this.Level2Model as v).CustomTickSize,
				SessionsContainer = sessionsContainer,
				CalculatePriceLevels = true
			});

			// Subscribed after the task is created; ResetVolumeAnalysisTask removes the same
			// handler before aborting.
			this.VolumeAnalysisTask.Progress.StateChanged += this.Progress_StateChanged;
		}

		/// <summary>
		/// Only the state value compared here stores the task's result; every other state change is
		/// ignored.
		/// </summary>
		private void Progress_StateChanged(object sender, VolumeAnalysisTaskEventArgs e)
		{
			if (e.CalculationState == (TradingPlatform.BusinessLayer.VolumeAnalysisCalculationState)16)
				this.VolumeAnalysisResult = this.VolumeAnalysisTask.Result;
		}

		/// <summary>
		/// ResetVolumeAnalysisTask
		/// </summary>
		private void ResetVolumeAnalysisTask()
		{
			if (this.VolumeAnalysisTask != null)
			{
				if (this.VolumeAnalysisTask.Progress != null)
				{
					this.VolumeAnalysisTask.Progress.StateChanged -= this.Progress_StateChanged;
					this.VolumeAnalysisTask.Progress.AbortLoading();
				}

				this.VolumeAnalysisTask.Dispose();
				this.VolumeAnalysisTask = null;
			}

			this.VolumeAnalysisResult = null;
		}

		public override IEnumerable<NativeMenuItem> GetCurrentMenuItems()
		{
			IEnumerable<NativeMenuItem> basevolumeAnalysisMenuItem = base.GetCurrentMenuItems();
			// The base items are copied into a new list, or an empty one when the base returns
			// null, before this column's entries are appended.
			var volumeAnalysisMenuItem = basevolumeAnalysisMenuItem?.ToList() ?? new List<NativeMenuItem>();

			volumeAnalysisMenuItem.Add(new NativeMenuSeparator());

			NativeMenuItem visilibilityMI = new NativeMenuItem()
			{
				Text = TradingPlatform.BusinessLayer.loc.@_(j.ll.걼걈(), null, j.ll.걹걉()),
				Items = new List<NativeMenuItem>(),
			};

			var vaTypes = VolumeAnalysisUtils.VolumeAnalysisResultItemFieldTypes(false, false, true, false);

			// The loop variable is declared inside the body, so each menu action captures its own
			// field type. Choosing one changes only the field and the header; the loaded result is
			// reused.
			for (int i = 0; i < vaTypes.Length; i++)
			{
				var type = vaTypes[i];

				visilibilityMI.Items.Add(new NativeMenuItem()
				{
					Text = VolumeAnalysisUtils.GetLocalized(type, this.Level2Model == null || this.Level2Model.Symbol == null ? SymbolVolumeType.REGULAR : this.Level2Model.Symbol.VolumeType),
					IsCheckable = true,
					Checked = this.FieldType == type,
					Action = item =>
					{
						this.FieldType = type;
						this.Localize();
					}
				});
			}

			volumeAnalysisMenuItem.Add(visilibilityMI);

			//Period menu
			var periodSettingsMI = new NativeMenuItem()
			{
				Text = TradingPlatform.BusinessLayer.loc.@_(j.ll.걼걒(), null, j.ll.걹걉()),
				Items = new List<NativeMenuItem>(),
			};

			// Choosing a period leaves session mode and assigns Range, which queues a reload only
			// if the bounds change.
			foreach (var item in GetPeriods())
				periodSettingsMI.Items.Add(new NativeMenuItem()
				{
					Text = loc.@_(item.Key, null, j.ll.걹걉()),
					IsCheckable = true,
					Checked = this.Range == item.Value && !this.ShowOnlyCurrentSession,
					Action = item1 =>
					{
						this.ShowOnlyCurrentSession = false;
						this.Range = item.Value;
					}
				});

			periodSettingsMI.Items.Add(new NativeMenuSeparator());

			// Switches to the current trading session through
			// VolumeAnalysisMenuItem_SessionChanged.
			periodSettingsMI.Items.Add(new NativeMenuItem()
			{
				Text = TradingPlatform.BusinessLayer.loc.@_(j.ll.걹겇(), null, j.ll.걹걉()),
				IsCheckable = true,
				Checked = this.ShowOnlyCurrentSession,
				Action = this.VolumeAnalysisMenuItem_SessionChanged
			});

			volumeAnalysisMenuItem.Add(periodSettingsMI);
			// Queues a forced Recache without changing any settings.
			volumeAnalysisMenuItem.Add(new NativeMenuItem()
			{
				Text = TradingPlatform.BusinessLayer.loc.@_(j.ll.걹걭(), null, j.ll.걹걉()),
				Action = this.ResetReload_SessionChanged
			});

			return volumeAnalysisMenuItem;
		}

		/// <summary>
		/// Returns nine preset ranges, rolling and fixed variants of minute, hour, day, week and
		/// month periods, keyed by localization keys. Every call builds new range instances.
		/// </summary>
		private static Dictionary<string, c> GetPeriods()
		{
			Dictionary<string, c> periods = new Dictionary<string, DateTimeRange>()
						{
							{loc.key(j.ll.겍겺()), new DateTimeRange(Period.MIN15, DateTimeRangeType.Rolling) },
							{loc.key(j.ll.겍걪()), new DateTimeRange(Period.MIN30, DateTimeRangeType.Rolling) },
							{loc.key(j.ll.걼걢()), new DateTimeRange(Period.HOUR1, DateTimeRangeType.Rolling) },
							{loc.key(j.ll.겍걭()), new DateTimeRange(Period.DAY1, DateTimeRangeType.Rolling) },
							{loc.key(j.ll.겍걹()), new DateTimeRange(Period.DAY1, Period.DAY1, DateTimeRangeType.Rolling) },
							{loc.key(j.ll.겍겂()), new DateTimeRange(Period.WEEK1, DateTimeRangeType.Rolling) },
							{loc.key(j.ll.겍겲()), new DateTimeRange(Period.WEEK1, DateTimeRangeType.Fixed) },
							{loc.key(j.ll.겍걾()), new DateTimeRange(Period.MONTH1, DateTimeRangeType.Rolling) },
							{loc.key(j.ll.겍걡()), new DateTimeRange(Period.MONTH1, DateTimeRangeType.Fixed) }
						};

			return periods;
		}

		/// <summary>
		/// Turns session mode on and sets the session window; with no active session the range has
		/// zero length and RecalculateMinMax starts no task.
		/// </summary>
		private void VolumeAnalysisMenuItem_SessionChanged(NativeMenuItem obj)
		{
			this.ShowOnlyCurrentSession = true;
			this.Range = CalculateTradingSessionPeriod();
		}

		private void ResetReload_SessionChanged(NativeMenuItem obj)
		{
			// Passing true queues the Recache level, so the next calculation is sent with
			// ForceReload = true.
			this.TryReload(true);
		}
		#endregion
	}
}
