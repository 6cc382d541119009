/*
 * Keeps app settings in sync with a cloud save through IGameServices. Initialize and SignIn wait
 * for the service state to leave None and prompt sign-in only if no earlier prompt is recorded in
 * a one-byte file. They then load the saved bytes into a cache under _lock. Update applies that
 * cache once assets are loaded, but only when its Id is newer than LastSettingsId, and then sets
 * Ready. It also uploads after SaveSettings when the player is signed in and Ready, stamping a new
 * Id and running uploads one at a time behind a semaphore.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Salad
{
    public class GameServicesHelper
    {
        private const string Tag = "SaladGS";

        private const string SignInCheckFileName = "google-signin-check";

        private static GameServicesHelper instance;

        private IGameServices _gameServices;

        /// <summary>
        /// Raw flag, read and written only through Ready under _lock.
        /// </summary>
        private bool _readyUnsafe;


        /// <summary>
        /// A single slot, so each enqueued upload starts only after the previous one finishes.
        /// </summary>
        private SemaphoreSlim _semaphore = new SemaphoreSlim(1);//queue action

        /// <summary>
        /// Guards the ready flag and both state objects, which Update and the async continuations
        /// both touch.
        /// </summary>
        private object _lock = new object();


        LoadGameState _loadGameState = new LoadGameState();

        SaveGameState _saveGameState = new SaveGameState();


        public static GameServicesHelper Instance
        {
            get
            {
                return instance ?? (instance = new GameServicesHelper());
            }
        }

        private static AppSettings Settings { get { return AppSettingsManager.AppSettings; } }

        public bool Ready
        {
            get
            {
                lock (_lock)
                {
                    // Even when the service side is ready, Ready stays false until assets are
                    // loaded.
                    return _readyUnsafe && AssetHelper.Loaded;
                }
            }
            set
            {
                lock (_lock)
                {
                    _readyUnsafe = value;
                }
            }
        }

        public bool SignedIn
        {
            get { return _gameServices == null ? false : _gameServices.CurrentState == GameServicesState.SignedIn; }
        }

        public string PlayerName 
        {
            get { return SignedIn ? _gameServices.PlayerName : ""; }
        }

        private GameServicesHelper()
        { }


        /// <summary>
        /// Rejestruje bibliotekę google services. 
        /// </summary>
        public void RegisterGameServices(IGameServices gameServices)
        {
            _gameServices = gameServices;
        }


        /// <summary>
        /// Serwis GameServices jest async, więc tworzymy kolejkę.
        /// </summary>
        public async void Initialize()
        {
            Wombat.WombatLib.LogPlatform(string.Concat("GameServices lib init, version: ", GetGameServicesLibVersion()));

            await InitializeAsync();

            Ready = false;

            await LoadSettingsToCacheAsync();
        }

        public void SignIn()
        {
            if (_gameServices == null)
            {
                return;
            }

            // Blocks uploads until the new account's data has been loaded and applied.
            Ready = false;

            _gameServices.SignIn();

            InitializeAndLoadToCache();//mozna było by oczywiście zrobić ładowanie na raz ale tak jest wygodniej, w kolejce do Load może ustawić się ktoś trzeci.
        }

        public void SignOut()
        {
            if (_gameServices == null)
            {
                return;
            }

            // Only access is revoked; Ready and any cached data are left unchanged.
            _gameServices.RevokeAccess();
        }

        public void SaveSettings()
        {
            AppSettingsManager.SaveSettings();

            // The upload waits for the next Update that meets its conditions; several calls before
            // then produce one upload.
            _saveGameState._saveGameRequested = true;
        }

        public void Update()
        {
            TriggerLoadGameIfRequested();
            TriggerSaveGameIfRequested();
        }


        private void TriggerLoadGameIfRequested()
        {
            lock (_lock)
            {
                if (_loadGameState._hasDataLoadFinished && AssetHelper.Loaded)//Spełnimy dopiero w drugim frame'ie, jeśli załadowanie asynchroniczne skończy się w tym samy frame'ie to ustawi stan na true i będziemy musieli poczekać do 3 klatki. Ale dla niego ok, tam i tak nie ma żadnej logiki biznesowej przed wczytaniem.
                {
                    // Set even when no data was cached, so a finished load with nothing to apply
                    // still makes Ready true.
                    _loadGameState._hasTriedToDeserialize = true;

                    if (_loadGameState._cachedDataReadyForDeserialization != null)
                    {
                        try
                        {
                            DeserializeSettings(_loadGameState._cachedDataReadyForDeserialization);
                        }
                        catch (Exception e)
                        {
                            // A failed deserialization is logged, and Ready is still set.
                            SaladEventLogger.Debug(Tag, e.ToString());
                        }

                        _loadGameState._cachedDataReadyForDeserialization = null;
                    }
                }

                // Resetting both flags means each finished load yields exactly one Ready
                // transition.
                if (_loadGameState._hasTriedToDeserialize)
                {
                    Ready = true;

                    _loadGameState._hasTriedToDeserialize = false;//reset state
                    _loadGameState._hasDataLoadFinished = false;//reset state
                }
            }
        }

        private void TriggerSaveGameIfRequested()
        {
            bool saveGameRequested = false;

            lock (_lock)
            {
                saveGameRequested = _saveGameState._saveGameRequested;
            }


            // Instance.Ready is false while a load is pending, so uploads wait until the latest
            // load has been applied.
            if (saveGameRequested && _gameServices != null && _gameServices.CurrentState == GameServicesState.SignedIn && JalviNo.Instance != null && Instance != null && Instance.Ready)
            {
                CloudSettings cloudSettings = CloudSettings.Prepare();

                if (cloudSettings == null)
                {
                    // The request flag stays set, so the next Update tries again.
                    return;
                }

                // Example: LastSettingsId 7 gives an upload with Id 8 and leaves the setting at 8,
                // so reading that same save back later is skipped as not newer.
                cloudSettings.Id = ++Settings.LastSettingsId;

                SaladEventLogger.Debug(Tag, "enqueued " + cloudSettings.Id);

                Enqueue(() =>
                {
                    // The closure holds the CloudSettings prepared now, so later changes go into a
                    // later upload.
                    return SerializeAndSend(cloudSettings);
                });

                lock (_lock)
                {
                    _saveGameState._saveGameRequested = false;
                }
            }
        }

        private async void Enqueue(Func<Task> taskGenerator)
        {

            await _semaphore.WaitAsync();

            try
            {
                await taskGenerator();
            }
            finally
            {
                // Released in finally, so a failed upload does not block later ones.
                _semaphore.Release();
            }
        }

        private async Task InitializeAsync()
        {
            if (_gameServices == null)
            {
                Ready = true;

                return;
            }

            // Polls every 100 ms, with no timeout, while the state is None.
            while (_gameServices.CurrentState == GameServicesState.None)
            {
                await Task.Delay(100);
            }

            // After the first recorded prompt, this method never calls SignIn again.
            if (_gameServices.CurrentState == GameServicesState.SignedOut && !CheckIfAskedForSignIn())
            {
                SaveAskedForSignIn();

                _gameServices.SignIn();
            }
        }

        private async Task LoadSettingsToCacheAsync()
        {
            if (_gameServices == null)
            {
                // With no services there is nothing to load, so Ready is set directly.
                Ready = true;
                return;
            }

            while (_gameServices.CurrentState == GameServicesState.None)
            {
                await Task.Delay(100);
            }

            byte[] data = await _gameServices.LoadAsync();

            lock (_lock)
            {
                // Drops bytes from an earlier load so they are not applied again.
                _loadGameState._cachedDataReadyForDeserialization = null;//clear old

                // Null or empty data leaves the cache null, but the load still counts as finished.
                if (data != null && data.Length != 0)
                {
                    _loadGameState._cachedDataReadyForDeserialization = data;
                }

                _loadGameState._hasDataLoadFinished = true;
            }

        }

        private async void InitializeAndLoadToCache()
        {
            await InitializeAsync();

            await LoadSettingsToCacheAsync();
        }

        private async Task SerializeAndSend(CloudSettings cloudSettings)
        {
            SaladEventLogger.Debug(Tag, "saving " + cloudSettings.Id);

            CloudSettingsHolder holder = new CloudSettingsHolder();

            cloudSettings.Pack(holder);

            string json = JsonConvert.SerializeObject(holder);

            // Encoding.ASCII turns characters outside ASCII into '?'; DeserializeSettings decodes
            // with the same encoding.
            byte[] data = Encoding.ASCII.GetBytes(json);

            await _gameServices.SaveAsync(data);

            SaladEventLogger.Debug(Tag, "saved " + cloudSettings.Id);
        }

        private void DeserializeSettings(byte[] data)
        {
            CloudSettingsHolder holder = JsonConvert.DeserializeObject<CloudSettingsHolder>(Encoding.ASCII.GetString(data));
            CloudSettings cloudSettings = CloudSettings.Unpack(holder);

            if (cloudSettings != null)
            {
                // Example: with LastSettingsId 5, a cloud Id of 5 is skipped and an Id of 6 is
                // loaded, moving LastSettingsId to 6.
                if (cloudSettings.Id <= Settings.LastSettingsId)
                {
                    SaladEventLogger.Debug(Tag, "not loaded " + cloudSettings.Id);

                    return;
                }

                cloudSettings.Load();

                Settings.LastSettingsId = cloudSettings.Id;

                SaladEventLogger.Debug(Tag, "loaded " + cloudSettings.Id);
            }
        }

        private bool CheckIfAskedForSignIn()
        {
            try
            {
                using (var stream = Android.App.Application.Context.OpenFileInput(SignInCheckFileName))
                {
                    // An empty file gives -1 from ReadByte, and a missing file throws; both count
                    // as not asked.
                    return stream.ReadByte() == 1;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Write errors are ignored, so the prompt may come again on the next start.
        /// </summary>
        private void SaveAskedForSignIn()
        {
            try
            {
                using (var stream = Android.App.Application.Context.OpenFileOutput(SignInCheckFileName, Android.Content.FileCreationMode.Private))
                {
                    stream.WriteByte(1);
                }
            }
            catch
            {
            }
        }

        private int GetGameServicesLibVersion()
        {
            return 2;
        }

        private class LoadGameState
        {
            public bool _hasDataLoadFinished = false;

            public bool _hasTriedToDeserialize = false;

            public byte[] _cachedDataReadyForDeserialization;
        }

        private class SaveGameState
        {
            public bool _saveGameRequested = false;//pomykamy się save'ami...
        }

    }
}
