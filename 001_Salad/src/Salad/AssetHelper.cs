using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Salad
{
	/// <summary>
	/// One entry of the start-up list: a content file key, or a step to run.
	/// </summary>
	public class Asset
	{
		internal readonly string Name;
		internal readonly AssetLoad Load;
		internal readonly LoadType Type;

		/// <summary>
		/// A file under Content/, named without extension ("mainmenu/startgame").
		/// </summary>
		public Asset( string name, LoadType type = LoadType.Normal )
		{
			Name = name;
			Type = type;
		}

		public Asset( AssetLoad load, LoadType type = LoadType.Normal )
		{
			Load = load;
			Type = type;
		}
	}

	/// <summary>
	/// Loads and keeps the game's files. A key is a path under Content/ without extension; the
	/// file is Content/key.png (texture), .wav (sound) or .fnt (BMFont, pages beside it). Start-up
	/// entries load one at a time through LoadOne, PreLoad ones first and Demand ones only when
	/// asked for; a getter loads a key it does not have yet.
	/// </summary>
	public static class AssetHelper
	{
		/// <summary>
		/// Instances made per sound, so that this many can play at once.
		/// </summary>
		const int SOUND_INSTANCES = 4;

		static JalviNo game;
		static List<Asset> pending = new List<Asset>();
		static readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
		static readonly Dictionary<string, BMFont> fonts = new Dictionary<string, BMFont>();
		static readonly Dictionary<string, SoundEffectInstance[]> sounds = new Dictionary<string, SoundEffectInstance[]>();
		static readonly Dictionary<string, Song> songs = new Dictionary<string, Song>();

		/// <summary>
		/// Set by LoadOne once the start-up list is done.
		/// </summary>
		public static bool Loaded;

		public static bool DoneFirstLoad
		{
			get { return pending.Count == 0 || pending[0].Type != LoadType.PreLoad; }
		}

		public static void Initialize( JalviNo game, List<Asset> assets )
		{
			AssetHelper.game = game;
			// OrderBy is stable: PreLoad entries first, each kind in list order.
			pending = assets.Where( a => a.Type != LoadType.Demand ).OrderBy( a => a.Type == LoadType.PreLoad ? 0 : 1 ).ToList();
			Loaded = false;
		}

		/// <summary>
		/// Loads the next start-up entry; true (and Loaded) once none is left.
		/// </summary>
		public static bool LoadOne()
		{
			if ( pending.Count > 0 )
			{
				Asset asset = pending[0];
				pending.RemoveAt( 0 );
				if ( asset.Load != null )
				{
					asset.Load( game, game.Content );
				}
				else
				{
					Demand( asset.Name );
				}
			}
			return Loaded = pending.Count == 0;
		}

		/// <summary>
		/// Loads a key now unless it is loaded; the kind is the first file found: .fnt, .wav, .png.
		/// </summary>
		public static void Demand( string name )
		{
			if ( textures.ContainsKey( name ) || fonts.ContainsKey( name ) || sounds.ContainsKey( name ) )
			{
				return;
			}
			Stream stream;
			if ( ( stream = TryOpen( name + ".fnt" ) ) != null )
			{
				fonts[name] = ReadFont( name, stream );
			}
			else if ( ( stream = TryOpen( name + ".wav" ) ) != null )
			{
				sounds[name] = ReadSound( stream );
			}
			else
			{
				textures[name] = ReadTexture( Open( name + ".png" ) );
			}
		}

		public static Texture2D GetTexture( string name )
		{
			return Get( textures, name, key => ReadTexture( Open( key + ".png" ) ) );
		}

		public static BMFont GetBMFont( string name )
		{
			return Get( fonts, name, key => ReadFont( key, Open( key + ".fnt" ) ) );
		}

		/// <summary>
		/// One of the sound's instances; null for an index past them.
		/// </summary>
		public static SoundEffectInstance GetSoundEffectInstance( string name, int index )
		{
			SoundEffectInstance[] instances = Get( sounds, name, key => ReadSound( Open( key + ".wav" ) ) );
			return index < instances.Length ? instances[index] : null;
		}

		/// <summary>
		/// A song streams from Content/name.ogg.
		/// </summary>
		public static Song GetSong( string name )
		{
			return Get( songs, name, key => Song.FromUri( key, new Uri( "Content/" + key + ".ogg", UriKind.Relative ) ) );
		}

		static T Get<T>( Dictionary<string, T> cache, string name, Func<string, T> load )
		{
			T value;
			if ( !cache.TryGetValue( name, out value ) )
			{
				cache[name] = value = load( name );
			}
			return value;
		}

		static Stream Open( string file )
		{
			return game.OpenResolvedResourceStream( "Content/" + file );
		}

		static Stream TryOpen( string file )
		{
			try
			{
				return Open( file );
			}
			catch ( FileNotFoundException )
			{
				return null;
			}
		}

		static Texture2D ReadTexture( Stream stream )
		{
			using ( stream )
			{
				// Premultiplied, as SpriteBatch's default blending expects.
				return Texture2D.FromStream( game.GraphicsDevice, stream, DefaultColorProcessors.PremultiplyAlpha );
			}
		}

		static SoundEffectInstance[] ReadSound( Stream stream )
		{
			using ( stream )
			{
				SoundEffect effect = SoundEffect.FromStream( stream );
				SoundEffectInstance[] instances = new SoundEffectInstance[SOUND_INSTANCES];
				for ( int i = 0; i < instances.Length; i++ )
				{
					instances[i] = effect.CreateInstance();
				}
				return instances;
			}
		}

		static BMFont ReadFont( string name, Stream stream )
		{
			string folder = name.Substring( 0, name.LastIndexOf( '/' ) + 1 );
			using ( stream )
			{
				return new BMFont( stream, page => ReadTexture( Open( folder + page ) ) );
			}
		}
	}
}
