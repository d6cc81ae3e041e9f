/*
 * Describes one supported card: its ATR, the PKCS#11 library file name, an optional registry
 * location for that library's folder, and a provider name that maps to a CardMiddlewareType.
 */
#region

using System;
using System.IO;
using Microsoft.Win32;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;

#endregion

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.SupportedCardList
{
    [Serializable]
    public class SupportedCard
    {
        #region Public properties

        public string Atr { get; set; }

        public string RegistryPath { get; set; }

        public string RegistryKey { get; set; }

        public string Pkcs11FileName { get; set; }

        public string ProviderName { get; set; }

        /// <summary>
        /// With no registry path or key, the folder is an empty string and Path.Combine returns
        /// Pkcs11FileName unchanged, so any %variables% in it stay unexpanded. If the registry key
        /// or value is missing, the folder is null and Path.Combine throws.
        /// </summary>
        public string FullPath => Path.Combine(GetPkcsPathFromRegistry(), Pkcs11FileName);

        public CardMiddlewareType MiddlewareType
        {
            get
            {
                CardMiddlewareType middlewareType;
                bool middlewareTypeParsed = Enum.TryParse<CardMiddlewareType>(ProviderName, true, out middlewareType);
                // Parsing ignores case, so "nxp" also matches. A null or unknown provider name
                // yields the enum's default value.
                return middlewareTypeParsed ? middlewareType : default(CardMiddlewareType);
            }
        }

        #endregion

        #region Private methods

        private string GetPkcsPathFromRegistry()
        {
            if (string.IsNullOrEmpty(RegistryPath) || string.IsNullOrEmpty(RegistryKey))
                return string.Empty;

            // This reads the 32-bit view of HKLM, so on 64-bit Windows the WOW6432Node keys are
            // read.
            using (RegistryKey baseRegistryKey = Microsoft.Win32.RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (RegistryKey registryKey = baseRegistryKey.OpenSubKey(RegistryPath))
            {
                return registryKey?.GetValue(RegistryKey) as string;
            }
        }

        #endregion
    }
}
