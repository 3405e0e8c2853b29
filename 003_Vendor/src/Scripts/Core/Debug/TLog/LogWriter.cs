/*
 * Writes log text to a file in Unity's persistent data folder through a FileStream wrapped by a
 * StreamWriter. If opening fails, the error is reported to Unity's console, IsReady stays false
 * and Write does nothing.
 */
namespace NordaVan.TCore.TDebug.TLog
{


    using System.IO;
    using UnityEngine;

    
    public class LogWriter
    {

        private FileStream _fileStream;
        private StreamWriter _streamWriter;

        public bool IsReady { get { return (_fileStream != null) && (_streamWriter != null); } }

        public LogWriter(string filename)
        {
            string path = Application.persistentDataPath + "/" + filename;

            try
            {
                // FileMode.Create truncates any existing file, so each writer starts from an empty
                // log.
                _fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                if (_fileStream.CanWrite)
                {
                    _streamWriter = new StreamWriter(_fileStream);
                }
            }
            catch (System.Exception ex)
            {
                // Both fields are cleared, so a failed open leaves the writer not ready instead of
                // half-open.
                _fileStream = null;
                _streamWriter = null;
                Debug.LogError("Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// The finalizer closes the file even if Close was never called; Close is safe to call
        /// twice because it nulls the fields it has closed.
        /// </summary>
        ~LogWriter() { Close(); }

        public void Close()
        {
            if (_streamWriter != null)
            {
                _streamWriter.Flush();
                _streamWriter.Close();
                _streamWriter = null;
            }

            if (_fileStream != null)
            {
                _fileStream.Close();
                _fileStream = null;
            }
        }

        public void Write(string value)
        {
            if (_streamWriter != null)
            {
                try
                {
                    _streamWriter.WriteLine(value);
                    // Flushing after every line keeps the file current even if the writer is never
                    // closed.
                    _streamWriter.Flush();
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("Exception: " + ex.Message);
                }
            }
        }
    }
}
