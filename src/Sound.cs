using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectSound;

namespace snowman
{
	//our old sound class
	public class Sound
	{
		public 	Device audio;
		public 	SecondaryBuffer[]  music;
		public string lastSound = "";

        /// <summary>
        /// Leaves audio and music null, and playSound needs both.
        /// </summary>
        public Sound()
        {
        }

        public Sound(Control window)
        {
			//our initialize method for our sound device
            audio = new Device();
			//info we are going to use to the computer so we can have multiple buffered sound runs
            audio.SetCooperativeLevel(window,CooperativeLevel.Priority);
			//the amount of sounds
            music = new SecondaryBuffer[1];
        }
		
		//our play sound method for enabling our sound class	by fitlename
		public void playSound(string fileName)
		{
			// Only one buffer exists: a new name stops and releases the current sound, and a
			// repeated name is skipped.
			if(fileName!=lastSound)
			{
				lastSound = fileName;
				//make sure our sound is stopped before we start a new sound
				if(music[0]!=null)
				{
					stopSound();
					music[0].Dispose();
				}
				//create a new buffer and play it once
				music[0] = new SecondaryBuffer(fileName,audio);
				music[0].Play(0,BufferPlayFlags.Default);
			}
		}

		//our stop sound method for stopping sounds in our sound class
		public void stopSound()
		{
			// music[0] stays null until a sound has played. lastSound is left unchanged.
			music[0].Stop();
		}
	}
}
