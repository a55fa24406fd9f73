using System;

using System.Globalization;
using System.Runtime.Serialization;

namespace PrivoTra.Core
{
	/// <summary>
	/// Represents the exception that is thrown when an argument have some
	/// unexpected value.
	/// </summary>
	[Serializable]
	public class ArgumentUnexpectedValueException : ArgumentException
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ArgumentUnexpectedValueException"/> class with a specified
		/// parameter name.
		/// </summary>
		/// <param name="parameter">The name of the parameter that causes this
		/// exception.</param>
		public ArgumentUnexpectedValueException(string parameter)
			: this(parameter, null)
		{
		}
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ArgumentUnexpectedValueException"/> class with a specified
		/// parameter name and a reference to the inner exception that is the
		/// cause of this exception.
		/// </summary>
		/// <param name="parameter">The name of the parameter that causes this
		/// exception.</param>
		/// <param name="innerException">The exception that is the cause of the
		/// current exception. If the <paramref name="innerException"/> parameter
		/// is not a null reference, the current exception is raised in a catch
		/// block that handles the inner exception.</param>
		public ArgumentUnexpectedValueException(string parameter, Exception innerException)
			: base(string.Format(CultureInfo.CurrentCulture, Properties.Resources.ExArgumentUnexpectedValue, parameter), parameter, innerException)
		{
		}
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ArgumentUnexpectedValueException"/> class. 
		/// </summary>
		public ArgumentUnexpectedValueException()
		{
		}
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ArgumentUnexpectedValueException"/> class with serialized
		/// data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> that holds
		/// the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="StreamingContext"/> that
		/// contains contextual information about the source or destination.</param>
		protected ArgumentUnexpectedValueException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
