/*
 * Loads an image from a file path or a stream into a DirectDraw surface. Two of the constructors
 * also set a single transparent colour key from the given RGB values. Each constructor records
 * either the path or the stream, and the temporary Bitmap is disposed once the surface holds its
 * pixels.
 */
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectDraw;

namespace snowman
{
	public class SpriteImage
	{
		public Surface surface;
		public string path;
		public Stream src;
		public SpriteImage(string image, SurfaceDescription description,Device device)
		{
			path = image;
			using(Bitmap bitmap = new Bitmap(image))
			{
				surface = new Surface(bitmap, description, device);
			}
		}
		public SpriteImage(string image, SurfaceDescription description,Device device,int transr,int transg,int transb)
		{
			path = image;
			using(Bitmap bitmap = new Bitmap(image))
			{
				surface = new Surface(bitmap, description, device);
			}
			ColorKey cKey = new ColorKey();
			// The colour packs red in the low byte, green in the next and blue above. For example,
			// (255,0,255) gives 255 + 0 + 16711680 = 16711935. Equal high and low values make
			// exactly that colour transparent when the surface is drawn.
			cKey.ColorSpaceHighValue = transr+transg*256+transb*65536;
			cKey.ColorSpaceLowValue = transr+transg*256+transb*65536;
			surface.SetColorKey(ColorKeyFlags.SourceDraw,cKey);
		}
		public SpriteImage(Stream source, SurfaceDescription description,Device device)
		{
			src = source;
			using(Bitmap bitmap = new Bitmap(source))
			{
				surface = new Surface(bitmap, description, device);
			}
		}
		public SpriteImage(Stream source, SurfaceDescription description,Device device,int transr,int transg,int transb)
		{
			src = source;
			using(Bitmap bitmap = new Bitmap(source))
			{
				surface = new Surface(bitmap, description, device);
			}
			ColorKey cKey = new ColorKey();
			cKey.ColorSpaceHighValue = transr+transg*256+transb*65536;
			cKey.ColorSpaceLowValue = transr+transg*256+transb*65536;
			surface.SetColorKey(ColorKeyFlags.SourceDraw,cKey);
		}
	}
}
