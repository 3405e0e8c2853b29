// Stand-in for UnityEngine.TextAsset (Unity engine): a text or binary file's content as an asset.
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        private readonly byte[] m_Bytes;
        private string m_Text;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Text = text ?? "";
            m_Bytes = Encoding.UTF8.GetBytes(m_Text);
        }

        internal TextAsset(byte[] bytes, string assetName)
        {
            m_Bytes = bytes ?? new byte[0];
            name = assetName;
        }

        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    m_Text = Decode(m_Bytes);
                }
                return m_Text;
            }
        }

        /// <summary>
        /// In this stub bytes hands out the stored array itself, so writing into it changes the
        /// asset; Unity returns a new copy of the data on each call.
        /// </summary>
        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public override string ToString()
        {
            return text;
        }

        // UTF-8 unless a byte order mark says otherwise; the mark itself is not part of the text.
        private static string Decode(byte[] data)
        {
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
            {
                return Encoding.UTF8.GetString(data, 3, data.Length - 3);
            }
            if (data.Length >= 2 && data[0] == 0xFF && data[1] == 0xFE)
            {
                return Encoding.Unicode.GetString(data, 2, data.Length - 2);
            }
            if (data.Length >= 2 && data[0] == 0xFE && data[1] == 0xFF)
            {
                return Encoding.BigEndianUnicode.GetString(data, 2, data.Length - 2);
            }
            return Encoding.UTF8.GetString(data);
        }
    }
}
