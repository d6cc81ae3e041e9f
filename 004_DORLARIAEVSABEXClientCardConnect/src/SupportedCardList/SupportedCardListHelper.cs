/*
 * Builds the built-in table of supported cards. Each entry gives a full ATR as a hex string, a
 * PKCS#11 library path with %variables% left in place, and a provider name that SupportedCard
 * parses into its middleware type. No entry sets a registry path or key, so each entry's FullPath
 * is the library path as written.
 */
using System.Collections.Generic;
using System.Linq;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.SupportedCardList
{
    public static class SupportedCardListHelper
    {
        public static SupportedCard[] InitializeSupportedCards()
        {
            return new List<SupportedCard>
            {
                new SupportedCard
                {
                    // ATRs are compared as whole strings, ignoring case, so an entry must hold the
                    // complete ATR. Two entries here share one library path. Each call builds a
                    // new array.
                    Atr = "3BDC18FF8191FE1FC38073C821136605036351000250",
                    Pkcs11FileName = @"%windir%\System32\asepkcs.dll",
                    ProviderName = "NXP"
                },
                new SupportedCard
                {
                    Atr = "3BD718FF8191FE1FC35349474943423126",
                    Pkcs11FileName =
                        @"%ProgramFiles(x86)%\DORLARIA S.A\Sigillum Card Connector\sigillum-sdk-32.dll",
                    ProviderName = "SigMan"
                },
                new SupportedCard
                {
                    Atr = "3B86800153494749434C1C",
                    Pkcs11FileName = @"%ProgramW6432%\DORLARIA\Sigillum-manager\32\sigillum-pkcs11-32.dll",
                    ProviderName = "SigMan"
                },
                new SupportedCard
                {
                    Atr = "3BD718FF8191FE1FC35349474943423225",
                    Pkcs11FileName =
                        @"%ProgramFiles(x86)%\DORLARIA S.A\Sigillum Card Connector\sigillum-sdk-32.dll",
                    ProviderName = "SigMan"
                },
            }.ToArray();
        }
    }
}
