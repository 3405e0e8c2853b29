/*
 * Copies or moves a chosen set of component types from one GameObject to another by handing a
 * filtered type list to ComponentHelper.CopyExplicit. The serialized SystemTypeComponent array is
 * read through SystemTypes, which never yields null. Types turns that array into a cached Type
 * array that skips entries whose Type is null. The four public methods differ only in the copy
 * mode and in whether they take GameObjects or Components; the Component overloads work on each
 * component's GameObject.
 */
using System;
using UnityEngine;

namespace NordaVan.TCore.TUtilities
{
    public class CopyComponents : MonoBehaviour
    {
        [SerializeField]
        private TTypes.TDotNetExtended.SystemTypeComponent[] _systemTypes;

        /// <summary>
        /// Built lazily by Types and cleared whenever SystemTypes is assigned a different array, so
        /// the next read rebuilds it.
        /// </summary>
        private Type[] _typesCache;
        private TTypes.TDotNetExtended.SystemTypeComponent[] SystemTypes
        {
            get
            {
                // An unset serialized array is replaced by an empty one, so the loops in Types run
                // zero times instead of failing.
                if (_systemTypes == null)
                {
                    _systemTypes = new TTypes.TDotNetExtended.SystemTypeComponent[0];
                }

                return _systemTypes;
            }
            set
            {
                // Reassigning the same array reference returns early and keeps the existing cache.
                if (value == _systemTypes)
                {
                    return;
                }

                _systemTypes = value;
                _typesCache = null;
            }
        }

        private Type[] Types
        {
            get
            {
                if (_typesCache == null)
                {
                    // Two passes: the first counts non-null types so the array is sized exactly,
                    // the second fills it in the original order. For entries [A, null, B] the
                    // count is 2 and the cache becomes [A, B].
                    int lengthCounter = 0;
                    foreach (TTypes.TDotNetExtended.SystemTypeComponent ele in SystemTypes)
                    {
                        if (ele.Type != null)
                        {
                            lengthCounter += 1;
                        }
                    }

                    _typesCache = new Type[lengthCounter];
                    int index = 0;
                    foreach (TTypes.TDotNetExtended.SystemTypeComponent ele in SystemTypes)
                    {
                        if (ele.Type != null)
                        {
                            _typesCache[index] = ele.Type;
                            index += 1;
                        }
                    }
                }

                return _typesCache;
            }
        }

        public void MoveComponents(GameObject source, GameObject target)
        {
            TStatic.ComponentHelper.CopyExplicit(
                source, target, Types, TStatic.ComponentHelper.ECopyComponentMode.Move
            );
        }

        public void CopyComponentsM(GameObject source, GameObject target)
        {
            TStatic.ComponentHelper.CopyExplicit(
                source, target, Types, TStatic.ComponentHelper.ECopyComponentMode.Copy
            );
        }

        public void MoveComponents(Component source, Component target)
        {
            // Returns without copying when either component is null; otherwise the work happens on
            // the components' GameObjects.
            if (source == null || target == null || Types == null)
            {
                return;
            }

            TStatic.ComponentHelper.CopyExplicit(
                source.gameObject, target.gameObject, Types, TStatic.ComponentHelper.ECopyComponentMode.Move
            );
        }

        public void CopyComponentsM(Component source, Component target)
        {
            if (source == null || target == null || Types == null)
            {
                return;
            }

            TStatic.ComponentHelper.CopyExplicit(
                source.gameObject, target.gameObject, Types, TStatic.ComponentHelper.ECopyComponentMode.Copy
            );
        }
    }
}
