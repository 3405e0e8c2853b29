/// <summary>
/// Negative result codes from update checks and operations; UpdateLogic treats any negative code as
/// failure and -20 as no network.
/// </summary>
public class UpdateReturnCodes
{
    public const int WebClientNull = -1;
    public const int WebClientGeneralError = -2;
    public const int WebClientCancelled = -10;
    public const int WebClientError = -11;
    public const int WebClientServerNameResolutionFailure = -20;
    public const int UpdateOperationWriteFail = -1100;
    public const int UpdateOperationDataCastFail = -1200;
    public const int UpdateCheckInvalidStatus = -6000;
}
