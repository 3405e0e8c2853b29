/*
 * Holds the camera's input sensitivity for pan on X and Y, rotate on X and Y, and zoom, as a
 * serialized settings object with an ID. Each axis has a base value and a multiplier ("Modify"),
 * and the matching *Result property returns their product. Setting a multiplier raises that axis's
 * Action<float> only when the stored value actually changes. PanModify and RotateModify set both
 * the X and Y multipliers at once. The six *Modifiable flags are only exposed for reading, and
 * their values come from their serialized fields, which default to true.
 */
using UnityEngine;

namespace NordaVan.TCore.TCamera
{
    [System.Serializable]
    public class CameraInputSensitivity
    {
        /// <summary>
        /// Read-only from code: the value comes only from the serialized _id field.
        /// </summary>
        public string ID
        {
            get
            {
                return _id;
            }
        }
        [SerializeField]
        private string _id;
        [SerializeField]
        private float _fPanX, _fPanY;
        [SerializeField]
        private float _fRotateX, _fRotateY;
        [SerializeField]
        private float _fZoom;
        /// <summary>
        /// Multipliers applied on top of the base values. The property setters below keep them in
        /// sync with the change notifications, so code should write them through those properties
        /// rather than the fields.
        /// </summary>
        [SerializeField]
        private float _fPanXModify, _fPanYModify;
        [SerializeField]
        private float _fRotateXModify, _fRotateYModify;
        [SerializeField]
        private float _fZoomModify;

        /// <summary>
        /// None of the Modify setters in this class consult these flags. They are only reported
        /// through the read-only properties further down.
        /// </summary>
        [SerializeField]
        private bool _bPanModifiable = true;
        [SerializeField]
        private bool _bRotateModifiable = true;
        [SerializeField]
        private bool _bZoomModifiable = true;
        [SerializeField]
        private bool _bPanInvertModifiable = true;
        [SerializeField]
        private bool _bRotateInvertModifiable = true;
        [SerializeField]
        private bool _bZoomInvertModifiable = true;

        public float PanX
        {
            get
            {
                return _fPanX;
            }
            set
            {
                _fPanX = value;
            }
        }
        public float PanY
        {
            get
            {
                return _fPanY;
            }
            set
            {
                _fPanY = value;
            }
        }
        public float RotateX
        {
            get
            {
                return _fRotateX;
            }
            set
            {
                _fRotateX = value;
            }
        }
        public float RotateY
        {
            get
            {
                return _fRotateY;
            }
            set
            {
                _fRotateY = value;
            }
        }
        public float Zoom
        {
            get
            {
                return _fZoom;
            }
            set
            {
                _fZoom = value;
            }
        }

        /// <summary>
        /// Effective pan on X is the base times the multiplier, e.g. PanX 2 with PanXModify 0.5
        /// gives 1. The multiplier is read through the property, which returns the same stored
        /// field.
        /// </summary>
        public float PanXResult
        {
            get
            {
                return _fPanX * PanXModify;
            }
        }
        public float PanYResult
        {
            get
            {
                return _fPanY * PanYModify;
            }
        }
        public float RotateXResult
        {
            get
            {
                return _fRotateX * RotateXModify;
            }
        }
        public float RotateYResult
        {
            get
            {
                return _fRotateY * RotateYModify;
            }
        }
        public float ZoomResult
        {
            get
            {
                return _fZoom * ZoomModify;
            }
        }

        public float PanXModify
        {
            get
            {
                return _fPanXModify;
            }
            set
            {
                // Exact float comparison. Assigning the value already held skips both the store
                // and the notification, so repeated identical writes raise nothing.
                if (value == _fPanXModify)
                    return;

                _fPanXModify = value;

                // The delegate is null while nothing is subscribed, so it is checked before it is
                // invoked with the new multiplier.
                if (PanXModifyChanged != null)
                    PanXModifyChanged(_fPanXModify);
            }
        }
        public float PanYModify
        {
            get
            {
                return _fPanYModify;
            }
            set
            {
                if (value == _fPanYModify)
                    return;

                _fPanYModify = value;

                if (PanYModifyChanged != null)
                    PanYModifyChanged(_fPanYModify);
            }
        }
        public float RotateXModify
        {
            get
            {
                return _fRotateXModify;
            }
            set
            {
                if (value == _fRotateXModify)
                    return;

                _fRotateXModify = value;

                if (RotateXModifyChanged != null)
                    RotateXModifyChanged(_fRotateXModify);
            }
        }
        public float RotateYModify
        {
            get
            {
                return _fRotateYModify;
            }
            set
            {
                if (value == _fRotateYModify)
                    return;

                _fRotateYModify = value;

                if (RotateYModifyChanged != null)
                    RotateYModifyChanged(_fRotateYModify);
            }
        }
        public float ZoomModify
        {
            get
            {
                return _fZoomModify;
            }
            set
            {
                if (value == _fZoomModify)
                    return;

                _fZoomModify = value;

                if (ZoomModifyChanged != null)
                    ZoomModifyChanged(_fZoomModify);
            }
        }
        /// <summary>
        /// The getter reports only the X multiplier, so after X and Y were set separately it hides
        /// Y. The chained setter assigns Y first and then X, so PanYModifyChanged fires before
        /// PanXModifyChanged, each only if its own value changed.
        /// </summary>
        public float PanModify
        {
            get
            {
                return PanXModify;
            }
            set
            {
                PanXModify = PanYModify = value;
            }
        }
        /// <summary>
        /// Same pattern as PanModify: reads X only, and writes Y then X.
        /// </summary>
        public float RotateModify
        {
            get
            {
                return RotateXModify;
            }
            set
            {
                RotateXModify = RotateYModify = value;
            }
        }

        public bool PanModifiable
        {
            get
            {
                return _bPanModifiable;
            }
        }
        public bool RotateModifiable
        {
            get
            {
                return _bRotateModifiable;
            }
        }
        public bool ZoomModifiable
        {
            get
            {
                return _bZoomModifiable;
            }
        }
        public bool PanInvertModifiable
        {
            get
            {
                return _bPanInvertModifiable;
            }
        }
        public bool RotateInvertModifiable
        {
            get
            {
                return _bRotateInvertModifiable;
            }
        }
        public bool ZoomInvertModifiable
        {
            get
            {
                return _bZoomInvertModifiable;
            }
        }

        /// <summary>
        /// Each delegate is called with the new multiplier after it has been stored. Because they
        /// are plain fields, subscribers attach with += on the field itself.
        /// </summary>
        public System.Action<float> PanXModifyChanged;
        public System.Action<float> PanYModifyChanged;
        public System.Action<float> RotateXModifyChanged;
        public System.Action<float> RotateYModifyChanged;
        public System.Action<float> ZoomModifyChanged;

        /// <summary>
        /// Starts every base value and multiplier at 1, so each Result equals its base. The
        /// delegates are still null here, so these assignments raise no notifications. Unity
        /// replaces these defaults with the serialized field values when it deserializes an
        /// instance.
        /// </summary>
        public CameraInputSensitivity()
        {
            _fPanX = _fPanY = _fRotateX = _fRotateY = _fZoom = 1f;
            RotateYModify = ZoomModify = 1f;
            RotateXModify = 1f;
            PanXModify = PanYModify = 1f;
        }
    }
}
