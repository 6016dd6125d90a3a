/*
 * Exception for data entry errors, carrying only a message.
 */
using System;

namespace Data
{
	internal class DataEntryException : Exception
	{
		public DataEntryException(string message) : base(message)
		{
		}
	}
}
