/*
 * Merges the progress of several connections into one text report. Each connection gets its own
 * Progress<float> that expects 0 to 100. The value is stored as a fraction in a shared concurrent
 * map, and the reporter then sends a "Connecting" header plus one percentage line per connection.
 * Reports stop after Dispose or after the token is cancelled.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins;

public sealed class GroupedProgress : Progress<string>, IDisposable
{
	public readonly Dictionary<Connection, Progress<float>> progressCache;

	private readonly ConcurrentDictionary<Connection, float> progress;

	public bool isDisposed { get; private set; }

	public GroupedProgress(IEnumerable<Connection> connections, CancellationToken token, Action<string> handler)
		: base(handler)
	{
		progressCache = new Dictionary<Connection, Progress<float>>();
		progress = new ConcurrentDictionary<Connection, float>();
		foreach (Connection connection in connections)
		{
			// For example, a report of 45 is stored as 0.45 and listed as "Name: 45.00%".
			// Exceptions thrown while building the report are logged and not rethrown.
			progressCache[connection] = new Progress<float>(delegate(float c)
			{
				try
				{
					if (!isDisposed && !token.IsCancellationRequested)
					{
						progress[connection] = c / 100f;
						OnReport(loc._("Connecting") + "\n" + string.Join("\n", progress.Select((KeyValuePair<Connection, float> tp) => $"{tp.Key.Name}: {tp.Value:0.00%}")));
					}
				}
				catch (Exception ex)
				{
					Core.Instance.Loggers.Log(ex);
				}
			});
			// Seeding 0 makes every connection appear in the first combined report, even before it
			// reports anything.
			progress[connection] = 0f;
		}
	}

	public void Dispose()
	{
		isDisposed = true;
	}
}
