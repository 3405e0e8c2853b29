/*
 * Maps a 1-based index to a pair of localisation IDs. The pair's key goes to the title and its
 * value goes to the content.
 */
using NordaVan.TCore.TUtilities.TTypes;
using TDotNetExtended = NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using UnityEngine;

namespace NordaVan.Albevex
{
    public class SetTextID : MonoBehaviour
    {
        [SerializeField]
        private TDotNetExtended.PairStringString[] _IDs;

        [SerializeField]
        private UILocalisedText _localisedTitle;

        [SerializeField]
        private UILocalisedText _localisedContent;

        /// <summary>
        /// Starting at int.MaxValue keeps a first call with a normal index from matching the stored
        /// one and being skipped.
        /// </summary>
        private int _idCurrent = int.MaxValue;

        public void HandleTextIDChanged(int id)
        {
            // The input is 1-based, so 1 selects _IDs[0].
            id--;
            if (id == _idCurrent || TCore.TUtilities.TStatic.DotNetHelper.NullOrEmptyGeneric(_IDs))
            {
                return;
            }

            // Out-of-range indices clamp to the first or last pair; for example, an input of 0
            // becomes -1 and then 0.
            id = Mathf.Clamp(id, 0, _IDs.Length-1);
            
            if(_localisedTitle != null) _localisedTitle.ID = _IDs[id].Key;
            if(_localisedContent != null) _localisedContent.ID = _IDs[id].Value;
            
            _idCurrent = id;
        }
    }
}
