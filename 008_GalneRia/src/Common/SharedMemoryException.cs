/*
 * Exception type with the usual constructor set: empty, message, message with inner exception, and
 * the protected constructor used when deserializing.
 */
using System;
using System.Runtime.Serialization;

namespace GalneRia.Common
{
    [Serializable]
    public class SharedMemoryException : Exception
    {
        public SharedMemoryException() { }
        public SharedMemoryException(string message) : base(message) { }
        public SharedMemoryException(string message, System.Exception inner) : base(message, inner) { }
        protected SharedMemoryException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
