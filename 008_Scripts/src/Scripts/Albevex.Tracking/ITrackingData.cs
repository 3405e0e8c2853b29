/*
 * Read-only string values about the app and its user, with change notification inherited from
 * INotifyPropertyChanged.
 */
namespace NordaVan.Albevex.Tracking
{
    using System.ComponentModel;

    public interface ITrackingData : INotifyPropertyChanged
    {
        string AppRelease { get; }

        string AppDevice { get; }

        string AppLastSuccessfulUpdate { get; }

        string AppVersion { get; }

        string UserBranding { get; }

        string UserLanguage { get; }

        string UserMode { get; }
    }
}
