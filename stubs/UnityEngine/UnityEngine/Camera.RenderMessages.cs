// Stand-in for UnityEngine.Camera (Unity engine), render calls: Render and RenderToCubemap draw no objects, but send the camera
// object's enabled scripts the render messages as Unity does: OnPreCull, OnPreRender, then (Render only) the OnRenderImage chain
// (the first gets a temporary texture holding the cleared image, the last writes to the target texture, null for the screen),
// then OnPostRender. A solid-colour camera clears its target to the background colour.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Rendering;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Camera
    {
        public enum MonoOrStereoscopicEye
        {
            Left = 0,
            Right = 1,
            Mono = 2
        }

        static readonly Dictionary<Type, MethodInfo> s_RenderImageMethods = new Dictionary<Type, MethodInfo>();

        public void Render()
        {
            SendRenderMessage("OnPreCull");
            SendRenderMessage("OnPreRender");
            RenderTexture target = targetTexture;
            int width = target != null ? target.width : Screen.width;
            int height = target != null ? target.height : Screen.height;
            List<Behaviour> effects = RenderImageEffects();
            if (effects.Count == 0)
            {
                ClearTarget(target);
            }
            else
            {
                RenderTexture source = RenderTexture.GetTemporary(Mathf.Max(1, width), Mathf.Max(1, height), 24);
                ClearTarget(source);
                for (int i = 0; i < effects.Count; i++)
                {
                    bool last = i == effects.Count - 1;
                    RenderTexture destination = last ? target : RenderTexture.GetTemporary(source.width, source.height, 0);
                    InvokeRenderImage(effects[i], source, destination);
                    RenderTexture.ReleaseTemporary(source);
                    source = destination;
                }
            }
            SendRenderMessage("OnPostRender");
        }

        // Renders the six faces into a cube render texture (each face: OnPreCull, OnPreRender, OnPostRender; no image effects).
        public bool RenderToCubemap(RenderTexture cubemap)
        {
            if (cubemap == null || cubemap.dimension != TextureDimension.Cube)
            {
                Debug.LogError("RenderToCubemap: the render texture must be a cube map.");
                return false;
            }
            for (int face = 0; face < 6; face++)
            {
                SendRenderMessage("OnPreCull");
                SendRenderMessage("OnPreRender");
                ClearTarget(cubemap);
                SendRenderMessage("OnPostRender");
            }
            return true;
        }

        void ClearTarget(RenderTexture target)
        {
            // Only a SolidColor camera with a target texture changes pixels here; with Skybox,
            // Depth or Nothing, or with no target, the pixels stay as they were, whereas Unity
            // draws the skybox for Skybox and also clears the screen when there is no target.
            if (target == null || clearFlags != CameraClearFlags.SolidColor)
            {
                return;
            }
            Color[] pixels = target.RenderPixels;
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = backgroundColor;
            }
        }

        IEnumerable<Behaviour> EnabledScripts()
        {
            foreach (Component c in gameObject.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if ((object)b != null && (object)b != this && b.IsAlive && b.isActiveAndEnabled)
                {
                    yield return b;
                }
            }
        }

        void SendRenderMessage(string message)
        {
            foreach (Behaviour b in EnabledScripts())
            {
                MethodInfo mi = MessageTable.Find(b.GetType(), message);
                if (mi == null)
                {
                    continue;
                }
                try
                {
                    mi.Invoke(b, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e, b);
                }
            }
        }

        List<Behaviour> RenderImageEffects()
        {
            List<Behaviour> effects = new List<Behaviour>();
            foreach (Behaviour b in EnabledScripts())
            {
                if (RenderImageMethod(b.GetType()) != null)
                {
                    effects.Add(b);
                }
            }
            return effects;
        }

        static MethodInfo RenderImageMethod(Type type)
        {
            MethodInfo found;
            lock (s_RenderImageMethods)
            {
                if (s_RenderImageMethods.TryGetValue(type, out found))
                {
                    return found;
                }
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(flags))
                {
                    ParameterInfo[] p = mi.GetParameters();
                    if (mi.Name == "OnRenderImage" && p.Length == 2 && p[0].ParameterType == typeof(RenderTexture) && p[1].ParameterType == typeof(RenderTexture))
                    {
                        found = mi;
                        break;
                    }
                }
            }
            lock (s_RenderImageMethods)
            {
                s_RenderImageMethods[type] = found;
            }
            return found;
        }

        static void InvokeRenderImage(Behaviour effect, RenderTexture source, RenderTexture destination)
        {
            try
            {
                RenderImageMethod(effect.GetType()).Invoke(effect, new object[] { source, destination });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, effect);
            }
        }
    }
}
