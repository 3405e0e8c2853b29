/// <summary>
/// What a verified resource is: a source JSON, a file it refers to, or a localisation id it uses.
/// </summary>
public enum ResourceVerifyType
{
    Source = 0,
    ExternalReference = 1,
    LocalisationReference = 2
}
