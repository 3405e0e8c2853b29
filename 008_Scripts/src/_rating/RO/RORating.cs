/*
 * Resource object holding an app store link, a play store link and an interval in minutes. It
 * reports no external files to verify. At Optional importance it reports both links as
 * localisation keys; at any other importance it reports null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Albevex.Resource.Rating
{
    public class RORating : ResourceObject
    {
        [SerializeField]
        string _appStoreLink;
        [SerializeField]
        string _playStoreLink;
        [SerializeField]
        int _intervallInMin;

        #region PUBLIC

        #region PROPERTIES
        public string AppStoreLink => _appStoreLink;
        public string PlayStoreLink => _playStoreLink;
        public int IntervallInMin => _intervallInMin;
        #endregion

        #endregion

        protected override ExternalResource[] GetExternalResourceLinks(ResourceVerifyImportance importance)
        {
            return null;
        }

        protected override string[] GetLocalisationResourceLinks(ResourceVerifyImportance importance)
        {
            if (importance == ResourceVerifyImportance.Optional) { return CollectAllLinks(); }
            return null;
        }

        #region INTERNAL

        string[] CollectAllLinks()
        {
            List<string> list = new List<string>();
            // Both links are always added in this order, even when null or empty.
            list.Add(_appStoreLink);
            list.Add(_playStoreLink);

            return list.ToArray();
        }

        #endregion
    }
}
