/*
 * Keeps, per string key, the largest width passed to GetWidth since the last Clear. The first call
 * for a key stores and returns its width; later calls return the larger of the stored and new
 * widths and store that value.
 */
using System;
using System.Collections.Generic;

namespace 걼
{
    internal class WidthCache
    {
        private Dictionary<string, int> widths;

        public WidthCache()
        {
            widths = new Dictionary<string, int>();
        }

        public int GetWidth(string key, int width)
        {
            if (this.Contains(key))
                return this.UpdateWidth(key, width);

            this.Add(key, width);
            return width;
        }

        public void Clear()
        {
            widths.Clear();
        }

        private bool Contains(string key)
        {
            return widths.ContainsKey(key);
        }

        private void Add(string key, int width)
        {
            widths.Add(key, width);
        }

        private int UpdateWidth(string key, int width)
        {
            var maxWidth = Math.Max(width, widths[key]);
            widths[key] = maxWidth;
            return maxWidth;
        }
    }
}
