/*
 * A free-flying camera moved by a Rigidbody on the same object. FixedUpdate damps velocity and
 * adds forces from keys and mouse buttons, and LateUpdate applies scroll-wheel thrust and
 * mouse-look rotation. setTarget starts a smooth glide to a given position and angles; during the
 * glide, collisions are off and input forces are skipped. The speed setters scale the values
 * captured in Start, so they only give expected results after Start has run. Yaw is kept in
 * rotationX and pitch in rotationY.
 */
using UnityEngine;

namespace NordaVan.TCoreContent.TCamera.TCameraFly
{
	public class CamFly :MonoBehaviour
{
		//variables for rotation
		float rotationX = 0.0f;
		float rotationY = 0.0f;

		/// <summary>
		/// Inspector values captured in Start. The setters multiply these, so
		/// setAccelrationFactor(1) restores the original 2400 and setAccelrationFactor(2) gives
		/// 4800.
		/// </summary>
		float slowdownFactorInit;
		float accelrationFactorInit;
		float rotationSpeedInit;
		float wheelSensitivityInit;

		public float slowdownFactor = 30.0f;
		public float accelrationFactor = 2400f;
		public float rotationSpeed = 500f;  
		public float middleMouseButtonSensitivity = 0.5f;
		public float wheelSensitivity = 10.0f;
		bool cameraFramerateDependant = true;
	
		public float moveSpeed = 4f;
		public float moveEndThreshold = 0.02f;
		Vector3 targetPositionVelocity = new Vector3();
		float targetRotationXVelocity = 0;
		float targetRotationYVelocity = 0;
		bool moveToTarget = false;
		Vector3 targetPosition;
		Vector3 targetRotation;

		Vector3 mousePositionDelta; 
		Vector3 mousePositionLast; 



	void Start () {
		slowdownFactorInit = slowdownFactor;
		accelrationFactorInit = accelrationFactor;
		rotationSpeedInit = rotationSpeed;
		wheelSensitivityInit = wheelSensitivity;

	}

	void FixedUpdate()
	{
			// Last minus current, so moving the mouse right gives a negative x; the right-button
			// pan negates it again.
			mousePositionDelta = mousePositionLast - Input.mousePosition;
			mousePositionLast = Input.mousePosition; 

			if(moveToTarget)
			{
				// With an unscaledDeltaTime of 0.02 and moveSpeed 4, timeDelta is 0.08, and the
				// smooth time passed below is 0.32.
				float timeDelta = Time.unscaledDeltaTime * moveSpeed;
				transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref targetPositionVelocity, timeDelta * 4);

				Vector3 newRotation = transform.rotation.eulerAngles;
				newRotation.x = Mathf.SmoothDampAngle(newRotation.x, targetRotation.x, ref targetRotationXVelocity, timeDelta * 4);
				newRotation.y = Mathf.SmoothDampAngle(newRotation.y, targetRotation.y, ref targetRotationYVelocity, timeDelta * 4);
				transform.rotation = Quaternion.Euler(newRotation);

				// Compares squared distance, so a threshold of 0.02 ends the glide within about
				// 0.14 units of the target.
				if((transform.position - targetPosition).sqrMagnitude < moveEndThreshold)
				{
					// Euler x read from a quaternion lies in 0..360, so a pitch of 350 becomes -10
					// to fit the -90..90 mouse-look range. Mouse look then continues from the
					// reached orientation.
					rotationY = newRotation.x > 90 ? newRotation.x - 360f : newRotation.x;
					rotationX = newRotation.y;
					// Restores the collisions that setTarget switched off.
					GetComponent<Rigidbody>().detectCollisions = true;
					moveToTarget = false;
				}
			}
			else
			{
			float timeDelta = Time.unscaledDeltaTime;
			float multiplier = 1;


			// Shift triples and Ctrl scales by 0.3; both together give 0.9.
			multiplier *= Input.GetKey(KeyCode.LeftShift) ? 3 : 1;
			multiplier *= Input.GetKey(KeyCode.LeftControl) ? 0.3f : 1;

			//slow rigidbody camera velocity down 
			GetComponent<Rigidbody>().velocity *= slowdownFactor * timeDelta;

			//Get axis inputs and add them to the camera position
			if(Input.GetButton("Vertical"))
			{
					GetComponent<Rigidbody>().AddForce(Input.GetAxis("Vertical") * transform.forward * accelrationFactor * timeDelta * multiplier);
			}
			else
			{
				// Holding the middle button without a vertical key pushes forward at full
				// strength.
				if(Input.GetMouseButton(2))
				{
						GetComponent<Rigidbody>().AddForce(transform.forward * accelrationFactor * timeDelta * multiplier);
				}
			}

			if(Input.GetButton("Horizontal"))
			{
					GetComponent<Rigidbody>().AddForce(Input.GetAxis("Horizontal") * transform.right * accelrationFactor * timeDelta * multiplier);
			}

			//Add force opwards along y axis while spacebar is pressed
			if(Input.GetKey(KeyCode.Space))
			{
					// Upward lift does not use the Shift/Ctrl multiplier.
					GetComponent<Rigidbody>().AddForce(Vector3.up * accelrationFactor * timeDelta);
			}

			// Right-button drag pans in the camera's own up/right plane, in proportion to the
			// mouse movement since the last step.
			if(Input.GetMouseButton(1))
			{
					GetComponent<Rigidbody>().AddForce(transform.up * -mousePositionDelta.y * accelrationFactor * middleMouseButtonSensitivity * timeDelta * multiplier);
					GetComponent<Rigidbody>().AddForce(transform.right * -mousePositionDelta.x * accelrationFactor * middleMouseButtonSensitivity * timeDelta * multiplier);
			}
		}
	}

		void LateUpdate()
		{
			// Pressing any mouse button cancels a running glide and restores collisions.
			if(Input.GetMouseButton (0) || Input.GetMouseButton (1) || Input.GetMouseButton (2))
			{
				moveToTarget = false;
				GetComponent<Rigidbody>().detectCollisions = true;
			}

			if(moveToTarget)
			{
				return;
			}


		float timeDelta = Time.unscaledDeltaTime;
		float wheelAxis = Input.GetAxis("Mouse ScrollWheel");
		if(wheelAxis != 0)
		{
			GetComponent<Rigidbody>().AddForce(transform.forward * wheelAxis * wheelSensitivity * accelrationFactor * timeDelta);
		}

		if(Input.GetMouseButton (0) || Input.GetMouseButton (2))
		{
				// When not frame-rate dependent, the fixed 0.003 makes each mouse-axis unit turn
				// the same angle regardless of frame duration.
				float targetFramerate = cameraFramerateDependant ? Time.unscaledDeltaTime : 0.003f;
				//Get the mouse inputs and add them to the rotation variables
				rotationX += Input.GetAxis("Mouse X") * Mathf.Abs(rotationSpeed) * targetFramerate;
				rotationY -= Input.GetAxis("Mouse Y") * rotationSpeed * targetFramerate;


				//On clamp la rotation en haut et en bas
				rotationY = Mathf.Clamp (rotationY, -90f, 90f);

				transform.rotation = Quaternion.Euler(rotationY, rotationX, 0);
		}
	}

		/// <summary>
		/// Only the x and y of rot are used as target pitch and yaw. FixedUpdate performs the glide
		/// until the squared distance falls under moveEndThreshold.
		/// </summary>
		public void setTarget(Vector3 pos, Vector3 rot)
		{
			targetPosition = pos;
			targetRotation = rot;
			GetComponent<Rigidbody>().detectCollisions = false;
			moveToTarget = true;
		}

		public void setSlowdownFactor(float value)
		{
			slowdownFactor = value * slowdownFactorInit;
		}

		public void setAccelrationFactor(float value)
		{
			accelrationFactor = value * accelrationFactorInit;
		}

		public void setRotationSpeed(float value)
		{
			rotationSpeed = value * rotationSpeedInit;
		}

		public void setWheelSensitivity(float value)
		{
			wheelSensitivity = value * wheelSensitivityInit;
		}

		/// <summary>
		/// Only an index of 1 enables frame-rate dependence; any other value disables it.
		/// </summary>
		public void setCameraFramerateDependant(int index)
		{
			cameraFramerateDependant = (index == 1);
		}
}
}
