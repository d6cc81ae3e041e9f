/*
 * Shared constants for building XAdES signatures: namespace URIs, algorithm URIs, element and
 * attribute names, and reference prefixes. Element classes pass these names, together with the
 * XAdES namespace, to CreateElement. XadEsSigner inherits this class so it can use the names
 * unqualified.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades
{
    abstract class XAdESProvider
    {
        #region Constants

        /// <summary>
        /// Exclusive XML canonicalization; XadEsSigner sets it as the SignedInfo canonicalization
        /// method.
        /// </summary>
        internal const string RecXmlC14N = "http://www.w3.org/2001/10/xml-exc-c14n#";
        /// <summary>
        /// SHA-1 digest URI, which SignaturePolicyId writes as the policy hash algorithm.
        /// </summary>
        internal const string Sha1N = "http://www.w3.org/2000/09/xmldsig#sha1";
        internal const string XadEsNamespace = "http://uri.etsi.org/01903/v1.3.2#";

        /// <summary>
        /// Among the element classes, only XadEsTimeStamp uses this namespace, for its
        /// CanonicalizationMethod; all others use the XAdES namespace.
        /// </summary>
        internal const string XmldsigNamespace = "http://www.w3.org/2000/09/xmldsig#";

        /// <summary>
        /// Local name of the temporary wrapper element that holds the qualifying properties and the
        /// document while the signature is computed.
        /// </summary>
        internal const string Root = "root";
        internal const string IdTag = "Id";

        /// <summary>
        /// Prefix of the QualifyingProperties Target; XadEsSigner strips the leading # to get the
        /// Signature element's Id.
        /// </summary>
        internal const string SignaturePrefixRef = "#Signature_";

        internal const string CharHash = "#";

        internal const string UnsignedSignatureProperties = "UnsignedSignatureProperties";
        internal const string CounterSignature = "CounterSignature";
        internal const string Algorithm = "Algorithm";
        internal const string Canonicalizationmethod = "CanonicalizationMethod";
        internal const string Qualifyingproperties = "QualifyingProperties";
        internal const string Signaturetimestamp = "SignatureTimeStamp";
        internal const string Archivetimestamp = "ArchiveTimeStamp";
        internal const string Signaturevalue = "SignatureValue";
        internal const string Signedproperties = "SignedProperties";
        internal const string Target = "Target";
        internal const string CertificateValues = "CertificateValues";
        internal const string Revocationvalues = "RevocationValues";
        internal const string CrlValues = "CRLValues";
        internal const string Sigpolicyhash = "SigPolicyHash";
        internal const string Identifier = "Identifier";
        internal const string DigestMethod = "DigestMethod";
        internal const string DigestValue = "DigestValue";
        internal const string Qualifier = "Qualifier";
        internal const string Description = "Description";
        internal const string DocumentationReferences = "DocumentationReferences";
        internal const string DocumentationReference = "DocumentationReference";



        internal const string SigPolicyId = "SigPolicyId";
        internal const string SignaturePolicyId = "SignaturePolicyId";
        internal const string SignaturePolicyIdentifier = "SignaturePolicyIdentifier";
        internal const string SignaturePolicyImplied = "SignaturePolicyImplied";
        internal const string SignedSignatureProperties = "SignedSignatureProperties";
        internal const string SigningTime = "SigningTime";

        internal const string UnsignedProperties = "UnsignedProperties";



        #endregion
    }
}
