using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Salad
{
	/// <summary>
	/// The framework's own settings.
	/// </summary>
	[DataContract]
	public class SaladSettings
	{
		[DataMember] public string PlayerName;
		[DataMember] public string PlayerId;
		[DataMember] public bool SFXEnabled;
		[DataMember] public bool MusicEnabled;
		[DataMember] public float SFXVolume;
		[DataMember] public float MusicVolume;
		/// <summary>
		/// Rank change reported by the score server: 1 up, -1 down, 0 none.
		/// </summary>
		[DataMember] public int WeeklyRankFlag;
		[DataMember] public int AllTimeRankFlag;

		public SaladSettings()
		{
			SetDefaults( default( StreamingContext ) );
		}

		[OnDeserializing]
		void SetDefaults( StreamingContext context )
		{
			SFXEnabled = MusicEnabled = true;
			SFXVolume = MusicVolume = 1f;
		}
	}

	/// <summary>
	/// Keeps AppSettings and SaladSettings, saved game included, in one JSON file in the app's
	/// private storage: LocalApplicationData/(assembly name)/settings.json.
	/// </summary>
	public static class AppSettingsManager
	{
		[DataContract]
		class SettingsFile
		{
			[DataMember] public AppSettings App;
			[DataMember] public SaladSettings Salad;
		}

		public static AppSettings AppSettings = new AppSettings();
		public static SaladSettings SaladSettings = new SaladSettings();

		static readonly string FilePath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ),
			Assembly.GetExecutingAssembly().GetName().Name, "settings.json" );

		static DataContractJsonSerializer serializer;

		/// <summary>
		/// The objects in CurrentGameData can be of any [DataContract] type of this assembly; they
		/// are written with their type, so a Player list keeps its AIPlayer.
		/// </summary>
		static DataContractJsonSerializer Serializer
		{
			get
			{
				if ( serializer == null )
				{
					IEnumerable<Type> contracts = Assembly.GetExecutingAssembly().GetTypes()
						.Where( t => t.IsDefined( typeof( DataContractAttribute ), false ) && !t.ContainsGenericParameters );
					serializer = new DataContractJsonSerializer( typeof( SettingsFile ), contracts );
				}
				return serializer;
			}
		}

		/// <summary>
		/// Reads the file; a missing or unreadable one gives the defaults.
		/// </summary>
		public static void LoadSettings()
		{
			SettingsFile file = null;
			try
			{
				using ( FileStream stream = File.OpenRead( FilePath ) )
				{
					file = (SettingsFile) Serializer.ReadObject( stream );
				}
			}
			catch ( Exception )
			{
			}
			AppSettings = file?.App ?? new AppSettings();
			SaladSettings = file?.Salad ?? new SaladSettings();
		}

		/// <summary>
		/// Writes both settings through a temporary file, so a failed write keeps the old file.
		/// </summary>
		public static void SaveSettings()
		{
			Directory.CreateDirectory( Path.GetDirectoryName( FilePath ) );
			string temporary = FilePath + ".tmp";
			using ( FileStream stream = File.Create( temporary ) )
			{
				Serializer.WriteObject( stream, new SettingsFile { App = AppSettings, Salad = SaladSettings } );
			}
			File.Move( temporary, FilePath, true );
		}
	}
}
