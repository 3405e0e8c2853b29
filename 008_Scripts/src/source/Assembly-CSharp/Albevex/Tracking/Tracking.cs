/*
 * Root of the tracking hit models: a BindableBase holding the hit type string fixed by each
 * subclass constructor.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities;
namespace NordaVan.Albevex.Tracking
{
	public abstract class GoogleSendBase : BindableBase
	{
		protected readonly string hitType;

		public string HitType
		{
			get
			{
				return hitType;
			}
		}

		protected GoogleSendBase(string hitType)
		{
			this.hitType = hitType;
		}
	}
}
