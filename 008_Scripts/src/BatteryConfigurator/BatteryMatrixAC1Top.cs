using NordaVan.Albevex.SalesApp;
using UnityEngine;

namespace NordaVan.Albevex.TBatteryConfigurator
{
	/// <summary>
	/// Places one top object per column. Its height follows the current row count.
	/// </summary>
	public class BatteryMatrixAC1Top : BatteryMatrix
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

		public GameObject[] Instances
		{
			get { return _instances; }
		}

		protected override void HandleMatrixLimitsChanged(int rowLimit, int columnLimit, int batteryWidth, int batteryHeight, int gapWidth, int gapHeight, int groundDistance, int baseHeight)
		{
			if (_prefab == null || _root == null || _axisX == null || columnLimit <= 0)
				return;
			// With the same column count, objects only move along X and keep their current Y,
			// which HandleMatrixChanged owns.
			if (_instances != null && columnLimit == _instances.Length)
			{
				var currentDir = (_axisX.position - _root.position).normalized;
				for (int i = 0; i < columnLimit; i++)
				{
					var current = _instances[i].transform.position;
					var pos = _root.position + i * (batteryWidth + gapWidth) * MillimeterToMeter * currentDir;
					pos.y = current.y;
					_instances[i].transform.position = pos;
				}
				return;
			}

			if (_instances != null)
				foreach (var inst in _instances)
					if (inst != null)
						Destroy(inst);
			// New objects are placed at root height, and HandleMatrixChanged sets their Y
			// afterwards.
			_instances = new GameObject[columnLimit];

			var rootPosition = _root.position;
			var axisDir = (_axisX.position - _root.position).normalized;
			var offset = 0f;

			for (int i = 0; i < columnLimit; i++)
			{
				var instance = Instantiate(_prefab, _root);
				_instances[i] = instance;
				offset = i * (batteryWidth + gapWidth) * MillimeterToMeter;
				instance.name += "_" + i;
				instance.SetActive(false);
				instance.transform.position = rootPosition + offset * axisDir;
			}
		}

		protected override void HandleMatrixChanged(
			int rows, int columns, int rowLimit, int columnLimit,
			int batteryWidth, int batteryHeight, int gapWidth, int gapHeight,
			int groundDistance, int baseHeight)
		{
			if (_instances == null || _axisX == null || _axisY == null)
				return;

			// rows is the COUNT. Subtract 1 to treat it as an offset.
			rows = Mathf.Max(0, rows - 1);

			// 1. Direction of the vertical axis (in case the model is rotated)
			Vector3 axisDirY = (_axisY.position - _root.position).normalized;

			// 2. Calculate the vertical translation
			// This moves the row up from the ground by the offset amounts
			float rowOffset = rows * (batteryHeight + gapHeight) * MillimeterToMeter;

			// 3. Final world Y position: 
			// Root + Ground + Base + Gap + (Row offset along the rotation axis)
			float targetWorldY = _root.position.y +
								 ((groundDistance + baseHeight + gapHeight) * MillimeterToMeter) +
								 (rowOffset * axisDirY.y);

			// 4. Update instances
			if (columnLimit > _instances.Length)
				return;

			// Columns at or beyond the active count are hidden but still repositioned.
			for (int i = 0; i < columnLimit; i++)
			{
				var instance = _instances[i];

				// Visibility (Disable if not within the active column count)
				instance.SetActive(i < columns);

				// Position Update
				var pos = instance.transform.position;
				// Only world Y changes here, and only the Y part of the row offset counts. For
				// example, 3 rows of 500 mm with a 20 mm gap give a 1.04 m offset. With ground 100
				// and base 80, Y becomes root + 0.2 + 1.04*axisDirY.y.
				pos.y = targetWorldY;
				instance.transform.position = pos;
			}
		}
	}
}
