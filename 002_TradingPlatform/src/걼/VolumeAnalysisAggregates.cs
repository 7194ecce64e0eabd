/*
 * Keeps a volume analysis at its own step, plus snapshots aggregated at 10, 100 and 1000 times
 * that step; the constructor builds all of them up front.
 */
using TradingPlatform.BusinessLayer;

namespace 걼;

internal class VolumeAnalysisAggregates
{
	private VolumeAnalysisData aggregate1X;

	private VolumeAnalysisData aggregate10X;

	private VolumeAnalysisData aggregate100X;

	private VolumeAnalysisData aggregate1000X;

	public VolumeAnalysisData Agregate1X
	{
		get
		{
			return aggregate1X;
		}
		set
		{
			aggregate1X = value;
		}
	}

	public VolumeAnalysisData Agregate10X
	{
		get
		{
			return aggregate10X;
		}
		set
		{
			aggregate10X = value;
		}
	}

	public VolumeAnalysisData Agregate100X
	{
		get
		{
			return aggregate100X;
		}
		set
		{
			aggregate100X = value;
		}
	}

	public VolumeAnalysisData Agregate1000X
	{
		get
		{
			return aggregate1000X;
		}
		set
		{
			aggregate1000X = value;
		}
	}

	public VolumeAnalysisAggregates(VolumeAnalysisData volumeAnalysisData, double step)
	{
		Agregate1X = volumeAnalysisData;
		Agregate10X = volumeAnalysisData.CreateAggregatedSnapshot(10.0 * step);
		Agregate100X = volumeAnalysisData.CreateAggregatedSnapshot(100.0 * step);
		Agregate1000X = volumeAnalysisData.CreateAggregatedSnapshot(1000.0 * step);
	}

	public VolumeAnalysisData GetAggregate(int factor)
	{
		// Picks the coarsest snapshot whose factor does not exceed the request: 250 gives the 100x
		// snapshot, and anything below 10 gives the original.
		if (factor >= 1000)
		{
			return Agregate1000X;
		}
		if (factor >= 100)
		{
			return Agregate100X;
		}
		if (factor >= 10)
		{
			return Agregate10X;
		}
		return Agregate1X;
	}
}
