using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using com.alremex.meat.media;

namespace com.alremex.meat.platform.xna
{
	/// <summary>
	/// Sound on MonoGame: effects are WAV files and music OGG files of the content folder, named
	/// without their extension. The statics are the state XNAMediaType plays with.
	/// </summary>
	public class XnaMediaInterface : media.MediaInterface
	{
		internal static Song current_song;
		internal static float current_song_volume = 1;
		/// <summary>
		/// 0 to 100.
		/// </summary>
		internal static int music_volume = 100;
		internal static float fx_volume_float = 1;

		private List<XNAMediaType> media = new List<XNAMediaType>();
		private bool music_on = true;
		private bool fx_on = true;
		private int fx_volume = 100;

		public int LoadSound(string name)
		{
			try
			{
				using (Stream stream = TitleContainer.OpenStream(((XnaPlatform)MEAT.Platform).ContentPath(name + ".wav")))
				{
					return Add(new XNAMediaType(SoundEffect.FromStream(stream).CreateInstance()));
				}
			}
			catch (FileNotFoundException)
			{
				return MediaInterface_Fields.FORMAT_ERROR;
			}
			catch (Exception e)
			{
				MEAT.Platform.Debug("Sound " + name + " not loaded: " + e.Message);
				return MediaInterface_Fields.FORMAT_NOT_SUPPORTED;
			}
		}

		/// <summary>
		/// One instance serves every play: a new play restarts it.
		/// </summary>
		public int LoadSound(string name, int n_instances)
		{
			return LoadSound(name);
		}

		public int LoadMusic(string name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, ((XnaPlatform)MEAT.Platform).ContentPath(name + ".ogg"));
			if (!File.Exists(path))
			{
				return MediaInterface_Fields.FORMAT_ERROR;
			}
			try
			{
				return Add(new XNAMediaType(Song.FromUri(name, new Uri(path))));
			}
			catch (Exception e)
			{
				MEAT.Platform.Debug("Music " + name + " not loaded: " + e.Message);
				return MediaInterface_Fields.FORMAT_NOT_SUPPORTED;
			}
		}

		private int Add(XNAMediaType item)
		{
			media.Add(item);
			return media.Count - 1;
		}

		public void Play(int id, int loop_count)
		{
			Play(id, loop_count, 1);
		}

		/// <summary>
		/// Music plays only while music is on, effects while effects are on; an unknown id plays
		/// nothing.
		/// </summary>
		public void Play(int id, int loop_count, float volume)
		{
			if (id < 0 || id >= media.Count)
			{
				return;
			}
			XNAMediaType item = media[id];
			if (item.song != null ? music_on : fx_on)
			{
				item.Play(loop_count, volume);
			}
		}

		public void Silence()
		{
			foreach (XNAMediaType item in media)
			{
				item.Stop();
			}
		}

		public int MusicVolume
		{
			get { return music_volume; }
			set
			{
				music_volume = value;
				MediaPlayer.Volume = Math.Min(1, current_song_volume * (value / 100.0f));
			}
		}

		/// <summary>
		/// Turning music off stops the song that plays.
		/// </summary>
		public bool MusicOn
		{
			get { return music_on; }
			set
			{
				music_on = value;
				if (!value)
				{
					foreach (XNAMediaType item in media)
					{
						if (item.song != null)
						{
							item.Stop();
						}
					}
				}
			}
		}

		public int FxVolume
		{
			get { return fx_volume; }
			set
			{
				fx_volume = value;
				fx_volume_float = value / 100.0f;
			}
		}

		public bool FxOn
		{
			get { return fx_on; }
			set { fx_on = value; }
		}
	}
}
