/*
 * A rectangular hit area that raises mouse events. CheckMouseDown and CheckIsMouseIn test a point
 * against Rectangle and raise their event only on a hit, returning whether it hit. ProcessMouseUp
 * raises its event without any hit test. Enabled only blocks the events: hit results are still
 * returned while it is false.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls;

public class MouseProcessingObject : IThemeChanged
{
    /// <summary>
    /// Starts true; when false, all three Invoke methods return before raising anything.
    /// </summary>
    private bool enabled = true;

    public event EventHandler<EventArgs>? OnMouseDown;

    public event EventHandler<EventArgs>? OnMouseUp;

    public event EventHandler<EventArgs>? OnMouseMoove;

    public bool Enabled
    {
        get => enabled;
        set => enabled = value;
    }

    /// <summary>
    /// Protected so derived classes can set the bounds directly, bypassing the virtual Rectangle
    /// setter.
    /// </summary>
    protected Rectangle rectangle;

    public virtual Rectangle Rectangle
    {
        get => rectangle;
        set => rectangle = value;
    }

    /// <summary>
    /// Check if the mouse is on this controller
    /// </summary>
    public virtual bool CheckMouseDown(Point point)
    {
        if (ContainsPoint(point))
        {
            InvokeMouseDown();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Signals hover by raising the move event rather than mouse-down.
    /// </summary>
    public virtual bool CheckIsMouseIn(Point point)
    {
        if (ContainsPoint(point))
        {
            InvokeOnMouseMoove();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Raises mouse-up wherever the pointer is, with no hit test.
    /// </summary>
    public virtual void ProcessMouseUp()
    {
        InvokeMouseUp();
    }

    protected void InvokeMouseDown()
    {
        if (!Enabled)
            return;

        OnMouseDown?.Invoke(this, new EventArgs());
    }

    protected void InvokeOnMouseMoove()
    {
        if (!Enabled)
            return;

        OnMouseMoove?.Invoke(this, new EventArgs());
    }

    protected void InvokeMouseUp()
    {
        if (!Enabled)
            return;

        OnMouseUp?.Invoke(this, new EventArgs());
    }

    private bool ContainsPoint(Point point)
    {
        // Rectangle.Contains excludes the right and bottom edges: for (0,0,10,10), (9,9) is inside
        // but (10,5) is not.
        return Rectangle.Contains(point);
    }

    public virtual void OnThemeChanged()
    {
    }
}
