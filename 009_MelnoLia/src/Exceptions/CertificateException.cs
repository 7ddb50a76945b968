using System;

namespace MelnoLia.Exceptions
{
    public class CertificateException : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CertificateException()
            : base()
        {
        }

        /// <summary>
        /// Constructor with certiticate name
        /// </summary>
        /// <param name="CertificateName"></param>
        public CertificateException(string CertificateName)
            : base(String.Format("Authentication faild for Certificate {0}.", CertificateName))
        {
        }
    }
}
