// Stand-in for the Pkcs11Interop 4.x HighLevelAPI classes, which are not served: only the members
// that the middleware calls, each handing the work on to Pkcs11Interop 5.3.0.
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Pkcs11Interop.Common;

namespace Net.Pkcs11Interop.HighLevelAPI
{
    public sealed class Pkcs11 : IDisposable
    {
        internal static readonly Pkcs11InteropFactories Factories = new Pkcs11InteropFactories();
        private readonly IPkcs11Library _library;

        public Pkcs11(string libraryPath, AppType appType)
        {
            _library = Factories.Pkcs11LibraryFactory.LoadPkcs11Library(Factories, libraryPath, appType);
        }

        public List<Slot> GetSlotList(SlotsType slotsType)
        {
            return _library.GetSlotList(slotsType).Select(s => new Slot(s)).ToList();
        }

        public void Dispose()
        {
            _library.Dispose();
        }
    }

    public class Slot
    {
        private readonly ISlot _slot;

        internal Slot(ISlot slot)
        {
            _slot = slot;
        }

        public ulong SlotId => _slot.SlotId;

        /// <summary>
        /// The 4.x SlotInfo also carries the manufacturer, flags and versions, but this stub copies
        /// only SlotDescription.
        /// </summary>
        public SlotInfo GetSlotInfo() => new SlotInfo { SlotDescription = _slot.GetSlotInfo().SlotDescription };

        /// <summary>
        /// Only SerialNumber is copied here; the 4.x TokenInfo also has label, model, flags and
        /// counters, which this class lacks.
        /// </summary>
        public TokenInfo GetTokenInfo() => new TokenInfo { SerialNumber = _slot.GetTokenInfo().SerialNumber };

        public Session OpenSession(SessionType sessionType) => new Session(_slot.OpenSession(sessionType));
    }

    public class SlotInfo
    {
        public string SlotDescription { get; internal set; }
    }

    public class TokenInfo
    {
        public string SerialNumber { get; internal set; }
    }

    public class SessionInfo
    {
        public CKS State { get; internal set; }
    }

    public class Session : IDisposable
    {
        private readonly ISession _session;

        internal Session(ISession session)
        {
            _session = session;
        }

        /// <summary>
        /// The 4.x SessionInfo also reports the slot id, flags and device error, but this stub
        /// fills in only State.
        /// </summary>
        public SessionInfo GetSessionInfo() => new SessionInfo { State = _session.GetSessionInfo().State };

        public void Login(CKU userType, string pin) => _session.Login(userType, pin);

        public void Logout() => _session.Logout();

        public List<ObjectHandle> FindAllObjects(List<ObjectAttribute> attributes)
        {
            return _session.FindAllObjects(Unwrap(attributes)).Select(h => new ObjectHandle(h)).ToList();
        }

        public List<ObjectAttribute> GetAttributeValue(ObjectHandle objectHandle, List<CKA> attributes)
        {
            return _session.GetAttributeValue(objectHandle.Handle, attributes).Select(a => new ObjectAttribute(a)).ToList();
        }

        public ObjectHandle CreateObject(List<ObjectAttribute> attributes) => new ObjectHandle(_session.CreateObject(Unwrap(attributes)));

        public void DestroyObject(ObjectHandle objectHandle) => _session.DestroyObject(objectHandle.Handle);

        public void GenerateKeyPair(Mechanism mechanism, List<ObjectAttribute> publicKeyAttributes, List<ObjectAttribute> privateKeyAttributes, out ObjectHandle publicKeyHandle, out ObjectHandle privateKeyHandle)
        {
            _session.GenerateKeyPair(mechanism.Inner, Unwrap(publicKeyAttributes), Unwrap(privateKeyAttributes), out var publicKey, out var privateKey);
            publicKeyHandle = new ObjectHandle(publicKey);
            privateKeyHandle = new ObjectHandle(privateKey);
        }

        public void Dispose() => _session.Dispose();

        private static List<IObjectAttribute> Unwrap(List<ObjectAttribute> attributes) => attributes?.Select(a => a.Attribute).ToList();
    }

    public class ObjectHandle
    {
        internal ObjectHandle(IObjectHandle handle)
        {
            Handle = handle;
        }

        internal IObjectHandle Handle { get; }
    }

    public class Mechanism
    {
        public Mechanism(CKM type)
        {
            Inner = Pkcs11.Factories.MechanismFactory.Create(type);
        }

        internal IMechanism Inner { get; }
    }

    public class ObjectAttribute
    {
        internal ObjectAttribute(IObjectAttribute attribute)
        {
            Attribute = attribute;
        }

        public ObjectAttribute(CKA type, CKO value) : this(Pkcs11.Factories.ObjectAttributeFactory.Create(type, value)) { }

        public ObjectAttribute(CKA type, CKK value) : this(Pkcs11.Factories.ObjectAttributeFactory.Create(type, value)) { }

        public ObjectAttribute(CKA type, CKC value) : this(Pkcs11.Factories.ObjectAttributeFactory.Create(type, value)) { }

        public ObjectAttribute(CKA type, bool value) : this(Pkcs11.Factories.ObjectAttributeFactory.Create(type, value)) { }

        public ObjectAttribute(CKA type, byte[] value) : this(Pkcs11.Factories.ObjectAttributeFactory.Create(type, value)) { }

        public ObjectAttribute(CKA type, string value) : this(Pkcs11.Factories.ObjectAttributeFactory.Create(type, value)) { }

        internal IObjectAttribute Attribute { get; }

        public byte[] GetValueAsByteArray() => Attribute.GetValueAsByteArray();

        public string GetValueAsString() => Attribute.GetValueAsString();
    }
}
