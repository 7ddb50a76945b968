using System;
using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;
using MelnoLia.Exceptions;

namespace MelnoLia
{
    /// <summary>
    /// Issuer names are compared by exact string, so differences in case or spacing in the
    /// distinguished name reject the certificate.
    /// </summary>
    public class CustomX509CertificateValidator : X509CertificateValidator
    {
	    private string allowedIssuerName;
	
	    // Default constructor.
	    // The allowed issuer name defaults to "CN=consumer".
	    public CustomX509CertificateValidator()
	    {
		    allowedIssuerName = "CN=consumer";
	    }
	    public CustomX509CertificateValidator(string allowedIssuerName)
	    {
		    if (null == allowedIssuerName)
		    {
			    throw new ArgumentNullException("allowedIssuerName");
		    }
		    this.allowedIssuerName = allowedIssuerName;
	    }
	    // Validates the certificate.
	    // The certificate is valid only if it was issued by a trusted issuer.
	    public override void Validate(X509Certificate2 certificate)
	    {
		    if (null == certificate)
		    {
			    throw new ArgumentNullException("certificate");
		    }
		    // Chain trust runs first and throws on an untrusted chain, so the issuer name is
		    // checked only for certificates whose chain is already valid.
		    X509CertificateValidator.ChainTrust.Validate(certificate);
            if (certificate.IssuerName.Name != allowedIssuerName)
		    {
			    throw new CertificateException("Certificate was not issued by a trusted issuer");
		    }
		    return;
	    }
    }
}
