/*
 * Declares the managed COM interop types for a dispatch-based control: a dispatch interface, a
 * creatable class that implements it, an outgoing interface with a single NewFrame callback, a
 * delegate and sink for that callback, and two enums with the same five members. Managed code
 * writes new EvdelixSonyNSRVideo(), which the CoClass attribute turns into an
 * EvdelixSonyNSRVideoClass instance. Its extern methods are carried out by the runtime as
 * IDispatch calls, chosen by each DispId rather than by name or position. Events run the other
 * way: the control calls NewFrame on a _DEvdelixSonyNSRVideoEvents sink, and the sink helper
 * passes the timestamp on to the delegate it holds.
 */
namespace PririLia;

using System;

/// <summary>
/// Sink object that implements the outgoing interface so the control can call back into managed
/// code; it is hidden in type library terms and exposes no class interface of its own.
/// </summary>
[global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
[global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
public sealed class _DEvdelixSonyNSRVideoEvents_SinkHelper : global::PririLia._DEvdelixSonyNSRVideoEvents
{

    /// <summary>
    /// Delegate that receives each forwarded NewFrame call; it stays null until someone assigns it,
    /// and it may be a multicast delegate combining several handlers.
    /// </summary>
    public global::PririLia._DEvdelixSonyNSRVideoEvents_NewFrameEventHandler m_NewFrameDelegate;

    /// <summary>
    /// Set to 0 by the constructor and never read or written anywhere else in this class, so any
    /// other value comes from the code that creates and connects the sink.
    /// </summary>
    public int m_dwCookie;

    /// <summary>
    /// Called by the control through the outgoing interface with the frame timestamp, which arrives
    /// as an Automation DATE converted to DateTime by default marshaling.
    /// </summary>
    public void NewFrame(global::System.DateTime timeStamp)
    {
        // With no delegate assigned the callback is silently dropped, so frames that arrive before
        // a handler is attached are lost and raise no error.
        if (m_NewFrameDelegate != null)
        {
            // A multicast delegate calls each handler in turn on the calling thread, and an
            // exception thrown by any handler propagates back out of this callback to the caller.
            m_NewFrameDelegate.Invoke(timeStamp);

            return;
        }
    }

    /// <summary>
    /// Internal, so only code inside this assembly can create a sink; it starts with no delegate
    /// and a zero cookie.
    /// </summary>
    internal _DEvdelixSonyNSRVideoEvents_SinkHelper()
    {
        m_dwCookie = 0;
        m_NewFrameDelegate = null;
    }
}

/// <summary>
/// Creatable, licensed control class; the ComSourceInterfaces string names the outgoing interface
/// by its full managed name, and its trailing null characters end the null-separated list that this
/// attribute expects.
/// </summary>
[global::System.Runtime.InteropServices.ComImport]
[global::System.Runtime.InteropServices.Guid("8D22938C-B502-468E-B543-D3779511DEB1")]
[global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | global::System.Runtime.InteropServices.TypeLibTypeFlags.FLicensed | global::System.Runtime.InteropServices.TypeLibTypeFlags.FControl)]
[global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
[global::System.Runtime.InteropServices.ComSourceInterfaces("PririLia._DEvdelixSonyNSRVideoEvents\0\0")]
public class EvdelixSonyNSRVideoClass : global::PririLia._DEvdelixSonyNSRVideo, global::PririLia.EvdelixSonyNSRVideo, global::PririLia._DEvdelixSonyNSRVideoEvents_Event
{
    /// <summary>
    /// Every member below is extern and has no managed body; the runtime routes each call to the
    /// COM object by the DispId, so a signature or DispId that differs from _DEvdelixSonyNSRVideo
    /// breaks the shared implementation of both interfaces.
    /// </summary>
    [global::System.Runtime.InteropServices.DispId(-552)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern void AboutBox();

    /// <summary>
    /// The bool result comes back from the control as an Automation boolean; what false means is
    /// decided by the control, not by anything in this file.
    /// </summary>
    [global::System.Runtime.InteropServices.DispId(1)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern bool StartVideo(int serverId, int cameraId);

    [global::System.Runtime.InteropServices.DispId(2)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern bool StopVideo();

    [global::System.Runtime.InteropServices.DispId(3)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern bool ControlPTZ(short command, short parm);

    [global::System.Runtime.InteropServices.DispId(4)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern bool Initialize();

    [global::System.Runtime.InteropServices.DispId(5)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern void Uninitialize();

    /// <summary>
    /// The address string is marshaled as a BSTR for the duration of the call, and the int result
    /// is returned to the caller exactly as the control gives it.
    /// </summary>
    [global::System.Runtime.InteropServices.DispId(6)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern int Connect([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string address, int port);

    [global::System.Runtime.InteropServices.DispId(7)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern int GetNumberOfCameras(int serverId);

    /// <summary>
    /// name, type and deviceId are ref parameters, so C# requires them to be assigned before the
    /// call, and the values the control writes are copied back into the caller's variables
    /// afterward.
    /// </summary>
    [global::System.Runtime.InteropServices.DispId(8)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern bool GetCameraInfo(int serverId, int index, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] ref string name, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] ref string type, ref int deviceId);

    /// <summary>
    /// begin and end cross the boundary as Automation DATE values, so the control receives them
    /// without DateTimeKind information.
    /// </summary>
    [global::System.Runtime.InteropServices.DispId(9)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern bool VideoSearch(int serverId, int cameraId, global::System.DateTime begin, global::System.DateTime end);

    [global::System.Runtime.InteropServices.DispId(10)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern bool VideoPause();

    [global::System.Runtime.InteropServices.DispId(11)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern bool VideoPlay();

    [global::System.Runtime.InteropServices.DispId(12)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern bool VideoStop();

    /// <summary>
    /// The DispIds jump from 12 to 15 here; callers are unaffected because binding is by DispId,
    /// but a new member must not reuse a number the control already assigns to something else.
    /// </summary>
    [global::System.Runtime.InteropServices.DispId(15)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern bool CuePlayback(global::System.DateTime cueTime);

    /// <summary>
    /// speed is passed as a single-precision float; no range is checked on the managed side, so any
    /// value, including zero or a negative one, reaches the control unchanged.
    /// </summary>
    [global::System.Runtime.InteropServices.DispId(16)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern bool PlaybackSpeed(float speed);

    /// <summary>
    /// The runtime supplies add and remove for this extern event through the event provider named
    /// on _DEvdelixSonyNSRVideoEvents_Event.
    /// </summary>
    public virtual extern event global::PririLia._DEvdelixSonyNSRVideoEvents_NewFrameEventHandler NewFrame;
}

/// <summary>
/// The coclass interface: what managed code holds for the control, its methods and its NewFrame
/// event together.
/// </summary>
[global::System.Runtime.InteropServices.ComImport]
[global::System.Runtime.InteropServices.Guid("1CB02B18-6BDF-41DF-9876-70E374D1C772")]
[global::System.Runtime.InteropServices.CoClass(typeof(global::PririLia.EvdelixSonyNSRVideoClass))]
public interface EvdelixSonyNSRVideo : global::PririLia._DEvdelixSonyNSRVideo, global::PririLia._DEvdelixSonyNSRVideoEvents_Event
{
}

/// <summary>
/// The managed events interface; the event provider connects its handlers to the control's
/// connection point for _DEvdelixSonyNSRVideoEvents.
/// </summary>
[global::System.Runtime.InteropServices.ComEventInterface(typeof(global::PririLia._DEvdelixSonyNSRVideoEvents), typeof(global::PririLia._DEvdelixSonyNSRVideoEvents_EventProvider))]
[global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
[global::System.Runtime.InteropServices.ComVisible(false)]
public interface _DEvdelixSonyNSRVideoEvents_Event
{
    /// <summary>
    /// Handlers receive the timestamp of each frame exactly as the control passes it to NewFrame.
    /// </summary>
    event global::PririLia._DEvdelixSonyNSRVideoEvents_NewFrameEventHandler NewFrame;
}

/// <summary>
/// Members take implicit values 0 through 4 in declaration order, so _ControlZoom is 2 and
/// reordering them changes every value; ControlPTZ takes a short, so passing a member needs an
/// explicit cast such as (short)PTZ_COMMAND._ControlZoom.
/// </summary>
public enum PTZ_COMMAND
{
    _ControlPan,
    _ControlTilt,
    _ControlZoom,
    _ControlCenter,
    _ControlStop,
}

/// <summary>
/// Shares its GUID with EvdelixSonyNSRVideo, so a reference obtained through either interface asks
/// the control for the same dispatch interface.
/// </summary>
[global::System.Runtime.InteropServices.ComImport]
[global::System.Runtime.InteropServices.Guid("1CB02B18-6BDF-41DF-9876-70E374D1C772")]
[global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
public interface _DEvdelixSonyNSRVideo
{
    [global::System.Runtime.InteropServices.DispId(-552)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void AboutBox();

    [global::System.Runtime.InteropServices.DispId(1)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    bool StartVideo(int serverId, int cameraId);

    [global::System.Runtime.InteropServices.DispId(2)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    bool StopVideo();

    [global::System.Runtime.InteropServices.DispId(3)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    bool ControlPTZ(short command, short parm);

    [global::System.Runtime.InteropServices.DispId(4)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    bool Initialize();

    [global::System.Runtime.InteropServices.DispId(5)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void Uninitialize();

    [global::System.Runtime.InteropServices.DispId(6)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    int Connect([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string address, int port);

    [global::System.Runtime.InteropServices.DispId(7)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    int GetNumberOfCameras(int serverId);

    [global::System.Runtime.InteropServices.DispId(8)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    bool GetCameraInfo(int serverId, int index, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] ref string name, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)] ref string type, ref int deviceId);

    [global::System.Runtime.InteropServices.DispId(9)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    bool VideoSearch(int serverId, int cameraId, global::System.DateTime begin, global::System.DateTime end);

    [global::System.Runtime.InteropServices.DispId(10)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    bool VideoPause();

    [global::System.Runtime.InteropServices.DispId(11)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    bool VideoPlay();

    [global::System.Runtime.InteropServices.DispId(12)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    bool VideoStop();

    [global::System.Runtime.InteropServices.DispId(15)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    bool CuePlayback(global::System.DateTime cueTime);

    [global::System.Runtime.InteropServices.DispId(16)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    bool PlaybackSpeed(float speed);
}

/// <summary>
/// Outgoing dispatch interface that the control calls; a sink must implement it with the same
/// DispId for NewFrame, since the control invokes the callback by that number.
/// </summary>
[global::System.Runtime.InteropServices.ComImport]
[global::System.Runtime.InteropServices.Guid("215F9B5B-458B-4994-AFDE-BD0FE2A2DD4C")]
[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
[global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
public interface _DEvdelixSonyNSRVideoEvents
{
    /// <summary>
    /// The only event the control reports through this interface; the timestamp is its single
    /// argument.
    /// </summary>
    [global::System.Runtime.InteropServices.DispId(1)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void NewFrame(global::System.DateTime timeStamp);
}

/// <summary>
/// Not visible to COM; it exists only for managed handlers, and its signature must match NewFrame
/// on the outgoing interface so the sink can forward the timestamp unchanged.
/// </summary>
[global::System.Runtime.InteropServices.ComVisible(false)]
public delegate void _DEvdelixSonyNSRVideoEvents_NewFrameEventHandler(global::System.DateTime timeStamp);


/// <summary>
/// Same members and values as PTZ_COMMAND, but a separate type, so converting between the two needs
/// a cast through the underlying int.
/// </summary>
public enum __MIDL___MIDL_itf_EvdelixSonyNSRVideo_0000_0001
{
    _ControlPan,
    _ControlTilt,
    _ControlZoom,
    _ControlCenter,
    _ControlStop,
}
