/*
 * Collects one selection per material slot of each Renderer on the configured GameObject and,
 * optionally, on all its descendants. The hierarchy is walked breadth-first with a queue. Each
 * entry pairs the shared material with a MaterialAccessBase for that renderer and slot index.
 */
using System.Collections.Generic;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TObject.TMaterials;
using UnityEngine;

namespace NordaVan.TCoreContent.TObject.TMaterial
{
	public class MaterialSelecterGameObject : MaterialSelecter
	{
		#region Editor
		[SerializeField]
		private GameObject _gameObject;

		[SerializeField]
		private bool _includeChildren = true;
		[SerializeField]
		private bool _includeInactive = true;
		#endregion

		#region TMaterialSelecter
		public override MaterialSelection[] Select()
		{
			if (_gameObject == null)
			{
				// Returns an empty array rather than null when no object is assigned.
				return new MaterialSelection[0];
			}

			List< MaterialSelection > materials = new List< MaterialSelection >();
			IterateChildren(_gameObject, _includeChildren, materials, _includeInactive);

			return materials.ToArray();
		}

		private static void IterateChildren(GameObject go, bool includeChildren, List< MaterialSelection > selection, bool includeInactive)
		{
			Queue< GameObject > gameObjects = new Queue< GameObject >();
			gameObjects.Enqueue(go);

			GameObject t = null;
			while (gameObjects.Count > 0)
			{
				t = gameObjects.Dequeue();
				CollectMaterials(t, selection, includeInactive);

				// Children are queued even when their parent was skipped as inactive. With
				// includeInactive false, active children of an inactive parent still contribute,
				// because only activeSelf is checked.
				if (includeChildren)
				{
					foreach (Transform transformChild in t.transform)
					{
						gameObjects.Enqueue(transformChild.gameObject);
					}
				}
			}
		}

		private static void CollectMaterials(GameObject go, List< MaterialSelection > selection, bool includeInactive)
		{
			if (go == null || selection == null || (!includeInactive && !go.activeSelf))
			{
				return;
			}

			Renderer renderer = go.GetComponent< Renderer >();
			if (renderer != null && renderer.sharedMaterials != null)
			{
				// A renderer with two shared materials yields two entries, for slot indices 0 and
				// 1, in slot order.
				for (int i = 0; i < renderer.sharedMaterials.Length; i++)
				{
					selection.Add( new MaterialSelection( renderer.sharedMaterials[ i ], new MaterialAccessBase( renderer, i ) ) );
				}
			}
		}
		#endregion
	}
}
