/*
 * Exception type whose three constructors only forward their arguments to the matching Exception
 * constructors.
 */
using System;

namespace Ixrivan.Engine
{
	public class AlreadyExistsException : Exception
	{
		public AlreadyExistsException() : base()
		{
		}
		
		public AlreadyExistsException(string message) : base(message)
		{
		}
        
        public AlreadyExistsException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
