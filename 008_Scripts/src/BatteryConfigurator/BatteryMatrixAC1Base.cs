/*
 * Lays out one row of base objects, one per column up to the column limit, along the direction
 * from the root to the X axis marker. Only as many objects as the model's column count are shown.
 */
using NordaVan.Albevex.SalesApp;
using UnityEngine;

namespace NordaVan.Albevex.TBatteryConfigurator
{
	public class BatteryMatrixAC1Base : BatteryMatrix
	{

		[SerializeField]
		private GameObject _prefab;
		[SerializeField]
		private Transform _root;
		[SerializeField]
		private Transform _axisX;

		private GameObject[] _instances;

		public GameObject[] Instances
		{
			get { return _instances; }
		}

		protected override void HandleMatrixChanged(int rows, int columns, int rowLimit, int columnLimit, int batteryWidth, int batteryHeight, int gapWidth, int gapHeight, int groundDistance, int baseHeight)
		{
			if (_instances == null)
				return;

			// If the limit grew before the objects were rebuilt, nothing is toggled.
			if (columnLimit > _instances.Length)
				return;
			for (int i = 0; i < columnLimit; i++)
				_instances[i].SetActive(i < columns);
		}

		protected override void HandleMatrixLimitsChanged(int rowLimit, int columnLimit, int batteryWidth, int batteryHeight, int gapWidth, int gapHeight, int groundDistance, int baseHeight)
		{
			if (_prefab == null || _root == null || _axisX == null || columnLimit <= 0)
				return;
			// When the limit is unchanged, the existing objects are kept and only repositioned;
			// otherwise they are destroyed and rebuilt, starting hidden.
			var reuse = _instances != null && columnLimit == _instances.Length;

			if (_instances != null && !reuse)
				foreach (var inst in _instances)
					if (inst != null)
						Destroy(inst);
			if (!reuse)
				_instances = new GameObject[columnLimit];

			var rootPosition = _root.position;
			var axisDir = (_axisX.position - _root.position).normalized;
			var offset = 0f;

			rootPosition.y += groundDistance * MillimeterToMeter;
			for (int i = 0; i < columnLimit; i++)
			{
				var instance = reuse ? _instances[i] : Instantiate(_prefab, _root);
				_instances[i] = instance;
				// Spacing is battery width plus gap, e.g. 600 and 20 put column 2 at 2 × 620 ×
				// 0.001 = 1.24 along the axis.
				offset = i * (batteryWidth + gapWidth) * MillimeterToMeter;
				if (!reuse)
				{
					instance.name += "_" + i;
					instance.SetActive(false);
				}
				instance.transform.position = rootPosition + offset * axisDir;
			}
		}
	}
}
