/*
 * Exception type with the usual three constructors, each forwarding its arguments to Exception.
 */
using System;

namespace Ixrivan.Engine
{
	public class GeometryException : Exception
	{
		public GeometryException()
		{
		}

		public GeometryException(string message) : base(message)
		{
		}

        public GeometryException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
