/*
 * Holds an ID string set in the inspector, "unset" by default, and exposes it read-only.
 */
using UnityEngine;


public class TrackingId : MonoBehaviour
{
    [SerializeField]
    private string id = "unset";


    public string Id
    {
        get { return id;}
    }
    
}
