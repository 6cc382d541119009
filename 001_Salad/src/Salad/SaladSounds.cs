/*
 * A game component that drives music and sound effects: AssetHelper sound effect instances looked
 * up by asset name and index, plus MediaPlayer for songs. Most effect methods walk indexes 0, 1, 2
 * and so on until AssetHelper returns null, changing each instance; PlaySoundEffect instead stops
 * at the first stopped one. The "AsSong" methods use only instance 0, as a music track. Fades are
 * started by FadeInMusicEffect and FadeOutMusicEffect, which enable the component; Update steps
 * the volume each frame and disables the component once no fade is running. Volumes and on/off
 * switches are read from AppSettingsManager.SaladSettings at each call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Salad
{
	public class SaladSounds : GameComponent
	{		
		/* Constants */
		public const float MUTE = 0f;
		public const string SILENCE = "sounds/silence";

		/* Accessors */
		public bool MusicAllowed;
		/// <summary>
		/// Both start false and are set true only by CheckForMusic. PlaySoundEffectAsSong and
		/// ResumeSoundEffectAsSong do nothing until then.
		/// </summary>
		public bool CheckedForMusic;
		/// <summary>
		/// Target durations of the current fades; each fade's progress is its elapsed time divided
		/// by these.
		/// </summary>
		public TimeSpan TotalFadingInTime;
		public TimeSpan TotalFadingOutTime;

		/* Members */
		public bool FadingIn;
		public bool FadingOut;
		
		/// <summary>
		/// Elapsed time of each fade, reset to zero when a fade starts.
		/// </summary>
		public TimeSpan FadingInTime = TimeSpan.Zero;
		public TimeSpan FadingOutTime = TimeSpan.Zero;

		public string FadingInAsset = "";
		public string FadingOutAsset = "";

		public SaladSounds (JalviNo game) : base (game)
		{
			MusicAllowed = false;
			CheckedForMusic = false;
		}

		public void CheckForMusic()
		{
			CheckedForMusic = true;
			MusicAllowed = true;
		}

		/// <summary>
		/// Ignored while a fade-in is already running. It sets every instance of the asset to
		/// volume 0 immediately, and Update raises the volume from there.
		/// </summary>
		public void FadeInMusicEffect(string asset, TimeSpan time)
		{
			if (FadingIn) {
				return;
			}
			SetSoundEffectVolume (asset, 0f);
			FadingIn = true;
			FadingInTime = TimeSpan.Zero;
			TotalFadingInTime = time;
			FadingInAsset = asset;
			Enabled = true;
		}

		/// <summary>
		/// Leaves the volume unchanged now; Update lowers it starting from MusicVolume.
		/// </summary>
		public void FadeOutMusicEffect (string asset, TimeSpan time)
		{
			if (FadingOut) {
				return;
			}
			FadingOut = true;
			FadingOutTime = TimeSpan.Zero;
			TotalFadingOutTime = time;

			FadingOutAsset = asset;
			Enabled = true;
		}

		public override void Update (GameTime gameTime)
		{
			base.Update (gameTime);
			if (FadingIn) {
				if (FadingInTime <= TotalFadingInTime) {
					// Volume is MusicVolume × elapsed / total, and elapsed is added after the
					// volume is set, so the first frame plays at 0. Example: MusicVolume 0.8,
					// total 2000 ms, elapsed 500 ms gives 0.2 here and 0.6 on the fade-out branch.
					float volume = (float)MathHelper.Lerp(0f, AppSettingsManager.SaladSettings.MusicVolume,
					                                      (float)(FadingInTime.TotalMilliseconds/TotalFadingInTime.TotalMilliseconds));
					SetSoundEffectVolume(FadingInAsset, volume);
					FadingInTime += gameTime.ElapsedGameTime;

				} else {
					// Once elapsed passes the total, the volume snaps to exactly MusicVolume.
					SetSoundEffectVolume(FadingInAsset, AppSettingsManager.SaladSettings.MusicVolume);
					FadingIn = false;
				}
			} else if (FadingOut) {
				if (FadingOutTime <= TotalFadingOutTime) {
					float volume = AppSettingsManager.SaladSettings.MusicVolume - (float)MathHelper.Lerp(0f, AppSettingsManager.SaladSettings.MusicVolume,
					                             (float)(FadingOutTime.TotalMilliseconds/TotalFadingOutTime.TotalMilliseconds));
					SetSoundEffectVolume(FadingOutAsset, volume);
					FadingOutTime += gameTime.ElapsedGameTime;

				} else {
					// A finished fade-out stops instance 0 of the asset immediately.
					StopSoundEffectAsSong(FadingOutAsset);
					FadingOut = false;
				}
			} else {
				Enabled = false;
			}
		}

		/// <summary>
		/// Only stopped instances get IsLooped set; playing or paused ones keep their current
		/// setting.
		/// </summary>
		public void SetSoundToLoop(string asset)
		{
			int i = 0;
			while (true) {
				SoundEffectInstance soundEffectInstance = AssetHelper.GetSoundEffectInstance (asset, i);
				if (soundEffectInstance == null) {
					break;
				}
				if (soundEffectInstance.State == SoundState.Stopped) {
					soundEffectInstance.IsLooped = true;
				}
				i++;
			}
		}

		public void SetSoundEffectVolume(string asset, float volume)
		{
			int i = 0;
			while (true) {
				SoundEffectInstance soundEffectInstance = AssetHelper.GetSoundEffectInstance (asset, i);
				if (soundEffectInstance == null) {
					break;
				}
				soundEffectInstance.Volume = volume;
				i++;
			}
		}

		/// <summary>
		/// The song is fetched before MusicEnabled is checked. Playback repeats, and the volume is
		/// set after Play starts.
		/// </summary>
		public void PlaySong (string asset)
		{
			Song s = AssetHelper.GetSong (asset);

			if (!AppSettingsManager.SaladSettings.MusicEnabled) {
				return;
			}

			MediaPlayer.Play (s);

			MediaPlayer.IsRepeating = true;
			MediaPlayer.Volume = AppSettingsManager.SaladSettings.MusicVolume;
		}


		/* Pause the current song that is playing */
		public void PauseCurrentSong()
		{
			MediaPlayer.Pause ();
		}






		/// <summary>
		/// With SFX disabled, this and ResumeSoundEffect do nothing, so effects paused earlier stay
		/// paused.
		/// </summary>
		public void PauseSoundEffect(string asset)
		{
			if (!AppSettingsManager.SaladSettings.SFXEnabled) {
				return;
			}
			int i = 0;
			while (true) {
				SoundEffectInstance soundEffectInstance = AssetHelper.GetSoundEffectInstance (asset, i);
				if (soundEffectInstance == null) {
					break;
				}
				if (soundEffectInstance.State == SoundState.Playing ) {
					soundEffectInstance.Pause();
				}
				i++;
			}
		}
		public void ResumeSoundEffect(string asset)
		{
			if (!AppSettingsManager.SaladSettings.SFXEnabled) {
				return;
			}
			int i = 0;
			while (true) {
				SoundEffectInstance soundEffectInstance = AssetHelper.GetSoundEffectInstance (asset, i);
				if (soundEffectInstance == null) {
					break;
				}
				if (soundEffectInstance.State == SoundState.Paused) {
					soundEffectInstance.Volume = AppSettingsManager.SaladSettings.SFXVolume;
					soundEffectInstance.Resume();
				}
				i++;
			}
		}

		public void MuteSoundEffect(string asset)
		{
			int i = 0;
			while (true) {
				SoundEffectInstance soundEffectInstance = AssetHelper.GetSoundEffectInstance (asset, i);
				if (soundEffectInstance == null) {
					break;
				}
				soundEffectInstance.Volume = MUTE;
				i++;
			}
		}

		/* Return the sound effect to the correct level */
		public void UnMuteSoundEffect(string asset, bool isSong)
		{
			int i = 0;
			while (true) {
				SoundEffectInstance soundEffectInstance = AssetHelper.GetSoundEffectInstance (asset, i);
				if (soundEffectInstance == null) {
					break;
				}
				soundEffectInstance.Volume = isSong ? AppSettingsManager.SaladSettings.MusicVolume : AppSettingsManager.SaladSettings.SFXVolume;
				i++;
			}
		}

		/// <summary>
		/// Plays the first stopped instance at SFXVolume, so overlapping plays of one asset use
		/// later instances. If none is stopped, nothing plays; a play-limit exception is ignored.
		/// </summary>
		public void PlaySoundEffect(string asset)
		{
			if (!AppSettingsManager.SaladSettings.SFXEnabled) {
				return;
			}
			int i = 0;
			while (true) {
				SoundEffectInstance soundEffectInstance = AssetHelper.GetSoundEffectInstance (asset, i);
				if (soundEffectInstance == null) {
					break;
				}
				if (soundEffectInstance.State != SoundState.Stopped) {
					i++;
					continue;
				}
				try {
					soundEffectInstance.Volume = AppSettingsManager.SaladSettings.SFXVolume;
					soundEffectInstance.Play();
				} catch (InstancePlayLimitException) {
					
				}
				break;
			}
		}

		public void StopSoundEffect(string asset)
		{
			int i = 0;
			while (true) {
				SoundEffectInstance soundEffectInstance = AssetHelper.GetSoundEffectInstance (asset, i);
				if (soundEffectInstance == null) {
					break;
				}
				if (soundEffectInstance.State == SoundState.Playing ) {
					soundEffectInstance.Stop();
				}
				i++;
			}
		}
		/// <summary>
		/// Works only on instance 0; IsLooped is written only when it differs from the requested
		/// value.
		/// </summary>
		public void PlaySoundEffectAsSong(string asset, bool looped)
		{
			SoundEffectInstance soundEffectInstance = AssetHelper.GetSoundEffectInstance (asset, 0);
			if (MusicAllowed && AppSettingsManager.SaladSettings.MusicEnabled) {
				soundEffectInstance.Volume = AppSettingsManager.SaladSettings.MusicVolume;
				if (soundEffectInstance.IsLooped != looped) {
					soundEffectInstance.IsLooped = looped;
				}

				soundEffectInstance.Play ();
			}
		}

		public void ResumeSoundEffectAsSong(string asset)
		{
			SoundEffectInstance soundEffectInstance = AssetHelper.GetSoundEffectInstance (asset, 0);
			if (MusicAllowed && AppSettingsManager.SaladSettings.MusicEnabled) {
				soundEffectInstance.Volume = AppSettingsManager.SaladSettings.MusicVolume;
				soundEffectInstance.Resume ();
			}
		}

		public void PauseSoundEffectAsSong(string asset)
		{
			SoundEffectInstance soundEffectInstance = AssetHelper.GetSoundEffectInstance (asset, 0);
			if (soundEffectInstance.State == SoundState.Playing) {
				soundEffectInstance.Pause ();
			}
		}
	

		/// <summary>
		/// forceStop is passed to Stop: true stops at once, false lets the instance finish as
		/// Stop(false) allows.
		/// </summary>
		public void StopSoundEffectAsSong(string asset, bool forceStop = true)
		{
			AssetHelper.GetSoundEffectInstance (asset, 0).Stop (forceStop);
		}
	}
}
