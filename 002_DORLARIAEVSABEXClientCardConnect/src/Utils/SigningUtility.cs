using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text.RegularExpressions;
using System.Xml;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Dto;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Helpers;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Properties;
using DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner;

namespace DORLARIA.EVSABEX.ClientCardConnector.Service.Utils;

/// <summary>
/// Signs renewal data with a certificate found by serial number, first in the current-user store
/// and then in the local-machine store.
/// </summary>
public class SigningUtility : ISigningUtility
{
    public SignRemoteRenewalResponseDto SignBase64RemoteRenewalSubscriptionAgreement(
        SignRemoteRenewalResponseDto result,
        string base64Text, string certificateSerialNumber)
    {
        // The Base64 text goes into the XML as it is, so it must not contain markup characters.
        // Standard Base64 never does.
        var textToSing = "<Data>" + "<Base64>" + base64Text + "</Base64>" + "</Data>";

        X509Certificate2 certificate;
        string signResult;

        try
        {
            certificate = GetCertificateFromUserOrMachineStore(certificateSerialNumber);

            if (certificate == null)
            {
                result.Message = EnumHelper.GetDescription(SignStatus.NoCertificateInStore);
                result.IsSuccess = false;

                return result;
            }

            // A certificate without a private key cannot sign, so the caller gets a specific
            // status instead of a signing failure later.
            if (certificate.PrivateKey == null)
            {
                result.Message = EnumHelper.GetDescription(SignStatus.NoPrivateKey);
                result.IsSuccess = false;

                return result;
            }
        }
        catch (Exception ex)
        {
            // Store and key access faults raised from mscorlib are reported as a permission
            // problem. Any other failure becomes a plain certificate error.
            if (ex.Source == "mscorlib")
            {
                result.Message = EnumHelper.GetDescription(SignStatus.GetCertificateAdminPermissionRequired);
                result.IsSuccess = false;

                return result;
            }
            result.Message = EnumHelper.GetDescription(SignStatus.NoCertificateInStore);
            result.IsSuccess = false;

            return result;
        }

        // Signing failures are turned into a SigningError status, so this method returns a result
        // instead of throwing.
        try
        {
            signResult = SignXmlWithCertificate(textToSing, certificate);
        }
        catch (Exception)
        {
            result.Message = EnumHelper.GetDescription(SignStatus.SigningError);
            result.IsSuccess = false;

            return result;
        }

        result.Message = EnumHelper.GetDescription(SignStatus.Ok);
        result.IsSuccess = true;
        result.SignedValue = signResult;

        return result;
    }

    /// <summary>
    /// Returns a raw RSA signature over the decoded Base64 bytes rather than XML. A serial number
    /// that matches no certificate throws NoCertificateOnCardException.
    /// </summary>
    public byte[] SignBase64WithVerification(string base64Text, string certificateSerialNumber)
    {
        var certificate = GetCertificateFromUserOrMachineStore(certificateSerialNumber) ?? throw new NoCertificateOnCardException();
        return SignXmlWithCertificateForVerification(base64Text, certificate);
    }

    public string SignXmlXades(string xml, string certificateSerialNumber)
    {
        var certificate = GetCertificateFromUserOrMachineStore(certificateSerialNumber) ?? throw new NoCertificateOnCardException();
        return XmlSigner.Sign(xml, certificate);
    }

    /// <summary>
    /// Produces an enveloped XML-DSig signature over the whole document and appends it inside the
    /// root element.
    /// </summary>
    private static string SignXmlWithCertificate(string xml, X509Certificate2 certificate)
    {
        // The cast works only for keys held by a CryptoAPI RSA provider. Other key types throw
        // here, and the caller reports that as SigningError.
        var privateKey = (RSACryptoServiceProvider)certificate.PrivateKey;

        // Create a new XML document.
        var doc = new XmlDocument {PreserveWhitespace = true};

        // Load the passed XML.
        doc.LoadXml(xml);

        // Create a SignedXml object.
        var signedXml = new SignedXml(doc)
        {
            SigningKey = privateKey
        };

        // Creating the reference to enveloping transform.
        var reference = new Reference
        {
            Uri = string.Empty
        };

        // Add an enveloped transformation to the reference.
        var env = new XmlDsigEnvelopedSignatureTransform();
        // The empty reference URI covers the whole document. The enveloped transform then leaves
        // the signature element out of the digest, so appending it afterwards does not invalidate
        // it.
        reference.AddTransform(env);

        // Add the reference to the SignedXml object.
        signedXml.AddReference(reference);

        // Create a new KeyInfo object.
        var keyInfo = new KeyInfo();

        // Load the key into an RSAKeyValue clause.
        keyInfo.AddClause(new RSAKeyValue(privateKey));

        // Add the KeyInfo object to the SignedXml object.
        signedXml.KeyInfo = keyInfo;

        // Compute the signature.
        signedXml.ComputeSignature();

        // Get the XML representation of the signature and save
        // it to an XmlElement object.
        var xmlDigitalSignature = signedXml.GetXml();

        // The signature must be imported into this document before it is appended. Adding it to
        // the root is what makes it enveloped.
        doc.DocumentElement.AppendChild(doc.ImportNode(xmlDigitalSignature, true));

        using var stringWriter = new StringWriter();
        using var xmlTextWriter = new XmlTextWriter(stringWriter);
        doc.WriteTo(xmlTextWriter);
        return stringWriter.ToString();
    }

    /// <summary>
    /// The input is Base64 and is decoded before signing. A malformed string throws
    /// FormatException.
    /// </summary>
    private static byte[] SignXmlWithCertificateForVerification(string xml,
        X509Certificate2 certificate)
    {
        var privateKey = certificate.GetRSAPrivateKey();

        var dataBytes = Convert.FromBase64String(xml);

        // Uses PKCS#1 v1.5 padding with SHA-256.
        var certificateSignData =
            privateKey.SignData(dataBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return certificateSignData;
    }

    /// <summary>
    /// Current-user certificates take precedence. The machine store is searched only when the user
    /// store has no match.
    /// </summary>
    private static X509Certificate2 GetCertificateFromUserOrMachineStore(string serialNumber)
    {
        return GetCertificateBySerialNumberFromStore(serialNumber, StoreLocation.CurrentUser) ??
               GetCertificateBySerialNumberFromStore(serialNumber, StoreLocation.LocalMachine);
    }

    private static X509Certificate2 GetCertificateBySerialNumberFromStore(string serialNumber,
        StoreLocation storeLocation)
    {
        var store = new X509Store(storeLocation);
        store.Open(OpenFlags.ReadOnly);
        // Removes every non-hex character, such as spaces or colons, so that "01:ab" compares
        // equal to the store's "01AB".
        var regex = new Regex("[^a-fA-F0-9]");
        var serialNumberClear = regex.Replace(serialNumber, string.Empty);
        // Returns the first match. If a store holds duplicate serial numbers, the enumeration
        // order decides which one is used.
        var certificate = store.Certificates.Cast<X509Certificate2>().FirstOrDefault(x509 =>
            x509.SerialNumber != null &&
            x509.SerialNumber.Equals(serialNumberClear, StringComparison.OrdinalIgnoreCase));
        store.Close();
        return certificate;
    }
}
