using System.Drawing;

namespace snowman
{
	public partial class Sprite
	{
		//builds the frame rectangles that DrawMe reads
		//the sheets' layout is not known, so one grid is used: frame i of an animation at x = i*width,
		//one row of height per animation and direction (run, jump, fall, attack, each right then left)
		public void MakeFrames()
		{
			runright = MakeRow(0,runFrames);
			runleft = MakeRow(1,runFrames);
			jumpright = MakeRow(2,jumpFrames);
			jumpleft = MakeRow(3,jumpFrames);
			fallright = MakeRow(4,fallFrames);
			fallleft = MakeRow(5,fallFrames);
			attackright = MakeRow(6,attackFrames);
			attackleft = MakeRow(7,attackFrames);
		}

		//cuts drawwidth x drawheight from each frame of a row
		private Rectangle[] MakeRow(int row,int count)
		{
			Rectangle[] frames = new Rectangle[count];
			for(int i = 0;i < count;i++)
			{
				frames[i] = new Rectangle(i*width,row*height,drawwidth,drawheight);
			}
			return frames;
		}
	}
}
