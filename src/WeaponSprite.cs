/*
 * Moves a projectile 5 pixels per tick left or right, and optionally upward, and trims its drawn
 * region at the right and top screen edges. CheckMove moves it, handles the edges, and calls
 * CheckHit to apply damage. The projectile is marked boom when it hits, leaves at the left, or has
 * nothing left to draw.
 */
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectDraw;
using Microsoft.DirectX.DirectSound;


namespace snowman
{
	public partial class WeaponSprite
	{

		public byte sprite;
		public int x;
		public int y;
		public int width;
		public int height;
		public int drawwidth;
		public int drawheight;
		public int drawx;
		public int drawy;
		public int nFrames;
		public int currentframe;
		public bool movingright;
		public bool movingup;
		public Rectangle[] rightframes;
		public Rectangle[] leftframes;
		public bool boom;
		public bool player;

		/// <summary>
		/// Shared by every WeaponSprite; the sprite byte selects an entry.
		/// </summary>
		public static SpriteImage[] surface;
		public WeaponSprite(byte spriteimage,int ex,int wy,int w,int h,int nani,bool right,bool up,bool goodshot)
		{
			sprite = spriteimage;
			x = ex;
			y = wy;
			width = w;
			drawwidth = width;
			height = h;
			drawheight = height;
			nFrames = nani;
			currentframe = 0;
			movingright = right;
			movingup = up;
			drawx = 0;
			drawy = 0;
			boom = false;
			player = goodshot;
			MakeFrames();
		}
		public void GoingUpOffScreen()
		{
			drawy += 5;
			MakeFrames();
		}
		public void GoingLeftOffScreen() 
		{
			// Reaching the left edge ends the shot at once, unlike the right and top edges, which
			// trim it gradually.
			boom = true;
		}
		public void GoingRightOffScreen() 
		{
			drawwidth -= 5;
			MakeFrames();
		}
		public Rectangle DrawMe()
		{
			Rectangle now;

			if(movingright)
			{
				now = rightframes[currentframe];
			} else {
				now = leftframes[currentframe];
			}

			return now;
		}
		public void IncrementCurrentFrame()
		{
			// The animation plays once and then holds the last frame.
			if(currentframe >= nFrames-1)
			{
				currentframe = nFrames-1;
			} else {
				currentframe++;
			}
		}
		public void CheckMove(Sprite[] sprites,Sound mySound)
		{
			if(movingright)
			{
				x += 5;
			} else {
				x -= 5;
			}
			if(movingup) 
			{
				y -= 5;
			}

			if(x<0)
			{
				GoingLeftOffScreen();
				x = 0;
			} else if (x+drawwidth > 640) {
				GoingRightOffScreen();
			}
			if(y<0)
			{
				GoingUpOffScreen();
				y = 0;
			}

			CheckHit(sprites,mySound);

			// A shot is spent when its trimmed width or height would fall below 5, or when its
			// draw offset plus 5 passes the full size. For example, with height 10 and drawy 10,
			// 15 > 10 sets boom.
			if (drawwidth - 5 < 0 ||
				drawheight - 5 < 0 ||
				drawx + 5 > width ||
				drawy + 5 > height)
			{
				boom = true;
			}
		}
		public void CheckHit(Sprite[] sprites,Sound mySound)
		{
			if(!boom)
			{
				// Only the shot's top-left point is tested, strictly inside the target's box.
				// Player shots take 25 from the first living non-player hit and stop the scan.
				if(player)
				{
					for(int i=0;i < sprites.Length;i++)
					{
						if(x > sprites[i].x && x < sprites[i].x + sprites[i].width && !sprites[i].isplayer &&
							y > sprites[i].y && y < sprites[i].y + sprites[i].height && !sprites[i].dead)
						{
							sprites[i].RemoveHealth(25,mySound);
							boom = true;
							i = sprites.Length;
						}
						//logic to remove health from a baddie
					}
				} else {
					// Enemy shots test only sprites[0], which must exist and is expected to be the
					// player, and deal 10 damage.
					if(x > sprites[0].x && x < sprites[0].x + sprites[0].width && sprites[0].isplayer &&
						y > sprites[0].y && y < sprites[0].y + sprites[0].height && !sprites[0].dead)
					{
						sprites[0].RemoveHealth(10,mySound);
						boom = true;
						x = sprites.Length;
					}
					//logic to remove health from player
				}
			}
		}
	}

}
