/*
 * At Start, sets the sortingOrder of every listed renderer to its group's base value plus the
 * group's offset; empty groups and null renderers are skipped.
 */
using System;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

public class HouseSceneCompositionV2 : MonoBehaviour
{
    enum RenderQueue
    {
        /// <summary>
        /// These values match Unity's built-in render queue numbers, but here they serve only as
        /// sortingOrder bases.
        /// </summary>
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
            if (DotNetHelper.NullOrEmptyGeneric(order.Renderers))
                continue;
            // For example, Transparent with offset 5 gives 3005; a renderer listed in two groups
            // keeps the order from the later group.
            int targetOrder = (int) order.Queue + order.OrderOffset;
            foreach (Renderer renderer in order.Renderers)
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
        private Renderer[] _renderers;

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
            get { return _renderers; }
        }
    }
}
