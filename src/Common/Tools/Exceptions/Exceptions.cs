/*
 * Declares three parameterless exception types, internal to this assembly, for invalid input and
 * for missing values or keys.
 */
using System;

namespace BusinessObjects.Bridges.Plugin.Common.Tools.Exceptions
{
	class InvalidInputException: Exception
	{
		public InvalidInputException()
		{}
	}
	class ValueDoesntExistException: Exception
	{
		public ValueDoesntExistException()
		{}
	}
	class KeyDoesntExistException: Exception 
	{
		public KeyDoesntExistException()
		{}
	}
	
}
