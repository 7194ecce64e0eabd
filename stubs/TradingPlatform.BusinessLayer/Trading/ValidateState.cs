// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public enum ValidateState
    {
        // The callers read one answer under several names; they stand for the same values.
        Ok = 0,
        Valid = Ok,
        NoError = Ok,
        Error = 1,
        Fail = Error,
        Invalid = Error
    }
}
