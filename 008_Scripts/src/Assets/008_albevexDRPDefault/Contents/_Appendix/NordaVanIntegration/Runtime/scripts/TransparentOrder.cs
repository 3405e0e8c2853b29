/*
 * Each frame, writes renderQueue to this renderer's own material instance, which fixes its draw
 * order.
 */
using UnityEngine;


[RequireComponent(typeof(Renderer))]
public class TransparentOrder : MonoBehaviour
{
    public int renderQueue;

    void Update()
    {
        GetComponent<Renderer>().material.renderQueue = renderQueue;
    }
}
