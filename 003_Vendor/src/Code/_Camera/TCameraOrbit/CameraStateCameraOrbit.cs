/*
 * A serializable orbit camera state built on CameraState. The copy constructor copies the orbit
 * fields only when the source is itself an orbit state; otherwise they keep their initial values.
 */
namespace NordaVan.TCore.TCamera.TCameraOrbit
{
	[System.Serializable]
	public class CameraStateCameraOrbit : CameraState
	{
		public string _sGoOrbitPreset;
		public float _fDistance;
		public float _fRotationAzimut;
		public float _fRotationElevation;
		public CameraOrbit.ECameraOrbitPanType _panType = CameraOrbit.ECameraOrbitPanType.HoriCamXVertCamY;
		public CameraOrbit.UpdateMode UpdateMode = CameraOrbit.UpdateMode.Update;
		public bool MovementRestriction = true;

		public CameraStateCameraOrbit() : base()
		{

		}
		public CameraStateCameraOrbit(CameraState cs) // Copy Constructor
			: base(cs)
		{
			// A plain CameraState source gives null here. The orbit fields then keep their initial
			// values: HoriCamXVertCamY pan, Update mode and movement restriction on.
			var cso = cs as CameraStateCameraOrbit;
			if (null != cso)
			{
				_sGoOrbitPreset = cso._sGoOrbitPreset;
				_fDistance = cso._fDistance;
				_fRotationAzimut = cso._fRotationAzimut;
				_fRotationElevation = cso._fRotationElevation;
				_panType = cso._panType;
				UpdateMode = cso.UpdateMode;
				MovementRestriction = cso.MovementRestriction;
			}
		}
	}
}
