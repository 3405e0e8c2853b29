/*
 * Keeps a singleton registry of blocking lists, merged so that each GraphicRaycaster has one
 * entry. It answers whether a screen position hits a registered blocking object, or any graphic
 * under a registered raycaster. Objects come in as whole lists or one at a time; for single
 * objects, AutoFix finds the raycaster on the object or its parents. Scene load and unload events
 * prune destroyed raycasters and objects. The static helpers ignore the registry and raycast
 * through the current EventSystem.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using NordaVan.TCore.TUtilities;
using UnityEngine.SceneManagement;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCore.TUI {
	public class UIRaycaster : SingletonCSharp<UIRaycaster> {
		/// <summary>
		/// Holds copies made in AddUIBlockList, so later edits to a caller's list do not reach the
		/// registry.
		/// </summary>
		private List<UIBlockList> _uiBlockLists = new List<UIBlockList>();

		/// <summary>
		/// The static SceneManager events keep a reference to this instance until Cleanup
		/// unsubscribes.
		/// </summary>
		public UIRaycaster() : base() {
			SceneManager.sceneLoaded   += HandleSceneLoaded;
			SceneManager.sceneUnloaded += HandleSceneUnloaded;
		}

		protected override void Cleanup() {
			_uiBlockLists.Clear();
			_uiBlockLists = null;

			SceneManager.sceneLoaded   -= HandleSceneLoaded;
			SceneManager.sceneUnloaded -= HandleSceneUnloaded;

			base.Cleanup();
		}

		private void HandleSceneLoaded(Scene scene, LoadSceneMode mode) {
			this.CleanBlockLists();
		}

		private void HandleSceneUnloaded(Scene scene) {
			this.CleanBlockLists();
		}

		private void CleanBlockLists() {
			if(this._uiBlockLists == null) {
				return;
			}

			// An entry whose raycaster was destroyed is removed as a whole; entries left with no
			// objects stay in the registry here.
			this._uiBlockLists.RemoveAll(x => x == null || x.GraphicRaycaster == null);

			foreach(UIBlockList list in this._uiBlockLists) {
				list.CleanGOsBlocking();
			}
		}

		public void AddUIBlockList(UIBlockList uiBlockList) {
			if (uiBlockList == null) {
				return;
			}

			// Unity's == matches raycasters by instance, so registering (R, [A]) and then (R, [B])
			// yields one entry (R, [A, B]).
			UIBlockList foundList = this._uiBlockLists.Find(x => x != null && x.GraphicRaycaster == uiBlockList.GraphicRaycaster);

			if(foundList != null) {
				foundList.AddGOsBlocking(uiBlockList.GOsBlocking);
			} else {
				UIBlockList newUIBlockList = new UIBlockList(uiBlockList);
				this._uiBlockLists.Add(newUIBlockList);
			}
		}

		public void RemoveUIBlockList(UIBlockList uiBlockList) {
			if(uiBlockList == null) {
				return;
			}

			UIBlockList foundUIBlockList = this._uiBlockLists.Find(x => x != null && x.GraphicRaycaster == uiBlockList.GraphicRaycaster);

			if(foundUIBlockList == null) {
				return;
			}

			foundUIBlockList.RemoveGOsBlocking(uiBlockList.GOsBlocking);
			// An entry emptied by the removal is dropped: removing (R, [A]) from (R, [A, B])
			// leaves (R, [B]), and removing B next drops the entry.
			this._uiBlockLists.RemoveAll(x => x != null && x.GOsBlocking.NullOrEmptyGeneric());
        }

		public void AddBlockingGameObject(GameObject go) {
			if (go == null) {
				return;
			}

			UIBlockList uiBlockList = new UIBlockList();
			uiBlockList.GOsBlocking.Add(go);
			// AutoFix picks the object's nearest raycaster and switches on raycastTarget on its
			// Graphic in the scene. If no raycaster is found, the entry is keyed by null until
			// CleanBlockLists drops it.
			uiBlockList.AutoFix();
			this.AddUIBlockList(uiBlockList);
		}

		public void RemoveBlockingGameObject(GameObject go) {
			if(go == null) {
				return;
			}

			UIBlockList uiBlockList = new UIBlockList();
			uiBlockList.GOsBlocking.Add(go);
			// Running AutoFix again rebuilds the same raycaster key that AddBlockingGameObject
			// used, so the matching entry is found.
			uiBlockList.AutoFix();
			this.RemoveUIBlockList(uiBlockList);
		}

		public bool PointerOverBlockable(Vector2 positionPointer) {
			PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
			pointerEventData.position = positionPointer;

			// Each raycaster is cast on its own with a fresh result list, and only hits on that
			// entry's own objects count.
			foreach(UIBlockList uiBlockList in this._uiBlockLists) {
				if(uiBlockList == null || uiBlockList.GraphicRaycaster == null) {
					continue;
				}
				List<RaycastResult> raycastResults = new List<RaycastResult>();
				uiBlockList.GraphicRaycaster.Raycast(pointerEventData, raycastResults);

				foreach(GameObject go in uiBlockList.GOsBlocking) {
					if(raycastResults.Exists(x => x.gameObject == go)) {
						return true;
					}
				}
			}

			return false;
		}

		public bool PointerOverRegisteredRaycaster(Vector2 positionPointer) {
			PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
			pointerEventData.position = positionPointer;

			foreach(UIBlockList uiBlockList in this._uiBlockLists) {
				if(uiBlockList == null || uiBlockList.GraphicRaycaster == null) {
					continue;
				}
				List<RaycastResult> raycastResults = new List<RaycastResult>();
				uiBlockList.GraphicRaycaster.Raycast(pointerEventData, raycastResults);

				// Any hit under the raycaster counts here, whether or not the object is listed as
				// blocking.
				if(raycastResults.Count > 0) {
					return true;
				}
			}

			return false;
		}

		public static List<RaycastResult> Raycast(Vector2 positionPointer) {
			PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
			pointerEventData.position = positionPointer;

			List<RaycastResult> raycastResults = new List<RaycastResult>();
			// RaycastAll goes through every raycaster the EventSystem knows, registered or not.
			EventSystem.current.RaycastAll(pointerEventData, raycastResults);

			return raycastResults;
		}

		public static bool PointerOverAnyUI(Vector2 positionPointer) {
			return UIRaycaster.Raycast(positionPointer).Count > 0;
		}

		public static bool PointerOverUIElement(Graphic graphic, Vector2 positionPointer) {
			// Compares the Graphic found on each hit object with the given one.
			return UIRaycaster.Raycast(positionPointer).Exists(x => x.gameObject.GetComponent<Graphic>() == graphic);
		}

		public static bool PointerOverGameObject(GameObject go, Vector2 positionPointer) {
			return UIRaycaster.Raycast(positionPointer).Exists(x => x.gameObject == go);
		}
	}
}
