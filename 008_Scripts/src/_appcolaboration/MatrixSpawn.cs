/*
 * On start, fills a grid of prefab copies under _root, spaced by the offsets from _root to the two
 * axis transforms.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.Albevex
{
    public class MatrixSpawn : MonoBehaviour
    {
        [SerializeField]
        GameObject _prefab;
        [SerializeField]
        Transform _root;
        [SerializeField]
        Transform _axisX;
        [SerializeField]
        Transform _axisY;
        [SerializeField]
        int _rows;
        [SerializeField]
        int _cols;

        // Start is called before the first frame update
        void Start()
        {
            // Columns run along the X axis offset and rows along the Y axis offset.
            CreateInstances(_cols, _rows);
        }

        void CreateInstances(int n, int m)
        {
            // A zero count in either direction, or a missing prefab or root, creates nothing.
            if (_prefab == null || _root == null || n * m <= 0) { return; }

            Vector3 p = _root.position;
            Vector3 px = (_axisX.position - _root.position);
            Vector3 py = (_axisY.position - _root.position);
            for (int j = 0; j < m; j++)
            {
                for (int i = 0; i < n; i++)
                {
                    GameObject instance = Instantiate(_prefab, _root);
                    instance.name += "_"+i+"x"+j;
                    // Root at the origin, _axisX at (2,0,0) and _axisY at (0,0,3) place instance
                    // i=1, j=2, named with suffix "_1x2", at world position (2,0,6).
                    instance.transform.position = p + i * px + j * py;
                }
            }
        }
    }
}
