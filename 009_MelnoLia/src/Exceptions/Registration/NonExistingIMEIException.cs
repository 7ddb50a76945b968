namespace MelnoLia.Exceptions.Registration
{
    using System;

    /// <summary>
    ///     The exception that is thrown when a unit is not found for a given IMEI.
    /// </summary>
    public class NonExistingIMEIException : Exception
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="T:NonExistingIMEIException" /> class.
        /// </summary>
        public NonExistingIMEIException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="T:NonExistingIMEIException" />
        ///     class with the non-existing IMEI that was specified.
        /// </summary>
        /// <param name="imei">The IMEI that could not be found in the database.</param>
        public NonExistingIMEIException(string imei)
            : base(string.Format("IMEI.MD5 '{0}' cannot be found", imei))
        {
        }
    }
}
