/*
 * Keeps two boolean settings, PostActive and AO, in sync between the PerformanceSettings singleton
 * and PlayerPrefs. The setting component creates one module, subscribes it to the singleton's
 * change events, then loads the stored values and pushes them into the singleton. Later changes
 * made on the singleton come back through the handlers into the module's properties. They are
 * written to PlayerPrefs two seconds after the last change, by a coroutine hosted on a persistent
 * helper MonoBehaviour.
 */
using System.Collections;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TPreferences
{
    public class PreferenceSettingPerformance : PreferenceSetting
    {
        #region Fields

        private PreferenceModulePerformance _module;

        #endregion

        #region Methods

        public override void Initialize()
        {
            // Already initialized, so a second call must not add another module or subscribe
            // again.
            if (_module != null)
                return;

            _module = AddModuleSingle<PreferenceModulePerformance>();

            // Nothing here can work without a module, so the component is removed through the
            // helper rather than left behind doing nothing.
            if (_module == null)
            {
                ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true, false);
                return;
            }

            // Subscribing before loading means the load's own writes to the singleton come back
            // through the handlers and set the properties to the same values.
            _module.RegisterPerformanceSettingChanged();
            _module.LoadPreferences();
        }

        #endregion
    }

    public class PreferenceModulePerformance : PreferenceModule
    {
        #region Constants

        private const string PlayerPrefsPost = "dorroZoPerformancePost";
        private const string PlayerPrefsAO = "dorroZoPerformanceAO";

        #endregion

        #region Fields

        private Coroutine _coroutine;

        #endregion

        #region Properties

        public bool PostActive { get; private set; }    
        public bool AO { get; private set; }

        #endregion

        #region Methods

        public void RegisterPerformanceSettingChanged()
        {
            // Removing first stops repeated registration from adding the handlers twice, which
            // would double every StoreDelayed call.
            UnregisterPerformanceSettingsChanged();

            var os = SingletonCSharp<PerformanceSettings>.Instance;

            if (os == null)
                return;

            os.PostActiveChanged += HandlePostActiveChanged;
            os.PostAOChanged += HandleAOChanged;
        }
        public void UnregisterPerformanceSettingsChanged()
        {
            var os = SingletonCSharp<PerformanceSettings>.Instance;

            if (os == null)
                return;

            os.PostActiveChanged -= HandlePostActiveChanged;
            os.PostAOChanged -= HandleAOChanged;
        }

        /// <summary>
        /// Both handlers copy the singleton's new value and restart the delayed store instead of
        /// writing PlayerPrefs on every change.
        /// </summary>
        private void HandlePostActiveChanged(bool value)
        {
            PostActive = value;
            StoreDelayed();
        }
        private void HandleAOChanged(bool value)
        {
            AO = value;
            StoreDelayed();
        }

        public override void ClearPreferences()
        {
            if (!CanClear)
                return;

            PlayerPrefs.DeleteKey(PlayerPrefsPost);
            PlayerPrefs.DeleteKey(PlayerPrefsAO);

            base.ClearPreferences();
        }
        public override void LoadPreferences()
        {
            if (!CanLoad)
                return;

            var os = SingletonCSharp<PerformanceSettings>.Instance;

            if (os == null)
                return;

            // A missing key defaults to true, so on a first run both settings are switched on in
            // the singleton.
            if (PreferenceHelper.FetchBool(PlayerPrefsPost, out var post))
                PostActive = post;
            else
                PostActive = true;

            if (PreferenceHelper.FetchBool(PlayerPrefsAO, out var ao))
                AO = ao;
            else
                AO = true;

            // Store is masked out of Ops while the loaded values are pushed into the singleton.
            // Those assignments raise change events that reach StoreDelayed and its CanStore
            // check. Ops is then restored to exactly what it held, not simply re-enabled.
            var prevOps = Ops;
            Ops &= (~PreferenceOp.Store);
            
            os.PostActive = PostActive;
            os.PostAO = AO;
            
            Ops = prevOps;
        }
        public override void StorePreferences()
        {
            if (!CanStore)
                return;

            PreferenceHelper.PutBool(PlayerPrefsPost, PostActive);
            PreferenceHelper.PutBool(PlayerPrefsAO, AO);
        }

        /// <summary>
        /// Debounces writes: each call cancels any pending coroutine and starts a fresh two-second
        /// wait. Toggling three times within one second therefore leads to a single
        /// StorePreferences about two seconds after the last toggle.
        /// </summary>
        private void StoreDelayed()
        {
            if (!CanStore)
                return;
            
            var mb = SingletonMonoBehaviourNonNullablePersistent<HelperMonoBehaviour>.Instance;

            if (mb == null)
                return;

            if (_coroutine != null)
                mb.StopCoroutine(_coroutine);

            _coroutine = mb.StartCoroutine(StoreDelayedCoroutine());
        }
        private IEnumerator StoreDelayedCoroutine()
        {
            yield return new WaitForSeconds(2);
            StorePreferences();
            // Cleared so that the next StoreDelayed does not try to stop a coroutine that has
            // already finished.
            _coroutine = null;
        }

        #endregion
    }
}
