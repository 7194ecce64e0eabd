/*
 * Draws four chart-overlay lines at the latest close plus and minus the latest ATR, each scaled by
 * one of two user factors, and can print the ATR value on the chart. OnInit runs a license check
 * and creates and registers an SMA-based ATR only when the check passes. OnUpdate and OnPaintChart
 * test LizenzOK first, so ATRx is read only after OnInit created it. The series indices passed to
 * SetValue (0–3) follow the order in which the constructor adds the series.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;

using static LizenzAktivieren.LizenzAktivieren;

namespace ATR_Distance
{
    public class ATR_Distance : Indicator
    {

        /// <summary>
        /// Set only in OnInit; when it is false, ATRx is never created and stays null, so every
        /// later use of ATRx is guarded by this flag.
        /// </summary>
        private bool LizenzOK;

        private Indicator ATRx;

        public double Long1;
        public double Long2;
        public double Short1;
        public double Short2;

        [InputParameter("Period of Moving Average", 0, int.MinValue, int.MaxValue, 0.01, 2)]
        public int AtrPeriod = 13;

        [InputParameter("ATR Line 1", 0, 0, 100, 0.5, 1, null)]
        public double ATRline1 = 1;

        [InputParameter("ATR Line 2 zeigen", 0, int.MinValue, int.MaxValue, 0.01, 2, null)]
        public bool ATRlinie2zeigen = true;

        [InputParameter("ATR Line 2", 0, 0, 100, 0.5, 1, null)]
        public double ATRlinie2 = 2;

        [InputParameter("ATR Wert oben zeigen", 0, int.MinValue, int.MaxValue, 0.01, 2, null)]
        public bool ATRvalZeigen = true;

        public ATR_Distance() : base()
        {

            // Defines the indicator's name.
            this.Name = "Trademanagement V1";

            // Defines line on demand with particular parameters.
            this.AddLineSeries("ATR 1 long", Color.LightPink, 1, TradingPlatform.BusinessLayer.LineStyle.Solid);
            // Added second, so it is series index 1; the two "ATR 2" series below are indices 2
            // and 3.
            this.AddLineSeries("ATR 1 short", Color.LightPink, 1, TradingPlatform.BusinessLayer.LineStyle.Solid);

            this.AddLineSeries("ATR 2 long", Color.LightGreen, 1, TradingPlatform.BusinessLayer.LineStyle.Solid);
            this.AddLineSeries("ATR 2 short", Color.LightGreen, 1, TradingPlatform.BusinessLayer.LineStyle.Solid);

            this.SeparateWindow = false;
        }

        protected override void OnInit()
        {
            LizenzOK = new LizenzAktivieren.LizenzAktivieren().LizenzPreufen();
            // Returning here skips creating ATRx, which is why OnUpdate and OnPaintChart must
            // check LizenzOK before using it.
            if (LizenzOK == false) return;

            // Defines indicator
            ATRx = Core.Indicators.BuiltIn.ATR(AtrPeriod, MaMode.SMA, IndicatorCalculationType.AllAvailableData);
            this.AddIndicator(ATRx);
        }

        protected override void OnUpdate(UpdateArgs args)
        {
            if (LizenzOK == false) return;
            var Close = GetPrice(PriceType.Close);

            // Example: close 100, ATR 2.5 and ATRline1 1 give Long1 102.5 and Short1 97.5; with
            // ATRlinie2 2, Long2 is 105 and Short2 is 95.
            Long1 = Close + (ATRx.GetValue(0, 0, SeekOriginHistory.End) * ATRline1);
            if (ATRlinie2zeigen)
            {
                Long2 = Close + (ATRx.GetValue(0, 0, SeekOriginHistory.End) * ATRlinie2);
            }
            Short1 = Close - (ATRx.GetValue(0, 0, SeekOriginHistory.End) * ATRline1);
            if (ATRlinie2zeigen)
            {
                Short2 = Close - (ATRx.GetValue(0, 0, SeekOriginHistory.End) * ATRlinie2);
            }
            this.SetValue(Long1, 0, 0);
            if (ATRlinie2zeigen)
            {
                this.SetValue(Long2, 2, 0);
            }
            this.SetValue(Short1, 1, 0);
            if (ATRlinie2zeigen)
            {
                this.SetValue(Short2, 3, 0);
            }
        }
        public override void OnPaintChart(PaintChartEventArgs args)
        {
            var gr = args.Graphics;
            if (LizenzOK == false)
            {
                // When the license check failed, this notice is drawn in large type at a fixed
                // pixel position in place of the ATR readout.
                string Hinweis = new LizenzAktivieren.LizenzAktivieren().LizenzHinweis();
                gr.DrawString(Hinweis, new Font("Arial", 20), Brushes.OrangeRed, 100, 200);
                return;
            }
            if (ATRvalZeigen)
            {
                // Shows the latest ATR rounded to two decimals at a fixed pixel position,
                // unaffected by chart scrolling or price scale.
                gr.DrawString("ATR: " + Math.Round(ATRx.GetValue(0, 0, SeekOriginHistory.End), 2).ToString(), new Font("Arial", 9), Brushes.AliceBlue, 20, 160);
            }
        }
    }
}
