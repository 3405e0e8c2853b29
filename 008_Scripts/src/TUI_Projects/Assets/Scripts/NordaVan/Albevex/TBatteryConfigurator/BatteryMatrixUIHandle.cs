/*
 * Lets the user resize the battery matrix by dragging a handle. When the limits change, it
 * precomputes the world position of every possible cell. At drag start it projects those positions
 * to screen space. During the drag it picks the cell nearest the pointer and sets the row and
 * column counts from it. Whenever the matrix changes, the handle target moves to the last occupied
 * cell. HandleMatrixLimitsChanged must run first, because it builds _items. HandleUIDragStart must
 * precede HandleUIDrag so that the cached screen positions match the current camera.
 */
namespace NordaVan.Albevex.TBatteryConfigurator
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using NordaVan.TCore.TCamera;
    using NordaVan.TCoreUI.TUI.TComponents.UI;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class BatteryMatrixUIHandle : BatteryMatrix
    {
        /// <summary>
        /// One candidate cell: Indices.x is the zero-based row and Indices.y the zero-based column.
        /// ViewPosition and Distance are refreshed during a drag.
        /// </summary>
        private class Item
        {
            public Vector3 WorldPosition { get; set; }

            public Vector2 ViewPosition { get; set; }

            public float Distance { get; set; }

            public Vector2Int Indices { get; set; }

            public override string ToString()
            {
                return $"Indices: {Indices} WorldPosition: {WorldPosition} Distance: {Distance}";
            }

        }

        /// <summary>
        /// Sorts items by ascending Distance, placing null entries after non-null ones.
        /// </summary>
        private class ItemComparer : IComparer
        {
            #region Implementation of IComparer

            public int Compare(object x, object y)
            {
                Item itemX = x as Item;
                Item itemY = y as Item;

                if (itemX == null && itemX == null)
                {
                    return 0;
                }

                if (itemX == null)
                {
                    return 1;
                }

                if (itemY == null)
                {
                    return -1;
                }

                return itemX.Distance.CompareTo(itemY.Distance);
            }

            #endregion
        }

        #region Fields

        [SerializeField] private BatteryMatrixControl _batteryMatrixControl = default(BatteryMatrixControl);
        [SerializeField] private Transform _root = default(Transform);
        [SerializeField] private Transform _axisX = default(Transform);
        [SerializeField] private Transform _axisY = default(Transform);
        [SerializeField] private Transform _axisZ = default(Transform);
        [SerializeField] private Transform _transformHandleTarget = default(Transform);

        /// <summary>
        /// Built in row-major order, but HandleUIDrag sorts it by distance. Lookups therefore
        /// search by Indices rather than by array position.
        /// </summary>
        private Item[] _items;

        /// <summary>
        /// Offset from a cell position to the handle: half a battery width along the X axis, and
        /// one battery height along both the Y and Z axes, in scene units.
        /// </summary>
        private Vector3 _handleOffset;
        #endregion

        #region Overrides of BatteryMatrix

        protected override void HandleMatrixChanged(
            int rows,
            int columns,
            int rowLimit,
            int columnLimit,
            int batteryWidth,
            int batteryHeight,
            int gapWidth,
            int gapHeight,
            int groundDistance,
            int baseHeight)
        {
            if (_transformHandleTarget == null)
            {
                return;
            }

            // Looks up the top-right occupied cell (rows - 1, columns - 1). With zero rows or
            // columns nothing matches and the handle stays where it is.
            Item item = Array.Find(
                _items,
                x => x.Indices.x == (rows-1) && x.Indices.y == (columns-1));

            if (item == null)
            {
                return;
            }

            _transformHandleTarget.position = item.WorldPosition + _handleOffset;
        }

        protected override void HandleMatrixLimitsChanged(
            int rowLimit,
            int columnLimit,
            int batteryWidth,
            int batteryHeight,
            int gapWidth,
            int gapHeight,
            int groundDistance,
            int baseHeight)
        {
            // An empty or negative limit product leaves the previous items in place.
            if (_root == null || _axisX == null || _axisY == null || _axisZ == null || (rowLimit * columnLimit) <= 0)
            {
                return;
            }

            _items = new Item[rowLimit * columnLimit];

            Vector3 origin = _root.position;
            // Axis directions come from marker transforms relative to the root, so the grid
            // follows however the model is rotated.
            Vector3 axisX = (_axisX.position - _root.position).normalized;
            Vector3 axisY = (_axisY.position - _root.position).normalized;
            Vector3 axisZ = (_axisZ.position - _root.position).normalized;

            float offsetX = 0;
            float offsetY = 0;

            // Raises the origin past the ground distance, the base and one gap, converted with the
            // inherited MillimeterToMeter factor.
            origin.y += (groundDistance + baseHeight + gapHeight) * MillimeterToMeter;
            _handleOffset = axisX * ((batteryWidth / 2f) * MillimeterToMeter) + axisY * (batteryHeight * MillimeterToMeter) + axisZ * (batteryHeight * MillimeterToMeter);

            for (int i = 0; i < rowLimit; i++)
            {
                // The row offset before scaling is, for example, with height 200 and gap 10 at row
                // 1: 210 + 100 = 310.
                offsetY = i * (batteryHeight + gapHeight) * MillimeterToMeter;
                offsetY += (batteryHeight / 2) * MillimeterToMeter; // add half to center because pivot is at bottom

                for (int j = 0; j < columnLimit; j++)
                {
                    int index = i * columnLimit + j;
                    Item item = new Item();

                    offsetX = j * (batteryWidth + gapWidth) * MillimeterToMeter;

                    item.WorldPosition = origin + offsetX * axisX + offsetY * axisY;
                    item.Indices = new Vector2Int(i, j);

                    _items[index] = item;
                }
            }
        }

        #endregion

        #region UI

        public void HandleUIDragStart(UIHandle.EventData eventData)
        {
            // Screen positions are cached once per drag, using the camera that is active when the
            // drag starts.
            Camera camera = CameraManager.CurrentCamera;

            if (camera == null)
            {
                return;
            }

            foreach(Item item in _items)
            {
                item.Distance = float.MaxValue;
                // Projects the handle point rather than the cell point, so the pointer is compared
                // against where the handle would sit.
                item.ViewPosition = camera.WorldToScreenPoint(item.WorldPosition + _handleOffset);
            }
        }

        public void HandleUIDrag(UIHandle.EventData eventData)
        {
            if (_items == null || _items.Length == 0 || _batteryMatrixControl == null)
            {
                return;
            }

            Vector2 dragPosition = eventData.PointerEventData.position;

            foreach (Item item in _items)
            {
                // Squared distance gives the same ordering as true distance without a square root.
                item.Distance = (item.ViewPosition - dragPosition).sqrMagnitude;
            }

            Array.Sort(_items, new ItemComparer());

            Item itemFirst = _items[0];

            // The nearest cell's zero-based indices become counts; for example, Indices (2, 4)
            // sets 3 rows and 5 columns.
            _batteryMatrixControl.SetBatterySystemMatrix(itemFirst.Indices.x + 1, itemFirst.Indices.y + 1);
        }

        #endregion
    }
}
