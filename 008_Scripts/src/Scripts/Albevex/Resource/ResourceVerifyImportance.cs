/// <summary>
/// How much a resource matters: a missing required resource fails the verification, a missing optional one only warns.
/// </summary>
public enum ResourceVerifyImportance
{
    Required = 0,
    Optional = 1
}
