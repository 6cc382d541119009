using Java.Security;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Android.Graphics;
using Android.OS;

namespace Salad
{
	/// <summary>
	/// These members are serialized by name through EnumMember. Renaming one would stop saved
	/// settings from reading back.
	/// </summary>
	[DataContract]
	public enum ScoringMode
	{
		[EnumMember]
		OneHundred = 0,
		[EnumMember]
		TwoHundred = 1,
		[EnumMember]
		ThreeHundred = 2
	}

	[DataContract]
	public enum DifficultyMode 
	{ 
		[EnumMember]
		Easy = 0,
		[EnumMember]
		Medium = 1,
		[EnumMember]
		Hard = 2
	}

	public interface IAppSettings
	{
		void SaveSettings(Dictionary<string, object> dict);
		void LoadSettings(Dictionary<string, object> dict);
	}
}
