/*
 * Declares concrete serializable UnityEvent subclasses, one per argument type or pair of types.
 * UnityEvent<T> is generic, so these closed, [Serializable] classes give fields a concrete type
 * that Unity can serialize and show in the inspector. Listeners are wired up there and later fired
 * through Invoke with matching arguments.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

using NordaVan.TCore.TUtilities.TTypes.TUnityExtended;

namespace NordaVan.TCore.TUtilities.TTypes.TUnityEvents
{
	/// <summary>
	/// None of these classes adds members; AddListener, Invoke and all other behaviour come from
	/// the UnityEvent base.
	/// </summary>
	[Serializable]
	public class BoolArgumentEvent : UnityEvent<bool>
	{

	}

	[Serializable]
	public class CharArgumentEvent : UnityEvent<char>
	{

	}

	[Serializable]
	public class ByteArgumentEvent : UnityEvent<byte>
	{

	}

	[Serializable]
	public class IntArgumentEvent : UnityEvent<int>
	{

	}

	[Serializable]
	public class UIntArgumentEvent : UnityEvent<uint>
	{

	}

	[Serializable]
	public class FloatArgumentEvent : UnityEvent<float>
	{

	}

	[Serializable]
	public class StringArgumentEvent : UnityEvent<string>
	{

	}

	[Serializable]
	public class LongArgumentEvent : UnityEvent<long>
	{

	}

	[Serializable]
	public class ULongArgumentEvent : UnityEvent<ulong>
	{

	}

	/// <summary>
	/// Two-argument event: Invoke(a, b) passes both values to each listener in the order the type
	/// parameters are declared.
	/// </summary>
	[Serializable]
	public class IntIntArgumentEvent : UnityEvent<int, int>
	{

	}

	[Serializable]
	public class FloatFloatArgumentEvent : UnityEvent<float, float>
	{

	}

	[Serializable]
	public class StringStringArgumentEvent : UnityEvent<string, string>
	{

	}



	/// <summary>
	/// Takes any UnityEngine.Object, so one listener signature can serve both assets and scene
	/// objects.
	/// </summary>
	[Serializable]
	public class UnityObjectArgumentEvent : UnityEvent<UnityEngine.Object>
	{

	}

	[Serializable]
	public class ColorArgumentEvent : UnityEvent<Color>
	{

	}

	[Serializable]
	public class Vector2ArgumentEvent : UnityEvent<Vector2>
	{

	}

	[Serializable]
	public class Vector3ArgumentEvent : UnityEvent<Vector3>
	{

	}

	[Serializable]
	public class Vector4ArgumentEvent : UnityEvent<Vector4>
	{

	}

	[Serializable]
	public class QauternionArgumentEvent : UnityEvent<Quaternion>
	{

	}

	[Serializable]
	public class GameObjectArgumentEvent : UnityEvent<GameObject>
	{

	}

	[Serializable]
	public class TransformArgumentEvent : UnityEvent<Transform>
	{

	}

	[Serializable]
	public class ComponentArgumentEvent : UnityEvent<Component>
	{

	}

	/// <summary>
	/// Resolution is a struct, so each listener receives its own copy of the value.
	/// </summary>
	[Serializable]
	public class ResolutionArgumentEvent : UnityEvent<Resolution>
	{

	}

	[Serializable]
	public class TextureArgumentEvent : UnityEvent<Texture>
	{

	}

	[Serializable]
	public class Texture2DArgumentEvent : UnityEvent<Texture2D>
	{

	}

	[Serializable]
	public class Texture3DArgumentEvent : UnityEvent<Texture3D>
	{

	}

	[Serializable]
	public class RenderTextureArgumentEvent : UnityEvent<RenderTexture>
	{

	}

	[Serializable]
	public class CameraArgumentEvent : UnityEvent<Camera>
	{

	}

	[Serializable]
	public class MaterialArgumentEvent : UnityEvent<Material>
	{

	}

	[Serializable]
	public class SelectionStatePublicArgumentEvent : UnityEvent<SelectionStatePublic>
	{

	}

	[Serializable]
	public class SpriteArgumentEvent : UnityEvent<Sprite>
	{

	}

	[Serializable]
	public class ResolutionExtendedArgumentEvent : UnityEvent<ResolutionExtended>
	{

	}

	


}
