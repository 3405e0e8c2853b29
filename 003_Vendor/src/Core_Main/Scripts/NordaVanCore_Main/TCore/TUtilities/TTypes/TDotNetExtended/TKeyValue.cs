/*
 * Serializable key/value pair with public fields so Unity serializes it, plus non-generic
 * subclasses for common type combinations.
 */
using System;

using UnityEngine;


namespace NordaVan.TCore.TUtilities.TTypes.TDotNetExtended
{
	[Serializable]
	public class Pair<T,U>
    {

		public T _key;
		public U _value;

		/// <summary>
		/// The parameterless constructor lets serializers create an empty pair, with key and value
		/// left at their type defaults.
		/// </summary>
		public Pair()
        {

        }

		public Pair(T key, U value){

			this._key = key;
			this._value = value;

		}

		public T Key{

			get{
				return _key;
            }

			set
            {
				_key = value;
            }

		}

		public U Value{

			get{
				return _value;
			}

			set{
				_value = value;
			}

		}

	}

	[Serializable]
	public class PairStringString : Pair<string,string>
    {

	}

	[Serializable]
	public class PairStringFloat : Pair<string,float>
    {

    }

	[Serializable]
	public class PairStringInt : Pair<string,int>
    {

    }

	[Serializable]
	public class PairFloatFloat : Pair<float,float>
    {

    }

	[Serializable]
	public class PairIntInt : Pair<int,int>
    {

    }

}
