using System.Collections;

namespace snowman
{
    //ai class
	public class AI
	{
		//determines where ai is going, what actions the ai will do next
		public int[] actionQueue = new int[1];
		/// <summary>
		/// Counts calcActions calls since the last plan. Planning happens once it passes 3, so at
		/// most every fifth call while the queue holds more than one entry.
		/// </summary>
		public int lastUpdate = 0;
		public bool isDead = false;
		public bool isMelee = false;
		public bool isRanged = false;
		/// <summary>
		/// Counts getAction calls between shots. A shot fires when it reaches 25, so every 26th
		/// call, for melee and ranged AI alike.
		/// </summary>
		public int shotUpdate = 0;

        //constructor to determine if ai is a melee or ranged
		public AI(bool melee,bool range)
		{
            // Action codes: -1 left, 1 right, -2 and 2 jump left or right, 3 and 0 steer
            // vertically toward the player, -3 drop, 4 melee, 5 ranged. The single 0 entry makes
            // the first calcActions call plan.
            actionQueue[0] = 0;
            isMelee = melee;
            isRanged = range;
		}

        //method to expand the actions queue without creating an issue with the array
		private int[] resize(int size)
		{
			// Copies the smaller of the old length and size. A smaller size cuts entries off the
			// end, and a larger one leaves trailing zeros.
			int[] newArray = new int[size];

			if(actionQueue.Length<=newArray.Length)
			{
				size = actionQueue.Length;
			}

			//build the new array with the old actions
			for(int i = 0;i < size;i++)
			{
				newArray[i] = actionQueue[i];
			}
			//return our array
			return newArray;
		}

		//method for calculating next set of actions
		public void calcActions(Sprite me,Sprite player,ArrayList level)
		{
			//wait for the actions to run out before we recalc actions
			if(actionQueue.Length==1 || lastUpdate>3)
			{
				// An empty queue does not force a plan by itself. It waits for lastUpdate, for
				// example when melee is in x range but off the y band and adds nothing.
				lastUpdate = 0;
				//get rid of our current actions
				actionQueue = new int[]{};

				//if we are a melee, we only follow or melee
				if(isMelee)
				{
					melee(me,player,level);
				}
				//otherwise we are ranged, check range or follow
				else
				{
					range(me,player,level);
				}

				//switch the actions, so we can pop /remove the data in the arrray
				reverse();
			}
			else
			{
				lastUpdate++;
			}
		}

		//method to follow the player, the offset sets how close we get
		private void follow(Sprite me,Sprite player,ArrayList level,int offset)
		{
			//if our target is up
			//first get up, then go for the follow
			if(player.y<me.y)
			{
				// Jump entries are queued only from the ground. While falling, only horizontal
				// follow entries are planned.
				if(!me.IsFalling(level))
				{
					// Queues 15 entries, the same count getAction puts in jumpframesleft. The jump
					// direction is fixed from x at plan time.
					for(int i = 0;i < 15;i++)
					{
						actionQueue = resize(actionQueue.Length+1);
						//going straight up
						//going left
						if(me.x==player.x)
						{
							// Code 3 reaches getAction's fallback branch, which jumps while the
							// player is above.
							actionQueue[actionQueue.Length-1] = 3;
						}
						else if(me.x<player.x)
						{
							actionQueue[actionQueue.Length-1] = 2;
						}
						else
						{
							actionQueue[actionQueue.Length-1] = -2;
						}
					}
				}

				//add follow actions after we get up
				if(me.x>=player.x-player.width-offset && me.x<=player.x+player.width+offset)
				{
                    // Anything within player.width plus offset on either side of player.x is close
                    // enough, so one idle entry is queued.
                    actionQueue = resize(actionQueue.Length+1);
					actionQueue[actionQueue.Length-1] = 0;
				}
				else if(me.x<player.x-offset)
				{
					// Queues one step per 5 pixels with integer division. For player.x 300, offset
					// 5 and me.x 100 that is 205/5 = 41 right steps.
					for(int i=0;i<(player.x+offset-me.x)/5;i++)
					{
						actionQueue = resize(actionQueue.Length+1);
						actionQueue[actionQueue.Length-1] = 1;
					}
				}
				else
				{
					for(int i=0;i<(me.x-player.x-offset)/5;i++)
					{
						actionQueue = resize(actionQueue.Length+1);
						actionQueue[actionQueue.Length-1] = -1;
					}
				}
			}
			//if our target is down, just follow
			else if(player.y>me.y)
			{
				//platformer check
				if(!me.IsFalling(level))
				{
					actionQueue = resize(actionQueue.Length+1);
					// Code -3 reaches getAction's fallback branch. With the player below, it only
					// cancels the jump once falling.
					actionQueue[actionQueue.Length-1] = -3;

				}

				//add follow actions after we fall to get to the player
				if(me.x>=player.x-player.width-offset && me.x<=player.x+player.width+offset)
				{
                    actionQueue = resize(actionQueue.Length+1);
					actionQueue[actionQueue.Length-1] = 0;
				}
				else if(me.x<player.x-offset)
				{
					for(int i=0;i<(player.x+offset-me.x)/5;i++)
					{
						actionQueue = resize(actionQueue.Length+1);
						actionQueue[actionQueue.Length-1] = 1;
					}
				}
				else
				{
					for(int i=0;i<(me.x-player.x-offset)/5;i++)
					{
						actionQueue = resize(actionQueue.Length+1);
						actionQueue[actionQueue.Length-1] = -1;
					}
				}
			}
			//if we are on the same level, dont fall, just follow
			else
			{
				//add follow actions
				if(me.x>=player.x-player.width-offset && me.x<=player.x+player.width+offset)
				{
                    actionQueue = resize(actionQueue.Length+1);
					actionQueue[actionQueue.Length-1] = 0;
				}
				else if(me.x<player.x-offset)
				{
					for(int i=0;i<(player.x+offset-me.x)/5;i++)
					{
						actionQueue = resize(actionQueue.Length+1);
						actionQueue[actionQueue.Length-1] = 1;
					}
				}
				else
				{
					for(int i=0;i<(me.x-player.x-offset)/5;i++)
					{
						actionQueue = resize(actionQueue.Length+1);
						actionQueue[actionQueue.Length-1] = -1;
					}
				}
			}
		}

		//method for a melee behavior
		private void melee(Sprite me,Sprite player,ArrayList level)
		{
			//melee range
			//if we are in melee range, and on the correct plane, we melee
			if(me.x<player.x+player.width+5 && me.x>player.x-player.width-5)
			{
				// The same plane means within 10 pixels vertically. In x range but off that band,
				// nothing is queued.
				if(me.y>player.y-10 && me.y<player.y+10)
				{
					//add melee actions
					for(int i=0;i<9;i++)
					{
						// Queues nine entries. getAction returns on code 4 without setting any
						// movement flag.
						actionQueue = resize(actionQueue.Length+1);
						actionQueue[actionQueue.Length-1] = 4;
					}
				}
			}
			//if we are not in melee range, follow
			else
			{
				//obligatory follow method for the melee character
				follow(me,player,level,5);
			}
		}

		//method for a range behavior
		private void range(Sprite me,Sprite player,ArrayList level)
		{
			//range
			//if we are in range, and on the correct plane, we range
			if(me.x<player.x+player.width+200 && me.x>player.x-player.width-200)
			{
				// Fires within 200 pixels beyond player.width on either side. follow gets the same
				// 200 as its offset, so it closes in to about firing range.
				if(me.y>player.y-10 && me.y<player.y+10)
				{
					//add range actions
					for(int i=0;i<9;i++)
					{
						actionQueue = resize(actionQueue.Length+1);
						actionQueue[actionQueue.Length-1] = 5;
					}
				}
			}
			else
			{
				//obligatory follow method for the range character
				follow(me,player,level,200);
			}
		}

		//method to reverse the order to our actions
		public void reverse()
		{
			// Entries are appended in plan order and getAction reads the last one. Reversing puts
			// the first planned action last.
			int[] old = actionQueue;
			int from = old.Length-1;
			//reset the old actions
			actionQueue = new int[old.Length];

			//build the new array with the old actions
			for(int i = 0;i < old.Length;i++)
			{
				actionQueue[i] = old[from];
				from--;
			}
		}

        //method to process actions
		public void getAction(Sprite me,Sprite player,ArrayList level,ArrayList shots)
		{
			//reset the sprites movement operations
			me.moveleft = false;
			me.moveright = false;
			me.jumping = false;
			me.overridefall = false;

		    //declare varible to store our first action
		    int action = 0;

            //shoot at player if player is in front or behind
            if(shotUpdate>=25)
            {
                    // Turns toward the player before firing, because facingright is passed to the
                    // shot and picks its spawn side.
                    if(me.x>player.x)
                    {
				        me.facingright = false;
				    }
				    else
				    {
					    me.facingright = true;
                    }
                    shotUpdate = 0;
				    me.attacking = true;
				    if(shots.Count>=shots.Capacity)
				    {
					    shots.Capacity+=1;
				    }
				    // Spawn x is width/4 from the left edge, or 3*width/4 when facing right: width
				    // 62 gives 15 or 46. Spawn y is 3*height/8, which is 18 for height 48.
				    int quarters = 1;
				    if(me.facingright)
				    {
					    quarters*=3;
				    }
				    shots.Add(new WeaponSprite(0,me.x+quarters*me.width/4,me.y+3*me.height/8,25,25,1,me.facingright,false,false));
            }
            else
            {
                shotUpdate++;
            }

            //look for available action
            if(actionQueue.Length>0)
            {
		        // Takes the last entry off the queue. An empty queue counts as action 0.
		        action = actionQueue[actionQueue.Length-1];
		        actionQueue = resize(actionQueue.Length-1);
		    }
		    else
		    {
		        action = 0;
		    }

		    //just left
		    if(action==-1)
		    {
				me.moveleft = true;
        		return;
		    }
		    //just right
		    else if(action==1)
		    {
		        me.moveright = true;
		        return;
		    }
		    //just move left and jump
		    else if(action==-2)
		    {
		        me.moveleft = true;
		        if(!me.IsFalling(level))
		        {
					// Starts a jump only when none is running, so a jump in progress is not reset
					// to 15 frames.
					if(me.jumpframesleft==0)
					{
						me.jumpframesleft = 15;
					}
					me.jumping = true;
		        	return;
		        }
		    }
		    //just move right and jump
		    else if(action==2)
		    {
	        	me.moveright = true;
		        if(!me.IsFalling(level))
		        {
					if(me.jumpframesleft==0)
					{
						me.jumpframesleft = 15;
					}
					me.jumping = true;
		        	return;
		        }
		    }
		    //just melee
		    else if(action==4)
		    {
		        return;
		    }
		    //just ranged
		    else if(action==5)
		    {
		        return;
		    }
		    //otherwise move up or down toward the player
		    else
		    {
		        // Fallback for 0, 3, -3 and any other code: steer vertically toward the player.
		        if(player.y>me.y)
		        {
		            if(me.IsFalling(level))
		            {
						// With the player below and this sprite already falling, drop the jump so
						// the fall continues.
						me.jumpframesleft = 0;
						me.jumping = false;
            			return;
		            }
		        }
		        else if(player.y<me.y)
		        {
		            if(!me.IsFalling(level))
		            {
						if(me.jumpframesleft==0)
						{
							me.jumpframesleft = 15;
						}
						me.jumping = true;
						return;
		            }
		        }
		        else
		        {
		            me.jumpframesleft = 0;
		        }
		    }
		}
	}
}
