// Stands in for the Unity engine: UnityEngine.Assertions.Assert (a failed check throws AssertionException, as in a development build).
using System;

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsNotNull(object value) => IsNotNull(value, null);
        public static void IsNotNull(object value, string message)
        {
            if (value == null || (value is Object o && o == null))
                throw new AssertionException("Value was Null", message);
        }
    }

    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }
}
