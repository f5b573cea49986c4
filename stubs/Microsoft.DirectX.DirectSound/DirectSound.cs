/******
 * Stand-in for Managed DirectX's DirectSound, which is Windows-only. It plays nothing: a Buffer
 * reads its whole stream, and Play writes one line with the sound's byte count to standard output.
 * Only the members that Marbles calls are here.
 ******/

using System;
using System.IO;

namespace Microsoft.DirectX.DirectSound
{
    public enum CooperativeLevel
    {
        Priority
    }

    public enum BufferPlayFlags
    {
        Default
    }

    public class Device
    {
        public void SetCooperativeLevel(IntPtr owner, CooperativeLevel level)
        {
        }
    }

    public class BufferDescription
    {
        public bool Control3D;
        public bool ControlEffects;
    }

    public class Buffer
    {
        private byte[] m_data;

        public Buffer(Stream source, BufferDescription description, Device device)
        {
            MemoryStream copy = new MemoryStream();
            source.CopyTo(copy);
            m_data = copy.ToArray();
        }

        public void Play(int priority, BufferPlayFlags flags)
        {
            Console.WriteLine("DirectSound stand-in: played {0} bytes", m_data.Length);
        }
    }
}
