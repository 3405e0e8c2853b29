/*
 * Pairs one GraphicRaycaster with the GameObjects whose raycast hits under it count as blocking.
 * Validate checks that setup. AutoFix fills in a missing raycaster and switches on raycast
 * targets. The add and remove methods merge or subtract objects, and CleanGOsBlocking drops
 * destroyed entries. UIRaycaster uses the copy constructor, AutoFix and the list methods when it
 * registers objects.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCore.TUI {
	[System.Serializable]
	public class UIBlockList {
		public GraphicRaycaster GraphicRaycaster { get; private set; }
		public List<GameObject> GOsBlocking { get; private set; }

		public UIBlockList() {
			this.GraphicRaycaster = null;
			this.GOsBlocking = new List<GameObject>();
		}

		/// <summary>
		/// Keeps the caller's list itself rather than a copy, so later changes the caller makes to
		/// that list show up here.
		/// </summary>
		public UIBlockList(GraphicRaycaster raycaster, List<GameObject> gos) {
			this.GraphicRaycaster = raycaster;
			this.GOsBlocking = gos;
		}

		/// <summary>
		/// Copies the list so the two instances can gain or lose objects independently, while the
		/// GameObjects themselves stay shared.
		/// </summary>
		public UIBlockList(UIBlockList blockList) {
			this.GraphicRaycaster = blockList.GraphicRaycaster;
			this.GOsBlocking = new List<GameObject>(blockList.GOsBlocking);
		}

		/// <summary>
		/// Stops at the first failed check, logs a warning and returns false; true needs a
		/// raycaster, a non-empty list and a raycast-target Graphic on every object.
		/// </summary>
		public bool Validate() {
			if(this.GraphicRaycaster == null) {
				Debug.LogWarning("[UIBlockList.Validate] invalid: no GraphicRaycaster set");
				return false;
			}

			if(this.GOsBlocking == null || this.GOsBlocking.Count == 0) {
				Debug.LogWarning("[UIBlockList.Validate] invalid: no objects");
				return false;
			}

			foreach(GameObject go in this.GOsBlocking) {
				Graphic graphic = go.GetComponent<Graphic>();

				if(graphic == null || graphic.raycastTarget == false) {
					Debug.LogWarning("[UIBlockList.Validate] invalid: no Graphic component on " + go.name + " or does not have [x] Raycast Target");
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Skips objects already present, so [A, B] plus [B, C] gives [A, B, C]; a null argument or
		/// a null own list changes nothing.
		/// </summary>
		public void AddGOsBlocking(ICollection<GameObject> gos) {
			if (gos == null || this.GOsBlocking == null) {
				return;
			}

			foreach(GameObject go in gos) {
				if(this.GOsBlocking.Contains(go) == false) {
					this.GOsBlocking.Add(go);
				}
			}
		}

		public void RemoveGOsBlocking(ICollection<GameObject> gos) {
			if (gos == null || this.GOsBlocking.NullOrEmptyGeneric()) {
				return;
			}

			// List.Remove drops only the first match of each given object and ignores objects that
			// are not in the list.
			foreach(GameObject go in gos) {
				this.GOsBlocking.Remove(go);
			}
		}

		public void AutoFix() {
			// fix GraphicRaycaster
			if(this.GraphicRaycaster == null) {
				// Takes the raycaster of the first object, in list order, that has one on itself
				// or on an ancestor.
				foreach(GameObject go in this.GOsBlocking) {
					this.GraphicRaycaster = go.GetComponent<GraphicRaycaster>();
					if (this.GraphicRaycaster == null) {
						this.GraphicRaycaster = go.transform.GetComponentInParent<GraphicRaycaster>();
					}

					// found one, break out
					if (this.GraphicRaycaster != null) {
						break;
					}
				}
			}

			// fix Graphic.raycastTarget
			foreach(GameObject go in this.GOsBlocking) {
				Graphic graphic = go.GetComponent<Graphic>();

				if(graphic != null && graphic.raycastTarget == false) {
					graphic.raycastTarget = true;
				}
			}
		}

		public void CleanGOsBlocking() {
			if(this.GOsBlocking == null) {
				return;
			}

			// Unity's == treats destroyed objects as null, so these are removed as well.
			this.GOsBlocking.RemoveAll(x => x == null);
		}
	}
}
