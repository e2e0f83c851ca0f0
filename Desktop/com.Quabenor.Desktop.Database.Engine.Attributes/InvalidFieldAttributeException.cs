/*
 * Defines an exception that carries the name of the field that triggered it, alongside the usual
 * message, and is marked serializable.
 */
using System;

namespace com.Quabenor.Desktop.Database.Engine.Attributes
{
    [Serializable]
    public class InvalidFieldAttributeException : Exception
    {
        public string InvalidFieldName { get; protected set; }

        protected InvalidFieldAttributeException()
        {
        }

        public InvalidFieldAttributeException(string field, string message)
            : base(message)
        {
            this.InvalidFieldName = field;
        }
    }
}
