/*
 * Holds an inspector-set list of transforms with orders. It registers them with the scene's
 * ProductCanvas on Start and removes them on OnDestroy, which destroys their GameObjects.
 */
using UnityEngine;

public class ProductCanvasAdd : MonoBehaviour
{

    [System.Serializable]
    private class Item
    {
        [SerializeField]
        private Transform _transform;

        [SerializeField]
        private int _order;

        public Transform Transform {
            get { return _transform; }
        }

        public int Order {
            get { return _order; }
        }
    }

    [SerializeField]
    private Item[] _items;

    private ProductCanvas _productCanvasCache;
    /// <summary>
    /// Caches the found canvas. While none is found, each access searches the scene again.
    /// </summary>
    public ProductCanvas ProductCanvas {
        get {

            if (_productCanvasCache == null) {
                _productCanvasCache = FindObjectOfType<ProductCanvas>();
            }

            return _productCanvasCache;
        }
    }

    // Use this for initialization
    void Start() {

        if (ProductCanvas == null)
            return;

        foreach (var item in _items) {
            // AddItem ignores null transforms and transforms already registered.
            ProductCanvas.AddItem(item.Transform, item.Order);
        }

    }

    void OnDestroy() {

        if (ProductCanvas == null)
            return;

        foreach (var item in _items) {
            // RemoveItem destroys each transform's GameObject as well as unregistering it.
            ProductCanvas.RemoveItem(item.Transform);
        }
    }

}
