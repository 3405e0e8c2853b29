/*
 * Stores a type name as serialized data and resolves it to a System.Type on first access, caching
 * the result.
 */
using System;

using UnityEngine;

namespace NordaVan.TCore.TUtilities.TTypes.TDotNetExtended
{

	[Serializable]
	public class SystemType{

		[SerializeField]
		private string _sTypeName;

        private System.Type _typeInstance;

		public string TypeName{
			get{
				return _sTypeName;
			}
		}

		public System.Type Type{
			get{

            if (_typeInstance == null && TypeName != null)
            {
				// For an unknown name GetType returns null, so the cache stays empty and each
				// access retries the lookup.
				_typeInstance = System.Type.GetType(TypeName);
            }

            return _typeInstance;
            }

		}

	}

	[Serializable]
	public class SystemTypeComponent : SystemType{

	}

	[Serializable]
	public class SystemTypeScriptableObject : SystemType{

	}

}
