/*
 * Drives the real Game through its menu, play, game-over, exit and surface-restore paths. Each
 * test hands its steps to Play. In the test runner, Play relaunches this assembly under mono with
 * the test's name, and the child's exit code and standard error decide the result. In the child,
 * Play starts a timer and then constructs Game, which does not return until the window closes;
 * each tick passes the newest Game form to the next step. Steps reach private state by reflection:
 * Get reads fields, Press calls the key handlers and Restore calls RestoreSurfaces, while Shown
 * samples screen pixels.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;

namespace snowman.Tests
{
	//the jobs that live in Game, through the real Game as Main starts it
	[TestFixture]
	public class GameTests
	{
		//Game reads its level from Application.StartupPath, which here is the test host's folder, so
		//each test runs again in a child process started from this assembly's own folder
		static bool child;

		/// <summary>
		/// args[0] names a public test method of this class. Setting child first makes Play run the
		/// steps rather than spawn again. Invoke wraps whatever the test throws, so the inner
		/// exception is printed and exit code 1 fails the parent's assertion.
		/// </summary>
		public static int Main(string[] args)
		{
			child = true;
			try
			{
				typeof(GameTests).GetMethod(args[0]).Invoke(new GameTests(),null);
				return 0;
			}
			catch(TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
				return 1;
			}
		}

		//runs one step on each tick of a timer that ticks inside the game's own loop, then closes
		//the window, which ends the loop
		static void Play(params Action<Game>[] steps)
		{
			if(!child)
			{
				// the assembly path is quoted so that a folder with spaces stays one argument
				ProcessStartInfo start = new ProcessStartInfo("mono","\""+Assembly.GetExecutingAssembly().Location+"\" "+TestContext.CurrentContext.Test.MethodName);
				start.UseShellExecute = false;
				start.RedirectStandardError = true;
				start.WorkingDirectory = TestContext.CurrentContext.TestDirectory;
				Process game = Process.Start(start);
				// standard error is read to its end before waiting, so a child that writes a lot
				// cannot block on a full pipe
				string error = game.StandardError.ReadToEnd();
				game.WaitForExit();
				Assert.That(game.ExitCode, Is.EqualTo(0), error);
				return;
			}
			Exception failure = null;
			int next = 0;
			Timer driver = new Timer();
			driver.Interval = 400;
			driver.Tick += delegate
			{
				// Last picks the most recently opened Game form
				Game game = Application.OpenForms.OfType<Game>().Last();
				try
				{
					// one step per tick, so with three steps the fourth tick, or any step that
					// throws, falls through to stop the timer and close the window
					if(next < steps.Length)
					{
						steps[next++](game);
						return;
					}
				}
				catch(Exception e)
				{
					// the failure is kept rather than thrown here, so the loop still ends and Play
					// can rethrow it after the Game constructor returns
					failure = e;
				}
				driver.Stop();
				game.Close();
			};
			driver.Start();
			// blocks while the game's loop runs, with the timer's ticks delivered inside it
			new Game();
			driver.Dispose();
			if(failure != null)
			{
				throw failure;
			}
		}

		static T Get<T>(Game game,string field)
		{
			// a misspelt field name makes GetField return null, which then throws here
			return (T)typeof(Game).GetField(field,BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
		}

		static void Press(Game game,Keys key)
		{
			KeyEventArgs e = new KeyEventArgs(key);
			// the same event goes to key-down and then key-up, as one full press
			typeof(Control).GetMethod("OnKeyDown",BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game,new object[]{e});
			typeof(Control).GetMethod("OnKeyUp",BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game,new object[]{e});
		}

		static bool Running(Game game)
		{
			// the game counts as running while its TimerSprite ticks, which stops on game over and
			// on the menu
			return Get<Timer>(game,"TimerSprite").Enabled;
		}

		[Test]
		public void StartOpensTheMainMenu()
		{
			Play(game =>
			{
				Assert.That(game.ClientSize, Is.EqualTo(new Size(640,480)));
				Assert.That(Get<ArrayList>(game,"level").Count, Is.EqualTo(640));
				Assert.That(Get<bool>(game,"menu") && Get<bool>(game,"moveCursor"), Is.True);
				Assert.That(game.mySound.lastSound, Is.EqualTo(game.mainmenu));
			});
		}

		[Test]
		public void MenuKeysFlipTheCursorAndEnterStartsAGame()
		{
			long score = 0;
			Play(game =>
			{
				Press(game,Keys.W);
				Assert.That(Get<bool>(game,"moveCursor"), Is.False);
				Press(game,Keys.S);
				Assert.That(Get<bool>(game,"moveCursor"), Is.True);
				Press(game,Keys.Enter);
				Assert.That(Get<bool>(game,"menu"), Is.False);
			}, game =>
			{
				score = Get<long>(game,"score");
				Assert.That(score, Is.GreaterThan(0));
			}, game =>
			{
				Assert.That(Get<long>(game,"score"), Is.GreaterThan(score));
				//the player and eight enemies, alive on the level's floor
				Sprite[] sprites = Get<Sprite[]>(game,"sprites");
				Assert.That(sprites.Length, Is.EqualTo(9));
				Assert.That(sprites[0].isplayer, Is.True);
				Assert.That(sprites.Count(s => !s.dead && s.y+s.height < 194), Is.EqualTo(9));
			});
		}

		[Test]
		public void PlayerDeathShowsGameOverAndEnterStartsAfresh()
		{
			Play(game => Press(game,Keys.Enter), game =>
			{
				Sprite player = Get<Sprite[]>(game,"sprites")[0];
				player.RemoveHealth(100,game.mySound);
			}, game =>
			{
				Assert.That(Get<bool>(game,"gameover"), Is.True);
				Assert.That(Running(game), Is.False);
				Assert.That(game.mySound.lastSound, Is.EqualTo(game.gameoverSound));
				Press(game,Keys.Enter);
				Assert.That(Get<long>(game,"score"), Is.EqualTo(0));
				Assert.That(Running(game) && !Get<bool>(game,"gameover"), Is.True);
			});
		}

		[Test]
		public void EscapeReturnsToTheMenuAndNewGameStartsAfresh()
		{
			Play(game => Press(game,Keys.Enter), game =>
			{
				Press(game,Keys.Escape);
				Assert.That(Get<bool>(game,"menu"), Is.True);
				Assert.That(Running(game), Is.False);
				Press(game,Keys.Enter);
				Assert.That(Get<long>(game,"score"), Is.EqualTo(0));
				Assert.That(Running(game), Is.True);
			});
		}

		[Test]
		public void EnterOnExitClosesTheWindow()
		{
			Play(game =>
			{
				Press(game,Keys.S);
				Press(game,Keys.Enter);
				Assert.That(game.IsDisposed, Is.True);
				Assert.That(game.mySound.lastSound, Is.EqualTo(game.exitgame));
			});
		}

		[Test]
		public void LostSurfacesAreReloadedAndTheGameGoesOn()
		{
			//a restore gives the surfaces back blank, so the menu and the background above the
			//floor's black must come back as they were
			long score = 0;
			int menu = 0,sky = 0;
			Play(game =>
			{
				menu = Shown(game,100,100);
				Assert.That(menu, Is.Not.EqualTo(Color.Black.ToArgb()));
				Restore(game);
			}, game =>
			{
				Assert.That(Shown(game,100,100), Is.EqualTo(menu));
				Press(game,Keys.Enter);
			}, game =>
			{
				sky = Shown(game,10,100);
				Assert.That(sky, Is.Not.EqualTo(Color.Black.ToArgb()));
				Restore(game);
				// the restore has to reload the sprites' images, six of them in a game, not just
				// blank them
				Assert.That(Sprite.surface.Count(image => image.surface != null), Is.EqualTo(6));
				score = Get<long>(game,"score");
			}, game =>
			{
				Assert.That(Shown(game,10,100), Is.EqualTo(sky));
				Assert.That(Get<long>(game,"score"), Is.GreaterThan(score));
			});
		}

		static void Restore(Game game)
		{
			typeof(Game).GetMethod("RestoreSurfaces",BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game,null);
		}

		//the colour on screen at a point of the window
		static int Shown(Game game,int x,int y)
		{
			using(Bitmap pixel = new Bitmap(1,1))
			{
				using(Graphics g = Graphics.FromImage(pixel))
				{
					// reads the screen rather than a surface, so it sees what the last Flip drew
					// into the window, and the window must be uncovered
					g.CopyFromScreen(game.PointToScreen(new Point(x,y)),Point.Empty,new Size(1,1));
				}
				return pixel.GetPixel(0,0).ToArgb();
			}
		}
	}
}
