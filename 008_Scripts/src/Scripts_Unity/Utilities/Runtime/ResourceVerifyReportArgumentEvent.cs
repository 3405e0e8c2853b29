/*
 * Serializable UnityEvent that passes a ResourceVerifyReport to handlers assigned in the
 * Inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class ResourceVerifyReportArgumentEvent : UnityEvent<ResourceVerifyReport> { }
