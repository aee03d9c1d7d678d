using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectDraw;
using System.Reflection;
using System.IO;

namespace snowman
{
    //class for displaying at screen details
    //controller for the game flow
    //has a dual surface flip method to stop flickering images
    public class Game : Form
    {
		//our display controller and surface buffers
		private Device display;
		/// <summary>
		/// back is the buffer attached to front's flip chain. Everything is drawn to back, and Flip
		/// shows it.
		/// </summary>
		private Surface front,back;

		//game variables
		//background surface
		//floor for the current level
		//menu background
		private Surface background,lvlfloor,menuback;
		//sprite array that contains our current sprites
		private Sprite[] sprites;
		//assembly to load in our surfaces
		Assembly assembly;
		public Sound mySound;
		private System.Windows.Forms.Timer TimerSprite = new System.Windows.Forms.Timer();
		bool gameover = false;
		//game always starts at the menu
		bool menu = true;

		//our background can scroll if the background is bigger than the screen
		int backx = 0;
		int backwidth = 640;
		long score = 0;
		bool moveCursor = true;
        /// <summary>
        /// Paths are built from the startup folder, so the sounds folder must sit beside the
        /// executable.
        /// </summary>
        public string boss = Application.StartupPath + "\\sounds\\boss.wav";
        public string exitgame = Application.StartupPath + "\\sounds\\exitgame.wav";
        public string gameoverSound = Application.StartupPath + "\\sounds\\gameover.wav";
        public string hurt = Application.StartupPath + "\\sounds\\HURT1.wav";
        public string mainmenu = Application.StartupPath + "\\sounds\\mainmenu.wav";
        public string shoot = Application.StartupPath + "\\sounds\\Shoot.wav";

		private System.ComponentModel.Container components = null;

		//store our levels in a list, a linked list
		ArrayList level = new ArrayList(0);
		/// <summary>
		/// Holds WeaponSprite objects added by both the player and the enemies.
		/// </summary>
		ArrayList shots = new ArrayList(0);

		//constructor
		public Game()
		{
			InitializeComponent();
			// Sound takes this form as the window for its DirectSound cooperative level.
			mySound = new Sound(this);

            //read in our level data
            ReadLevel();

			//initialize the graphics and sprites used in the game display
            InitializeGraphics();

			this.Cursor.Dispose();
            //display this window
            this.Show();

			//game loop, when we are destroyed, we end
            while (this.Created)
            {
				//this is check and then draw display
				Draw();

                //process any events that windows has found
                Application.DoEvents();
				//new method of keeping cycles down
				System.Threading.Thread.Sleep(1);
			}
		}

        //method of destroy  called when we quit
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        //method for initializing our component details
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Game));
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Game";
			this.Text = "Time Keeper";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Game_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Game_Closing);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Game_KeyUp);
			this.TimerSprite.Tick += new System.EventHandler(this.TimerSprite_Tick);
		}

        //initialize our graphics on the flip surfaces
		private void InitializeGraphics()
		{
			SurfaceDescription description = new SurfaceDescription();

			//create our direct draw device
			display = new Device();

			//set our "screen" settings
			display.SetCooperativeLevel(this, CooperativeLevelFlags.FullscreenExclusive | CooperativeLevelFlags.Fullscreen);
			//width,height,bits per pixel,refresh,vsync
			display.SetDisplayMode(640, 480, 16, 0, false);
			//create our surface buffers, front and back
			description.SurfaceCaps.PrimarySurface = true;
			// Creates a flipping primary surface with one back buffer. The back buffer is fetched
			// from it below rather than created separately.
			description.SurfaceCaps.Flip = true;
			description.SurfaceCaps.Complex = true;
			description.BackBufferCount = 1;
			front = new Surface(description, display);
			description.Clear();

			//create our back buffer, and attatch it to the front buffer
			SurfaceCaps caps = new SurfaceCaps();
			caps.BackBuffer = true;
			back = front.GetAttachedSurface(caps);
			description.Clear();

			//create our surface images
			assembly = Assembly.GetExecutingAssembly();
			//set the amount of images that will be used for our array
            Sprite.surface = new SpriteImage[6];
			description.Clear();
			//platform surface
			//starts at position 0
			Sprite.surface[0] = new SpriteImage(assembly.GetManifestResourceStream("snowman.Platform.png"), description, display);
			description.Clear();
			//player sprites
			//pos 1
			Sprite.surface[1] = new SpriteImage(assembly.GetManifestResourceStream("snowman.Blue Ninja Sprites.png"), description, display, 0, 0, 0);
            description.Clear();
  			//Robot
			//pos 2
			Sprite.surface[2] = new SpriteImage(assembly.GetManifestResourceStream("snowman.Robot1.png"), description, display, 0, 0, 0);
			description.Clear();
			//Robot melee
			Sprite.surface[3] = new SpriteImage(assembly.GetManifestResourceStream("snowman.Megaman Sheet.png"), description, display, 0, 0, 0);
                        description.Clear();
			//zombie
			//pos 4
			Sprite.surface[4] = new SpriteImage(assembly.GetManifestResourceStream("snowman.Zombie1.png"), description, display, 0, 0, 0);
            description.Clear();
            //pirate sprite
            //pos 5
            Sprite.surface[5] = new SpriteImage(assembly.GetManifestResourceStream("snowman.Pirate1.png"), description, display, 0, 0, 0);
			//shot right
			WeaponSprite.surface = new SpriteImage[2];

			description.Clear();
			WeaponSprite.surface[0] = new SpriteImage(assembly.GetManifestResourceStream("snowman.shot.png"), description, display, 0, 0, 0);
			description.Clear();
			//shot left
			WeaponSprite.surface[1] = new SpriteImage(assembly.GetManifestResourceStream("snowman.shots.png"), description, display, 0, 0, 0);
            description.Clear();

			//scrolling background
            background = new Surface(assembly.GetManifestResourceStream("snowman.back.png"), description, display);
    		description.Clear();
    		//menu background
    		menuback = new Surface(assembly.GetManifestResourceStream("snowman.menubak.png"), description, display);
			description.Clear();
			//level floor
			lvlfloor = new Surface(assembly.GetManifestResourceStream("snowman.Screen 1.png"), description, display);

			ColorKey key = new ColorKey();
			key.ColorSpaceHighValue = 0;
			key.ColorSpaceLowValue = 0;
			//set the level floor to discard parts of the picture that are black
			lvlfloor.SetColorKey(ColorKeyFlags.SourceDraw,key);

			back.ForeColor = System.Drawing.Color.White;
		}

        //reset the sprites
		private void ResetSprites()
		{
			// Index 0 must be the player. The AI targets sprites[0], and the HUD and the game-over
			// check read it.
			sprites = new Sprite[9];
			for(byte i = 0;i < sprites.Length;i++)
			{
				ResetSprite(i);
			}
			shots = new ArrayList(0);
			// Score restarts with every new game, whether started from the menu or the game-over
			// screen.
			score = 0;
		}

		//reset a sprite in our array
		private void ResetSprite(int x)
		{
			// Each index always rebuilds the same sprite at the same spawn point. The tick also
			// calls this to revive a sprite whose deaddown reached 0.
			if(x==0)
			{
                sprites[0] = new Sprite(3, true, 320, 140, 45, 51, 8, 1, 1, 1);
			}
			if(x==1)
			{
				sprites[1] = new Sprite(1, false, 400, 140, 62, 48, 4, 4, 1, 2);
			}
			if(x==2)
			{
				sprites[2] = new Sprite(1, false, 450, 140, 62, 48, 4, 4, 1, 2);
			}
			if(x==3)
			{
				sprites[3] = new Sprite(1, false, 100, 140, 62, 48, 4, 4, 1, 2);
			}
			if(x==4)
			{
				sprites[4] = new Sprite(2, false, 150,140,38,41,11,1,1,1);
			}
			if(x==5)
			{
				sprites[5] = new Sprite(4, false, 50, 139, 60, 54, 5, 1, 1, 2);
			}
			if(x==6)
			{
				sprites[6] = new Sprite(4, false, 500, 139, 60, 54, 5, 1, 1, 2);
			}
			if(x==7)
			{
				sprites[7] = new Sprite(5, false, 50, 140, 98, 50, 3,1,1,3);
			}
			if(x==8)
			{
				sprites[8] = new Sprite(5, false, 100, 140, 98, 50, 3, 1, 1, 3);
			}
		}

        //method to read in our level from a level file
        private void ReadLevel()
        {
            //our filestream object
            BinaryReader br = new BinaryReader(new FileStream(Application.StartupPath + "\\levels\\part1.lvl",FileMode.Open));
			// Reads exactly 640 pairs of 32-bit integers, 5120 bytes, and a shorter file throws
			// EndOfStreamException. Arguments are evaluated left to right, so the first integer of
			// each pair goes to Floor's first parameter.
			for(int i=0;i<640;i++)
			{
				//create floors to add to our level and create our level
				level.Capacity+=1;
				level.Add(new Floor(br.ReadInt32(),br.ReadInt32()));
			}
            //close the level
            br.Close();
        }

        //draws each texture in the game
        private void Draw()
        {
			//display our back buffer
			if(front==null)
			{
				// There is nothing to draw until InitializeGraphics has created the surfaces.
				return;
			}

            //check if window is minmized, no draw, this is a wasted process too
            if (this.WindowState == FormWindowState.Minimized)
			{
				return;
			}
			try
			{
				//clear our display
				back.ColorFill(System.Drawing.Color.Black);

				//ok, we are in the game now so lets draw stuffz
				if(!gameover && !menu)
				{
					//our background is larger than our screen size
					back.DrawFast(0,0,background,new Rectangle(backx,0,backwidth,480),DrawFastFlags.DoNotWait);
					// Wraps the scroll: source x from backx to 640 goes to the screen's left, and
					// source 0 to backx fills the rest. For backx 100, source 100..640 lands at 0
					// and source 0..100 lands at 540.
					if(backx>0)
					{
						back.DrawFast(640-backx,0,background,new Rectangle(0,0,backx,480),DrawFastFlags.DoNotWait);
					}

					//draw level
					back.DrawFast(0,0,lvlfloor,new Rectangle(0,0,640,480),DrawFastFlags.DoNotWait | DrawFastFlags.SourceColorKey);

					//draw shots
					for(byte i = 0;i < shots.Count;i++)
					{
						WeaponSprite shot = (WeaponSprite)shots[i];
						// Shots marked boom are not drawn and are removed on the next tick.
						if(!shot.boom)
						{
							back.DrawFast(shot.x,shot.y,WeaponSprite.surface[shot.sprite].surface,shot.DrawMe(),DrawFastFlags.DoNotWait | DrawFastFlags.SourceColorKey);
						}
					}

					//draw each sprite in our array, its not a good idea to place all sprites into one area for big games
                    for(byte i = 0; i< sprites.Length;i++)
                    {
						if(!sprites[i].dead)
						{
							try
							{
								back.DrawFast(sprites[i].x,sprites[i].y,Sprite.surface[sprites[i].sprite].surface,sprites[i].DrawMe(level),DrawFastFlags.DoNotWait | DrawFastFlags.SourceColorKey);
							}
							catch
							{
								// If building the frame rectangle or drawing it throws, draw the
								// whole image from its origin so the sprite stays visible.
								back.DrawFast(sprites[i].x,sprites[i].y,Sprite.surface[sprites[i].sprite].surface,new Rectangle(new Point(0,0),new Size(Sprite.surface[sprites[i].sprite].surface.SurfaceDescription.Width,Sprite.surface[sprites[i].sprite].surface.SurfaceDescription.Height)),DrawFastFlags.DoNotWait | DrawFastFlags.SourceColorKey);
							}
						}
                    }

					//update the display on score and player's health
					back.DrawText(5,10,"SCORE: "+score,false);
					back.DrawText(550,10,"HEALTH: "+sprites[0].health,false);
				}
				//gameover
				else if(gameover)
				{
					// MainMenu runs every frame on these screens. Sound ignores a repeated file
					// name, so the music is not restarted each frame.
					MainMenu(true);
				}
				//load menu
				else
				{
					MainMenu(false);
				}

				// With DoNotWait, a flip that can't happen yet throws WasStillDrawingException,
				// and that frame is just dropped.
				front.Flip(back, FlipFlags.DoNotWait);
			}
            catch (WasStillDrawingException)
            {
            }
			catch (SurfaceLostException)
			{
				// Surfaces are lost when exclusive mode is left, for example by switching away.
				// Restore and reload them before the next frame.
				RestoreSurfaces();
			}
		}

		//method for showing the menu
		private void MainMenu(bool over)
		{
			back.DrawFast(0,0,menuback,new Rectangle(0,0,640,480),DrawFastFlags.DoNotWait);
			back.DrawText(210,215,"NEW GAME",false);
			back.DrawText(210,235,"EXIT",false);
			if(moveCursor)
			{
				back.DrawText(205,215,"*",false);
			}
			else
			{
				back.DrawText(205,235,"*",false);
			}
			//load game over menu
			if(over)
			{
				mySound.playSound(gameoverSound);
				back.DrawText(5,10,"SCORE: "+score,false);
				back.DrawText(550,10,"HEALTH: "+sprites[0].health,false);
				back.DrawText(258,132,"GAME OVER",false);
				// Stopping the timer freezes the score and sprites until Enter starts it again.
				TimerSprite.Stop();
			}
			//load header for main menu
			else
			{
				mySound.playSound(mainmenu);
				back.DrawText(258,132,"TIMEKEEPER",false);
			}
		}

        //restore a surface to the game
		private void RestoreSurfaces()
		{
			display.RestoreAllSurfaces();
			//if a surface is lost because of alt-tab,load it again
			for(byte i = 0; i < Sprite.surface.Length; i++)
			{
				SurfaceDescription description = new SurfaceDescription();
				// Reloads each sprite image from its path if set, otherwise from its source, with the
				// black colour key that InitializeGraphics gives the sprite sheets (the platform,
				// which is never drawn, takes it too). If a reload throws, the old surface stays.
				Surface old = Sprite.surface[i].surface;

				try
				{
					if(Sprite.surface[i].path!=null)
					{
						Sprite.surface[i].surface = new Surface(Sprite.surface[i].path, description, display);
					}
					else
					{
						Sprite.surface[i].surface = new Surface(Sprite.surface[i].src, description, display);
					}
					Sprite.surface[i].surface.SetColorKey(ColorKeyFlags.SourceDraw, new ColorKey());
					old.Dispose();
				}
				catch
				{

				}
			}
			//the shots, backgrounds and floor lose their images as well
			for(byte i = 0; i < WeaponSprite.surface.Length; i++)
			{
				WeaponSprite.surface[i].surface = Reload(WeaponSprite.surface[i].surface, WeaponSprite.surface[i].src, true);
			}
			background = Reload(background, assembly.GetManifestResourceStream("snowman.back.png"), false);
			menuback = Reload(menuback, assembly.GetManifestResourceStream("snowman.menubak.png"), false);
			lvlfloor = Reload(lvlfloor, assembly.GetManifestResourceStream("snowman.Screen 1.png"), true);
		}

		//load an image again in place of a lost surface, keyed on black as InitializeGraphics does
		//when keyed; if loading throws, the old surface stays
		private Surface Reload(Surface old, Stream image, bool keyed)
		{
			try
			{
				Surface loaded = new Surface(image, new SurfaceDescription(), display);
				if(keyed)
				{
					loaded.SetColorKey(ColorKeyFlags.SourceDraw, new ColorKey());
				}
				old.Dispose();
				return loaded;
			}
			catch
			{
				return old;
			}
		}

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on its UI thread.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// The constructor runs the whole game loop, so this call returns only once the window
			// is destroyed.
			new Game();
			Application.Exit();
		}

		//method for keeping our update ticks on the game
		private void TimerSprite_Tick(object sender, EventArgs e)
		{
			// Read at the start of the tick, so a death set later in this tick is seen on the next
			// one.
			gameover = sprites[0].dead;
			// Adds five points per tick. At the timer's default 100 ms interval that is 50 points
			// a second.
			score+=5;
			//scroll the background
			if(backwidth-5>0)
			{
				// backx runs from 0 to 635 in steps of 5, and both values reset before backwidth
				// would reach 0. backx plus backwidth always stays 640.
				backx+=5;
				backwidth-=5;
			}
			else
			{
				backx=0;
				backwidth=640;
			}
			//process our ai/player behaviors
			for(byte i = 0;i < sprites.Length;i++)
			{
				if(!sprites[i].dead)
				{
					if(!sprites[i].isplayer)
					{
                                                sprites[i].ai.calcActions(sprites[i], sprites[0], level);
						sprites[i].ai.getAction(sprites[i],sprites[0],level,shots);
					}
					// Moves every live sprite, player included, after the AI has set its flags.
					sprites[i].CheckMove(level);
					//goes through the sprite animation
					//main animation process
					sprites[i].IncrementCurrentFrame();
				}
				else
				{
					//helps us keep track of how long a dead sprite has been dead
					sprites[i].deaddown -=1;
					// Counts down once per tick, and at 0 ResetSprite rebuilds the sprite.
					if(sprites[i].deaddown==0)
					{
						//bring back to life
						sprites[i].dead=false;
						//restore sprite
						ResetSprite(i);
					}
				}
			}

			//process shots here
			ArrayList delShots = new ArrayList(0);
			for(byte i = 0;i<shots.Count;i++)
			{
				WeaponSprite shot = (WeaponSprite)shots[i];
				if(!shot.boom)
				{
					shot.CheckMove(sprites,mySound);
					//goes through the sprite animation
					//main animation process
					shot.IncrementCurrentFrame();
				}
				else
				{
					//this shot is too far, need to del it from memory
					delShots.Capacity+=1;
					// i is a byte here, so the boxed indices are bytes.
					delShots.Add(i);
				}
			}
			// Removes from the highest index down, so each removal leaves the indices still to
			// remove unchanged.
			for(int i = delShots.Count-1; i >= 0;i--)
			{
				try
				{
					// The unbox must name byte to match the boxed type. Unboxing to int would
					// throw InvalidCastException.
					shots.RemoveAt((byte)delShots[i]);
				}
				catch
				{
				}
			}
		}

        //method if game is closing to restore the display settings
		private void Game_Closing(object sender, CancelEventArgs e)
		{
			if(display!=null)
			{
				//restore display
				display.RestoreDisplayMode();
				// Restores the display mode and normal cooperation before disposing the device, so
				// the desktop comes back.
				display.SetCooperativeLevel(this, CooperativeLevelFlags.Normal);
				//dispose device
				display.Dispose();
			}
		}

        //method for keydown events to make the player move
		private void Game_KeyDown(object sender, KeyEventArgs e)
		{
			if(!gameover && !menu)
			{
                if (e.KeyCode == Keys.A)
				{
					sprites[0].moveleft=true;
				}
                if (e.KeyCode == Keys.D)
				{
					sprites[0].moveright=true;
				}

                // Jumps only from the ground with no jump frames left, so a held or repeated Space
                // cannot chain jumps.
                if (e.KeyCode == Keys.Space && sprites[0].jumpframesleft == 0 && !sprites[0].IsFalling(level))
				{
					sprites[0].jumpframesleft = 15;
					sprites[0].jumping=true;
				}
				if(e.KeyCode==Keys.W && !sprites[0].goodbye)
				{
					mySound.playSound(shoot);
					// Clearing Sound's last name lets the next shot sound play even though the
					// name repeats.
					mySound.lastSound = "";
					sprites[0].attacking=true;
					if(shots.Count>=shots.Capacity)
					{
						shots.Capacity+=1;
					}
					// Spawn x is width/4 from the left, or 3*width/4 facing right: width 45 gives
					// 11 or 33. Spawn y is 2*height/8, which is 12 for height 51.
					int quarters = 1;
					if(sprites[0].facingright)
					{
						quarters*=3;
					}
					shots.Add(new WeaponSprite(1,sprites[0].x+quarters*sprites[0].width/4,sprites[0].y+2*sprites[0].height/8,49,40,5,sprites[0].facingright,false,true));
				}
			}
		}

        //method for keys being released to increase respose time with player
		private void Game_KeyUp(object sender, KeyEventArgs e)
		{
			if(menu)
			{
				// Menu keys act on release, so a held key toggles only once. With two entries, W
				// and S both just flip the cursor.
				if(e.KeyCode==Keys.W)
				{
					if(moveCursor)
					{
						moveCursor=false;
					}
					else
					{
						moveCursor=true;
					}
				}
				if(e.KeyCode==Keys.S)
				{
					if(moveCursor)
					{
						moveCursor=false;
					}
					else
					{
						moveCursor=true;
					}
				}
				if(e.KeyCode==Keys.Enter)
				{
					mySound.stopSound();
					if(moveCursor)
					{
						// Starting the timer before ResetSprites works because Tick runs on this
						// UI thread and cannot fire until this handler returns.
						TimerSprite.Start();
						TimerSprite.Enabled = true;
						gameover=false;
						menu=false;
						ResetSprites();
					}
					else
					{
						mySound.playSound(exitgame);
						this.Close();
					}
				}
			}
			else if(gameover)
			{
				if(e.KeyCode==Keys.W)
				{
					if(moveCursor)
					{
						moveCursor=false;
					}
					else
					{
						moveCursor=true;
					}
				}
				if(e.KeyCode==Keys.S)
				{
					if(moveCursor)
					{
						moveCursor=false;
					}
					else
					{
						moveCursor=true;
					}
				}
				if(e.KeyCode==Keys.Enter)
				{
					mySound.stopSound();
					if(moveCursor)
					{
						TimerSprite.Start();
						TimerSprite.Enabled = true;
						gameover=false;
						menu=false;
						ResetSprites();
					}
					else
					{
						mySound.playSound(exitgame);
						this.Close();
					}
				}
				if(e.KeyCode==Keys.Escape)
				{
					gameover = false;
					menu = true;
				}
			}
			else
			{
			    if(e.KeyCode==Keys.Escape)
				{
					// The menu freezes the game, as the game-over screen does, until NEW GAME starts it again.
					TimerSprite.Stop();
					gameover=false;
					menu=true;
				}
				if(e.KeyCode==Keys.A)
				{
					sprites[0].moveleft=false;
				}
				if(e.KeyCode==Keys.D)
				{
					sprites[0].moveright=false;
				}
				if(e.KeyCode==Keys.Space)
				{
					// Clears the remaining jump frames, which cuts the jump short.
					sprites[0].jumpframesleft = 0;
					sprites[0].jumping=false;
				}
				if(e.KeyCode==Keys.W)
				{
					sprites[0].attacking=false;
				}
			}
		}
	}
}
