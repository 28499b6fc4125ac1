namespace Advertising.Enums
{
    // The answer of an ad. Callers name the watched answer five ways; all are one value.
    public enum Result
    {
        Success = 0,
        Finished = Success,
        Ok = Success,
        Complete = Success,
        Completed = Success,
        Failed = 1,
        NoInternet = 2
    }
}
