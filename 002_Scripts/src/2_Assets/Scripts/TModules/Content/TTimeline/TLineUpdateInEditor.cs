/*
 * Empty edit-mode component that forces a PlayableDirector onto its GameObject.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace NordaVan.TCoreContent.TTimeline
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(PlayableDirector))]
	public class TimelineUpdateInEditor : MonoBehaviour
	{
	}
}
