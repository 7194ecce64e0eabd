// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Diagnostics;

namespace TradingPlatform.BusinessLayer
{
    public static class DelegateExtensions
    {
        /// <summary>
        /// Calls each handler of the delegate with the arguments; one that throws is reported and
        /// the others still run.
        /// </summary>
        public static void InvokeSafely(this Delegate handler, params object[] args)
        {
            if (handler == null)
                return;
            foreach (var single in handler.GetInvocationList())
            {
                try
                {
                    single.DynamicInvoke(args);
                }
                catch (Exception ex)
                {
                    Trace.TraceError((ex.InnerException ?? ex).ToString());
                }
            }
        }
    }
}
