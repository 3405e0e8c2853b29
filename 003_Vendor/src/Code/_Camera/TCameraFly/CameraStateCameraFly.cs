/*
 * Serializable camera state that extends CameraState with the string _sGoOrbitPreset and azimuth
 * and elevation angles, copied over by the copy constructor.
 */
namespace NordaVan.TCore.TCamera.TCameraFly
{
	[System.Serializable]
	public class CameraStateCameraFly : CameraState
	{
		public string _sGoOrbitPreset;
		public float _fRotationAzimut;
		public float _fRotationElevation;

		public CameraStateCameraFly() : base()
		{

		}
		public CameraStateCameraFly(CameraState cs) // Copy Constructor
			: base(cs)
		{
			// If cs is a plain CameraState, the cast yields null and only base fields are copied.
			var csf = cs as CameraStateCameraFly;
			if (null != csf)
			{
				_sGoOrbitPreset = csf._sGoOrbitPreset;
				_fRotationAzimut = csf._fRotationAzimut;
				_fRotationElevation = csf._fRotationElevation;
			}
		}
	}
}
