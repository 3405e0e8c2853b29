/*
 * Keeps a registry of transforms parented under one transform, sorted by an integer Order. Their
 * sibling order in the hierarchy is kept in step with that registry. AddItem reparents the
 * transform, re-sorts the list and rebuilds the sibling order. RemoveItem destroys the registered
 * GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProductCanvas : MonoBehaviour
{

    [SerializeField]
    private Transform _parent;

    public class Item : System.IComparable
    {
        public Transform Transform {
            get; set;
        }

        public int Order {
            get; set;
        }

        /// <summary>
        /// A null argument compares as greater, so this item sorts before it. Any non-Item argument
        /// makes the cast throw.
        /// </summary>
        public int CompareTo(object obj) {

            if (obj == null)
                return -1;

            return Order.CompareTo(((Item)obj).Order);
        }
    }

    private List<Item> _items = new List<Item>();

    /// <summary>
    /// int.MaxValue places the transform after all explicitly ordered ones. List.Sort is unstable,
    /// so items with equal Order have no guaranteed relative order.
    /// </summary>
    public void Add(Transform t) {
        AddItem(t, int.MaxValue);
    }

    public void AddItem(Transform t, int order) {

        if (t == null)
            return;

        var itemsTmp = _items;
        var parentTmp = _parent;

        if ( itemsTmp == null )
            return;

        // A transform already registered is ignored and keeps its first Order.
        if (itemsTmp.Exists(x => x.Transform == t))
            return;

        itemsTmp.Add(new Item() {
            Transform = t,
            Order = order
        } );

        // Passing false keeps the transform's local position, rotation and scale.
        t.SetParent(parentTmp, false);

        // Entries whose transform has been destroyed are dropped before sorting; SetAsLastSibling
        // on them would fail.
        itemsTmp.RemoveAll(x => x == null || x.Transform == null);
        itemsTmp.Sort();

        // Moving each transform to last place in ascending order leaves them in Order sequence at
        // the end of the parent's children.
        foreach (var item in itemsTmp) {
            item.Transform.SetAsLastSibling();
        }
    }

    public void RemoveItem(Transform t) {

        if (t == null)
            return;

        var itemsTmp = _items;
        if (itemsTmp == null)
            return;

        var item = itemsTmp.Find(x => x.Transform == t);
        if (item != null) {
            Destroy(item.Transform.gameObject);
            itemsTmp.Remove(item);
        }
    }
}
