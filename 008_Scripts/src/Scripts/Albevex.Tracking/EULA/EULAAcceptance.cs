/*
 * Tracks whether the user has accepted the end-user agreement, using a lazily loaded Store that
 * holds an accepted flag and an accepted version. Where AppTrackingTransparency is available, the
 * answer comes from it and nothing is read from or written to disk; otherwise the store lives in
 * tracking.json under the resource root path. Every assignment to IsAccepted raises
 * IsAcceptedChanged, including the one made when the store is first loaded, so listeners pick up a
 * previously saved decision.
 */
namespace NordaVan.Albevex.Tracking.Eula
{
    using System;
    using System.IO;
    using NordaVan.TCore.TFileIO;
    using NordaVan.TCore.TUtilities;
    using UnityEngine;

    public class EULAAcceptance : SingletonCSharp<EULAAcceptance>
    {
        private const string StoreFilePath = "tracking.json";
        private Store _store;

        public event Action<bool> IsAcceptedChanged;

        private Store CurrentStore
        {
            get
            {
                // The first access loads the store and pushes its flag through IsAccepted, so
                // IsAcceptedChanged subscribers hear the loaded state. _store is assigned before
                // that, so the nested CurrentStore access inside the setter does not reload.
                if (this._store == null)
                {
                    this._store = GetStore();
                    this.IsAccepted = this._store.Accepted;
                }

                return this._store;
            }
        }

        public bool IsAccepted
        {
            get
            {
                return this.CurrentStore.Accepted;
            }

            private set
            {
                this.CurrentStore.Accepted = value;
                // Raised on every assignment, even when the value is unchanged.
                if (this.IsAcceptedChanged != null)
                {
                    this.IsAcceptedChanged(value);
                }
            }
        }

        /// <summary>
        /// Records the accepted version and persists it; when AppTrackingTransparency is available
        /// the write is skipped.
        /// </summary>
        public void Accept(int version)
        {
            this.CurrentStore.AcceptedVersion = version;
            this.IsAccepted = true;

            StoreData(this.CurrentStore);
        }

        public bool Verify(int version)
        {
            var accepted = false;
            if (AppTrackingTransparency.IsAvailable)
            {
                accepted = AppTrackingTransparency.IsAccepted;
            }
            else
            {
                // Without AppTrackingTransparency, acceptance holds when the stored version is at
                // least the required one. Stored 2 with required 3 gives false; stored 3 with
                // required 2 gives true. The result is not written to disk.
                accepted = CurrentStore.AcceptedVersion >= version;
            }

            IsAccepted = accepted;
            return IsAccepted;
        }

        private static Store GetStore()
        {
            Store store = null;

            if (AppTrackingTransparency.IsAvailable)
            {
                return new Store
                {
                    AcceptedVersion = 0,
                    Accepted = AppTrackingTransparency.IsAccepted
                };
            }

            var filePath = FileIOHelper.PathCombine(ResourceManager.GetRootPath(), StoreFilePath);

            try
            {
                // A missing file, an IOException or a null deserialization result leaves store
                // null, which falls through to the unaccepted version-0 default below.
                if (File.Exists(filePath))
                {
                    store = JsonHelper.Deserialize<Store>(File.ReadAllText(filePath));
                }
            }
            catch (IOException e)
            {
                Debug.LogError("[EULAAcceptance.CheckAccepted] Exception: " + e);
            }

            Debug.Log("[EULAAcceptance.GetStore] storedData: " + store);

            if (null == store)
            {
                store = new Store
                {
                    AcceptedVersion = 0,
                    Accepted = false,
                };
            }

            return store;
        }

        private static bool StoreData(Store store)
        {
            // Reports success without writing, since the state then comes from
            // AppTrackingTransparency.
            if(AppTrackingTransparency.IsAvailable)
            {
                return true;
            }

            Debug.Log("[EULAAcceptance.StoreData] store: " + store);

            if (null == store)
            {
                return false;
            }

            var filePath = FileIOHelper.PathCombine(ResourceManager.GetRootPath(), StoreFilePath);

            try
            {
                var serializedData = JsonHelper.Serialize(store);
                File.WriteAllText(filePath, serializedData);
                return true;
            }
            catch (IOException e)
            {
                Debug.LogError("[EULAAcceptance.StoreData] Exception: " + e);
            }

            return false;
        }

        private class Store
        {
            public int AcceptedVersion;
            public bool Accepted;

            public override string ToString()
            {
                return "AcceptedVersion: " + this.AcceptedVersion +
                    " Accepted: " + this.Accepted;
            }
        }
    }
}
