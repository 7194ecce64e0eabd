/*
 * Keeps an ordered list of plate buttons and treats them as one row: Draw places them left to
 * right from a given point, moving each right by the previous one's width, and mouse calls go to
 * every button in turn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Plugins.Chart.Plates
{
	internal class PlateControlsManager : IDisposable
	{
		protected readonly IList<PlateControl> controls;

		public PlateControlsManager()
		{
			controls = new List<PlateControl>();
		}

		internal void Add(PlateControl item)
		{
			controls.Add(item);
		}

		internal void Draw(Graphics g, int x, int y, Brush backgroundHoverBrush, Brush backgroundBrush, Brush textBrush)
		{
			foreach (PlateControl item in controls)
			{
				item.Bounds.X = x;
				item.Bounds.Y = y;
				item.Draw(g, backgroundHoverBrush, backgroundBrush, textBrush);
				x += item.Bounds.Width;
			}
		}

		internal void ResetHover()
		{
			foreach (PlateControl item in controls)
			{
				item.ResetHover();
			}
		}

		public void Dispose()
		{
			controls.Clear();
		}

		internal bool Click(ChartMouseNativeEventArgs e)
		{
			bool result = false;
			foreach (PlateControl item in controls)
			{
				// There is no early exit, so every control gets the click check, and the result is
				// true if any of them fired.
				if (item.Click(e) && !result)
				{
					result = true;
				}
			}
			return result;
		}

		internal bool UpdateHover(ChartMouseNativeEventArgs e)
		{
			bool result = false;
			foreach (PlateControl item in controls)
			{
				// Every control updates its hover flag, so moving off one clears it even when
				// another control matches.
				if (item.UpdateHover(e) && !result)
				{
					result = true;
				}
			}
			return result;
		}
	}
}
