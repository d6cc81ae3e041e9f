/*
 * Produces an enveloped XAdES signature for an XML document with an RSA certificate. The state
 * lives in static properties, so InitializeQualifyingProperties must run first,
 * AddSignaturePolicyIdentifier after it, since it dereferences QualifyingProperties, and
 * SignXmlFileEnveloped last. XmlSigner.Sign runs this sequence under a lock because every caller
 * shares that state. SignXmlFileEnveloped signs a temporary wrapper holding the signed qualifying
 * properties and the document, verifies the result, then appends the Signature to the caller's
 * document.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements;
using DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Exceptions;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades
{
    class XadEsSigner : XAdESProvider
    {
        #region Variables

        internal static QualifyingProperties QualifyingProperties { get; set; }
        /// <summary>
        /// When true, the certificate subject name is added to the X509Data in KeyInfo.
        /// </summary>
        internal static bool SubjectName { get; set; }

        #endregion

        internal static void AddSignaturePolicyIdentifier(SignaturePolicyIdentifier signPolicyId)
        {
            QualifyingProperties.SignedProperties.SignedSignatureProperties.SignaturePolicyIdentifier = signPolicyId;
        }

        internal static XmlDocument BuildQualifyingXmlDocument(bool unsignedAlso)
        {
            XmlDocument xmlDoc = new XmlDocument { XmlResolver = null };

            // After initialization IsEmpty reports false, because SignedSignatureProperties is
            // never empty, so this check catches a missing InitializeQualifyingProperties call.
            if (QualifyingProperties == null || QualifyingProperties.IsEmpty())
            {
                throw new QualifyingPropertiesException();
            }

            xmlDoc.AppendChild(QualifyingProperties.GetXmlElement(xmlDoc, unsignedAlso));

            return xmlDoc;
        }

        internal static void InitializeQualifyingProperties()
        {
            QualifyingProperties = new QualifyingProperties();
        }

        public static XmlDocument SignXmlFileEnveloped(XmlDocument xmlDoc, X509Certificate2 x509, string referenceElement)
        {
            // CryptoConfig already maps the RSA-SHA256 signature method URI, so SignedXml needs no
            // registration here.
            X509IssuerSerial issuerSerial = new X509IssuerSerial();

            // An existing Id on the document root is reused; otherwise a DocID_ value with a new
            // GUID is generated and written back onto the caller's root element.
            string docID = @"DocID_" + Guid.NewGuid();
            if (xmlDoc.DocumentElement.HasAttribute(IdTag))
            {
                docID = xmlDoc.DocumentElement.Attributes[IdTag].InnerText;
            }

            // The wrapper holds the qualifying properties first and the document second, so both
            // referenced Ids are present in the document SignedXml works on.
            XmlDocument signedXmlDoc = new XmlDocument { XmlResolver = null };
            XmlElement root = signedXmlDoc.CreateElement(Root);
            signedXmlDoc.AppendChild(root);

            // Passing false leaves UnsignedProperties out, so only the signed properties take part
            // in the signature.
            XmlDocument qualDoc = BuildQualifyingXmlDocument(false);

            if (qualDoc != null)
            {
                XmlNode qualImport = signedXmlDoc.ImportNode(qualDoc.ChildNodes[0], true);
                signedXmlDoc.ChildNodes[0].AppendChild(qualImport);
            }

            // Now dump in the doc to be signed
            xmlDoc.DocumentElement.SetAttribute("Id", docID);
            XmlNode xmlDocImport = signedXmlDoc.ImportNode(xmlDoc.DocumentElement, true);

            signedXmlDoc.ChildNodes[0].AppendChild(xmlDocImport);

            // Now sign the root of the new doc
            SignedXml signedXml = new SignedXml(signedXmlDoc)
            {
                SigningKey = x509.GetRSAPrivateKey()
            };

            // Add the canonicalization method
            signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";

            signedXml.SignedInfo.CanonicalizationMethod = XadEsSigner.RecXmlC14N;


            // Add the reference
            
            Reference reference = new Reference { 
                DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256"
            };
            XmlDsigEnvelopedSignatureTransform envelopedSignature = new XmlDsigEnvelopedSignatureTransform();
            XmlDsigExcC14NTransform exclusiveTransform = new XmlDsigExcC14NTransform();
            reference.AddTransform(envelopedSignature);
            reference.AddTransform(exclusiveTransform);

            // An empty referenceElement signs the document by its root Id: with root Id Doc1 the
            // URI is #Doc1, while passing Invoice gives #Invoice.
            if (referenceElement != string.Empty)
            {
                referenceElement = CharHash + referenceElement;
            }
            else
            {
                referenceElement = CharHash + docID;
            }

            reference.Uri = referenceElement;
            reference.Type = @"http://uri.etsi.org/01903";
            
            
            signedXml.AddReference(reference);

            // This transform is added after AddReference, but SignedInfo holds this same Reference
            // object, so it still applies when ComputeSignature digests. The chain is enveloped,
            // then exclusive, then inclusive canonicalization.
            Transform c14Transf = new XmlDsigC14NTransform();   
            reference.AddTransform(c14Transf);

            if (qualDoc != null)
            {
                //Create the DataObject
                DataObject dataObj = new DataObject
                {
                    Data = qualDoc.ChildNodes
                };

                signedXml.AddObject(dataObj);

                // Finds SignedProperties by local name. With an Id of SignedPropertiesId_ plus a
                // GUID, the URI is # followed by that value; the qualifying properties themselves
                // travel in the Signature's ds:Object.
                Reference signedPropRef = new Reference
                {
                    Uri = CharHash + qualDoc.GetElementsByTagName(Signedproperties)[0].Attributes[IdTag].Value,

                };
                signedPropRef.AddTransform(envelopedSignature);
                signedPropRef.AddTransform(exclusiveTransform);
                signedPropRef.DigestMethod = @"http://www.w3.org/2001/04/xmlenc#sha256";
                signedPropRef.Type = @"http://uri.etsi.org/01903#SignedProperties";

                signedXml.AddReference(signedPropRef);
            }

            // KeyInfo carries the raw RSA public key and the certificate with its issuer and
            // serial; the CheckSignature call below verifies against this key information.
            KeyInfo keyInfo = new KeyInfo();

            // Assumes an RSA public key.
            keyInfo.AddClause(new RSAKeyValue(x509.GetRSAPublicKey()));

            KeyInfoX509Data keyInfoData = new KeyInfoX509Data(x509);

            if (SubjectName)
            {
                keyInfoData.AddSubjectName(x509.Subject);
            }

            issuerSerial.IssuerName = x509.Issuer;
            issuerSerial.SerialNumber = x509.GetSerialNumberString();

            keyInfoData.AddIssuerSerial(issuerSerial.IssuerName, issuerSerial.SerialNumber);

            keyInfo.AddClause(keyInfoData);
            signedXml.KeyInfo = keyInfo;

            // Now compute and get the digital signature. This call will also build the ds:Signature template for us.
            signedXml.ComputeSignature();

            // Adding the SignatureValue Id after computing leaves the signature intact, because
            // SignatureValue lies outside SignedInfo.
            XmlElement xadesSignature = signedXml.GetXml();

            //
            // Without correct ID attribute signature is invalid !
            //
            ((XmlElement)xadesSignature.GetElementsByTagName(Signaturevalue)[0])
                .SetAttribute(IdTag, Signaturevalue + Guid.NewGuid());


            // Verification runs on a fresh SignedXml over the same wrapper document, so a mismatch
            // surfaces here as a CryptographicException before anything is returned.
            SignedXml signedDoc = new SignedXml(signedXmlDoc);

            signedDoc.LoadXml(xadesSignature);

            // Check the signature and return the result.
            if (!signedDoc.CheckSignature())
            {
                throw new CryptographicException("Błąd integralności podpisu");
            }

            //Podpisany plik zostaje ewkapsulowany wewnątrz elementu root.
            //Sekcja XadES posiada odwołanie do podpisu ds:signature
            //należy zmienić wartość tego odwołania w sekcji XadES na wskazujące na element root
            string signId = qualDoc.DocumentElement.GetAttribute(Target);
            // Target is # plus Signature_ and a GUID; dropping the first character gives the Id,
            // so #Signature_ab12 becomes Signature_ab12 and the Target points at this Signature.
            xadesSignature.SetAttribute(IdTag, signId.Substring(1));

            // The Signature is imported into the caller's document and appended as the last child
            // of its root; the same XmlDocument instance is returned.
            xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xadesSignature, true));

            return (xmlDoc);
        }
    }
}
