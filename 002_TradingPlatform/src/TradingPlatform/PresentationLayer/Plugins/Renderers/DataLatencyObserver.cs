/*
 * Watches incoming ticks of one symbol and flags when their timestamps lag the current UTC clock
 * by more than a millisecond limit, which is 1000 by default. While active, it attaches one
 * handler to the symbol event that matches the symbol's history type: last trades, quotes or
 * marks. Every tick recomputes the latency and the delay flag, and OnStateChanged fires whenever
 * either value actually changes. Switching symbol or deactivating detaches the handler first. The
 * message text combines a localized caption with the latency.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers
{
	public class DataLatencyObserver : ICurrentSymbol, ILocalizable, IDisposable
	{
		private string _captionAlert = null!;

		private bool _hasDataDelay;
		private TimeSpan _dataLatency;
		private Symbol? _currentSymbol;
		private bool _isActive;
		private int _dataLatencyLimitMs;
		private string _formattedMessage = null!;

		public bool HasDataDelay
		{
			get
			{
				return _hasDataDelay;
			}
			private set
			{
				bool notify = _hasDataDelay != value;
				_hasDataDelay = value;

				if (notify)
				{
					OnStateChanged?.Invoke();
				}
			}
		}
		public TimeSpan DataLatency
		{
			get
			{
				return _dataLatency;
			}
			private set
			{
				bool notify = _dataLatency != value;
				_dataLatency = value;

				if (notify)
				{
					OnStateChanged?.Invoke();
				}
			}
		}
		public Symbol? CurrentSymbol
		{
			get
			{
				return _currentSymbol;
			}
            set
            {
	            // Must run before the field is replaced, because unsubscribing reads the old
	            // symbol from the field.
	            UnsubscribeCurrentSymbol();
                _currentSymbol = value;
                HasDataDelay = false;
                DataLatency = default;

                if (IsActive)
                {
	                SubscribeCurrentSymbol();
                }
            }
		}
		public bool IsActive
		{
			get
			{
				return _isActive;
			}
			set
			{
				// Skipping an unchanged value keeps the handler from being attached twice.
				if (_isActive == value)
				{
					return;
				}
				_isActive = value;
				if (_isActive)
				{
					SubscribeCurrentSymbol();
				}
				else
				{
					UnsubscribeCurrentSymbol();
				}
			}
		}
		/// <summary>
		/// Also true when there is no symbol or no connection, so no delay is flagged in those
		/// cases.
		/// </summary>
		public bool IsSimulated => CurrentSymbol?.Connection?.Type != ConnectionType.Real;

		public int DataLatencyLimitMs
		{
			get
			{
				return _dataLatencyLimitMs;
			}
			set
			{
				_dataLatencyLimitMs = value;
			}
		}

		public string FormattedMessage
		{
			get
			{
				return _formattedMessage;
			}
			private set
			{
				_formattedMessage = value;
			}
		}
		
		public event Action? OnStateChanged;
		
		public DataLatencyObserver()
		{
			DataLatencyLimitMs = 1000;
			Localize();
		}

		private void SubscribeCurrentSymbol()
		{
			if (_currentSymbol is null)
			{
				return;
			}

			ProcessCurrentSymbolEvents(_currentSymbol);
		}
		private void UnsubscribeCurrentSymbol()
		{
			if (_currentSymbol is null)
			{
				return;
			}

			ProcessCurrentSymbolEvents(_currentSymbol, true);
		}

		private void ProcessCurrentSymbolEvents(Symbol symbol,
												bool   unsubscribe = false)
		{
			// A deleted symbol is left alone, and history types other than the three below get no
			// handler.
			if (_currentSymbol is null || _currentSymbol.State == BusinessObjectState.Deleted)
			{
				return;
			}

			switch (symbol.HistoryType)
			{
				case HistoryType.Last:
					if (unsubscribe)
					{
						symbol.NewLast -= OnNewLast;
					}
					else
					{
						symbol.NewLast += OnNewLast;
					}

					break;
				case HistoryType.BidAsk:
					if (unsubscribe)
					{
						symbol.NewQuote -= OnNewQuote;
					}
					else
					{
						symbol.NewQuote += OnNewQuote;
					}

					break;
				case HistoryType.Mark:
					if (unsubscribe)
					{
						symbol.NewMark -= OnNewMark;
					}
					else
					{
						symbol.NewMark += OnNewMark;
					}

					break;
			}
		}

		private void OnNewMark(Symbol symbol,
							   Mark   arg2)
		{
			CheckDataDelay(arg2.Time);
		}
		private void OnNewQuote(Symbol symbol,
								Quote  arg2)
		{
			CheckDataDelay(arg2.Time);
		}
		private void OnNewLast(Symbol symbol,
							   Last   arg2)
		{
			CheckDataDelay(arg2.Time);
		}

		public void Localize()
		{
			_captionAlert = loc._("simulation");

			if (HasDataDelay)
			{
				FormattedMessage = FormatDelayMessage();
			}
		}

		public void Dispose()
		{
			// Deactivating first detaches the handler. Clearing the symbol then resets the flag
			// and the latency, raising OnStateChanged if they were set.
			IsActive = false;

			CurrentSymbol = null;
		}

		private void CheckDataDelay(DateTime lastTime)
		{
			// Example: with the clock at second 10.5, a tick stamped at second 9.0 and no quote
			// delay, latency is 1500 ms, which is above the default 1000 ms limit, so the flag
			// turns on.
			DataLatency = Core.Instance.TimeUtils.DateTimeUtcNow - CurrentSymbol!.QuoteDelay - lastTime;
			HasDataDelay = IsActive && !IsSimulated && DataLatency.TotalMilliseconds > DataLatencyLimitMs;
			if (HasDataDelay)
			{
				FormattedMessage = FormatDelayMessage();
			}
		}

		private string FormatDelayMessage()
		{
			// The cast truncates, so 1500.9 ms shows as 1500.
			return $"{_captionAlert}, {(int) DataLatency.TotalMilliseconds} ms";
		}
	}
}
