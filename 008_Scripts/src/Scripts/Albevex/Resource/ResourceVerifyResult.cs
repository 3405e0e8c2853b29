/// <summary>
/// Result of verifying one resource.
/// </summary>
public enum ResourceVerifyResult
{
    Success = 0,
    NotFound = 1,
    Invalid = 2,
    InternalError = 3,
    Other = 4
}
