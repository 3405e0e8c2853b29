// Stand-in for Camera.nonJitteredProjectionMatrix (Unity engine): the projection without jitter; the projection matrix unless set.
using System;

namespace UnityEngine
{
    public partial class Camera
    {
        [NonSerialized] private bool m_HasNonJitteredProjection;
        [NonSerialized] private Matrix4x4 m_NonJitteredProjection;

        public Matrix4x4 nonJitteredProjectionMatrix
        {
            get { return m_HasNonJitteredProjection ? m_NonJitteredProjection : projectionMatrix; }
            set
            {
                m_HasNonJitteredProjection = true;
                m_NonJitteredProjection = value;
            }
        }
    }
}
