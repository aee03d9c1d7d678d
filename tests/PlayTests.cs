using System;
using System.Collections;
using System.Windows.Forms;
using NUnit.Framework;

namespace snowman.Tests
{
	//the jobs that Sprite, AI and WeaponSprite carry, joined as Game's tick joins them
	[TestFixture]
	public class PlayTests
	{
		ArrayList level;
		Sound sound;

		[SetUp]
		public void SetUp()
		{
			//the player's hurt plays the relative "sounds\\HURT1.wav", as in the game's folder
			Environment.CurrentDirectory = TestContext.CurrentContext.TestDirectory;
			sound = new Sound(new Control());
			//the shipped level: one floor point a column at y 194
			level = new ArrayList();
			for(int x = 0;x < 640;x++)
			{
				level.Add(new Floor(x,194));
			}
		}

		//the sprites as Game.ResetSprite makes them
		static Sprite Player()
		{
			return new Sprite(3, true, 320, 140, 45, 51, 8, 1, 1, 1);
		}

		static Sprite Enemy(int x)
		{
			return new Sprite(1, false, x, 140, 62, 48, 4, 4, 1, 2);
		}

		//an enemy's part of Game's tick
		void Tick(Sprite enemy,Sprite player,ArrayList shots)
		{
			enemy.ai.calcActions(enemy,player,level);
			enemy.ai.getAction(enemy,player,level,shots);
			enemy.CheckMove(level);
		}

		[Test]
		public void EnemyFollowsThePlayerAndFiresEvery26thAction()
		{
			Sprite player = Player();
			Sprite enemy = Enemy(0);
			ArrayList shots = new ArrayList();
			for(int i = 0;i < 25;i++)
			{
				Tick(enemy,player,shots);
			}
			Assert.That(enemy.x, Is.GreaterThan(50));
			Assert.That(shots.Count, Is.EqualTo(0));
			Tick(enemy,player,shots);
			Assert.That(shots.Count, Is.EqualTo(1));
			WeaponSprite shot = (WeaponSprite)shots[0];
			Assert.That(shot.movingright && !shot.player, Is.True);
		}

		[Test]
		public void SpriteStandsWalksIsStoppedByAFloorEdgeAndJumps()
		{
			Sprite s = Player();
			Assert.That(s.IsFalling(level), Is.False);
			s.moveright = true;
			s.CheckMove(level);
			Assert.That(new[]{s.x,s.y}, Is.EqualTo(new[]{325,140}));
			//a floor edge just ahead whose top is above the sprite's bottom
			level.Add(new Floor(s.x+s.width+3,150));
			s.CheckMove(level);
			Assert.That(s.x, Is.EqualTo(325));
			Assert.That(s.moveright, Is.False);

			s.jumpframesleft = 15;
			for(int i = 0;i < 15;i++)
			{
				s.CheckMove(level);
			}
			Assert.That(s.y, Is.EqualTo(65));
			for(int i = 0;i < 20;i++)
			{
				s.CheckMove(level);
			}
			Assert.That(s.y, Is.EqualTo(140));
		}

		[Test]
		public void PlayerShotsTakeAQuarterOfAnEnemyAndEnemyShotsHurtThePlayer()
		{
			Sprite[] sprites = {Player(),Enemy(100)};
			for(int hit = 1;hit <= 4;hit++)
			{
				WeaponSprite shot = new WeaponSprite(1,100,160,49,40,5,true,false,true);
				shot.CheckMove(sprites,sound);
				Assert.That(shot.boom, Is.True);
				Assert.That(sprites[1].health, Is.EqualTo(100-25*hit));
			}
			Assert.That(sprites[1].dead, Is.True);
			Assert.That(sprites[1].deaddown, Is.EqualTo(15));

			WeaponSprite enemyShot = new WeaponSprite(0,330,160,25,25,1,false,false,false);
			enemyShot.CheckMove(sprites,sound);
			Assert.That(enemyShot.boom, Is.True);
			Assert.That(sprites[0].health, Is.EqualTo(90));
		}

		[Test]
		public void ShotLeavingTheScreenIsTrimmedAndEnds()
		{
			Sprite[] sprites = {Player()};
			WeaponSprite right = new WeaponSprite(1,600,20,49,40,5,true,false,true);
			right.CheckMove(sprites,sound);
			Assert.That(right.DrawMe().Width, Is.EqualTo(44));
			int steps = 1;
			while(!right.boom)
			{
				right.CheckMove(sprites,sound);
				steps++;
			}
			Assert.That(steps, Is.EqualTo(9));

			WeaponSprite left = new WeaponSprite(0,3,20,25,25,1,false,false,false);
			left.CheckMove(sprites,sound);
			Assert.That(left.boom, Is.True);

			//the top edge trims from the frame's top
			WeaponSprite up = new WeaponSprite(1,100,2,49,40,5,true,true,true);
			up.CheckMove(sprites,sound);
			Assert.That(up.DrawMe(), Is.EqualTo(new System.Drawing.Rectangle(0,5,49,35)));
		}

		[Test]
		public void AIRules()
		{
			ArrayList shots = new ArrayList();
			//in range on the same plane it stands and fires
			Sprite player = Player();
			Sprite near = Enemy(200);
			Tick(near,player,shots);
			Assert.That(near.x, Is.EqualTo(200));
			Assert.That(near.ai.actionQueue, Is.All.EqualTo(5));

			//a player above makes an enemy on the ground jump toward it
			Sprite below = Enemy(0);
			below.y = 145;
			Tick(below,player,shots);
			Assert.That(below.jumping, Is.True);
			Assert.That(below.jumpframesleft, Is.EqualTo(14));
			Assert.That(below.x, Is.EqualTo(5));

			//a player below: one queued step a tick, the drop step first, then walking after it
			Sprite lower = Player();
			lower.y = 300;
			Sprite above = Enemy(0);
			above.y = 145;
			for(int i = 0;i < 5;i++)
			{
				Tick(above,lower,shots);
			}
			Assert.That(above.x, Is.EqualTo(20));
		}

		[Test]
		public void SpriteRules()
		{
			//the screen's edges block
			Sprite s = Player();
			s.x = 0;
			s.moveleft = true;
			s.CheckMove(level);
			Assert.That(s.x, Is.EqualTo(0));

			//the run cycle restarts at 1 and the attack stops on its last frame
			Sprite enemy = Enemy(100);
			enemy.moveright = true;
			for(int i = 0;i < 4;i++)
			{
				enemy.IncrementCurrentFrame();
			}
			Assert.That(enemy.runcurrentframe, Is.EqualTo(1));
			Assert.That(enemy.attackcurrentframe, Is.EqualTo(1));
			//frame i of a row is cut at i*width, and jumping right is the third row
			enemy.IncrementCurrentFrame();
			enemy.jumping = true;
			Assert.That(enemy.DrawMe(level), Is.EqualTo(new System.Drawing.Rectangle(62,96,62,48)));

			//with no floor a sprite sinks below the bottom edge, then dies
			Sprite sinking = Player();
			ArrayList none = new ArrayList();
			while(!sinking.dead)
			{
				sinking.CheckMove(none);
			}
			Assert.That(sinking.goodbye, Is.True);
			Assert.That(sinking.drawheight, Is.EqualTo(1));
			Assert.That(sinking.deaddown, Is.EqualTo(15));
		}
	}
}
