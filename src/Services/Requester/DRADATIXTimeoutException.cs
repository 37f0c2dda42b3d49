using System;
using System.Runtime.Serialization;

namespace Dradatix.Core.Services.Requester
{
	/// <summary>
	/// The protected constructor taking SerializationInfo lets the exception be rebuilt when it
	/// crosses a serialization boundary.
	/// </summary>
	[Serializable]
	public class DRADATIXTimeoutException : DRADATIXException, ISerializable
	{
		/// <summary>
		/// Initialises a new instance of the <see cref="DRADATIXTimeoutException" /> class.
		/// </summary>
		internal DRADATIXTimeoutException()
		{
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="DRADATIXTimeoutException" /> class.
		/// </summary>
		/// <param name="message">The message.</param>
		internal DRADATIXTimeoutException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="DRADATIXTimeoutException" /> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="inner">The inner exception.</param>
		internal DRADATIXTimeoutException(string message, TimeoutException inner)
			: base(message, inner)
		{
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="DRADATIXTimeoutException" /> class.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected DRADATIXTimeoutException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
