using System;
using System.Diagnostics.Contracts;

namespace MelnoLia.Dal.Exceptions
{
	/// <summary>
	/// An unknown Database Exception has occurred.
	/// </summary>
	public class UnknownDatabaseException : Exception
	{
		/// <summary>
		/// An unknown Database Exception has occurred.
		/// </summary>
		/// <param name="innerException">The exception originally thrown by the database.</param>
		public UnknownDatabaseException(Exception innerException)
			: base("An unknown database exception has occurred. Please consult the InnerException for more details.", innerException)
		{
		}
	}

	class V5PackageMustContainHexCrcOrBoth : Exception
	{
		/// <summary>
		/// The message gives the allowed module combinations: HEX only, CRC only, or both.
		/// </summary>
		public V5PackageMustContainHexCrcOrBoth()
			: base("A V5 package must only contain a HEX module, a CRC module, or both.")
		{

		}
	}
}
