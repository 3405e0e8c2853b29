// Stand-in for UnityEngine.ComputeBuffer (Unity engine): a GPU data buffer of count elements of stride bytes; holds no data here.
using System;

namespace UnityEngine
{
    public partial class ComputeBuffer
    {
        readonly int m_Count;
        readonly int m_Stride;
        bool m_Released;

        public ComputeBuffer(int count, int stride)
        {
            if (count <= 0 || stride <= 0)
            {
                throw new ArgumentException("ComputeBuffer count and stride must be positive");
            }
            m_Count = count;
            m_Stride = stride;
        }

        public int count
        {
            get { return m_Count; }
        }

        public int stride
        {
            get { return m_Stride; }
        }

        public void Release()
        {
            m_Released = true;
        }
    }
}
