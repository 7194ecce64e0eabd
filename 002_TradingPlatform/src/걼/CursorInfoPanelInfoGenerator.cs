/*
 * Names the three row types that the info panels treat as header rows, compared by exact runtime
 * type.
 */
using System;
using TradingPlatform.BusinessLayer;

namespace 걼
{
    internal static class CursorInfoPanelInfoGenerator
    {
        public static Type FirstHeaderType = typeof(걤.걤걫);
        public static Type SecondHeaderType = typeof(걤.걤겦);
        public static Type ThirdHeaderType = typeof(걤.걤걕);
    }
}
