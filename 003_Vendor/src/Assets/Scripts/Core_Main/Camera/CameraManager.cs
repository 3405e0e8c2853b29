/*
 * Keeps a singleton list of CameraControllers and chooses one of them as the main controller.
 * Registering a controller subscribes to its destroyed and set-enable notifications, so a
 * destroyed controller is removed and a disabled main controller is cleared. Changing the main
 * controller disables the old one, enables the new one, then raises the change events. Selection
 * by index first drops null entries, shifting the index so it still points at the same controller,
 * and then wraps it into range with MathHelper.Mod. Cleanup unregisters all handlers and clears
 * both the list and the main controller.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCore.TCamera
{
    public class CameraManager : SingletonCSharp<CameraManager>
    {
        private CameraController _cameraControllerMain = null;

        /// <summary>
        /// Null when no main controller is set.
        /// </summary>
        public static Camera CurrentCamera
        {
            get
            {
                return CurrentCameraController != null ? CurrentCameraController.Camera : null;
            }
        }

        /// <summary>
        /// CurrentCameraController and MainCameraController both return the same
        /// CameraControllerMain.
        /// </summary>
        public static CameraController CurrentCameraController
        {
            get
            {
                return Instance.CameraControllerMain;
            }
        }

        public static CameraController MainCameraController
        {
            get
            {
                return Instance.CameraControllerMain;
            }
        }

        public List<CameraController> CameraControllers
        {
            get
            {
                return _cameraControllers;
            }
        }
        /// <summary>
        /// The setter is private, so the main controller changes only through the selection,
        /// removal, disable and cleanup paths in this class.
        /// </summary>
        public CameraController CameraControllerMain
        {
            get
            {
                return _cameraControllerMain;
            }
            private set
            {
                // Re-selecting the current main controller does nothing: no enable or disable
                // calls and no events.
                if (value == _cameraControllerMain)
                    return;

                // The old controller is disabled while the field still refers to it. The new one
                // is enabled after assignment, and both events fire last, with the extended one
                // receiving (new, old). Either value may be null.
                CameraController oldValue = _cameraControllerMain;
                if (oldValue != null)
                    oldValue.SetEnable(false, true);
                _cameraControllerMain = value;

                if (_cameraControllerMain != null)
                    _cameraControllerMain.SetEnable(true, true);

                if (MainCameraControllerChanged != null)
                {
                    MainCameraControllerChanged(_cameraControllerMain);
                }
                if (MainCameraControllerChangedExtended != null)
                {
                    MainCameraControllerChangedExtended(_cameraControllerMain, oldValue);
                }
            }
        }
        public event Action<CameraController> MainCameraControllerChanged;
        public event Action<CameraController, CameraController> MainCameraControllerChangedExtended;

        public event Action<CameraController> CameraControllerActivated;
        public event Action<CameraController> CameraControllerDeactivated;

        public event Action<CameraController> CameraControllerAdded;
        public event Action<CameraController> CameraControllerRemoved;

        /// <summary>
        /// The list can hold null entries. The Clean methods remove them before any index-based
        /// selection.
        /// </summary>
        private List<CameraController> _cameraControllers = new List<CameraController>();


        /// <summary>
        /// Unregisters every handler, clears the list, then sets main to null. The setter still
        /// disables the previous main controller and raises both change events with null.
        /// </summary>
        protected override void Cleanup()
        {
            foreach (CameraController cc in CameraControllers)
            {
                UnregisterCameraController(cc);
            }
            CameraControllers.Clear();
            CameraControllerMain = null;

            base.Cleanup();
        }

        /// <summary>
        /// Moves one step forward from the current main controller; with no main controller it
        /// selects index 0. Example: with 3 controllers and main at 2, it passes 3, which Mod wraps
        /// to 0.
        /// </summary>
        public void NextCamera()
        {
            int index = CameraControllers.FindIndex(x => x == CameraControllerMain);

            SetMainCameraController((index >= 0) ? (index + 1) : 0);
        }

        public void PreviousCamera()
        {
            int index = CameraControllers.FindIndex(x => x == CameraControllerMain);
            // Index 0 is mapped explicitly to Count-1 so the step back wraps to the last
            // controller. With no main controller it selects 0.
            SetMainCameraController((index >= 0) ? ((index == 0) ? (CameraControllers.Count - 1) : (index - 1)) : 0);
        }

        /// <summary>
        /// FindIndex returns -1 when nothing matches, and SetMainCameraController(int) treats a
        /// negative index as "clear main". An unknown camera, controller or name therefore leaves
        /// no main controller rather than keeping the current one.
        /// </summary>
        public void SetMainCameraController(Camera camera)
        {
            SetMainCameraController(
                CameraControllers.FindIndex(
                    x => x != null ? x.Camera == camera : false
                ));
        }

        public void SetMainCameraController(CameraController cc)
        {
            SetMainCameraController(
                CameraControllers.FindIndex(
                    x => x != null ? x == cc : false
                ));
        }

        public void SetMainCameraController(string name)
        {
            SetMainCameraController(
                CameraControllers.FindIndex(
                    x => x != null ? x.name == name : false
                ));
        }

        /// <summary>
        /// The index is adjusted for nulls before they are pruned. An empty list or a negative
        /// index clears the main controller.
        /// </summary>
        public void SetMainCameraController(int index)
        {
            CleanCameraControllers(ref index);

            if (CameraControllers.Count == 0 || index < 0)
            {
                CameraControllerMain = null;
                return;
            }

            // Wraps indices past the end back into range, as NextCamera relies on when it passes
            // Count.
            index = MathHelper.Mod(index, CameraControllers.Count);

            CameraControllerMain = CameraControllers[index];
        }

        /// <summary>
        /// Same index handling as SetMainCameraController, but it only enables or disables that one
        /// controller and leaves main unchanged. Disabling the main controller can still clear it
        /// through HandleCameraControllerSetEnabled if the controller raises its set-enable
        /// notification.
        /// </summary>
        public void SetActiveSecondaryCameraController(int index, bool isActive)
        {
            CleanCameraControllers(ref index);

            if (CameraControllers.Count == 0 || index < 0)
            {
                return;
            }

            index = MathHelper.Mod(index, CameraControllers.Count);

            CameraControllers[index].SetEnable(isActive, true);
        }

        public void SetActiveAll(bool isActive = false)
        {
            CleanCameraControllers();
            foreach (CameraController cc in CameraControllers)
            {
                cc.SetEnable(isActive, true);
            }
        }

        private void CleanCameraControllers()
        {
            CameraControllers.RemoveAll(x => x == null);
        }

        /// <summary>
        /// Decrements index once for each null found at positions 0 through index, then prunes the
        /// list, so the index keeps naming the same controller. Example: [A, null, B, C] with index
        /// 2 (B) finds one null, gives index 1, and the list becomes [A, B, C], where 1 is B. If
        /// the target itself is null, the index falls to the entry before it. A negative index is
        /// left unchanged because the loop stops at once.
        /// </summary>
        private void CleanCameraControllers(ref int index)
        {
            int cnt = 0;
            int limit = index;

            foreach (CameraController cc in CameraControllers)
            {
                // Positions beyond the index cannot shift the target, so counting stops there.
                if (cnt > limit)
                    break;

                if (cc == null)
                {
                    index = index - 1;
                }
                cnt++;
            }
            CleanCameraControllers();
        }

        /// <summary>
        /// Ignores null and already-listed controllers, so each controller appears at most once and
        /// is registered once.
        /// </summary>
        public void AddCameraController(CameraController cc)
        {
            if (cc == null || CameraControllers.Contains(cc))
                return;
            CameraControllers.Add(cc);
            RegisterCameraController(cc);

            if (CameraControllerAdded != null)
            {
                CameraControllerAdded(cc);
            }
        }

        /// <summary>
        /// The index is taken before removal because it is reused below to choose a replacement
        /// main controller.
        /// </summary>
        public void RemoveCameraController(CameraController cc)
        {
            if (cc == null)
                return;
            int index = CameraControllers.FindIndex(x => x == cc);

            if (index < 0)
                return;

            CameraControllers.Remove(cc);
            UnregisterCameraController(cc);

            if (CameraControllerRemoved != null)
            {
                CameraControllerRemoved(cc);
            }

            // The controller that now occupies the removed slot becomes main. Example: removing
            // main B from [A, B, C] selects C. Removing the last entry wraps to the first, and an
            // empty list leaves no main.
            if (cc == CameraControllerMain)
            {
                SetMainCameraController(index);
            }
        }

        /// <summary>
        /// Relays the controller's enable state as the Activated or Deactivated event.
        /// </summary>
        private void HandleCameraControllerSetEnabled(CameraController cc, bool enabled)
        {
            if (cc == null)
                return;

            if (enabled && CameraControllerActivated != null)
            {
                CameraControllerActivated(cc);
            }
            if (!enabled && CameraControllerDeactivated != null)
            {
                CameraControllerDeactivated(cc);
            }

            // A main controller that gets disabled stops being main, and nothing else is selected
            // in its place.
            if (!enabled && cc == CameraControllerMain)
            {
                CameraControllerMain = null;
            }
        }

        private void HandleCameraControllerDestroyed(object sender)
        {
            CameraController cc = sender as CameraController;
            if (cc != null)
                RemoveCameraController(cc);
        }


        /// <summary>
        /// Unregistering first keeps a repeated registration from attaching the handlers twice.
        /// </summary>
        private void RegisterCameraController(CameraController cc)
        {
            if (cc == null)
                return;

            // Removing handlers that were never added has no effect, so this is harmless for a new
            // controller.
            UnregisterCameraController(cc);

            cc._onCameraControllerDestroyed += HandleCameraControllerDestroyed;
            cc._onSetEnable.AddListener(HandleCameraControllerSetEnabled);
        }

        private void UnregisterCameraController(CameraController cc)
        {
            if (cc == null)
                return;

            cc._onCameraControllerDestroyed -= HandleCameraControllerDestroyed;
            cc._onSetEnable.RemoveListener(HandleCameraControllerSetEnabled);
        }

        /// <summary>
        /// Returns the first controller whose name matches exactly, skipping nulls, or null when
        /// none matches.
        /// </summary>
        public Camera GetCamera(string name)
        {
            CameraController cc = CameraControllers.Find(x => x != null ? x.name == name : false);
            return (cc != null) ? cc.Camera : null;
        }

        public CameraController GetCameraController(string name)
        {
            return CameraControllers.Find(x => x != null ? x.name == name : false);
        }

        /// <summary>
        /// Returns -1 when the controller is not in the list.
        /// </summary>
        public int GetCameraControllerIndex(CameraController cc)
        {
            return CameraControllers.FindIndex(x => x == cc);
        }
    }
}
