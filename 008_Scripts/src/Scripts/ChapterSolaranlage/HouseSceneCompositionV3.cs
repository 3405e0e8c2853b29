/*
 * At Start, sets the sortingOrder of every Renderer found on each group's GameObjects and their
 * children to the group's base value plus offset. For example, Geometry with offset -10 gives
 * 1990, and a renderer reached from two groups keeps the later group's order.
 */
using System;
using System.Collections.Generic;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

public class HouseSceneCompositionV3 : MonoBehaviour
{
    enum RenderQueue
    {
        Background = 1000,
        Geometry = 2000,
        AlphaTest = 2450,
        Transparent = 3000,
        Overlay = 4000
    }

    [SerializeField]
    private MeshRendererOrder[] _meshRendererOrder;

    private void Start()
    {
        if (DotNetHelper.NullOrEmptyGeneric(_meshRendererOrder))
            return;
        foreach (MeshRendererOrder order in _meshRendererOrder)
        {
            // Renderers builds a new array on every read, so it is read only once per group.
            Renderer[] renderers = order.Renderers;
            if (DotNetHelper.NullOrEmptyGeneric(renderers))
                continue;
            int targetOrder = (int) order.Queue + order.OrderOffset;
            foreach (Renderer renderer in renderers)
            {
                if (renderer == null)
                    continue;
                renderer.sortingOrder = targetOrder;
            }
        }
    }

    [Serializable]
    private struct MeshRendererOrder
    {
        [SerializeField]
        private RenderQueue _baseQueue;

        [SerializeField]
        private int _orderOffset;

        [SerializeField]
        private GameObject[] _gos;

        public RenderQueue Queue
        {
            get { return _baseQueue; }
        }

        public int OrderOffset
        {
            get { return _orderOffset; }
        }

        public Renderer[] Renderers
        {
            get
            {
                // Returns null when no GameObjects are listed, and Start skips that like an empty
                // array.
                if (DotNetHelper.NullOrEmpty(_gos))
                    return null;
                List<Renderer> list = new List<Renderer>();
                foreach (GameObject go in _gos)
                {
                    if (go == null)
                        continue;
                    // Passing true includes renderers on inactive children, so objects enabled
                    // later already carry the order set here.
                    list.AddRange(go.GetComponentsInChildren<Renderer>(true));
                }

                // A renderer under two listed GameObjects appears twice and simply receives the
                // same order twice.
                return list.ToArray();
            }
        }
    }
}
