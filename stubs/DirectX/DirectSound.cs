// Stand-in for Managed DirectX's DirectSound, a sound device: a buffer reads its WAV file and,
// in place of sound, playing it writes one line naming the file to standard output.
using System;
using System.IO;
using System.Windows.Forms;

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
		public void SetCooperativeLevel(Control window, CooperativeLevel level)
		{
		}
	}

	public class SecondaryBuffer : IDisposable
	{
		private string fileName;
		private byte[] data;

		public SecondaryBuffer(string fileName, Device device)
		{
			this.fileName = fileName;
			// a missing or unreadable file fails here, as it does on the device
			data = File.ReadAllBytes(fileName);
		}

		public void Play(int priority, BufferPlayFlags flags)
		{
			Console.WriteLine("sound: " + fileName + " (" + data.Length + " bytes)");
		}

		public void Stop()
		{
		}

		public void Dispose()
		{
			data = null;
		}
	}
}
