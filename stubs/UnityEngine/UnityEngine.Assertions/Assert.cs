// Stand-in for UnityEngine.Assertions.Assert (Unity engine): failed assertions are logged as LogType.Assert.
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public static partial class Assert
    {
        /// <summary>
        /// Unity marks its Assert methods [Conditional("UNITY_ASSERTIONS")], so calls to them drop
        /// out wherever that symbol is undefined; these carry no such attribute and always run.
        /// </summary>
        public static void IsTrue(bool condition) { IsTrue(condition, null); }
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition) { IsFalse(condition, null); }
        public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }

        public static void IsNull(object value) { IsNull(value, null); }
        public static void IsNull(object value, string message) { if (!IsNullValue(value)) Fail("Value was not Null", message); }
        public static void IsNotNull(object value) { IsNotNull(value, null); }
        public static void IsNotNull(object value, string message) { if (IsNullValue(value)) Fail("Value was Null", message); }

        public static void AreEqual<T>(T expected, T actual) { AreEqual(expected, actual, null); }
        public static void AreEqual<T>(T expected, T actual, string message)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal.\nExpected: " + expected + " == " + actual, message);
        }
        public static void AreNotEqual<T>(T expected, T actual) { AreNotEqual(expected, actual, null); }
        public static void AreNotEqual<T>(T expected, T actual, string message)
        {
            if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal.\nExpected: " + expected + " != " + actual, message);
        }

        private static bool IsNullValue(object value)
        {
            Object unityObject = value as Object;
            return value == null || (unityObject is object && unityObject == null);
        }

        private static void Fail(string text, string message)
        {
            Debug.Assert(false, "Assertion failure. " + text + (string.IsNullOrEmpty(message) ? "" : "\n" + message));
        }
    }
}
