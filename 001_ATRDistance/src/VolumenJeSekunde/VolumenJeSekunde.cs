/*
 * Draws "Sweeping Levels" on the price chart. Each update compares the busiest one-second volume
 * inside the current candle with the average volume per second of the previous PeriodCustom bars.
 * When that peak goes above the average times ReagiertAbFaktor, the indicator enters a high-volume
 * zone: it can play a sound once, fix a start price and let an end price follow the close.
 * OnUpdate keeps all of this state in fields, and OnPaintChart reads it to draw the text and the
 * flag marker. Both methods return early until the license check in OnInit has set LizenzOK.
 */
namespace VolumenJeSekunde
{
	#region Using Directives
	using System;
	using System.Drawing;
	using System.Net.Http;
	using System.Security.Cryptography;

	using TradingPlatform.BusinessLayer;
	using TradingPlatform.PresentationLayer;
	using TradingPlatform.PresentationLayer.Plugins;
	using TradingPlatform.BusinessLayer.Utils.Sounds;
	#endregion

	public class VolumenJeSekunde : Indicator
	{
		#region Params
		/// <summary>
		/// Same value as PeriodCustom, so the history depth matches the bars averaged in OnUpdate.
		/// </summary>
		public int MinHistoryDepths => this.PeriodCustom;

		[InputParameter("Sweeping Levels Flagge Anzeigen", 0, -2147483648, 2147483647, 0.01, 2)]
		public bool HighVolZoneFlaggeAktiv = false;
		#endregion

		private bool LizenzOK;
		public bool indiDurchschnittUnterKerze = false;
		public bool indiTestausgaben = false;
		public bool HinweistonErtoent = false;
		public override string ShortName => "Sweep";

		public int PeriodCustom = 10;

		[InputParameter("Reagiert ab Faktor", 0, -2147483648, 2147483647, 0.01, 2)]
		public int ReagiertAbFaktor = 15;

		[InputParameter("Sweeping Levels Line Anzeigen", 0, -2147483648, 2147483647, 0.01, 2)]
		public bool HighVolZoneAktiv = true;

		[InputParameter("Hinweiston bei Sweeping Levels", 0, -2147483648, 2147483647, 0.01, 2)]
		public bool Hinweiston = true;


		/// <summary>
		/// Number of updates outside the zone that must pass before a zone is cleared; see the
		/// counter logic in OnUpdate.
		/// </summary>
		public int OffsetVolZonenBereich = 3;

		public bool indiFuerStrategie = false;
		#region Vars

		private double VolumenSekunde;
		private double VolumenSekundeBid;
		private double VolumenSekundeAsk;
		private double VolumenSekundeKerze;
		private double VolumenSekundeKerzeBid;
		private double VolumenSekundeKerzeAsk;
		private double VolumenSekundeKerzeAskBidDelta;
		private double VolumenJetzt;
		private double VolumenJetztBid;
		private double VolumenJetztAsk;
		private double VolumenLetzte;
		private double VolumenLetzteBid;
		private double VolumenLetzteAsk;
		private double VolumenTargetPreis;

		/// <summary>
		/// Average volume per second over the last PeriodCustom closed bars; multiplied by
		/// ReagiertAbFaktor it gives the trigger threshold.
		/// </summary>
		private double DruchschnittVolumenSekunde;
		private double SweepBeginn;
		private double SweepEnde;
		private System.Drawing.Brush goColor = System.Drawing.Brushes.Gray;
		public bool HighVolZone = false;
		/// <summary>
		/// Counts updates outside a zone since the last reset; updates inside a zone leave it
		/// unchanged.
		/// </summary>
		private int HighVolCounter;
		private bool SweepBeginnInit;
		private bool SweepEndeInit;
		private double TicksLast;
		/// <summary>
		/// Makes the first one-second step take its snapshot from the current values, so the first
		/// difference is zero and not the whole candle volume.
		/// </summary>
		private bool initialerDurchlauf = true;
		private DateTime TimeLast = System.DateTime.Now;
		private DateTime Time1 = System.DateTime.Now;
		private TradingPlatform.BusinessLayer.Period currentPeriod;
		#endregion

		#region Constructor

		public VolumenJeSekunde()
			: base()
		{
			this.Name = "Sweeping Levels";
			// Series indexes 0 to 3 are used by SetValue in OnInit and OnUpdate: 0 start, 1 end, 2
			// target price, 3 bar high.
			this.AddLineSeries("SweepBereichBeginn", Color.GreenYellow, 6, LineStyle.Solid);
			this.AddLineSeries("SweepBereichEnde", Color.IndianRed, 4, LineStyle.Solid);
			this.AddLineSeries("PotentiellerEntry", Color.DarkOrange, 4, LineStyle.Dot);
			this.AddLineSeries("HighWertfürMarker", Color.Black, 1, LineStyle.Dot);
			// Series 4 to 6 are added only if this flag is already true when the constructor runs;
			// the SetValue calls to 4, 5 and 6 are guarded by the same flag.
			if (this.indiFuerStrategie)
			{
				this.AddLineSeries("HVzone", Color.BlueViolet, 6, LineStyle.Dot);
				this.AddLineSeries("AskBidDelta", Color.BlueViolet, 6, LineStyle.Dot);
				this.AddLineSeries("close", Color.BlueViolet, 1, LineStyle.Dot);
			}

			this.SeparateWindow = false;
			this.OnBackGround = true;
		}
		#endregion

		public bool IsRequirePriceLevelsCalculation
		{
			get { return false; }
		}

		#region Protected methods
		protected override void OnInit()
		{
			this.LizenzOK = new LizenzAktivieren.LizenzAktivieren().LizenzPreufen();
			if (!LizenzOK) { return; }
			// Default when the aggregation gives no period; all per-second averages divide by this
			// period's length in seconds.
			this.currentPeriod = TradingPlatform.BusinessLayer.Period.MIN1;

			if (this.HistoricalData.Aggregation.TryGetPeriod(out TradingPlatform.BusinessLayer.Period period))
				currentPeriod = period;

			// Seeds the first three series with the close so the lines have a value before
			// OnUpdate sets them.
			SetValue(Close(), 0);
			SetValue(Close(), 1);
			SetValue(Close(), 2);
		}
		public override void OnPaintChart(PaintChartEventArgs args)
		{
			Graphics graphics = args.Graphics;

			if (!this.LizenzOK)
			{
				var hinweis = new LizenzAktivieren.LizenzAktivieren().LizenzHinweis();
				graphics.DrawString(hinweis,
				new System.Drawing.Font("Arial", 20), System.Drawing.Brushes.OrangeRed, (float)100, (float)200);

				return;
			}

			if (this.indiTestausgaben)
			{
				graphics.DrawString("HighVolZone: " + this.HighVolZone.ToString(),
				new System.Drawing.Font("Arial", 9), System.Drawing.Brushes.AliceBlue, 20, 170);
				
				graphics.DrawString("VolumenSekundeKerzeAskBidDelta: " + this.VolumenSekundeKerzeAskBidDelta.ToString(),
				new System.Drawing.Font("Arial", 9), System.Drawing.Brushes.AliceBlue, 20, 190);

				graphics.DrawString("currentPeriod Sekunden: " + this.currentPeriod.Duration.TotalSeconds.ToString(),
				new System.Drawing.Font("Arial", 9), System.Drawing.Brushes.AliceBlue, 20, 220);
			}
			
			base.OnPaintChart(args);



			if (this.CurrentChart == null)
				return;

			var g = args.Graphics;
			var stringFormat = new StringFormat()
			{
				LineAlignment = StringAlignment.Center,
				Alignment = StringAlignment.Center
			};

			var window = this.CurrentChart.MainWindow;
			var font = new Font("Arial", 9f, FontStyle.Regular);
			var boldfont = new Font("Arial", 9f, FontStyle.Bold);

			var time1 = window.CoordinatesConverter.GetTime(window.ClientRectangle.Left);
			var time2 = window.CoordinatesConverter.GetTime(window.ClientRectangle.Right);

			// Bar indexes of the left and right edges of the visible area; the right one is
			// rounded up so a partly visible last bar is included.
			int num1 = (int)window.CoordinatesConverter.GetBarIndex(time1);
			int num2 = (int)Math.Ceiling(window.CoordinatesConverter.GetBarIndex(time2));
			int coordinateX = 0;
			int coordinateY = 0;

			for (int index = num1; index <= num2; ++index)
			{
				// Index 0 is skipped, and indexes past the history are ignored.
				if (index > 0 && index < this.HistoricalData.Count)
				{
					if (this.HistoricalData[index, SeekOriginHistory.Begin] is HistoryItemBar hilt)
					{
						// Centre of the candle horizontally, and 25 pixels below its low; the last
						// values set here also place the two texts drawn after the loop.
						coordinateX = (int)Math.Round(window.CoordinatesConverter.GetChartX(hilt.TimeLeft) + CurrentChart.BarsWidth / 2d);

						coordinateY = (int)Math.Round(window.CoordinatesConverter.GetChartY(hilt.Low) + 25d);

						// For example, a 600 volume one-minute bar gives 600 / 60 = 10.
						var avgVolPerSecond = (double)hilt.Volume / currentPeriod.Duration.TotalSeconds;

						if (this.indiDurchschnittUnterKerze)
						{
							graphics.DrawString("⌀" + Math.Round(avgVolPerSecond, 0).ToString(),
							font, System.Drawing.Brushes.LightGray, coordinateX, coordinateY, stringFormat);
						}
					}
				}
			}

			// Shows the peak one-second volume of the current candle at the position of the last
			// bar drawn in the loop.
			graphics.DrawString(">" + Math.Round(this.VolumenSekundeKerze).ToString() + "<",
				font, this.goColor, coordinateX, coordinateY + 20, stringFormat);

			var boxForeColor = Brushes.IndianRed;
			if (this.HighVolZone)
			{
				boxForeColor = Brushes.LightGreen;

				font = new Font("Arial", 9f, FontStyle.Bold);
				if (this.HighVolZoneFlaggeAktiv) 
				{ 
					// Flag marker at the most recent point of the start line while a zone is
					// active.
					this.LinesSeries[0].SetMarker(0, new IndicatorLineMarker(Color.Yellow, IndicatorLineMarkerIconType.Flag, IndicatorLineMarkerIconType.None)); 
				}
			}
			else boxForeColor = Brushes.IndianRed;

			// Shows the trigger threshold, green while in a zone and red otherwise.
			graphics.DrawString("min:" + Math.Round(this.DruchschnittVolumenSekunde * ReagiertAbFaktor).ToString(),
			font, boxForeColor, coordinateX, coordinateY + 40, stringFormat);
		}

		protected override void OnUpdate(UpdateArgs args)
		{
			if (!LizenzOK) { return; }

			// Runs before the history check so series 3 is filled even on early bars.
			SetValue(High(), 3);
			if (this.indiFuerStrategie) { SetValue(Close(), 6); }
			if (Count <= PeriodCustom)
				return;
			
			double VolSumme = 0;
			// Starts at offset 1, so the forming bar is left out of the average.
			for (int i = 1; i <= PeriodCustom; i++)
			{
				VolSumme = VolSumme + Volume(i);
			}


			// Example: volumes summing to 6000 over 10 one-minute bars give 6000 / 10 / 60 = 10
			// per second; with factor 15 the threshold is 150.
			double DruchschnittVolumenSekundeTemp = VolSumme / PeriodCustom / currentPeriod.Duration.TotalSeconds;
			DruchschnittVolumenSekunde = DruchschnittVolumenSekundeTemp;
			VolumenJetzt = Volume(0);
			VolumenJetztAsk = Ask(0);
			VolumenJetztBid = Bid(0);
			Time1 = System.DateTime.Now;
			System.TimeSpan diff = Time1 - TimeLast;
			// Truncated, so 0.9 seconds counts as 0 and the one-second block below is skipped.
			int seconds = (int)diff.TotalSeconds;

			// A drop in Ticks() compared with the last update clears the per-candle peaks, so each
			// candle starts its own maximum.
			if (this.Ticks() < this.TicksLast) 
			{ 
				VolumenSekundeKerze = 0;
				VolumenSekundeKerzeBid = 0;
				VolumenSekundeKerzeAsk = 0;
			}
			this.TicksLast = this.Ticks();

			//Eine Sekunde ist vergangen


			if (seconds >= 1)
			{
				if (initialerDurchlauf)
				{
					VolumenLetzte = VolumenJetzt;
					VolumenLetzteAsk = VolumenJetztAsk;
					VolumenLetzteBid = VolumenJetztBid;
					initialerDurchlauf = false;
				}


				TimeLast = Time1;
				// Volume added during the elapsed interval: the current bar volume minus the
				// snapshot from the previous step.
				VolumenSekunde = VolumenJetzt - VolumenLetzte;

				VolumenSekundeAsk = VolumenJetztAsk - VolumenLetzteAsk;
				VolumenSekundeBid = VolumenJetztBid - VolumenLetzteBid;

				// Only the largest interval value of the candle is kept; this peak is what the
				// zone test compares.
				if (VolumenSekunde > VolumenSekundeKerze) { VolumenSekundeKerze = VolumenSekunde; }
				if (VolumenSekundeAsk > VolumenSekundeKerzeAsk) { VolumenSekundeKerzeAsk = VolumenSekundeAsk; }
				if (VolumenSekundeBid > VolumenSekundeKerzeBid) { VolumenSekundeKerzeBid = VolumenSekundeBid; }

				VolumenLetzte = VolumenJetzt;
				VolumenLetzteAsk = VolumenJetztAsk;
				VolumenLetzteBid = VolumenJetztBid;

				VolumenSekundeKerzeAskBidDelta = VolumenJetztAsk - VolumenJetztBid;
				if (indiFuerStrategie) { SetValue(VolumenSekundeKerzeAskBidDelta, 5); }
			}
			//wenn Min Vol abgewichen ist


			if (this.DruchschnittVolumenSekunde * ReagiertAbFaktor < this.VolumenSekundeKerze)
			{
				this.HighVolZone = true;
				// Updated on every update inside a zone, so series 2 follows the close while the
				// zone lasts.
				this.VolumenTargetPreis = Close();

				// HinweistonErtoent limits the sound to once per zone; it is cleared only when the
				// zone resets.
				if (this.Hinweiston && !this.HinweistonErtoent)
				{
					TradingPlatform.PresentationLayer.Plugins.Application.Instance.SendCommand(new TradingPlatform.PresentationLayer.Plugins.ApplicationCommandPlaySound
						{
							SoundName = Sound.OrderFilled
						});
					this.HinweistonErtoent = true;
				}
				if (indiFuerStrategie) { SetValue(1, 4); }

				// On the first update of a zone, both start and end are set to the close.
				if (!SweepBeginnInit)
				{
					SweepBeginn = Close();
					SweepEnde = Close();
					SweepBeginnInit = true;
					SweepEndeInit = true;
				}
				if (SweepEndeInit)
				{
					//Bullisches Swepen erkennen

					if (SweepBeginn > Close() && SweepEnde >= Close())
					{
						SweepEnde = Close();
					}

					//Bärisches Swepen erkennen
					if (SweepBeginn < Close() && SweepEnde <= Close())
					{
						SweepEnde = Close();
					}
				}

			}
			else
			{
				//Space zwischen HighVolZonen erkennen und den letzten Bereich resetten


				if (HighVolCounter > OffsetVolZonenBereich)
				{
					// Counter values 0 to 3 fail the test, so the zone is cleared on the fifth
					// update outside a zone that is counted since the last reset; the counter then
					// restarts at 1.
					SweepBeginnInit = false;
					SweepEndeInit = false;
					HighVolCounter = 0;
					HighVolZone = false;
					HinweistonErtoent = false;
					if (indiFuerStrategie) { SetValue(0, 4); }
				}
				HighVolCounter = HighVolCounter + 1;


			}

			//Linien plotten

			if (SweepBeginn > 0)
			{
				SetValue(SweepBeginn);
			}
			if (SweepEnde > 0)
			{
				SetValue(SweepEnde, 1);
			}
			SetValue(VolumenTargetPreis, 2);  //TargetPrice Inpulspunkt
		}
		#endregion

	}
}
