/*
 * Sets up a private SoftHSM2 token folder and points SOFTHSM2_CONF at it. It then creates two
 * labelled tokens with softhsm2-util and copies the SoftHSM2 library under every PKCS#11 file name
 * in the supported-card list. Next it opens each token through Pkcs11Interop to generate keys and
 * store certificates, and records the reader names, serial numbers and public keys that the tests
 * compare against. Card presence is then driven only by the WINSCARD_READERS variable, which
 * InsertCards and RemoveReaders rewrite. Every setting is a process-wide environment variable, so
 * a change made by one test lasts until InsertCards runs again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.SupportedCardList;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;

namespace ClientCardConnector.Tests
{
    /// <summary>
    /// Two SoftHSM2 tokens as cards: an NXP card with an RSA key and its certificate, and a SigMan card
    /// with an EC P-384 key, an RSA key and another key's certificate. Each stand-in reader is named
    /// after its token's slot description, and the PKCS#11 file names of SupportedCardListHelper lead
    /// to libsofthsm2.so.
    /// </summary>
    public sealed class CardFixture : IDisposable
    {
        /// <summary>
        /// These ATRs are paired with reader names by InsertCards. A test also puts SigManAtr alone
        /// into the NXP reader to present the other card type there.
        /// </summary>
        public const string NxpAtr = "3BDC18FF8191FE1FC38073C821136605036351000250";
        public const string SigManAtr = "3BD718FF8191FE1FC35349474943423126";
        /// <summary>
        /// This is the user PIN that softhsm2-util sets on both tokens, the PIN used to log in
        /// below, and the value TestPinProvider answers by default.
        /// </summary>
        public const string UserPin = "1111";
        private const string SoftHsmLibrary = "/usr/lib/softhsm/libsofthsm2.so";

        /// <summary>
        /// A fresh folder for each fixture instance, so no two fixtures share tokens or library
        /// copies.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "cards-" + Guid.NewGuid().ToString("N"));

        public CardFixture()
        {
            var tokens = Directory.CreateDirectory(Path.Combine(_folder, "tokens")).FullName;
            var config = Path.Combine(_folder, "softhsm2.conf");
            // The token directory lies inside the private folder, and the log level is ERROR so
            // that only failures are logged.
            File.WriteAllText(config, $"directories.tokendir = {tokens}\nobjectstore.backend = file\nlog.level = ERROR\n");
            // This must be set before softhsm2-util runs and before the library is loaded below,
            // so that both use this configuration and its token folder.
            Environment.SetEnvironmentVariable("SOFTHSM2_CONF", config);
            // --free takes the next free slot. The labels are the only way the loop below tells
            // the two tokens apart.
            Run("softhsm2-util", $"--init-token --free --label NXP --so-pin 123456 --pin {UserPin}");
            Run("softhsm2-util", $"--init-token --free --label SigMan --so-pin 123456 --pin {UserPin}");
            // The trailing slash puts every copy directly into programs, named by the rest of the
            // PKCS#11 path with any backslashes kept in the file name.
            LinkLibraries(Directory.CreateDirectory(Path.Combine(_folder, "programs")).FullName + "/");

            var factories = new Pkcs11InteropFactories();
            using (var library = factories.Pkcs11LibraryFactory.LoadPkcs11Library(factories, SoftHsmLibrary, AppType.MultiThreaded))
            {
                // SoftHSM2 always offers one further slot holding an uninitialized token for the
                // next --init-token, and this filter leaves out that slot, keeping the two
                // labelled tokens.
                foreach (var slot in library.GetSlotList(SlotsType.WithTokenPresent).Where(s => s.GetTokenInfo().TokenFlags.TokenInitialized))
                {
                    var token = slot.GetTokenInfo();
                    using (var session = slot.OpenSession(SessionType.ReadWrite))
                    {
                        // A user login is needed because the private keys are created with
                        // CKA_PRIVATE set to true.
                        session.Login(CKU.CKU_USER, UserPin);
                        // Every initialized token that is not labelled NXP is taken as the SigMan
                        // card, because only two tokens were created.
                        if (token.Label == "NXP")
                        {
                            NxpReader = slot.GetSlotInfo().SlotDescription;
                            NxpCardNumber = token.SerialNumber;
                            // The key pair and the certificate stored below share the same CKA_ID,
                            // and that shared id is what ties the certificate to its key on the
                            // token.
                            NxpRsaKey = GenerateRsa(session, factories, new byte[] { 0x4E, 0x01 });
                            NxpCertificate = Pki.Issue("CN=Jan Kowalski", NxpRsaKey);
                            session.CreateObject(CertificateTemplate(factories, NxpCertificate, new byte[] { 0x4E, 0x01 }));
                        }
                        else
                        {
                            SigManReader = slot.GetSlotInfo().SlotDescription;
                            SigManCardNumber = token.SerialNumber;
                            SigManEcKey = GenerateEc(session, factories, new byte[] { 0x53, 0x01 });
                            // Ids that are not UTF-8 text: as text both would read "\uFFFD\u0002".
                            SigManRsaKey = GenerateRsa(session, factories, new byte[] { 0xFF, 0x02 });
                            // This certificate belongs to a freshly generated key that is not on
                            // the card. It is stored under 0xFE 0x02, which differs from the RSA
                            // key's id 0xFF 0x02 only in its first byte.
                            SigManOtherCertificate = Pki.Issue("CN=Piotr Nowak", Pki.NewRsaKey().Public);
                            session.CreateObject(CertificateTemplate(factories, SigManOtherCertificate, new byte[] { 0xFE, 0x02 }));
                        }
                    }
                }
            }

            // Runs last, because the reader names are the slot descriptions read in the loop.
            InsertCards();
        }

        /// <summary>
        /// All of these are set once in the constructor, from the token whose label matches.
        /// </summary>
        public string NxpReader { get; }
        public string NxpCardNumber { get; }
        public RsaKeyParameters NxpRsaKey { get; }
        public byte[] NxpCertificate { get; }
        public string SigManReader { get; }
        public string SigManCardNumber { get; }
        public ECPublicKeyParameters SigManEcKey { get; }
        public RsaKeyParameters SigManRsaKey { get; }
        public byte[] SigManOtherCertificate { get; }

        /// <summary>Both cards in their readers.</summary>
        public void InsertCards()
        {
            // The value is a list of "reader=ATR" pairs separated by semicolons, for example
            // "ReaderA=3BDC...;ReaderB=3BD7...".
            Environment.SetEnvironmentVariable("WINSCARD_READERS", $"{NxpReader}={NxpAtr};{SigManReader}={SigManAtr}");
        }

        public void RemoveReaders()
        {
            // An empty list means no readers, which gives the "No reader available" failure that
            // NoReadersIsReported expects.
            Environment.SetEnvironmentVariable("WINSCARD_READERS", string.Empty);
        }

        public void Dispose()
        {
            RemoveReaders();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Pkcs11Adapter expands %VAR% and keeps the backslashes: each variable points at one folder,
        /// where a copy of SoftHSM2 is named as the rest of the path. Copies, not links, so that each
        /// card's library is loaded on its own, as distinct libraries are on Windows.
        /// </summary>
        private static void LinkLibraries(string folder)
        {
            // For example, a file name "%VAR%\dir\lib.so" sets VAR to the programs folder and
            // copies SoftHSM2 to "<programs>/\dir\lib.so".
            foreach (var card in SupportedCardListHelper.InitializeSupportedCards())
            {
                // The lazy .+? stops at the first closing %, so group 1 is the variable name and
                // group 2 is everything after it. If a file name does not start with %VAR%, the
                // match fails, group 1 is empty, and setting a variable with an empty name throws.
                var match = Regex.Match(card.Pkcs11FileName, "^%(.+?)%(.*)$");
                Environment.SetEnvironmentVariable(match.Groups[1].Value, folder);
                // Overwriting lets two cards that name the same file share one copy without
                // failing.
                File.Copy(SoftHsmLibrary, folder + match.Groups[2].Value, true);
            }
        }

        private static RsaKeyParameters GenerateRsa(ISession session, Pkcs11InteropFactories factories, byte[] id)
        {
            var attributes = factories.ObjectAttributeFactory;
            // Creates a 2048-bit RSA pair with public exponent 65537, written as the big-endian
            // bytes 1, 0, 1. The public half is not private, so its values can be read back; the
            // private half may sign.
            session.GenerateKeyPair(factories.MechanismFactory.Create(CKM.CKM_RSA_PKCS_KEY_PAIR_GEN),
                new List<IObjectAttribute>
                {
                    attributes.Create(CKA.CKA_TOKEN, true), attributes.Create(CKA.CKA_PRIVATE, false), attributes.Create(CKA.CKA_ID, id),
                    attributes.Create(CKA.CKA_MODULUS_BITS, 2048UL), attributes.Create(CKA.CKA_PUBLIC_EXPONENT, new byte[] { 1, 0, 1 })
                },
                new List<IObjectAttribute> { attributes.Create(CKA.CKA_TOKEN, true), attributes.Create(CKA.CKA_PRIVATE, true), attributes.Create(CKA.CKA_ID, id), attributes.Create(CKA.CKA_SIGN, true) },
                out var publicKey, out _);
            var values = session.GetAttributeValue(publicKey, new List<CKA> { CKA.CKA_MODULUS, CKA.CKA_PUBLIC_EXPONENT });
            // The values come back in the order asked for: [0] is the modulus and [1] is the
            // exponent. Both are unsigned big-endian, which is why the sign argument is 1. The
            // false argument marks these as public key parameters.
            return new RsaKeyParameters(false, new BigInteger(1, values[0].GetValueAsByteArray()), new BigInteger(1, values[1].GetValueAsByteArray()));
        }

        private static ECPublicKeyParameters GenerateEc(ISession session, Pkcs11InteropFactories factories, byte[] id)
        {
            var attributes = factories.ObjectAttributeFactory;
            // CKA_EC_PARAMS takes the DER-encoded OID of the P-384 curve.
            session.GenerateKeyPair(factories.MechanismFactory.Create(CKM.CKM_EC_KEY_PAIR_GEN),
                new List<IObjectAttribute>
                {
                    attributes.Create(CKA.CKA_TOKEN, true), attributes.Create(CKA.CKA_PRIVATE, false), attributes.Create(CKA.CKA_ID, id),
                    attributes.Create(CKA.CKA_EC_PARAMS, SecObjectIdentifiers.SecP384r1.GetDerEncoded())
                },
                new List<IObjectAttribute> { attributes.Create(CKA.CKA_TOKEN, true), attributes.Create(CKA.CKA_PRIVATE, true), attributes.Create(CKA.CKA_ID, id), attributes.Create(CKA.CKA_SIGN, true) },
                out var publicKey, out _);
            // CKA_EC_POINT is the uncompressed point wrapped in a DER OCTET STRING.
            var point = session.GetAttributeValue(publicKey, new List<CKA> { CKA.CKA_EC_POINT })[0].GetValueAsByteArray().Skip(2).ToArray();
            // The two bytes skipped above are the OCTET STRING tag and a one-byte length. The
            // length fits in one byte because a P-384 uncompressed point is 1 + 48 + 48 = 97
            // bytes, under 128, so DecodePoint receives 0x04 followed by both coordinates.
            var parameters = SecNamedCurves.GetByOid(SecObjectIdentifiers.SecP384r1);
            return new ECPublicKeyParameters("EC", parameters.Curve.DecodePoint(point), SecObjectIdentifiers.SecP384r1);
        }

        private static List<IObjectAttribute> CertificateTemplate(Pkcs11InteropFactories factories, byte[] certificate, byte[] id)
        {
            var attributes = factories.ObjectAttributeFactory;
            // A public token object of class certificate and type X.509, with the DER certificate
            // as its value and its subject taken from the certificate's own DER-encoded name.
            return new List<IObjectAttribute>
            {
                attributes.Create(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE), attributes.Create(CKA.CKA_CERTIFICATE_TYPE, CKC.CKC_X_509),
                attributes.Create(CKA.CKA_TOKEN, true), attributes.Create(CKA.CKA_PRIVATE, false), attributes.Create(CKA.CKA_ID, id),
                attributes.Create(CKA.CKA_VALUE, certificate),
                attributes.Create(CKA.CKA_SUBJECT, new System.Security.Cryptography.X509Certificates.X509Certificate2(certificate).SubjectName.RawData)
            };
        }

        private static void Run(string file, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // The output is read to its end before WaitForExit, so the tool cannot block on a
                // full output pipe while the fixture waits for it to exit.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    // A non-zero exit makes the fixture constructor throw, so the tests that use
                    // it fail before they run.
                    throw new InvalidOperationException($"{file} {arguments} exited with {process.ExitCode}");
                }
            }
        }
    }
}
