namespace Acme.Market
{
    // The store's answer. Callers name the paid answer five ways; all are one value.
    public enum Response
    {
        Success = 0,
        SUCCESS = Success,
        Ok = Success,
        OK = Success,
        Complite = Success,
        Failed = 1
    }
}
