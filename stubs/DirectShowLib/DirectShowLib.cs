// Stand-in for DirectShowLib, the managed wrapper of Windows DirectShow: a multimedia host this machine
// lacks. Only the types and members the display core and the main application call. The "COM classes"
// (FilterGraph, SampleGrabber, ...) are plain classes that keep what they are told and play nothing: calls
// answer S_OK (0) or the HRESULT DirectShow gives for the same mistake, the graph reports a duration of 0
// and raises no events, and the sample grabber hands out one blank frame.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace DirectShowLib
{
    #region Guids, helpers and structures

    /// <summary>Major media types.</summary>
    public static class MediaType
    {
        public static readonly Guid Video = new Guid(0x73646976, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xaa, 0x00, 0x38, 0x9b, 0x71);
        public static readonly Guid Audio = new Guid(0x73647561, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xaa, 0x00, 0x38, 0x9b, 0x71);
    }

    /// <summary>Media subtypes.</summary>
    public static class MediaSubType
    {
        public static readonly Guid RGB24 = new Guid(0xe436eb7d, 0x524f, 0x11ce, 0x9f, 0x53, 0x00, 0x20, 0xaf, 0x0b, 0xa7, 0x70);
        public static readonly Guid RGB32 = new Guid(0xe436eb7e, 0x524f, 0x11ce, 0x9f, 0x53, 0x00, 0x20, 0xaf, 0x0b, 0xa7, 0x70);
    }

    /// <summary>Format block types.</summary>
    public static class FormatType
    {
        public static readonly Guid VideoInfo = new Guid(0x05589f80, 0xc356, 0x11ce, 0xbf, 0x01, 0x00, 0xaa, 0x00, 0x55, 0x59, 0x5a);
    }

    /// <summary>A media type; formatPtr points to a format block of formatSize bytes in task memory.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class AMMediaType
    {
        public Guid majorType;
        public Guid subType;
        [MarshalAs(UnmanagedType.Bool)] public bool fixedSizeSamples;
        [MarshalAs(UnmanagedType.Bool)] public bool temporalCompression;
        public int sampleSize;
        public Guid formatType;
        public IntPtr unkPtr;
        public int formatSize;
        public IntPtr formatPtr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class DsRect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        public DsRect() { }

        public DsRect(int left, int top, int right, int bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public static DsRect FromRectangle(Rectangle r)
        {
            return new DsRect(r.Left, r.Top, r.Right, r.Bottom);
        }

        public Rectangle ToRectangle()
        {
            return Rectangle.FromLTRB(left, top, right, bottom);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public class DsLong
    {
        private long value;

        public DsLong(long value) { this.value = value; }

        public long ToInt64() { return value; }

        public static implicit operator DsLong(long value) { return new DsLong(value); }

        public static implicit operator long(DsLong value) { return value.value; }
    }

    [StructLayout(LayoutKind.Sequential)]
    public class DsGuid
    {
        private Guid guid;

        public DsGuid(Guid guid) { this.guid = guid; }

        public Guid ToGuid() { return guid; }

        public static implicit operator DsGuid(Guid guid) { return new DsGuid(guid); }

        public static implicit operator Guid(DsGuid g) { return g.guid; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
        public short Planes;
        public short BitCount;
        public int Compression;
        public int ImageSize;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public int ClrUsed;
        public int ClrImportant;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public DsRect SrcRect = new DsRect();
        public DsRect TargetRect = new DsRect();
        public int BitRate;
        public int BitErrorRate;
        public long AvgTimePerFrame;
        public BitmapInfoHeader BmiHeader;
    }

    [Flags]
    public enum VMR9ProcAmpControlFlags
    {
        None = 0,
        Brightness = 0x00000001,
        Contrast = 0x00000002,
        Hue = 0x00000004,
        Saturation = 0x00000008,
        Mask = 0x0000000F
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VMR9ProcAmpControl
    {
        public int dwSize;
        public VMR9ProcAmpControlFlags dwFlags;
        public float Brightness;
        public float Contrast;
        public float Hue;
        public float Saturation;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VMR9ProcAmpControlRange
    {
        public int dwSize;
        public VMR9ProcAmpControlFlags dwProperty;
        public float MinValue;
        public float MaxValue;
        public float DefaultValue;
        public float StepSize;
    }

    public enum VMR9Mode
    {
        None = 0,
        Windowed = 0x00000001,
        Windowless = 0x00000002,
        Renderless = 0x00000004
    }

    public enum VMR9AspectRatioMode
    {
        None = 0,
        LetterBox = 1
    }

    public enum EventCode
    {
        None = 0x00,
        Complete = 0x01,
        UserAbort = 0x02,
        ErrorAbort = 0x03,
        Paused = 0x0E
    }

    [Flags]
    public enum AMSeekingSeekingFlags
    {
        NoPositioning = 0x00,
        AbsolutePositioning = 0x01,
        RelativePositioning = 0x02,
        IncrementalPositioning = 0x03,
        PositioningBitsMask = 0x03,
        SeekToKeyFrame = 0x04,
        ReturnTime = 0x08,
        Segment = 0x10,
        NoFlush = 0x20
    }

    [Flags]
    public enum WindowStyle
    {
        Overlapped = 0x00000000,
        Child = 0x40000000,
        Visible = 0x10000000,
        ClipSiblings = 0x04000000,
        ClipChildren = 0x02000000
    }

    public enum OABool
    {
        False = 0,
        True = -1
    }

    /// <summary>HRESULT checks.</summary>
    public static class DsError
    {
        /// <summary>Throws a COMException carrying hr when hr is a failure code (negative).</summary>
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0)
                throw new COMException(string.Format("DirectShow call failed (0x{0:X8}).", hr), hr);
        }
    }

    public static class DsUtils
    {
        /// <summary>Frees the format block of the media type and clears it.</summary>
        public static void FreeAMMediaType(AMMediaType mediaType)
        {
            if (mediaType == null)
                return;
            if (mediaType.formatPtr != IntPtr.Zero)
                Marshal.FreeCoTaskMem(mediaType.formatPtr);
            mediaType.formatPtr = IntPtr.Zero;
            mediaType.formatSize = 0;
        }
    }

    /// <summary>Running Object Table entry of a graph (for graph viewers); here it only holds the graph.</summary>
    public class DsROTEntry : IDisposable
    {
        private object graph;

        public DsROTEntry(IFilterGraph graph) { this.graph = graph; }

        public void Dispose() { graph = null; }
    }

    internal static class HResult
    {
        public const int S_OK = 0;
        public const int E_POINTER = unchecked((int)0x80004003);
        public const int E_ABORT = unchecked((int)0x80004004);
        public const int E_FILE_NOT_FOUND = unchecked((int)0x80070002);
        public const int VFW_E_NOT_CONNECTED = unchecked((int)0x80040209);
        public const int VFW_E_NOT_IN_GRAPH = unchecked((int)0x8004025F);
    }

    #endregion

    #region Interfaces

    public interface IBaseFilter
    {
    }

    public interface IFilterGraph
    {
        int AddFilter(IBaseFilter pFilter, string pName);
    }

    public interface IGraphBuilder : IFilterGraph
    {
        int RenderFile(string lpcwstrFile, string lpcwstrPlayList);

        int AddSourceFilter(string lpcwstrFileName, string lpcwstrFilterName, out IBaseFilter ppFilter);
    }

    public interface IFilterGraph2 : IGraphBuilder
    {
    }

    public interface IMediaControl
    {
        int Run();

        int Pause();

        int Stop();
    }

    public interface IMediaEventEx
    {
        int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, int msTimeout);

        int FreeEventParams(EventCode lEvCode, IntPtr lParam1, IntPtr lParam2);

        int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData);
    }

    public interface IMediaSeeking
    {
        int GetDuration(out long pDuration);

        int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags);
    }

    public interface IVideoWindow
    {
        int put_Owner(IntPtr Owner);

        int put_WindowStyle(WindowStyle WindowStyle);

        int put_Visible(OABool Visible);

        int SetWindowPosition(int Left, int Top, int Width, int Height);
    }

    public interface IBasicAudio
    {
        int put_Volume(int lVolume);
    }

    public interface ICaptureGraphBuilder2
    {
        int SetFiltergraph(IGraphBuilder pfg);

        int RenderStream(DsGuid PinCategory, DsGuid MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer);
    }

    public interface ISampleGrabber
    {
        int SetOneShot(bool OneShot);

        int SetMediaType(AMMediaType pmt);

        int GetConnectedMediaType(AMMediaType pmt);

        int SetBufferSamples(bool BufferThem);

        int GetCurrentBuffer(ref int pBufferSize, IntPtr pBuffer);
    }

    public interface IVMRFilterConfig9
    {
        int SetNumberOfStreams(int dwMaxStreams);

        int SetRenderingMode(VMR9Mode Mode);
    }

    public interface IVMRWindowlessControl9
    {
        int SetVideoPosition(DsRect lpSRCRect, DsRect lpDSTRect);

        int SetAspectRatioMode(VMR9AspectRatioMode AspectRatioMode);

        int SetVideoClippingWindow(IntPtr hwnd);
    }

    public interface IVMRMixerControl9
    {
    }

    public interface IVMRSurfaceAllocator9
    {
        int AdviseNotify(IVMRSurfaceAllocatorNotify9 lpIVMRSurfAllocNotify);
    }

    public interface IVMRSurfaceAllocatorNotify9
    {
        int AdviseSurfaceAllocator(IntPtr dwUserID, IVMRSurfaceAllocator9 lpIVRMSurfaceAllocator);
    }

    #endregion

    #region Classes

    public enum FilterState
    {
        Stopped,
        Paused,
        Running
    }

    /// <summary>
    /// The filter graph manager. Keeps its filters, the file it was given, its state and its positions;
    /// nothing is decoded, so the duration is 0 and no event is ever queued.
    /// </summary>
    public class FilterGraph : IFilterGraph2, IMediaControl, IMediaEventEx, IMediaSeeking, IVideoWindow, IBasicAudio
    {
        private readonly Dictionary<string, IBaseFilter> filters = new Dictionary<string, IBaseFilter>();
        private long current;
        private long stop;

        public string FileName { get; private set; }
        public FilterState State { get; private set; }
        public IntPtr NotifyWindow { get; private set; }
        public int NotifyMessage { get; private set; }
        public IntPtr Owner { get; private set; }
        public WindowStyle Style { get; private set; }
        public bool Visible { get; private set; }
        public Rectangle WindowPosition { get; private set; }
        public int Volume { get; private set; }

        internal bool Contains(object filter)
        {
            return filter is IBaseFilter f && filters.ContainsValue(f);
        }

        public int AddFilter(IBaseFilter pFilter, string pName)
        {
            if (pFilter == null)
                return HResult.E_POINTER;
            string name = pName ?? string.Empty;
            // DirectShow makes a clashing name unique instead of refusing it.
            for (int i = 1; filters.ContainsKey(name); i++)
                name = (pName ?? string.Empty) + " " + i;
            filters.Add(name, pFilter);
            return HResult.S_OK;
        }

        public int RenderFile(string lpcwstrFile, string lpcwstrPlayList)
        {
            // Unlike DirectShow, which builds the full decode-and-render chain for the file and
            // fails on formats it cannot play, this stub only checks that the file exists and
            // records its name.
            if (!File.Exists(lpcwstrFile))
                return HResult.E_FILE_NOT_FOUND;
            FileName = lpcwstrFile;
            return HResult.S_OK;
        }

        public int AddSourceFilter(string lpcwstrFileName, string lpcwstrFilterName, out IBaseFilter ppFilter)
        {
            ppFilter = null;
            if (!File.Exists(lpcwstrFileName))
                return HResult.E_FILE_NOT_FOUND;
            FileName = lpcwstrFileName;
            ppFilter = new FileSourceFilter(lpcwstrFileName);
            return AddFilter(ppFilter, lpcwstrFilterName);
        }

        /// <summary>
        /// These only record the state; nothing plays, unlike DirectShow, where Run starts the
        /// media flowing through the graph.
        /// </summary>
        public int Run() { State = FilterState.Running; return HResult.S_OK; }

        public int Pause() { State = FilterState.Paused; return HResult.S_OK; }

        public int Stop() { State = FilterState.Stopped; return HResult.S_OK; }

        public int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, int msTimeout)
        {
            lEventCode = EventCode.None;
            lParam1 = IntPtr.Zero;
            lParam2 = IntPtr.Zero;
            // No event is ever queued, so this always returns E_ABORT with no event; DirectShow
            // would deliver events such as Complete once playback ends.
            return HResult.E_ABORT;
        }

        public int FreeEventParams(EventCode lEvCode, IntPtr lParam1, IntPtr lParam2) { return HResult.S_OK; }

        public int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData)
        {
            // The window and message are only stored; unlike DirectShow, this stub never posts a
            // notification to them.
            NotifyWindow = hwnd;
            NotifyMessage = lMsg;
            return HResult.S_OK;
        }

        public int GetDuration(out long pDuration)
        {
            // The duration is always 0 here, whatever file was rendered; DirectShow reports the
            // real length of the media.
            pDuration = 0;
            return HResult.S_OK;
        }

        public int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags)
        {
            current = Position(current, pCurrent, dwCurrentFlags);
            stop = Position(stop, pStop, dwStopFlags);
            return HResult.S_OK;
        }

        private static long Position(long old, DsLong value, AMSeekingSeekingFlags flags)
        {
            if (value == null)
                return old;
            switch (flags & AMSeekingSeekingFlags.PositioningBitsMask)
            {
                case AMSeekingSeekingFlags.AbsolutePositioning:
                    return value.ToInt64();
                case AMSeekingSeekingFlags.RelativePositioning:
                case AMSeekingSeekingFlags.IncrementalPositioning:
                    return old + value.ToInt64();
                default:
                    return old;
            }
        }

        public int put_Owner(IntPtr Owner) { this.Owner = Owner; return HResult.S_OK; }

        public int put_WindowStyle(WindowStyle WindowStyle) { Style = WindowStyle; return HResult.S_OK; }

        public int put_Visible(OABool Visible) { this.Visible = Visible != OABool.False; return HResult.S_OK; }

        public int SetWindowPosition(int Left, int Top, int Width, int Height)
        {
            WindowPosition = new Rectangle(Left, Top, Width, Height);
            return HResult.S_OK;
        }

        /// <summary>
        /// Any value is kept; DirectShow's IBasicAudio accepts only -10000 to 0 and rejects
        /// anything outside that range.
        /// </summary>
        public int put_Volume(int lVolume) { Volume = lVolume; return HResult.S_OK; }
    }

    /// <summary>The source filter AddSourceFilter makes for a file.</summary>
    public class FileSourceFilter : IBaseFilter
    {
        public FileSourceFilter(string fileName) { FileName = fileName; }

        public string FileName { get; }
    }

    /// <summary>Connects filters of the graph it is given; both ends must be in that graph.</summary>
    public class CaptureGraphBuilder2 : ICaptureGraphBuilder2
    {
        private IGraphBuilder graph;

        public int SetFiltergraph(IGraphBuilder pfg)
        {
            if (pfg == null)
                return HResult.E_POINTER;
            graph = pfg;
            return HResult.S_OK;
        }

        public int RenderStream(DsGuid PinCategory, DsGuid MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer)
        {
            if (pSource == null)
                return HResult.E_POINTER;
            // Unlike the real builder, which inserts and connects the filters needed to carry the
            // stream, this stub only checks that both ends are in the graph and connects nothing.
            if (graph is FilterGraph g && (!g.Contains(pSource) || (pfRenderer != null && !g.Contains(pfRenderer))))
                return HResult.VFW_E_NOT_IN_GRAPH;
            return HResult.S_OK;
        }
    }

    /// <summary>
    /// The sample grabber. Once a media type is set it counts as connected, with a blank frame of
    /// FrameWidth x FrameHeight in that type (RGB24 or RGB32); the buffer it hands out is all zero.
    /// </summary>
    public class SampleGrabber : IBaseFilter, ISampleGrabber
    {
        public const int FrameWidth = 320;
        public const int FrameHeight = 240;

        private AMMediaType mediaType;

        public bool OneShot { get; private set; }
        public bool BufferSamples { get; private set; }

        public int SetOneShot(bool OneShot) { this.OneShot = OneShot; return HResult.S_OK; }

        public int SetBufferSamples(bool BufferThem) { BufferSamples = BufferThem; return HResult.S_OK; }

        public int SetMediaType(AMMediaType pmt)
        {
            if (pmt == null)
                return HResult.E_POINTER;
            // Storing a type makes the grabber count as connected at once, with a fixed 320 x 240
            // frame; the real grabber is only connected once its pins are joined in a running
            // graph, and it takes the size from the upstream video. For RGB24 a row is 320 * 3 =
            // 960 bytes, already a multiple of 4, so ImageSize is 960 * 240 = 230400.
            mediaType = new AMMediaType { majorType = pmt.majorType, subType = pmt.subType, formatType = pmt.formatType };
            return HResult.S_OK;
        }

        private short BitCount => (short)(mediaType.subType == MediaSubType.RGB24 ? 24 : 32);

        private int ImageSize => ((FrameWidth * BitCount / 8 + 3) & ~3) * FrameHeight;

        public int GetConnectedMediaType(AMMediaType pmt)
        {
            if (pmt == null)
                return HResult.E_POINTER;
            if (mediaType == null)
                return HResult.VFW_E_NOT_CONNECTED;
            var header = new VideoInfoHeader
            {
                SrcRect = new DsRect(0, 0, FrameWidth, FrameHeight),
                TargetRect = new DsRect(0, 0, FrameWidth, FrameHeight),
                BmiHeader = new BitmapInfoHeader
                {
                    Size = Marshal.SizeOf(typeof(BitmapInfoHeader)),
                    Width = FrameWidth,
                    Height = FrameHeight,
                    Planes = 1,
                    BitCount = BitCount,
                    ImageSize = ImageSize
                }
            };
            pmt.majorType = mediaType.majorType;
            pmt.subType = mediaType.subType;
            pmt.formatType = FormatType.VideoInfo;
            pmt.fixedSizeSamples = true;
            pmt.sampleSize = ImageSize;
            pmt.formatSize = Marshal.SizeOf(typeof(VideoInfoHeader));
            pmt.formatPtr = Marshal.AllocCoTaskMem(pmt.formatSize);
            Marshal.StructureToPtr(header, pmt.formatPtr, false);
            return HResult.S_OK;
        }

        public int GetCurrentBuffer(ref int pBufferSize, IntPtr pBuffer)
        {
            if (mediaType == null)
                return HResult.VFW_E_NOT_CONNECTED;
            if (pBuffer == IntPtr.Zero)
            {
                pBufferSize = ImageSize;
                return HResult.S_OK;
            }
            // The frame is all zero bytes, and a buffer that is too small just gets the first
            // bytes; the real grabber copies the last buffered sample and rejects a buffer that is
            // too small.
            int size = Math.Min(pBufferSize, ImageSize);
            Marshal.Copy(new byte[size], 0, pBuffer, size);
            pBufferSize = size;
            return HResult.S_OK;
        }
    }

    /// <summary>The VMR-9 renderer: keeps its mode, streams, window, positions and allocator.</summary>
    public class VideoMixingRenderer9 : IBaseFilter, IVMRFilterConfig9, IVMRWindowlessControl9, IVMRMixerControl9, IVMRSurfaceAllocatorNotify9
    {
        public VMR9Mode Mode { get; private set; } = VMR9Mode.Windowed;
        public int Streams { get; private set; } = 1;
        public IntPtr ClippingWindow { get; private set; }
        public DsRect Source { get; private set; }
        public DsRect Destination { get; private set; }
        public VMR9AspectRatioMode AspectRatioMode { get; private set; }
        public IVMRSurfaceAllocator9 Allocator { get; private set; }

        public int SetNumberOfStreams(int dwMaxStreams) { Streams = dwMaxStreams; return HResult.S_OK; }

        public int SetRenderingMode(VMR9Mode Mode) { this.Mode = Mode; return HResult.S_OK; }

        public int SetVideoPosition(DsRect lpSRCRect, DsRect lpDSTRect)
        {
            if (lpSRCRect == null && lpDSTRect == null)
                return HResult.E_POINTER;
            if (lpSRCRect != null)
                Source = lpSRCRect;
            if (lpDSTRect != null)
                Destination = lpDSTRect;
            return HResult.S_OK;
        }

        public int SetAspectRatioMode(VMR9AspectRatioMode AspectRatioMode) { this.AspectRatioMode = AspectRatioMode; return HResult.S_OK; }

        public int SetVideoClippingWindow(IntPtr hwnd) { ClippingWindow = hwnd; return HResult.S_OK; }

        public int AdviseSurfaceAllocator(IntPtr dwUserID, IVMRSurfaceAllocator9 lpIVRMSurfaceAllocator)
        {
            Allocator = lpIVRMSurfaceAllocator;
            return HResult.S_OK;
        }
    }

    /// <summary>The infinite pin tee filter.</summary>
    public class InfTee : IBaseFilter
    {
    }

    /// <summary>The DirectSound audio renderer; keeps its volume.</summary>
    public class DSoundRender : IBaseFilter, IBasicAudio
    {
        public int Volume { get; private set; }

        public int put_Volume(int lVolume) { Volume = lVolume; return HResult.S_OK; }
    }

    #endregion
}
