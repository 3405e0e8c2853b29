/*
 * Builds a carousel of clickable items. For each item it places an empty point on a circle under a
 * rotating base, and it creates a UI button that targets that point. The button shows the item's
 * image and title and loads the item's product when clicked. A shared curve fades the buttons with
 * distance from the camera, and on destroy the item sprites are unloaded from the resource
 * manager.
 */
namespace NordaVan.Albevex
{
    using Cinemachine;
    using global::Albevex.Resource;
    using global::Albevex.Resource.Tier1;
    using System.Linq;
    using TCore;
    using TCore.TCamera;
    using TCore.TUtilities;
    using TStatic = global::NordaVan.TCore.TUtilities.TStatic;
    using TCoreUI.TUI;
    using UnityEngine;
    using UnityEngine.Events;

    public class CreateObjectCarrousel : MonoBehaviour
    {
        [SerializeField]
        private float _circleRadius = 1.5f;
        [SerializeField]
        private GameObject _prefabClickObject;
        [SerializeField]
        private Canvas _clickObjectParent;
        [SerializeField]
        private Transform _rotationBase;

        private CarrouselItem[] _objects;

        /// <summary>
        /// A null array is ignored and keeps earlier items. Calling this again adds another set of
        /// buttons and points, because nothing is cleared.
        /// </summary>
        public void Initialize(CarrouselItem[] objects)
        {
            if (objects == null)
            {
                return;
            }

            _objects = objects;
            CalculateCircle();
            _clickObjectParent.worldCamera = CameraManager.CurrentCamera;
        }

        private void CalculateCircle()
        {
            int count = _objects.Length;

            if (count == 0)
            {
                return;
            }
            float angle = 360f / count;
            // With 4 items, radius 1.5 and camera distance 5: angle = 90°, start = 5 - (1.5 -
            // 0.375) = 3.875 and end = 5 + 2.25 = 7.25. Buttons stay fully opaque up to 3.875 and
            // fade to 0 at 7.25.
            float start = CameraManager.CurrentCameraController.Distance - (_circleRadius - (_circleRadius / count));
            float end = CameraManager.CurrentCameraController.Distance + _circleRadius * 1.5f;

            // One curve instance is assigned to every button, so all buttons share it.
            AnimationCurve testCurve = new AnimationCurve(new Keyframe(0.0f, 1.0f), new Keyframe(start, 1.0f), new Keyframe(end, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f));
            for (int i = 0; i < count; i++)
            {
                CarrouselItem curCarrouselObject = _objects[i];

                GameObject curClickObject = Instantiate(_prefabClickObject, _clickObjectParent.transform, false);

                UIAlphaCalculator curButtonAlphaCalculator = curClickObject.GetComponent<UIAlphaCalculator>();
                if (curButtonAlphaCalculator != null)
                {
                    curButtonAlphaCalculator._animationCurveDistanceFade = testCurve;
                }

                GameObject temp = new GameObject("Link" + i);
                temp.transform.SetParent(_rotationBase, false);
                // Point i lies on the XZ plane at angle 360/count * i, scaled by the radius; for
                // example, i = 1 of 4 gives about (0, 0, 1.5).
                temp.transform.localPosition = CalculatePositionOfPoint(angle * i) * _circleRadius;

                CarrouselButton curButton = curClickObject.GetComponentInChildren<CarrouselButton>();

                if (curButton != null)
                {
                    curButton.SetTarget(temp.transform);
                    curButton.SetSprite(curCarrouselObject.Image);
                    curButton.SetTextOrID(curCarrouselObject.Title);
                    // curCarrouselObject is declared inside the loop, so each lambda captures its
                    // own item rather than the last one.
                    curButton.onClick.AddListener(() => { OnClickObjectClicked(curCarrouselObject.Type); });
                }
            }
            // Turning the base 90° around Y after placement rotates all the points at once.
            _rotationBase.Rotate(new Vector3(0, 1, 0), 90);
        }

        private Vector3 CalculatePositionOfPoint(float arc)
        {
            float angle = arc * Mathf.Deg2Rad;
            return new Vector3(Mathf.Cos(angle), 0.0f, Mathf.Sin(angle));
        }

        private void OnClickObjectClicked(EProductType type)
        {
            SceneStackInterface.LoadProductStatic(type);
        }

        private void OnDestroy()
        {
            // Unloading is skipped when no resource manager instance exists or there are no items.
            if (ResourceManager.InstanceQuery == null ||TStatic.DotNetHelper.NullOrEmpty(_objects))
            {
                return;
            }
            ResourceManager.Instance.UnloadSprites(_objects.Select(x => x.ImagePath).ToArray());
        }
    }
}
