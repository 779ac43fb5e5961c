/*
 * Exception type whose three constructors only pass their message and inner exception to
 * Exception.
 */
using System;

namespace Ixrivan.Engine
{
	public class InvalidPartException : Exception
	{
		public InvalidPartException(string message, Exception innerException) : base(message, innerException)
		{
		}
		
		public InvalidPartException(string message) : base(message)
		{
		}
		
		public InvalidPartException() : base()
		{
		}
	}
}
