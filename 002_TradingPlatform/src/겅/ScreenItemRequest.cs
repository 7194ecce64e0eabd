/*
 * Holds a screen rectangle, a shown flag and a completion callback.
 */
using System;
using System.Drawing;

namespace 겅;

internal class ScreenItemRequest
{
	public Rectangle Bounds;

	public bool IsShown;

	public Action Completed;
}
