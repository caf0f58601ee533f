/*
 * Declares managed bindings for a COM keyboard component, so .NET code can drive the device and
 * receive its events through runtime-callable wrappers. IKeyboard, IKey and IKeys carry the
 * dispatch IDs the runtime uses to forward each call to the COM object, and the Keyboard, Key and
 * Keys coclass interfaces let C# code write new Keyboard() to get the matching *Class wrapper.
 * Events run the other way: the COM object calls _IKeyboardEvents on a sink, each
 * _IKeyboardEvents_SinkHelper forwards that call to the single delegate it holds, and
 * _IKeyboardEvents_EventProvider creates, advises and unadvises those sinks as handlers are added
 * to and removed from KeyboardClass events. The provider finds the connection point on the first
 * subscription and releases it when its sink list empties.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using stdole;
namespace MaximusCOMLib
{
    /// <summary>
    /// Dual interface for one key. Late-bound callers reach members by DispId and early-bound
    /// callers by vtable slot, so both the DispIds and the order of the members below must match
    /// the COM type.
    /// </summary>
    [ComImport, Guid("4329D99C-5AA3-425F-A336-4853D2760DDC")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IKey
    {
        /// <summary>
        /// InternalCall with no body means the runtime supplies the call and forwards it through
        /// the COM wrapper. Any HRESULT failure surfaces as an exception because PreserveSig is not
        /// set.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteActionByVirtualKey(ushort virtual_key);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteImageFromHbitmap([In, ComAliasName("stdole.OLE_HANDLE")] int hbitmap);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteImageFromHbitmapAndDeleteObject([In, ComAliasName("stdole.OLE_HANDLE")] int hbitmap);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteIPictureDisp([In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IPictureDisp")] IPictureDisp picture);
    }
    /// <summary>
    /// Device-level dual interface. The DispId sequence has gaps (no 2, 3, 11, 14 or 15), and the
    /// member order fixes the vtable layout, so members must not be reordered or inserted.
    /// </summary>
    [ComImport, Guid("F8794524-F539-4E4E-BFA0-ABF4CCDB5F69"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IKeyboard
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void Connect();
        /// <summary>
        /// key_index is not range-checked here; any check happens on the COM side. The path is sent
        /// as a BSTR.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteImageFromFile([In] uint key_index, [In, MarshalAs(UnmanagedType.BStr)] string file_path);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteImageFromHbitmap([In] uint key_index, [In, ComAliasName("stdole.OLE_HANDLE")] int hbitmap);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteImageFromHbitmapAndDeleteObject([In] uint key_index, [In, ComAliasName("stdole.OLE_HANDLE")] int hbitmap);
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteIPictureDisp([In] uint key_index, [In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IPictureDisp")] IPictureDisp picture);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteKeyActionByVirtualKey([In] uint key_index, [In] ushort virtual_key);
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        void UnmountVDrive();
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        void MountVDrive();
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
        void UpgradeFirmwareFromFile([In, MarshalAs(UnmanagedType.BStr)] string file_path);
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
        void UpgradeFirmwareFromBuffer([In] ref byte buffer, [In] uint buffer_size);
        [DispId(16), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteSleepModeDelay([In] uint delay);
        /// <summary>
        /// With no MarshalAs, a bool on a COM interface method is marshaled as VARIANT_BOOL.
        /// </summary>
        [DispId(17), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteBrightness([In] uint brightness, [In] bool auto_mode);
    }
    /// <summary>
    /// Collection interface whose only member is the enumerator, which lets foreach walk the keys.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), Guid("7FA0F16C-502F-4600-A471-45662B5E2841")]
    public interface IKeys : System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard DISPID_NEWENUM. The custom marshaler wraps the IEnumVARIANT
        /// returned by COM as an IEnumerator, and new hides the inherited
        /// IEnumerable.GetEnumerator.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
    }
    /// <summary>
    /// Shares IKey's GUID. The CoClass attribute makes new Key() create a KeyClass instance.
    /// </summary>
    [ComImport, Guid("4329D99C-5AA3-425F-A336-4853D2760DDC"), CoClass(typeof(KeyClass))]
    public interface Key : IKey
    {
    }
    /// <summary>
    /// ClassInterface None means no class interface is generated, so callers reach the object only
    /// through IKey or Key. Each extern member is routed to the COM object under the same DispId as
    /// in IKey.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("81E9BACF-6837-46A6-9518-7638FD25BEFC")]
    public class KeyClass : IKey, Key
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void WriteActionByVirtualKey(ushort virtual_key);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void WriteImageFromHbitmap([In, ComAliasName("stdole.OLE_HANDLE")] int hbitmap);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void WriteImageFromHbitmapAndDeleteObject([In, ComAliasName("stdole.OLE_HANDLE")] int hbitmap);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void WriteIPictureDisp([In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IPictureDisp")] IPictureDisp picture);
    }
    /// <summary>
    /// Combines the method interface with the event interface, so one reference can both call the
    /// device and subscribe to its events.
    /// </summary>
    [ComImport, Guid("F8794524-F539-4E4E-BFA0-ABF4CCDB5F69"), CoClass(typeof(KeyboardClass))]
    public interface Keyboard : IKeyboard, _IKeyboardEvents_Event
    {
    }
    /// <summary>
    /// ComSourceInterfaces takes a null-separated list of outgoing interfaces ending in a double
    /// null; it names _IKeyboardEvents as the source of this class's events. FCanCreate marks the
    /// class as creatable.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("MaximusCOMLib._IKeyboardEvents\0\0"), Guid("52DE5D86-F097-4560-9E5F-4276C0121184"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class KeyboardClass : IKeyboard, Keyboard, _IKeyboardEvents_Event
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void Connect();
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void WriteImageFromFile([In] uint key_index, [In, MarshalAs(UnmanagedType.BStr)] string file_path);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void WriteImageFromHbitmap([In] uint key_index, [In, ComAliasName("stdole.OLE_HANDLE")] int hbitmap);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void WriteImageFromHbitmapAndDeleteObject([In] uint key_index, [In, ComAliasName("stdole.OLE_HANDLE")] int hbitmap);
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void WriteIPictureDisp([In] uint key_index, [In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IPictureDisp")] IPictureDisp picture);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void WriteKeyActionByVirtualKey([In] uint key_index, [In] ushort virtual_key);
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void UnmountVDrive();
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void MountVDrive();
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void UpgradeFirmwareFromFile([In, MarshalAs(UnmanagedType.BStr)] string file_path);
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void UpgradeFirmwareFromBuffer([In] ref byte buffer, [In] uint buffer_size);
        [DispId(16), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void WriteSleepModeDelay([In] uint delay);
        [DispId(17), MethodImpl(MethodImplOptions.InternalCall)]
        extern public virtual void WriteBrightness([In] uint brightness, [In] bool auto_mode);
        /// <summary>
        /// These extern events are implemented by the runtime, which creates the
        /// _IKeyboardEvents_EventProvider named on _IKeyboardEvents_Event and hands it this COM
        /// object as the connection point container.
        /// </summary>
        public virtual extern event _IKeyboardEvents_OnConnectEventHandler OnConnect;
        public virtual extern event _IKeyboardEvents_OnDisconnectEventHandler OnDisconnect;
        public virtual extern event _IKeyboardEvents_OnKeyUpEventHandler OnKeyUp;
        public virtual extern event _IKeyboardEvents_OnKeyDownEventHandler OnKeyDown;
    }
    /// <summary>
    /// Coclass interface for IKeys, so new Keys() creates a KeysClass.
    /// </summary>
    [ComImport, Guid("7FA0F16C-502F-4600-A471-45662B5E2841"), CoClass(typeof(KeysClass))]
    public interface Keys : IKeys
    {
    }
    /// <summary>
    /// Lists IEnumerable explicitly so that foreach over a KeysClass reference binds to the
    /// marshaled GetEnumerator.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("00693FEE-AAFD-46E1-87A3-232E9F7EBF94")]
    public class KeysClass : IKeys, Keys, System.Collections.IEnumerable
    {
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        extern public virtual System.Collections.IEnumerator GetEnumerator();
    }
    /// <summary>
    /// The values are ints, so they must be cast before they are passed where the interfaces expect
    /// uint.
    /// </summary>
    [Guid("921B4ECB-821B-4DE9-B9F1-CDBEE205811B")]
    public enum MaximusConstants
    {
        /// <summary>
        /// Written in hex: 0x30 is 48, 0x71 is 113, 0x10 is 16 and 0x270f is 9999. KeyHeight and
        /// KeyWidth are equal.
        /// </summary>
        KeyHeight = 0x30,
        KeyWidth = 0x30,
        KeyCount = 0x71,
        HidReportSize = 0x10,
        SleepModeDelayInfinite = 0x270f
    }
    /// <summary>
    /// Handler delegates are hidden from COM; they exist only to type the managed events.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IKeyboardEvents_OnConnectEventHandler();
    [ComVisible(false)]
    public delegate void _IKeyboardEvents_OnDisconnectEventHandler();
    /// <summary>
    /// Outgoing dispatch-only interface. The COM object calls these methods by DispId on each
    /// advised sink, so the DispIds must match what the object fires.
    /// </summary>
    [ComImport, Guid("8DB0B11D-B5F0-4EBE-B744-88C7405E5647"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IKeyboardEvents
    {
        /// <summary>
        /// PreserveSig passes any HRESULT back unchanged instead of turning it into an exception.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnConnect();
        [DispId(2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnDisconnect();
        /// <summary>
        /// The key index arrives exactly as the COM object sends it; it is not translated or
        /// checked before it reaches handlers.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnKeyUp([In] uint key_index);
        [DispId(4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnKeyDown([In] uint key_index);
    }
    [ComVisible(false)]
    public delegate void _IKeyboardEvents_OnKeyUpEventHandler([In] uint key_index);
    [ComVisible(false)]
    public delegate void _IKeyboardEvents_OnKeyDownEventHandler([In] uint key_index);
    /// <summary>
    /// ComEventInterface ties the source interface to the provider class that implements these
    /// events on a wrapper. FHidden keeps it out of type-library browsing.
    /// </summary>
    [ComEventInterface(typeof(_IKeyboardEvents), typeof(_IKeyboardEvents_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IKeyboardEvents_Event
    {
        event _IKeyboardEvents_OnConnectEventHandler OnConnect;
        event _IKeyboardEvents_OnDisconnectEventHandler OnDisconnect;
        event _IKeyboardEvents_OnKeyUpEventHandler OnKeyUp;
        event _IKeyboardEvents_OnKeyDownEventHandler OnKeyDown;
    }
    /// <summary>
    /// One helper is created per subscription, and only the delegate field for that subscription's
    /// event is set. Calls for the other three events hit null fields and do nothing.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IKeyboardEvents_SinkHelper : _IKeyboardEvents
    {
        /// <summary>
        /// Public so the provider can assign and compare these delegates directly during add and
        /// remove.
        /// </summary>
        public _IKeyboardEvents_OnConnectEventHandler m_OnConnectDelegate;
        public _IKeyboardEvents_OnDisconnectEventHandler m_OnDisconnectDelegate;
        public _IKeyboardEvents_OnKeyUpEventHandler m_OnKeyUpDelegate;
        public _IKeyboardEvents_OnKeyDownEventHandler m_OnKeyDownDelegate;
        /// <summary>
        /// Receives the cookie returned by IConnectionPoint.Advise; the same value must be passed
        /// to Unadvise to detach this sink.
        /// </summary>
        public int m_dwCookie;
        public void OnConnect()
        {
            // A null delegate is normal. A helper carries only one event, and the delegate is also
            // null between Advise and its assignment.
            if (this.m_OnConnectDelegate != null)
            {
                this.m_OnConnectDelegate();
            }
        }
        public void OnDisconnect()
        {
            if (this.m_OnDisconnectDelegate != null)
            {
                this.m_OnDisconnectDelegate();
            }
        }
        /// <summary>
        /// Runs the handler on whatever thread the COM object uses for the call.
        /// </summary>
        public void OnKeyUp(uint key_index)
        {
            if (this.m_OnKeyUpDelegate != null)
            {
                this.m_OnKeyUpDelegate(key_index);
            }
        }
        public void OnKeyDown(uint key_index)
        {
            if (this.m_OnKeyDownDelegate != null)
            {
                this.m_OnKeyDownDelegate(key_index);
            }
        }
        /// <summary>
        /// Internal, so only this assembly's provider can create sinks. All fields start unset
        /// until the provider advises the helper and assigns one delegate.
        /// </summary>
        internal _IKeyboardEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnConnectDelegate = null;
            this.m_OnDisconnectDelegate = null;
            this.m_OnKeyUpDelegate = null;
            this.m_OnKeyDownDelegate = null;
        }
    }
    internal sealed partial class _IKeyboardEvents_EventProvider : _IKeyboardEvents_Event, IDisposable
    {
        /// <summary>
        /// The wrapper passed to the constructor. Connection points are looked up from it.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One list holds the helpers for all four events, so its count includes subscriptions of
        /// every kind. It is null before the first add and after the last remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// A null value means no connection is held, and the next add calls Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        private void Init()
        {
            // The events interface GUID selects which connection point of the container to use.
            Guid eventsGuid = typeof(_IKeyboardEvents).GUID;
            // Throws if the container has no connection point for this GUID, in which case the
            // list is not created.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref eventsGuid, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        public event _IKeyboardEvents_OnConnectEventHandler OnConnect
        {
            add
            {
                // Locks on the provider so concurrent add and remove calls cannot interleave their
                // list and connection-point changes.
                System.Threading.Monitor.Enter(this);
                try
                {
                    // Lazily connects on the first subscription, or on the first one after the
                    // last handler was removed.
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    _IKeyboardEvents_SinkHelper helper = new _IKeyboardEvents_SinkHelper();
                    // Advise comes before the delegate is assigned. If Advise throws, the helper
                    // is never listed. An event that arrives in between meets the null check in
                    // the helper.
                    this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                    helper.m_OnConnectDelegate = value;
                    // Adding the same handler twice creates two helpers, so the handler runs twice
                    // per event.
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    // Removing with no active subscriptions does nothing.
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // Snapshot taken before removal. It is valid only until RemoveAt, which is
                        // why the loop breaks right after.
                        int count = this.m_aEventSinkHelpers.Count;
                        for (int i = 0; i < count; i++)
                        {
                            _IKeyboardEvents_SinkHelper helper = (_IKeyboardEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                            // Only helpers carrying an OnConnect delegate can match.
                            // Delegate.Equals compares both the target and the method, so a
                            // different lambda with the same body does not match.
                            if ((helper.m_OnConnectDelegate != null) && helper.m_OnConnectDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(i);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // count is the size before removal and covers every event kind.
                                // With one OnConnect and one OnKeyUp helper, removing OnConnect
                                // sees count 2 and keeps the connection; removing OnKeyUp
                                // afterwards sees count 1 and releases it.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Only the first matching helper is removed, so a handler added
                                // twice needs two removes.
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Same add and remove pattern as OnConnect, applied to the disconnect delegate field of
        /// each helper.
        /// </summary>
        public event _IKeyboardEvents_OnDisconnectEventHandler OnDisconnect
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    _IKeyboardEvents_SinkHelper helper = new _IKeyboardEvents_SinkHelper();
                    this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                    helper.m_OnDisconnectDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        for (int i = 0; i < count; i++)
                        {
                            _IKeyboardEvents_SinkHelper helper = (_IKeyboardEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                            // Matches on the disconnect delegate only, so an OnConnect helper
                            // holding the same method is left in place.
                            if ((helper.m_OnDisconnectDelegate != null) && helper.m_OnDisconnectDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(i);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Key-up subscriptions share the same connection point and helper list as the other
        /// events.
        /// </summary>
        public event _IKeyboardEvents_OnKeyUpEventHandler OnKeyUp
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    _IKeyboardEvents_SinkHelper helper = new _IKeyboardEvents_SinkHelper();
                    this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                    helper.m_OnKeyUpDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        for (int i = 0; i < count; i++)
                        {
                            _IKeyboardEvents_SinkHelper helper = (_IKeyboardEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                            if ((helper.m_OnKeyUpDelegate != null) && helper.m_OnKeyUpDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(i);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Mirrors OnKeyUp for key-down. The helper's m_OnKeyDownDelegate receives the key index
        /// the COM object reports.
        /// </summary>
        public event _IKeyboardEvents_OnKeyDownEventHandler OnKeyDown
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    _IKeyboardEvents_SinkHelper helper = new _IKeyboardEvents_SinkHelper();
                    this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                    helper.m_OnKeyDownDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        for (int i = 0; i < count; i++)
                        {
                            _IKeyboardEvents_SinkHelper helper = (_IKeyboardEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                            if ((helper.m_OnKeyDownDelegate != null) && helper.m_OnKeyDownDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(i);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// The cast throws InvalidCastException if the object is not a connection point container.
        /// Nothing is connected until the first add.
        /// </summary>
        public _IKeyboardEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) container;
        }
        public void Dispose()
        {
            this.Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
