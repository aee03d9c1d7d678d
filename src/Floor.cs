/*
 * Holds a floor's x and y from construction; the constructor leaves rect unset.
 */
using System.Drawing;
using System.Windows.Forms;

namespace snowman
{ 
	public class Floor
	{
		public Rectangle rect;
		public int x;
		public int y;
		public Floor(int ex,int wy)
		{
			x = ex;
			y = wy;
		}
	}
}
