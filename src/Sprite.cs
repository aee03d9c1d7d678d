/*
 * Holds one character's position, motion flags, health and animation state, and advances them on a
 * 640 by 480 screen. CheckMove applies jumping, gravity against the Floor list, wall blocking and
 * horizontal steps of 5 pixels. IncrementCurrentFrame advances the animation counters, and DrawMe
 * then picks a source rectangle from the frame arrays. Scroll and the off-screen methods shrink
 * the drawn region as the sprite leaves the screen, while RemoveHealth and sinking past the bottom
 * set dead.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectDraw;
using Microsoft.DirectX.DirectSound;

namespace snowman
{
	public partial class Sprite
	{
		//animation
		public int runFrames;
		public int jumpFrames;
		public int fallFrames;
		public int attackFrames;
		public int runcurrentframe = 0;
		public int jumpcurrentframe = 0;
		public int fallcurrentframe = 0;
		public int attackcurrentframe = 0;
		public Rectangle[] runright;
		public Rectangle[] runleft;
		public Rectangle[] jumpleft;
		public Rectangle[] jumpright;
		public Rectangle[] fallleft;
		public Rectangle[] fallright;
		public Rectangle[] attackleft;
		public Rectangle[] attackright;

		//position and state
		public int height;
		public int drawheight;
		public int drawwidth;
		public int drawx;
		public int width;
		public int x;
		public int y;
		public byte health;
		public bool moveleft = false;
		public bool moveright = false;
		public bool facingright = true;
		public byte jumpframesleft = 0;
		public bool jumping = false;
		public bool overridefall = false;
		public bool attacking = false;
		public bool dead = false;
		public bool goodbye = false;
		/// <summary>
		/// Set to 15 wherever dead is set.
		/// </summary>
		public byte deaddown = 0;

		//identity
		public byte sprite;
		/// <summary>
		/// Decides whether RemoveHealth plays the hurt sound and whether weapon hits from the
		/// player or from enemies apply to this sprite.
		/// </summary>
		public bool isplayer;
		public AI ai;
		/// <summary>
		/// Shared by every Sprite; the sprite byte selects an entry.
		/// </summary>
		public static SpriteImage[] surface;
		public Sprite(byte spriteindex,bool player,int ex,int wy,int w,int h,int nrun,int njump,int nfall,int nattk)
		{
			isplayer = player;
			sprite = spriteindex;

			x = ex;
			y = wy;
			width = w;
			height = h;
			runFrames = nrun;
			jumpFrames = njump;
			fallFrames = nfall;
			attackFrames = nattk;
			drawheight = height;
			drawwidth = width;
			drawx = x;

			health = 100;

			MakeFrames();

			if(!player)
			{
				// Player sprites keep a null ai.
				ai = new AI(false,true);
			}
		}
		/// <summary>
		/// The sprite is supported only when its feet (y+drawheight) lie strictly within 5 pixels
		/// above a floor's y and that floor's x point lies strictly between x and x+width. For
		/// example, with y=100 and drawheight=50 the feet are at 150, so a floor at y=152 supports
		/// it and one at y=155 does not.
		/// </summary>
		public bool IsFalling(ArrayList level)
		{
			bool in_the_sky = true;
			for(int i=0; i<level.Count; i++) {
				Floor f = (Floor)level[i];
				if(y+drawheight < f.y && y+drawheight+5 > f.y && x < f.x && x+width > f.x) {
					in_the_sky = false;
				}
			}
			return in_the_sky;
		}
		public void GoingOffScreen()
		{
			goodbye = true;
			drawheight -= 5;
			y += 5;
			MakeFrames();
		}
		/// <summary>
		/// Jumping takes priority over falling, falling over attacking, and attacking over running;
		/// facingright then chooses the left or right array.
		/// </summary>
		public Rectangle DrawMe(ArrayList level)
		{
			Rectangle now;
			if(!jumping)
			{
				if(!IsFalling(level)) {
					if(!attacking) {
						if(facingright) {
							now = runright[runcurrentframe];
						} else {
							now = runleft[runcurrentframe];
						}
					} else {
						if(facingright) {
							now = attackright[attackcurrentframe];
						} else {
							now = attackleft[attackcurrentframe];
						}
					}
				} else {
					if(facingright)
					{
						now = fallright[fallcurrentframe];
					} else {
						now = fallleft[fallcurrentframe];
					}
				}
			} else {
				if(facingright)
				{
					now = jumpright[jumpcurrentframe];
				} else {
					now = jumpleft[jumpcurrentframe];
				}
			}

			return now;
		}
		public void IncrementCurrentFrame()
		{
			if(moveleft || moveright)
			{
				// While moving, the run cycle wraps to frame 1, so frame 0 shows only when
				// standing still. For example, with runFrames=4 the frames go 1,2,3,1.
				if(runcurrentframe >= runFrames-1)
				{
					runcurrentframe = 1;
				} else {
					runcurrentframe++;
				}
				if(jumpcurrentframe >= jumpFrames-1)
				{
					jumpcurrentframe = 0;
				} else {
					jumpcurrentframe++;
				}
				if(fallcurrentframe >= fallFrames-1)
				{
					fallcurrentframe = 0;
				} else {
					fallcurrentframe++;
				}
			} else {
				runcurrentframe = 0;
				jumpcurrentframe = 0;
				fallcurrentframe = 0;
			}

			// The attack frame stops at the last frame instead of wrapping, and nothing here
			// resets it.
			if(attackcurrentframe >= attackFrames-1)
			{
				attackcurrentframe = attackFrames-1;
			} else {
				attackcurrentframe++;
			}
		}
		public void CheckMove(ArrayList level)
		{
			bool falling;
			if(!overridefall)
			{
				falling = IsFalling(level);
			} else {
				falling = true;
			}
			// An active jump cancels falling for this tick and lifts the sprite 5 pixels unless
			// that would pass the top edge.
			if(jumpframesleft > 0)
			{
				falling = false;
				if(y-5 >= 0) {
					y -= 5;
				}
				jumpframesleft--;
			}
			if(falling) {
				// At the bottom edge the drawn height shrinks by 5 each tick until it is 5 or
				// less, and then the sprite is dead.
				if(y+5 <= 480 - height) {
					y += 5;
				} else {
					if(drawheight > 5) { // sinking below the bottom edge
						GoingOffScreen();
					} else { // he's dead
						dead = true;
						deaddown = 15;
					}
				}
			}

			for(int i=0; i<level.Count; i++) {
				Floor f = (Floor)level[i];
				// A floor's x point within 5 pixels ahead stops movement in that direction, but
				// only when the sprite's feet are below that floor's y, so that floor acts as a
				// wall.
				if(moveleft && x>f.x && x-5<f.x && y+drawheight>f.y) {
					moveleft = false;
				}
				if(moveright && x+drawwidth<f.x && x+drawwidth+5>f.x && y+drawheight>f.y)
				{
					moveright = false;
				}
				
			}

			// Facing changes only when a step is actually taken.
			if(moveleft && x-5 >= 0) {
				x -= 5;
				facingright = false;
			}
			if(moveright && x+5 <= 640 - width) {
				x += 5;
				facingright = true;
			}
		}
		public void RemoveHealth(byte damage,Sound mySound)
		{
			if(isplayer) { mySound.playSound("sounds\\HURT1.wav");mySound.lastSound = ""; }
			health -= damage;
			if(health <= 0) {
				dead = true;
				deaddown = 15;
			}
		}
		public void GoingLeftOffScreen() 
		{
			drawx += 5;
			drawwidth -= 5;
			MakeFrames();
		}
		/// <summary>
		/// Shifts the sprite 5 pixels left. Once x is negative, each further call moves drawx right
		/// and cuts 5 from drawwidth, so less of the sprite is drawn.
		/// </summary>
		public void Scroll()
		{
			x -= 5;

			if(x < 0)
			{
				GoingLeftOffScreen();
			}
		}
	}
}
