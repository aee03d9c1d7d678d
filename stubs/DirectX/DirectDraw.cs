// Stand-in for Managed DirectX's DirectDraw, a renderer: each surface is a bitmap drawn with
// System.Drawing, and a flip shows the back buffer in the window that the device was given.
// It has no exclusive mode to lose, so it never throws SurfaceLostException; RestoreAllSurfaces,
// which follows a loss, gives every surface back blank, as a real restore leaves them undefined.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectDraw
{
	[Flags]
	public enum CooperativeLevelFlags
	{
		Normal = 1,
		Fullscreen = 2,
		FullscreenExclusive = 4
	}

	public enum ColorKeyFlags
	{
		SourceDraw
	}

	[Flags]
	public enum DrawFastFlags
	{
		DoNotWait = 1,
		SourceColorKey = 2
	}

	public enum FlipFlags
	{
		DoNotWait
	}

	public class WasStillDrawingException : DirectXException
	{
	}

	public class SurfaceLostException : DirectXException
	{
	}

	public class SurfaceCaps
	{
		public bool PrimarySurface;
		public bool Flip;
		public bool Complex;
		public bool BackBuffer;
	}

	public class SurfaceDescription
	{
		public SurfaceCaps SurfaceCaps = new SurfaceCaps();
		public int BackBufferCount;
		public int Width;
		public int Height;

		public void Clear()
		{
			SurfaceCaps = new SurfaceCaps();
			BackBufferCount = 0;
			Width = 0;
			Height = 0;
		}
	}

	// low and high pack a colour as r + g*256 + b*65536
	public class ColorKey
	{
		public int ColorSpaceLowValue;
		public int ColorSpaceHighValue;
	}

	public class Device : IDisposable
	{
		internal Control window;
		internal List<Surface> surfaces = new List<Surface>();

		public void SetCooperativeLevel(Control window, CooperativeLevelFlags flags)
		{
			this.window = window;
		}

		// the display is the window, so its client area takes the mode's size and keeps it
		public void SetDisplayMode(int width, int height, int bitsPerPixel, int refreshRate, bool vsync)
		{
			Size mode = new Size(width, height);
			window.ClientSize = mode;
			window.SizeChanged += delegate { window.ClientSize = mode; };
		}

		public void RestoreDisplayMode()
		{
		}

		public void RestoreAllSurfaces()
		{
			foreach(Surface surface in surfaces)
			{
				surface.ColorFill(Color.Black);
			}
		}

		public void Dispose()
		{
		}
	}

	public class Surface : IDisposable
	{
		private Bitmap bitmap;
		private Device device;
		private Surface backBuffer;
		private ImageAttributes colorKey;
		public Color ForeColor = Color.Black;

		// the primary surface and its back buffer, at the display mode's size
		public Surface(SurfaceDescription description, Device device)
		{
			this.device = device;
			device.surfaces.Add(this);
			bitmap = new Bitmap(device.window.ClientSize.Width, device.window.ClientSize.Height);
			if(description.BackBufferCount > 0)
			{
				backBuffer = new Surface(new Bitmap(bitmap.Width, bitmap.Height), new SurfaceDescription(), device);
			}
		}

		public Surface(Stream source, SurfaceDescription description, Device device) : this(new Bitmap(source), description, device)
		{
		}

		public Surface(string fileName, SurfaceDescription description, Device device) : this(new Bitmap(fileName), description, device)
		{
		}

		public Surface(Bitmap image, SurfaceDescription description, Device device)
		{
			this.device = device;
			device.surfaces.Add(this);
			bitmap = new Bitmap(image);
		}

		public SurfaceDescription SurfaceDescription
		{
			get
			{
				SurfaceDescription description = new SurfaceDescription();
				description.Width = bitmap.Width;
				description.Height = bitmap.Height;
				return description;
			}
		}

		public Surface GetAttachedSurface(SurfaceCaps caps)
		{
			return backBuffer;
		}

		public void SetColorKey(ColorKeyFlags flags, ColorKey key)
		{
			colorKey = new ImageAttributes();
			colorKey.SetColorKey(ToColor(key.ColorSpaceLowValue), ToColor(key.ColorSpaceHighValue));
		}

		private static Color ToColor(int packed)
		{
			return Color.FromArgb(packed & 255, (packed >> 8) & 255, (packed >> 16) & 255);
		}

		public void ColorFill(Color color)
		{
			using(Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(color);
			}
		}

		// copies the source rectangle to x, y; with SourceColorKey the source's key colours are left out
		public void DrawFast(int x, int y, Surface source, Rectangle sourceRectangle, DrawFastFlags flags)
		{
			if(sourceRectangle.Width <= 0 || sourceRectangle.Height <= 0)
			{
				return;
			}
			ImageAttributes attributes = null;
			if((flags & DrawFastFlags.SourceColorKey) != 0)
			{
				attributes = source.colorKey;
			}
			using(Graphics g = Graphics.FromImage(bitmap))
			{
				g.DrawImage(source.bitmap, new Rectangle(x, y, sourceRectangle.Width, sourceRectangle.Height),
					sourceRectangle.X, sourceRectangle.Y, sourceRectangle.Width, sourceRectangle.Height, GraphicsUnit.Pixel, attributes);
			}
		}

		public void DrawText(int x, int y, string text, bool doNotWait)
		{
			using(Graphics g = Graphics.FromImage(bitmap))
			using(Brush brush = new SolidBrush(ForeColor))
			{
				g.DrawString(text, Control.DefaultFont, brush, x, y);
			}
		}

		// swaps this surface's image with the back buffer's and shows it in the window
		public void Flip(Surface surface, FlipFlags flags)
		{
			Bitmap shown = surface.bitmap;
			surface.bitmap = bitmap;
			bitmap = shown;
			using(Graphics g = device.window.CreateGraphics())
			{
				g.DrawImageUnscaled(bitmap, 0, 0);
			}
		}

		public void Dispose()
		{
			device.surfaces.Remove(this);
			bitmap.Dispose();
		}
	}
}
