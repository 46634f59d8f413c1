using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;

namespace com.alremex.meat.platform.xna
{
	/// <summary>
	/// Wraps either a song or a sound effect instance; exactly one of them is non-null.
	/// </summary>
	internal class XNAMediaType
	{
		internal SoundEffectInstance soundeffect;
		internal Song song;
		
		/** The timestamp for the last time this MediaType was played (used for cleanup) */
		internal long playstamp;
		
		internal bool playing;
		internal bool looping;
		internal bool stopped;
		
		internal XNAMediaType(
			SoundEffectInstance soundeffect)
		{
			this.soundeffect = soundeffect;
			this.song = null;
			playstamp = 0;
			stopped = true;
		}
		
		internal XNAMediaType(Song song)
		{
			this.song = song;
			this.soundeffect = null;
			playstamp = 0;
			stopped = true;
		}
		
		internal void Play(int loopcount)
		{
			Play(loopcount, 1);
		}
		
		internal void Play(int loopcount, float volume)
		{
			// Records when this media last started so cleanup can find media that has been idle.
			this.playstamp = DateTimeHelperClass.CurrentUnixTimeMillis();
			//If this is a song...
			if(this.song != null)
			{
				// The call volume is scaled by the global music volume, which runs 0 to 100, e.g.
				// 0.5 at 80 gives 0.4.
				MediaPlayer.Volume = volume * (XnaMediaInterface.music_volume / 100.0f);
				XnaMediaInterface.current_song_volume = volume;
				
				//...if we're not currently playing...
				if(this.playing == false)
				{
					//...get the state of the MediaPlayer
					switch(MediaPlayer.State)
					{
						//...if the MediaPlayer is paused...
						case MediaState.Paused:
							//...a different song is played from its start...
							if(XnaMediaInterface.current_song != this.song)
							{
								goto default;
							}
							//...resume the MediaPlayer
							MediaPlayer.Resume();
							this.stopped = false;
							break;
						//...otherwise...
						
						case MediaState.Playing:
							//...if the MediaPlayer is already playing this song...
							if(XnaMediaInterface.current_song == this.song)
							{
								//...do not use MediaPlayer.Play again, as it would
								// restart the song
								break;
							}
							//...fall through to Play
							goto default;
						default:
						//...play this song for the specified number of times
							if(loopcount <= 0)
							{
								MediaPlayer.IsRepeating = true;
								this.playing = true;
								this.looping = true;
							}//End of IsRepeating
							else
							{
								MediaPlayer.IsRepeating = false;
								this.looping = false;
							}//End not IsRepeating
							
							MediaPlayer.Play(this.song);
							XnaMediaInterface.current_song = this.song;
							this.stopped = false;
							break;//End of playing
						}//End pause/resume/play switch
				}//End not playing
				
				else//...else if it was playing...
				{
					//...if we should loop the music...
					if(loopcount <= 0)
					{
						//...set the MediaPlayer to repeat
						MediaPlayer.IsRepeating = true;
						this.playing = true;
						this.looping = true;
					}//End looping
					else
					{
						//...else keep it not looping
						MediaPlayer.IsRepeating = false;
						this.looping = false;
					}//End not looping
					
					//...if this is not the song  the MediaPlayer is currently playing...
					if(XnaMediaInterface.current_song != this.song)
					{
						//...play this song
						MediaPlayer.Play(this.song);
					}//End different song
					
					//...store the fact that this song is now the current song
					XnaMediaInterface.current_song = this.song;
				}//End currently playing
			}//End playing a song
			
			//...Otherwise...
			else
			{
				// Errors from the sound effect instance are swallowed so a failed effect never
				// stops the game.
				try
				{
					this.soundeffect.Volume = XnaMediaInterface.fx_volume_float * volume;
					// Stopping first restarts an effect that is still sounding from the beginning.
					if(!this.stopped)
					{
						this.soundeffect.Stop();
					}
					this.soundeffect.Play();
					this.stopped = false;
				}
				catch(Exception ){}//...ignore any exceptions that may occur
			}//End not playing a song
		}
		
		internal void Stop()
		{
			//...If this is a song...
			if(this.song != null && !this.stopped)
			{
				//...pause the MediaPlayer...
				MediaPlayer.Pause();
				this.playing = false;
				this.stopped = true;
			}//End is a song
			//...Otherwise...
			else if(!this.stopped)
			{
				//...stop this SFX
				this.soundeffect.Stop();
				this.stopped = true;
			}//End not a song
		}
	}
}
