#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;

#endregion

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Pkcs11
{
    /// <summary>
    /// Owns one loaded PKCS#11 library; disposing it unloads the library and invalidates slots
    /// taken from it.
    /// </summary>
    public sealed class Pkcs11Adapter : IPkcs11Adapter, IDisposable
    {
        #region Private fields

        private readonly Net.Pkcs11Interop.HighLevelAPI.Pkcs11 _pkcs11;

        /// <summary>
        /// One session stays open on each listed slot while the adapter lives: PKCS#11 keeps an
        /// object handle valid only while a session is open, and the middleware uses handles found
        /// in one session in the next.
        /// </summary>
        private readonly ConcurrentDictionary<ulong, Session> _handleSessions = new ConcurrentDictionary<ulong, Session>();

        #endregion

        #region Constructors

        public Pkcs11Adapter(string libraryPath)
        {
            string evaluatedPath = EvaluateEnvironmentVariables(libraryPath);
            // The library is initialised for multi-threaded use.
            _pkcs11 = new Net.Pkcs11Interop.HighLevelAPI.Pkcs11(evaluatedPath, AppType.MultiThreaded);
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            foreach (Session session in _handleSessions.Values)
                session?.Dispose();
            _pkcs11.Dispose();
        }

        #endregion

        public List<Slot> GetSlotList(SlotsType slotsType)
        {
            List<Slot> slots = _pkcs11.GetSlotList(slotsType);
            foreach (Slot slot in slots)
                _handleSessions.GetOrAdd(slot.SlotId, id => OpenHandleSession(slot));

            return slots;
        }

        #region Private static methods

        /// <summary>
        /// Null for a token that takes no session (not initialised): it holds no objects to keep,
        /// and it is not tried again on every listing.
        /// </summary>
        private static Session OpenHandleSession(Slot slot)
        {
            try
            {
                return slot.OpenSession(SessionType.ReadOnly);
            }
            catch (Pkcs11Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Expands each %NAME% token from the process environment, for example
        /// "%windir%\System32\x.dll" to "C:\Windows\System32\x.dll"; an undefined variable is
        /// replaced by an empty string.
        /// </summary>
        private static string EvaluateEnvironmentVariables(string libraryPath)
        {
            if (!libraryPath.Contains("%"))
                return libraryPath;

            var evaluatedPath = libraryPath;
            // The lazy pattern keeps two adjacent tokens apart instead of matching from the first
            // % to the last.
            MatchCollection matches = Regex.Matches(libraryPath, "%.+?%");
            foreach (Match match in matches.Cast<Match>())
            {
                string envVar = Environment.GetEnvironmentVariable(match.Value.Replace("%", string.Empty));
                evaluatedPath = evaluatedPath.Replace(match.Value, envVar);
            }

            return evaluatedPath;
        }

        #endregion
    }
}
