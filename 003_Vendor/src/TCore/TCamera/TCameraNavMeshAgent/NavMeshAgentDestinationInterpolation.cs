/*
 * Wraps a one-shot destination change as a ValueInterpolation so NavMeshAgentController can queue
 * an agent walk beside its angle interpolations. The constant interpolator always offers the
 * target; the Value setter passes it to the controller's Destination only the first time, and
 * IsDone then waits until the agent has no path or is within stopping distance.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities.TInterpolation;

namespace NordaVan.TCore.TCamera.TCameraNavMeshAgent
{
	/// <summary>
	/// Interpolates the destination of a nav mesh agent.
	/// </summary>
	public class NavMeshAgentDestinationInterpolation : ValueInterpolation
	{
		private NavMeshAgentController _navMeshAgentController;
		private bool _bSet;
		private int _iSetDestinationCallFrame = -1;

		public NavMeshAgentDestinationInterpolation(NavMeshAgentController navMeshAgentController, Vector3 target) : base(null, null)
		{
			_interpolationProgressor = new InterpolationProgressorTrue();
			_interpolationInterpolator = new InterpolationInterpolatorConstant(target);
			_navMeshAgentController = navMeshAgentController;
		}

		public override object Value
		{
			get
			{
				return _navMeshAgentController.Agent.destination;
			}

			set
			{
				// Only the first write reaches the controller, so repeated updates do not restart
				// the walk every frame.
				if (!_bSet)
				{
					_navMeshAgentController.Destination = (Vector3)value;
					_iSetDestinationCallFrame = Time.frameCount;
					_bSet = true;
				}
			}
		}

		public override bool IsValid
		{
			get
			{
				return _interpolationInterpolator.IsValid && _interpolationProgressor != null && _navMeshAgentController != null;
			}
		}

		public override string ID
		{
			get
			{
				// Built from the controller's hash code, so two destination interpolations for the
				// same controller get the same ID.
				return 
					_navMeshAgentController.GetHashCode().ToString() + 
					".Destination";
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is done
		/// </summary>
		public override bool IsDone
		{
			get
			{
				// Never done in the frame the destination was set, giving the agent a frame before
				// a missing path or zero remaining distance can end the interpolation.
				return _bSet && _iSetDestinationCallFrame != Time.frameCount && (!AgentHasPath || AgentIsAtDestination);
			}
		}

		public bool AgentHasPath
		{
			get
			{
				return _navMeshAgentController.Agent.hasPath;
			}
		}

		public bool AgentIsAtDestination
		{
			get
			{
				return _navMeshAgentController.Agent.remainingDistance <= _navMeshAgentController.Agent.stoppingDistance;
			}
		}

		/// <summary>
		/// Sets the ValueInterpolation as the source of values.
		/// </summary>
		public override void SetEnabledUpdateSourceValue(object sender)
		{
			SetEnabled(sender);
		}
	}
}
