/*
 * Lays out a grid of pack objects, with columns along the root-to-X direction and rows along the
 * root-to-Y direction, starting above the ground distance, base height and one gap. The grid holds
 * one row fewer than the model's row limit. The model's row count is reduced by one in the same
 * way before visibility is set, so both hooks index the same flat array.
 */
using NordaVan.Albevex.SalesApp;
using UnityEngine;

namespace NordaVan.Albevex.TBatteryConfigurator
{
	public class BatteryMatrixAC1Packs : BatteryMatrix
	{

		[SerializeField]
		private GameObject _prefab;
		[SerializeField]
		private Transform _root;
		[SerializeField]
		private Transform _axisX;
		[SerializeField]
		private Transform _axisY;

		private GameObject[] _instances;
		/// <summary>
		/// Grid size of _instances as x columns by y rows.
		/// </summary>
		private Vector2Int _instancesDimension;

		public GameObject[] Instances
		{
			get { return _instances; }
		}


		public Vector2Int InstancesDimension
		{
			get { return _instancesDimension; }
		}

		protected override void HandleMatrixLimitsChanged(int rowLimit, int columnLimit, int batteryWidth, int batteryHeight, int gapWidth, int gapHeight, int groundDistance, int baseHeight)
		{
			// A row limit of 5 with 3 columns yields a 4 by 3 grid, so 12 objects.
			rowLimit--;
			bool reuse = _instances != null && rowLimit * columnLimit == _instances.Length;
			if (_prefab == null || _root == null || _axisX == null || _axisY == null)
				return;
			if (rowLimit * columnLimit <= 0)
				return;

			if (_instances != null && !reuse)
				foreach (var inst in _instances)
					if (inst != null)
						Destroy(inst);
			if (!reuse)
				_instances = new GameObject[rowLimit * columnLimit];
			_instancesDimension.x = columnLimit;
			_instancesDimension.y = rowLimit;

			// Calculate bounds and start position
			Vector3 rootPosition = _root.position;
			Vector3 axisDirX = (_axisX.position - _root.position).normalized;
			Vector3 axisDirY = (_axisY.position - _root.position).normalized;
			var offsetX = 0f;
			var offsetY = 0f;

			// The lift is added to world Y, while row spacing below follows the Y axis direction.
			rootPosition.y += (groundDistance + baseHeight + gapHeight) * MillimeterToMeter;
			for (int r = 0; r < rowLimit; r++)
			{
				offsetY = r * (batteryHeight + gapHeight) * MillimeterToMeter;
				for (int c = 0; c < columnLimit; c++)
				{
					// Row-major index: row 2, column 1 with 3 columns gives 2 × 3 + 1 = 7.
					int i = r * columnLimit + c;
					var instance = reuse ? _instances[i] : Instantiate(_prefab, _root);
					if (!reuse)
					{
						_instances[i] = instance;
						instance.name += "_" + r + "x" + c;
						instance.SetActive(false);
					}

					offsetX = c * (batteryWidth + gapWidth) * MillimeterToMeter;
					instance.transform.position = rootPosition + offsetX * axisDirX + offsetY * axisDirY;
				}
			}
		}

		protected override void HandleMatrixChanged(int rows, int columns, int rowLimit, int columnLimit, int batteryWidth, int batteryHeight, int gapWidth, int gapHeight, int groundDistance, int baseHeight)
		{
			if (_instances == null)
				return;

			rowLimit--;
			// A row count of 3 shows pack rows 0 and 1 only.
			rows--;

			// Skips toggling when the array is smaller than the requested grid.
			if (columnLimit * rowLimit > _instances.Length)
				return;

			for (int r = 0; r < rowLimit; r++)
				for (int c = 0; c < columnLimit; c++)
				{
					int i = r * columnLimit + c;
					_instances[i].SetActive(c < columns && r < rows);
				}

		}
	}
}
