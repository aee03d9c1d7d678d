using System;
using System.Drawing;

namespace snowman
{
	public partial class WeaponSprite
	{
		//builds the frame rectangles that DrawMe reads
		//the sheets' layout is not known, so one grid is used: frame i at x = i*width, the right
		//frames in the first row of height and the left frames in the second
		//the cut starts drawx, drawy into the frame, is drawwidth x drawheight and stays inside the frame
		public void MakeFrames()
		{
			rightframes = new Rectangle[nFrames];
			leftframes = new Rectangle[nFrames];
			Size cut = new Size(Math.Min(drawwidth,width-drawx),Math.Min(drawheight,height-drawy));
			for(int i = 0;i < nFrames;i++)
			{
				rightframes[i] = new Rectangle(new Point(i*width+drawx,drawy),cut);
				leftframes[i] = new Rectangle(new Point(i*width+drawx,height+drawy),cut);
			}
		}
	}
}
