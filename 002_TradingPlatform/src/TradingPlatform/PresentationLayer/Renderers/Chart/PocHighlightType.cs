namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// How the cluster chart marks the POC in the imbalance view: by the cluster's own maximum
    /// highlight (Default), or as the imbalance levels' combined POC (the second choice, which
    /// leaves the histogram's highlight on).
    /// </summary>
    public enum PocHighlightType
    {
        Default = 0,
        Combined = 1
    }
}
