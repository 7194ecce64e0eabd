// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class ValidateResult
    {
        public ValidateState State { get; set; }

        public string Reason { get; set; }

        public static ValidateResult NotValid(string reason) => new ValidateResult { State = ValidateState.Error, Reason = reason };
    }
}
