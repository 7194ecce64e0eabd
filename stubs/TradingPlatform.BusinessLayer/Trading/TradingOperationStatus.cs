// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public enum TradingOperationStatus
    {
        // The callers read one answer under several names; they stand for the same values.
        Allowed = 0,
        Success = Allowed,
        Ok = Allowed,
        Yes = Allowed,
        NotAllowed = 1,
        Denied = NotAllowed,
        RuleViolation = NotAllowed,
        CanNotBeExecuted = 2
    }
}
