using UnityEngine;

namespace NordaVan.TCoreContent.TCamera.TCameraNavMeshAgent
{ 
  /// <summary>
  /// Pushes non-kinematic rigidbodies sideways when a CharacterController on this GameObject runs
  /// into them.
  /// </summary>
  public class NavMeshAgentCollider : MonoBehaviour
  {
    private void OnControllerColliderHit( ControllerColliderHit hit )
    {
      var body = hit.collider.attachedRigidbody;

      // no rigidbody
      if ( body == null || body.isKinematic )
        return;

      // We dont want to push objects below us
      if ( hit.moveDirection.y < -0.3f )
        return;

      // Calculate push direction from move direction,
      // we only push objects to the sides never up and down
      Vector3 pushDir = new Vector3( hit.moveDirection.x, 0, hit.moveDirection.z );

      // If you know how fast your character is trying to move,
      // then you can also multiply the push velocity by that.
      body.velocity = pushDir * 2f;
    } /* end of method OnControllerColliderHit */

  } /* end of class NavMeshAgentCollider */

} /* end of namespace NordaVan.TCoreContent.TCamera.TCameraNavMeshAgent */
