/*
 * Holds order-flow text keys as public string constants nested in LocalStrings, so code refers to
 * each one as BridgeMessages.LocalStrings plus the key. Each constant's text equals its name, so a
 * lookup goes by that exact text.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    /// <summary>
    /// Keys of the order-flow texts; each value is the key itself.
    /// </summary>
    public static class BridgeMessages
    {
        /// <summary>
        /// The outer class has no members of its own; it only groups LocalStrings.
        /// </summary>
        public static class LocalStrings
        {
            /// <summary>
            /// The numbers in the names are not contiguous and carry no order or meaning in this
            /// code; each key stands alone. Renaming a constant while keeping its text changes
            /// nothing at runtime, but editing a text changes every lookup that uses it, so a new
            /// key belongs in a new constant rather than in an edited one.
            /// </summary>
            public const string LS217 = "LS217";
            public const string LS218 = "LS218";
            public const string LS219 = "LS219";
            public const string LS220 = "LS220";
            public const string LS221 = "LS221";
            public const string LS222 = "LS222";
            public const string LS225 = "LS225";
            public const string LS226 = "LS226";
            public const string LS228 = "LS228";
            public const string LS229 = "LS229";
            public const string LS230 = "LS230";
            public const string LS231 = "LS231";
            public const string LS232 = "LS232";
            public const string LS233 = "LS233";
            public const string LS234 = "LS234";
            public const string LS235 = "LS235";
            public const string LS240 = "LS240";
            public const string LS241 = "LS241";
            public const string LS242 = "LS242";
            public const string LS243 = "LS243";
            public const string LS245 = "LS245";
            public const string LS246 = "LS246";
            public const string LS247 = "LS247";
            public const string LS248 = "LS248";
            public const string LS249 = "LS249";
            public const string LS250 = "LS250";
            public const string LS251 = "LS251";
            public const string LS252 = "LS252";
            public const string LS254 = "LS254";
            public const string LS255 = "LS255";
            public const string LS256 = "LS256";
            public const string LS257 = "LS257";
            public const string LS258 = "LS258";
            public const string LS259 = "LS259";
            public const string LS260 = "LS260";
            public const string LS261 = "LS261";
            public const string LS262 = "LS262";
            public const string LS263 = "LS263";
            public const string LS264 = "LS264";
            public const string LS265 = "LS265";
            public const string LS266 = "LS266";
            public const string LS267 = "LS267";
            public const string LS268 = "LS268";
            public const string LS269 = "LS269";
            public const string LS270 = "LS270";
            public const string LS271 = "LS271";
            public const string LS272 = "LS272";
            public const string LS273 = "LS273";
            public const string LS274 = "LS274";
            public const string LS275 = "LS275";
            public const string LS276 = "LS276";
            public const string LS277 = "LS277";
            public const string LS278 = "LS278";
            public const string LS279 = "LS279";
            public const string LS280 = "LS280";
            public const string LS281 = "LS281";
            public const string LS282 = "LS282";
            public const string LS283 = "LS283";
            public const string LS284 = "LS284";
            public const string LS285 = "LS285";
            public const string LS286 = "LS286";
            public const string LS287 = "LS287";
            public const string LS288 = "LS288";
            public const string LS289 = "LS289";
            public const string LS290 = "LS290";
            public const string LS291 = "LS291";
            public const string LS292 = "LS292";
            public const string LS293 = "LS293";
            /// <summary>
            /// The only key with a suffix; its text includes "_Orders", so it differs from any
            /// plain LS198 key.
            /// </summary>
            public const string LS198_Orders = "LS198_Orders";
        }
    }
}
