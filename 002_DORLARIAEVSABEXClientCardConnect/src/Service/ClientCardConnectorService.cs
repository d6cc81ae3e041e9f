/*
 * Card and certificate operations driven by JWT requests: each public method decodes its token
 * into a request DTO with JWTHelper, works through the injected card utility or signing utility,
 * and turns failures into BusinessException or an error-carrying response DTO. Reading a
 * certificate, listing certificate info and the SigMan write retry at most once on the exact
 * C_GetSlotList CKR_BUFFER_TOO_SMALL message, and the last two also on CardNoConnectedException;
 * the second counted failure throws. Remote-renewal signing lets the signing utility produce
 * signed XML, then checks that signature against an RSA public key carried in the token.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Dto;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Extensions;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Helpers;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Services;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Properties;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions;

namespace DORLARIA.EVSABEX.ClientCardConnector.Service.Service;

public class ClientCardConnectorService : IClientCardConnectorService
{
    /// <summary>
    /// Set once in the constructor and never reassigned, so every call on one instance uses the
    /// same logger, signing utility and card utility.
    /// </summary>
    private readonly ILoggerService _logger;
    private readonly ISigningUtility _signingUtility;
    private readonly ICardUtility _cardUtility;

    public ClientCardConnectorService(
        ILoggerService logger,
        ISigningUtility signingUtility, ICardUtility cardUtility)
    {
        _logger = logger;
        _signingUtility = signingUtility;
        _cardUtility = cardUtility;
    }

    /// <summary>
    /// Decodes the token, confirms that the card in the named reader matches the token, then reads
    /// the certificate with the requested serial number from that reader.
    /// </summary>
    public CertificateResponseDto GetCertificateBySerialNumber(string token)
    {
        // Starts as an empty DTO so the catch blocks can log CardNumber and MiddlewareId even when
        // decoding throws; they then log the empty DTO's values.
        var decodedToken = new CertificateRequestDto();
        var attempts = 0;

        while (attempts < 2)
        {
            try
            {
                // Decoding sits inside the loop, so the token is decoded again on the retry.
                decodedToken = JWTHelper.DecodeJWTToken<CertificateRequestDto>(token);

                // A mismatch throws inside the try, so WrongCardInReaderException reaches the
                // general catch below, where it is logged and rethrown unless its message is the
                // buffer text.
                if (!IsCardInReaderValid(decodedToken.ReaderName, decodedToken.MiddlewareId,
                        decodedToken.CardNumber))
                    throw new WrongCardInReaderException();

                var responseDto = new CertificateResponseDto
                {
                    Certificate = _cardUtility.GetCertificateBySerialNumber(
                        decodedToken.ReaderName,
                        decodedToken.CertificateSerialNumber)
                };

                return responseDto;
            }
            catch (WinScardException ex)
            {
                // A smart-card service failure is not retried; it is logged and replaced with
                // NoCardOrNoReaderException.
                _logger.Error(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex,
                    decodedToken.CardNumber, decodedToken.MiddlewareId);

                throw new NoCardOrNoReaderException();
            }
            catch (Exception ex)
            {
                // The retry depends on this exact message text; any other wording is logged and
                // rethrown.
                if (ex.Message == "Method C_GetSlotList returned CKR_BUFFER_TOO_SMALL")
                {
                    attempts++;

                    // Trace: the first buffer error sets attempts to 1 and continues; the second
                    // sets it to 2, logs and throws.
                    if (attempts >= 2)
                    {
                        _logger.Error(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name,
                            ex,
                            decodedToken.CardNumber, decodedToken.MiddlewareId);

                        throw new BusinessException(
                            "Wystąpił błąd w trakcie podpisywania umowy. Prosimy o kontakt z infolinią.");
                    }

                    continue;
                }

                _logger.Error(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex,
                    decodedToken.CardNumber, decodedToken.MiddlewareId);
                // A bare throw keeps the original exception and its stack trace.
                throw;
            }
        }

        // The throw at attempts >= 2 always fires inside the loop first, so this line is reached
        // only if the loop condition fails; it gives the method a path that ends in a throw.
        throw new BusinessException(
            "Wystąpił błąd w trakcie podpisywania umowy. Prosimy o kontakt z infolinią.");
    }

    /// <summary>
    /// Decoding happens outside any try, so a bad token reaches the caller unlogged. The token's
    /// MiddlewareId picks the path: Nxp writes once, SigMan writes with one retry, and any other
    /// type returns an error response without touching a reader.
    /// </summary>
    public WriteCertResponseDto WriteCertificateOnCard(string token)
    {
        var decodedToken = JWTHelper.DecodeJWTToken<WriteCertRequestDto>(token);
        var middlewareType = ((EvsabexCardType)decodedToken.MiddlewareId).ToCardMiddlewareType();

        if (middlewareType is CardMiddlewareType.Nxp)
        {
            try
            {
                // The reader is found from the card number rather than taken from the token.
                var readerName = _cardUtility.GetReaderNameByCardNumber(decodedToken.CardNumber);
                // The certificate arrives Base64-encoded twice; see ConvertBase64ToByte.
                var certData = ConvertBase64ToByte(decodedToken.CertBase64);
                // The numeric CertificateTypeId is cast to ApplicationType as it stands.
                var applicationType = (ApplicationType)decodedToken.CertificateTypeId;

                _cardUtility.WriteCertificate(readerName, certData, middlewareType,
                    applicationType);
                return new WriteCertResponseDto();
            }
            catch (NoPinGivenException ex)
            {
                // A missing PIN is logged as a warning and returned in the response rather than
                // thrown.
                _logger.Warn(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.ToString());
                return new WriteCertResponseDto().WithError(ex.Message);
            }
            catch (Exception ex)
            {
                // Any other Nxp failure is not retried: it is logged and replaced with a
                // BusinessException.
                _logger.Error(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex,
                    decodedToken.CardNumber, decodedToken.MiddlewareId);
                throw new BusinessException(
                    "Wystąpił błąd w trakcie osadzania odnowionego certyfikatu na kartę. Prosimy o kontakt z infolinią.");
            }
        }

        if (middlewareType is CardMiddlewareType.SigMan)
        {
            // The reader name and certificate bytes are recomputed on each attempt, so a card that
            // is reinserted into another reader is found on the retry.
            var attempts = 0;

            // The loop body is a single try statement; each catch either returns, throws or
            // continues.
            while (attempts < 2)
                try
                {
                    var readerName = _cardUtility.GetReaderNameByCardNumber(decodedToken.CardNumber);
                    var certData = ConvertBase64ToByte(decodedToken.CertBase64);
                    var applicationType = (ApplicationType)decodedToken.CertificateTypeId;

                    _cardUtility.WriteCertificateSigMan(readerName, certData, middlewareType,
                        applicationType);
                    return new WriteCertResponseDto();
                }
                catch (NoPinGivenException ex)
                {
                    _logger.Warn(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name,
                        ex.ToString());
                    return new WriteCertResponseDto().WithError(ex.Message);
                }
                catch (CardNoConnectedException ex)
                {
                    // The first lost connection continues to a second attempt; the second one logs
                    // and throws.
                    attempts++;

                    if (attempts >= 2)
                    {
                        _logger.Error(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex,
                            decodedToken.CardNumber, decodedToken.MiddlewareId);
                        throw new BusinessException(
                            "Wystąpił błąd w trakcie podpisywania umowy. Prosimy o ponowne umieszczenie karty w czytniku.");
                    }

                    continue;
                }
                catch (Exception ex)
                {
                    // A buffer error before the second attempt falls through to the continue
                    // below; every other exception is logged and replaced with a
                    // BusinessException.
                    if (ex.Message == "Method C_GetSlotList returned CKR_BUFFER_TOO_SMALL")
                    {
                        attempts++;

                        if (attempts >= 2)
                        {
                            _logger.Error(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name,
                                ex,
                                decodedToken.CardNumber, decodedToken.MiddlewareId);

                            throw new BusinessException(
                                "Wystąpił błąd w trakcie osadzania odnowionego certyfikatu na kartę. Prosimy o kontakt z infolinią.");
                        }
                    }
                    else
                    {
                        _logger.Error(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name,
                            ex,
                            decodedToken.CardNumber, decodedToken.MiddlewareId);
                        throw new BusinessException(
                            "Wystąpił błąd w trakcie osadzania odnowionego certyfikatu na kartę. Prosimy o kontakt z infolinią.");
                    }

                    continue;
                }

            return new WriteCertResponseDto()
                .WithError("Niepowodzenie operacji nagrywania certyfikatu na kartę Blue");
        }

        return new WriteCertResponseDto().WithError("Niezgodny typ karty");
    }

    /// <summary>
    /// Lists the readers for the token's middleware type, scans each reader's certificates for the
    /// requested serial number, and returns the first match with its reader and that reader's card
    /// number.
    /// </summary>
    public ClientCertificateInfoResponseDto GetCertificateInfo(string token)
    {
        var decodedToken = new ClientCertificateInfoRequestDto();
        var attempts = 0;

        while (attempts < 2)
        {
            try
            {
                decodedToken = JWTHelper.DecodeJWTToken<ClientCertificateInfoRequestDto>(token);
                // The reader list depends on MiddlewareId cast to EvsabexCardType.
                var allReaders = _cardUtility.GetAllReaders((EvsabexCardType)decodedToken.MiddlewareId);

                // Both this exception and the one thrown after the reader scan are raised inside
                // the try, so they pass through the catch blocks below.
                if (allReaders.Count == 0)
                    throw new NoCardOrNoReaderException();

                foreach (var reader in allReaders)
                {
                    var certificateInfos = _cardUtility.GetCertificateInfos(reader);

                    // Any and First apply the same predicate; the first matching certificate on
                    // the first matching reader wins, and later readers are not read.
                    if (certificateInfos.Any(c =>
                            c.CertificateSerialNumber == decodedToken.CertificateSerialNumber))
                    {
                        var certificateInfo =
                            certificateInfos.First(c =>
                                c.CertificateSerialNumber == decodedToken.CertificateSerialNumber);
                        return new ClientCertificateInfoResponseDto
                        {
                            CertificateSerialNumber = certificateInfo.CertificateSerialNumber,
                            CardReader = reader,
                            CertificateName = certificateInfo.CertificateName,
                            CertificateThumbprint = certificateInfo.CertificateThumbprint,
                            CardNumber = _cardUtility.GetCardNumber(reader)
                        };
                    }
                }

                throw new NoCertificateOnCardException();
            }
            catch (WinScardException ex)
            {
                // A smart-card service failure is not retried and becomes a BusinessException with
                // the resource message.
                _logger.Error(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex,
                    decodedToken.CertificateSerialNumber, decodedToken.MiddlewareId);
                throw new BusinessException(
                    Resources.Exception_NoWorkingSmartCardService);
            }
            catch (CardNoConnectedException ex)
            {
                // There is no continue here: when attempts is still 1, the catch ends and the
                // while loop runs again.
                attempts++;

                if (attempts >= 2)
                {
                    _logger.Error(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex,
                        decodedToken.CertificateSerialNumber, decodedToken.MiddlewareId);

                    throw new BusinessException(
                        "Wystąpił błąd w trakcie podpisywania umowy. Prosimy o ponowne umieszczenie karty w czytniku.");
                }
            }
            catch (Exception ex)
            {
                if (ex.Message == "Method C_GetSlotList returned CKR_BUFFER_TOO_SMALL")
                {
                    attempts++;

                    if (attempts >= 2)
                    {
                        _logger.Error(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name,
                            ex,
                            decodedToken.CertificateSerialNumber, decodedToken.MiddlewareId);

                        throw new BusinessException(
                            "Wystąpił błąd w trakcie podpisywania umowy. Prosimy o kontakt z infolinią.");
                    }
                }
                else if (ex.Message == "Method C_GetTokenInfo returned CKR_FUNCTION_FAILED")
                {
                    _logger.Error(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex,
                        decodedToken.CertificateSerialNumber, decodedToken.MiddlewareId);

                    throw new BusinessException(
                        "Wystąpił błąd w trakcie podpisywania umowy. Prosimy o ponowne umieszczenie karty w czytniku.");
                }
                else
                {
                    _logger.Error(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex,
                        decodedToken.CertificateSerialNumber, decodedToken.MiddlewareId);
                    throw;
                }
            }
        }

        throw new BusinessException(
            "Wystąpił błąd w trakcie podpisywania umowy. Prosimy o kontakt z infolinią.");
    }

    /// <summary>
    /// Signs the token's DataToSign with the certificate named by CertSerialNumber, then verifies
    /// the signed XML against the modulus and exponent sent in the token. Failures come back as
    /// IsSuccess false with a SignStatus description; only CryptographicServiceProviderException
    /// escapes.
    /// </summary>
    public SignRemoteRenewalResponseDto SignRemoteRenewalData(string token)
    {
        var result = new SignRemoteRenewalResponseDto();
        var decodedToken = new SignRemoteRenewalRequestDto();

        try
        {
            decodedToken = JWTHelper.DecodeJWTToken<SignRemoteRenewalRequestDto>(token);
            result = _signingUtility.SignBase64RemoteRenewalSubscriptionAgreement(result,
                decodedToken.DataToSign, decodedToken.CertSerialNumber);

            if (!result.IsSuccess)
            {
                // For MiddlewareId 4 only, the admin-permission status from the certificate lookup
                // is replaced with AdminPermissionRequiredTrySign; every other failure returns as
                // the signing utility set it.
                if (decodedToken.GenerateKeysRequestInfo.MiddlewareId == 4 &&
                    result.Message == EnumHelper.GetDescription(SignStatus.GetCertificateAdminPermissionRequired))
                {
                    result.Message = EnumHelper.GetDescription(SignStatus.AdminPermissionRequiredTrySign);
                    result.IsSuccess = false;
                }

                return result;
            }

            // Builds the RSAKeyValue XML that FromXmlString reads, so the modulus and exponent
            // must already be Base64 as that format needs; they are inserted unchanged.
            var exportParameters =
                "<RSAKeyValue>" + "<Modulus>" + decodedToken.PublicKeyModulus + "</Modulus>" +
                "<Exponent>" + decodedToken.PublicKeyExponent + "</Exponent>" + "</RSAKeyValue>";

            using var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(exportParameters);
            // Whitespace is preserved so the document is parsed exactly as it was signed;
            // reformatting it would change the digest and make the check fail.
            var signedXmlVerify = new XmlDocument
            {
                PreserveWhitespace = true
            };

            signedXmlVerify.LoadXml(result.SignedValue);
            var signedXml = new SignedXml(signedXmlVerify);
            // The first element named Signature in the signed document is taken as the signature
            // to verify.
            var nodeList = signedXmlVerify.GetElementsByTagName("Signature");
            signedXml.LoadXml((XmlElement)nodeList[0]!);

            // CheckSignature with an explicit key ignores the key in KeyInfo, so a signature made
            // by any key other than the token's public key fails here.
            if (!signedXml.CheckSignature(rsa))
            {
                result.SignedValue = null;
                result.Message = EnumHelper.GetDescription(SignStatus.PublicKeyVerificationFailure);
                result.IsSuccess = false;

                return result;
            }

            // On success, the request's serial number, source data and key parts are copied into
            // the result next to the signed XML.
            result.CertificateSerialNumber = decodedToken.CertSerialNumber;
            result.SourceSign = decodedToken.DataToSign;
            result.Exponent = decodedToken.PublicKeyExponent;
            result.Modulus = decodedToken.PublicKeyModulus;
            result.Message = EnumHelper.GetDescription(SignStatus.Ok);
            result.IsSuccess = true;

            return result;
        }
        catch (CryptographicServiceProviderException ex)
        {
            // Provider failures are logged and rethrown, unlike every other exception below.
            _logger.Error(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex,
                decodedToken.GenerateKeysRequestInfo.CardNumber, decodedToken.GenerateKeysRequestInfo.MiddlewareId);
            throw;
        }
        catch (Exception ex)
        {
            // Any other failure, such as malformed signed XML or key values, is logged and
            // reported as SignatureVerificationError with SignedValue cleared.
            _logger.Error(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex,
                decodedToken.GenerateKeysRequestInfo.CardNumber, decodedToken.GenerateKeysRequestInfo.MiddlewareId);
            result.SignedValue = null;
            result.Message = EnumHelper.GetDescription(SignStatus.SignatureVerificationError);
            result.IsSuccess = false;
            return result;
        }
    }

    /// <summary>
    /// The input is Base64 of UTF-8 text that is itself Base64: the outer decode gives that text
    /// and the inner decode gives the bytes. Example: bytes {1,2,3} encode to "AQID", which encodes
    /// to "QVFJRA=="; decoding "QVFJRA==" gives "AQID", then {1,2,3}.
    /// </summary>
    private static byte[] ConvertBase64ToByte(string base64String)
    {
        return Convert.FromBase64String(Encoding.UTF8.GetString(Convert.FromBase64String(base64String)));
    }

    /// <summary>
    /// The parameter named cardTypeId receives the token's MiddlewareId. The card in the reader
    /// must have the same middleware type as that id maps to, and its card number must match the
    /// token's number, ignoring case.
    /// </summary>
    private bool IsCardInReaderValid(string readerName, int cardTypeId, string cardNumber)
    {
        var middlewareTypeInReader = _cardUtility.GetCardType(readerName);
        var middlewareTypeOfCard = ((EvsabexCardType)cardTypeId).ToCardMiddlewareType();

        if (middlewareTypeInReader != middlewareTypeOfCard) return false;

        if (!_cardUtility.GetCardNumber(readerName).Equals(cardNumber, StringComparison.InvariantCultureIgnoreCase))
            return false;

        return true;
    }
}

/// <summary>
/// Each operation takes the encoded JWT string and decodes it itself.
/// </summary>
public interface IClientCardConnectorService
{
    SignRemoteRenewalResponseDto SignRemoteRenewalData(string token);
    ClientCertificateInfoResponseDto GetCertificateInfo(string token);
    WriteCertResponseDto WriteCertificateOnCard(string token);

    CertificateResponseDto GetCertificateBySerialNumber(string token);
}
