/*
 * Reads key, token and certificate data from PKCS#11 cards and writes certificates to them through
 * an adapter, with a vendor-specific provider for the parts that differ between card types: which
 * object class counts as a key, the certificate attribute templates and the token's application
 * type. Callers pass a reader name or a slot id, and each method looks the slot up again in the
 * adapter's list of slots with a token present, so a removed card shows up as an exception. Reads
 * use short read-only sessions that close before returning. Certificate writes open a read-write
 * user session from the PIN provider. Slot and key objects are built with this instance and a slot
 * id.
 */
using Autofac;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Org.BouncyCastle.Math.EC;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Extensions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Pkcs11;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.SupportedCardList;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using X509CertificateExt = System.Security.Cryptography.X509Certificates.X509Certificate2;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware
{
    public class Pkcs11Middleware : IPkcs11Middleware
    {
        /// <summary>
        /// Label prefix for certificates written for the Cert and SigMan application types; every
        /// other application type uses LabelCa.
        /// </summary>
        private const string LabelQca = "CUZ Sigillum QCA";

        private const string LabelCa = "CUZ Sigillum CA";

        /// <summary>
        /// Local time is appended to each written label in this format, so a label is a prefix, a
        /// space and a 19-character timestamp.
        /// </summary>
        private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// When Pkcs11MiddlewareFactory creates this instance, the factory caches the adapter per
        /// library path and shares it with other middleware instances for the same path.
        /// </summary>
        private readonly IPkcs11Adapter _pkcs11;

        private readonly IVendorSpecificFunctionsProvider _vendorSpecificFunctionsProvider;

        public Pkcs11Middleware(IPkcs11Adapter pkcs11, IVendorSpecificFunctionsProvider vendorSpecificFunctionsProvider)
        {
            _pkcs11 = pkcs11;
            _vendorSpecificFunctionsProvider = vendorSpecificFunctionsProvider;
        }

        public string GetCardSerialNumber(string readerName)
        {
            // Only the first slot whose description contains the reader name is used; if no slot
            // matches, GetPkcs11Slots throws CardNoConnectedException.
            return GetPkcs11Slots(readerName).First().GetTokenInfo().SerialNumber;
        }

        /// <summary>
        /// Reads the RSA modulus, public exponent and CKA_ID in a read-only session that is closed
        /// before the token info is fetched, then asks the vendor provider which application the
        /// token belongs to. The certificate writers take the CKA_ID from a key's info to bind the
        /// new certificate to that key.
        /// </summary>
        public MiddlewareKeyInfo GetKeyInfo(Pkcs11Object keyObject)
        {
            Slot pkcs11Slot = GetPkcs11Slot(keyObject.SlotId);
            Dictionary<CKA, ObjectAttribute> attributeValueDictionary;
            using (Session session = pkcs11Slot.OpenSession(SessionType.ReadOnly))
            {
                attributeValueDictionary = session.GetAttributeValueDictionary(keyObject.Handle, new List<CKA>
                {
                    CKA.CKA_MODULUS,
                    CKA.CKA_PUBLIC_EXPONENT,
                    CKA.CKA_ID
                });
            }

            var tokenInfo = pkcs11Slot.GetTokenInfo();

            ApplicationType apptype = _vendorSpecificFunctionsProvider.GetTokenApplication(tokenInfo);

            return new MiddlewareKeyInfo
            {
                Modulus = attributeValueDictionary[CKA.CKA_MODULUS].GetValueAsByteArray(),
                Exponent = attributeValueDictionary[CKA.CKA_PUBLIC_EXPONENT].GetValueAsByteArray(),
                Id = attributeValueDictionary[CKA.CKA_ID].GetValueAsByteArray(),
                TokenApplication = apptype
            };
        }

        /// <summary>
        /// Elliptic-curve counterpart of GetKeyInfo with the same slot lookup and session handling;
        /// CKA_EC_POINT and CKA_EC_PARAMS are returned as raw bytes without being parsed.
        /// </summary>
        public MiddlewareElipticCurveKeyInfo GetKeyInfoElipticCurve(Pkcs11Object keyObject)
        {
            Slot pkcs11Slot = GetPkcs11Slot(keyObject.SlotId);
            Dictionary<CKA, ObjectAttribute> attributeValueDictionary;
            using (Session session = pkcs11Slot.OpenSession(SessionType.ReadOnly))
            {
                attributeValueDictionary = session.GetAttributeValueDictionary(keyObject.Handle, new List<CKA>
                {
                    CKA.CKA_EC_POINT,
                    CKA.CKA_EC_PARAMS,
                    CKA.CKA_ID
                });
            }

            var tokenInfo = pkcs11Slot.GetTokenInfo();

            ApplicationType apptype = _vendorSpecificFunctionsProvider.GetTokenApplication(tokenInfo);

            return new MiddlewareElipticCurveKeyInfo
            {
                EcPoint = attributeValueDictionary[CKA.CKA_EC_POINT].GetValueAsByteArray(),
                EcParams = attributeValueDictionary[CKA.CKA_EC_PARAMS].GetValueAsByteArray(),
                Id = attributeValueDictionary[CKA.CKA_ID].GetValueAsByteArray(),
                TokenApplication = apptype
            };
        }

        /// <summary>
        /// Wraps every token-present slot whose description contains the reader name;
        /// GetPkcs11Slots throws CardNoConnectedException when none matches.
        /// </summary>
        public List<MiddlewareSlot> GetSlots(string readerName)
        {
            return (from s in GetPkcs11Slots(readerName)
                    select new MiddlewareSlot(this, s.SlotId)).ToList();
        }

        public List<MiddlewareKey> GetKeys(ulong slotId)
        {
            using (Session session = GetPkcs11Slot(slotId).OpenSession(SessionType.ReadOnly))
            {
                // The provider receives the open session, so it can inspect the token before
                // choosing which object class to search for.
                CKO keyTypeObjectForGetKeys = _vendorSpecificFunctionsProvider.GetKeyTypeForGetKeys(session);
                return (from h in session.FindKeys(keyTypeObjectForGetKeys)
                        select new MiddlewareKey(this, h, slotId)).ToList();
            }
        }

        /// <summary>
        /// Returns RSA keys first and then EC keys in one list. Every RSA handle is tagged
        /// KeyType.Rsa2048 and every EC handle KeyType.EliptictCurve. WriteCertificateSigMan
        /// branches on this tag to choose which key info supplies the CKA_ID.
        /// </summary>
        public List<MiddlewareKeyMultiType> GetKeysElipticCurve(ulong slotId)
        {
            using (Session session = GetPkcs11Slot(slotId).OpenSession(SessionType.ReadOnly))
            {
                CKO keyTypeObjectForGetKeys = _vendorSpecificFunctionsProvider.GetKeyTypeForGetKeys(session);
                
                ObjectHandleMultiType objectHandleMultiType = session.FindKeysElipticCurve(keyTypeObjectForGetKeys);

                List<MiddlewareKeyMultiType> middlewareKeyMultiTypes = (from h in objectHandleMultiType.RsaObjectHandles
                        select new MiddlewareKeyMultiType(this, h, slotId, KeyType.Rsa2048)).ToList();
                
                List<MiddlewareKeyMultiType> middlewareKeyMultiTypesEc = (from h in objectHandleMultiType.EcObjectHandles
                        select new MiddlewareKeyMultiType(this, h, slotId, KeyType.EliptictCurve)).ToList();

                middlewareKeyMultiTypes.AddRange(middlewareKeyMultiTypesEc);

                return middlewareKeyMultiTypes;
            }
        }

        public ApplicationType GetTokenApplication(ulong slotId)
        {
            TokenInfo tokenInfo = GetPkcs11Slot(slotId).GetTokenInfo();
            return _vendorSpecificFunctionsProvider.GetTokenApplication(tokenInfo);
        }

        /// <summary>
        /// Builds the certificate attributes and finds an existing certificate with the key's
        /// CKA_ID. It then logs in with the PIN provider, deletes that certificate if one was
        /// found, and creates the new object in the same read-write session. Templates always come
        /// from ApplicationType.RootSigMan; applicationType only chooses the label prefix.
        /// </summary>
        public void WriteCertificate(MiddlewareKey matchingKey, X509CertificateExt certificate, IPinProvider pinProvider, CardMiddlewareType cardType, ApplicationType applicationType)
        {
            IObjectTemplatesProvider objectTemplates = _vendorSpecificFunctionsProvider.GetObjectTemplates(ApplicationType.RootSigMan);

            string labelProcess;
            switch (applicationType)
            {
                case ApplicationType.Cert:
                case ApplicationType.SigMan:
                    labelProcess = LabelQca;
                    break;
                default:
                    labelProcess = LabelCa;
                    break;
            }

            string label = $"{labelProcess} {DateTime.Now.ToString(DateTimeFormat)}";

            List<ObjectAttribute> attributes;

            // Only SigCardChunghwa cards get the template variant with CKA_SERIAL_NUMBER; every
            // other card type uses the plain certificate template.
            if (cardType == CardMiddlewareType.SigCardChunghwa)
                attributes = objectTemplates.CertificateWithCkaSerialNumber(certificate, label, matchingKey.KeyInfo.Id);
            else
                attributes = objectTemplates.Certificate(certificate, label, matchingKey.KeyInfo.Id);

            Slot pkcs11Slot = GetPkcs11Slot(matchingKey.SlotId);

            // The lookup runs in its own read-only session before login. The handle it returns is
            // destroyed later in the read-write user session.
            Net.Pkcs11Interop.HighLevelAPI.ObjectHandle chineseCertificateObjectHandleToDestroy = GetCertificate(matchingKey.SlotId, matchingKey);

            // The time is taken before OpenUserSession, so the check below measures how long login
            // took, including any wait on the PIN provider. Past ten minutes, a BusinessException
            // is thrown before anything is deleted or created.
            var userSessionTimeout = DateTime.Now;

            using (UserSession session = pkcs11Slot.OpenUserSession(SessionType.ReadWrite, pinProvider))
            {
                if (userSessionTimeout.AddMinutes(10) < DateTime.Now)
                {
                    throw new BusinessException("Sesja wygasła.");
                }

                if (chineseCertificateObjectHandleToDestroy != null)
                    session.DestroyObject(chineseCertificateObjectHandleToDestroy);

                session.CreateObject(attributes);
            }
        }

        /// <summary>
        /// Follows the same find, login, delete and create sequence as WriteCertificate, but the
        /// template always includes CKA_SERIAL_NUMBER and cardType is not read. RSA keys supply
        /// CKA_ID from KeyInfo and EC keys from KeyInfoElipticCurve. A key with any other KeyType
        /// makes the method return without writing anything.
        /// </summary>
        public void WriteCertificateSigMan(MiddlewareKeyMultiType matchingKey, X509CertificateExt certificate, IPinProvider pinProvider, CardMiddlewareType cardType, ApplicationType applicationType)
        {
            IObjectTemplatesProvider objectTemplates = _vendorSpecificFunctionsProvider.GetObjectTemplates(ApplicationType.RootSigMan);
            string labelProcess;
            switch (applicationType)
            {
                case ApplicationType.Cert:
                case ApplicationType.SigMan:
                    labelProcess = LabelQca;
                    break;
                default:
                    labelProcess = LabelCa;
                    break;
            }
            string label = $"{labelProcess} {DateTime.Now.ToString(DateTimeFormat)}";
            List<ObjectAttribute> attributes;

            if (matchingKey.MiddlewareKeyType == KeyType.Rsa2048)
            {
                attributes = objectTemplates.CertificateWithCkaSerialNumber(certificate, label, matchingKey.KeyInfo.Id);

                Slot pkcs11Slot = GetPkcs11Slot(matchingKey.SlotId);

                Net.Pkcs11Interop.HighLevelAPI.ObjectHandle chineseCertificateObjectHandleToDestroy = GetCertificate(matchingKey.SlotId, matchingKey);

                var userSessionTimeout = DateTime.Now;

                using (UserSession session = pkcs11Slot.OpenUserSession(SessionType.ReadWrite, pinProvider))
                {
                    if (userSessionTimeout.AddMinutes(10) < DateTime.Now)
                    {
                        throw new BusinessException("Sesja wygasła.");
                    }

                    if (chineseCertificateObjectHandleToDestroy != null)
                        session.DestroyObject(chineseCertificateObjectHandleToDestroy);

                    session.CreateObject(attributes);
                }
            }
            else if (matchingKey.MiddlewareKeyType == KeyType.EliptictCurve)
            {
                // Only the source of CKA_ID differs from the RSA branch; the session handling and
                // the ten-minute check are the same.
                attributes = objectTemplates.CertificateWithCkaSerialNumber(certificate, label, matchingKey.KeyInfoElipticCurve.Id);

                Slot pkcs11Slot = GetPkcs11Slot(matchingKey.SlotId);

                Net.Pkcs11Interop.HighLevelAPI.ObjectHandle chineseCertificateObjectHandleToDestroy = GetCertificate(matchingKey.SlotId, matchingKey);

                var userSessionTimeout = DateTime.Now;

                using (UserSession session = pkcs11Slot.OpenUserSession(SessionType.ReadWrite, pinProvider))
                {
                    if (userSessionTimeout.AddMinutes(10) < DateTime.Now)
                    {
                        throw new BusinessException("Sesja wygasła.");
                    }

                    if (chineseCertificateObjectHandleToDestroy != null)
                        session.DestroyObject(chineseCertificateObjectHandleToDestroy);

                    session.CreateObject(attributes);
                }
            }
           

        }

        /// <summary>
        /// Parses CKA_VALUE of every certificate object in the slot with the X509Certificate2
        /// constructor. Objects whose value comes back null are skipped. A value the constructor
        /// rejects throws, and that ends the whole listing.
        /// </summary>
        public List<X509CertificateExt> GetCertificates(ulong slotId)
        {
            var certificates = new List<X509CertificateExt>();

            using (Session session = GetPkcs11Slot(slotId).OpenSession(SessionType.ReadOnly))
            {
                foreach (ObjectHandle objectHandle in session.FindAllObjects(new List<ObjectAttribute>
                {
                    new ObjectAttribute(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE)
                }))
                {
                    byte[] valueAsByteArray = session.GetAttributeValueDictionary(objectHandle, new List<CKA>
                    {
                        CKA.CKA_VALUE
                    })[CKA.CKA_VALUE]?.GetValueAsByteArray();
                    if (valueAsByteArray == null)
                    {
                        continue;
                    }

                    var x509Certificate2 = new X509CertificateExt(valueAsByteArray);
                    certificates.Add(x509Certificate2);
                }

                return certificates;
            }
        }

        /// <summary>
        /// Returns the first certificate whose CKA_ID equals the key's CKA_ID, or null; IDs are
        /// compared byte for byte.
        /// </summary>
        private ObjectHandle GetCertificate(ulong slotId, MiddlewareKey key)
        {
            using (Session session = GetPkcs11Slot(slotId).OpenSession(SessionType.ReadOnly))
            {
                var list = session.FindAllObjects(new List<ObjectAttribute>
                {
                    new ObjectAttribute(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE)
                });

                // The key's CKA_ID is read through the key's handle inside this same session.
                Dictionary<CKA, ObjectAttribute> ocaCert =
                    session.GetAttributeValueDictionary(key.Handle, new List<CKA>
                    {
                        CKA.CKA_ID
                    });

                byte[] ocaCertBytes = ocaCert[CKA.CKA_ID].GetValueAsByteArray();

                foreach (ObjectHandle objectHandle in list)
                {
                    var areEqual = session.GetAttributeValueDictionary(objectHandle, new List<CKA>
                    {
                        CKA.CKA_ID
                    })[CKA.CKA_ID];

                    // A certificate whose CKA_ID attribute is null never matches. The structural
                    // comparer checks array contents, so separate arrays holding 0x01, 0x02 match
                    // where reference equality would not.
                    var areEqualBytes = areEqual?.GetValueAsByteArray();
                    
                    if (areEqual != null &&
                        StructuralComparisons.StructuralEqualityComparer.Equals(areEqualBytes, ocaCertBytes))
                    {
                        return objectHandle;
                    }
                }

                // With no match, the writers only create the new certificate and delete nothing.
                return null;
            }

        }


        /// <summary>
        /// Matching uses String.Contains, an ordinal, case-sensitive substring test, so one reader
        /// name can match several slots. For example, "Reader 0" also matches a slot described as
        /// "Reader 01". GetCardSerialNumber takes only the first match.
        /// </summary>
        private List<Slot> GetPkcs11Slots(string readerName)
        {
            List<Slot> allSlots = _pkcs11.GetSlotList(SlotsType.WithTokenPresent);

            if (allSlots.Count == 1)
            {
                string slotDescription = allSlots[0].GetSlotInfo().SlotDescription;
            }

            List<Slot> slots = allSlots.Where((Slot s) => s.GetSlotInfo().SlotDescription.Contains(readerName)).ToList();
            // The exception is raised when no slot with a token matches the reader.
            if (!slots.Any())
            {
                throw new CardNoConnectedException();
            }

            return slots;
        }

        /// <summary>
        /// The slot list is fetched on each call rather than cached, so an id is checked against
        /// the tokens present now. SlotNotFoundException is thrown when no token-present slot has
        /// that id.
        /// </summary>
        private Slot GetPkcs11Slot(ulong slotId)
        {
            Slot slot = _pkcs11.GetSlotList(SlotsType.WithTokenPresent).FirstOrDefault((Slot s) => s.SlotId == slotId);
            if (slot == null)
            {
                throw new SlotNotFoundException(slotId);
            }

            return slot;
        }
    }
}
