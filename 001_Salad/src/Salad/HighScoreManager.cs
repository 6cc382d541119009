/*
 * Keeps a capped list of local scores and talks over HTTP to a remote score service for three
 * jobs: fetching a page of global scores, submitting a score, and fetching the player's ranking
 * summary. Each request is started with an HttpWebRequest Begin call and finished in a callback
 * that parses a line-based text reply. The callbacks write into shared fields (curGlobalScores,
 * globalTopIndex, globalError, RankingRecord), and callers read those fields through the getters.
 * IsLoading and IsSaving are busy flags that their getters clear after six seconds, so a lost
 * reply does not leave them set. Local scores and the last RankingRecord go into a settings
 * dictionary in SaveSettings and are read back in LoadSettings.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using System.IO.Compression;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Salad
{
	public class HighScoreManager : IAppSettings
	{
		/// <summary>
		/// True from SaveScore until a submit reply is read. The submit's error paths and offline
		/// saves never clear it, so the timeout check in this getter is what ends those cases.
		/// </summary>
		public bool IsSaving 
        {
            get 
            {
                if ((DateTime.Now - saveStart) > SAVE_TIMEOUT)
                {
                    // Perhaps error has occured and server is down, just stop 'saving'
                    // after SAVE_TIMEOUT milliseconds.
                    _isSaving = false;
                }
                return _isSaving;
            }

            private set { _isSaving = value; } 
        }
		/// <summary>
		/// True while a global page request is pending. After LOAD_TIMEOUT from loadStart, the
		/// getter clears the flag and records a timeout message unless an error is already set, so
		/// reading this property can change globalError.
		/// </summary>
		public bool IsLoading 
        {
            get 
            {
                if (_isLoading)
                {
                    if ((DateTime.Now - loadStart) > LOAD_TIMEOUT)
                    {
                        _isLoading = false;
                        if (globalError == null)
                        {
                            globalError = "Request Timed Out";
                        }
                    }
                }
                return _isLoading;
            }
            private set { _isLoading = value; } 
        }
        /// <summary>
        /// Message stored in globalError when a request fails for any reason other than being
        /// cancelled.
        /// </summary>
        private readonly string GENERAL_ERROR = "High Score Server Offline";

		/// <summary>
		/// Cap on localScores. SaveScore trims the list back to this size after each insert.
		/// </summary>
		private const int MAX_LOCAL_SCORES = 25;
		/// <summary>
		/// SaveScore treats the last entry as the lowest score kept. LoadSettings restores the list
		/// as saved, without re-sorting it.
		/// </summary>
		private List<ScoreRecord> localScores;
        /* 
         * Global scores action asynchronously.
         * After sending a request, player may wait on
         * a screen showing GLOBAL HIGH SCORES.
         * When the Global results come in, this
         * list is updated. 
         * THIS LIST IS 0 BASED.
         */
        private string globalError;
        /// <summary>
        /// Player id sent with the last page request. GlobalCorrectIndex reports an index only when
        /// this is non-null.
        /// </summary>
        private string globalPlayerId;
        /// <summary>
        /// Set false when a page request starts, and true only after its reply has been parsed
        /// without an exception.
        /// </summary>
        private bool globalScoresLoaded;        

        /* This is the score they are requesting. FYI this is 1 based.
         * This is the score at the top of the page.
         * This would be 5 if they wanted to see rank
         * 5 through 15.
         */
        private int globalTopIndex;        
        /// <summary>
        /// Whether the last page request asked for the weekly table.
        /// </summary>
        private bool globalWeekly;

        /// <summary>
        /// Entry k holds the row at position globalTopIndex + k; GetGlobalScores relies on this to
        /// map a requested topIndex into the list.
        /// </summary>
        private List<ScoreRecord> curGlobalScores;
        /* 
         * Only one request at a time.
         * Aborts request if there is a new one.
         */
        private HttpWebRequest globalReq;
        /// <summary>
        /// Sent as the game parameter in every request and in each score submit.
        /// </summary>
        private string gameName;
        private bool _isSaving;
        private bool _isLoading;
        /// <summary>
        /// Start times for the two busy flags; the getters compare them against DateTime.Now.
        /// </summary>
        private DateTime saveStart;
        private DateTime loadStart;

        /// <summary>
        /// Both timeouts are six seconds.
        /// </summary>
        private static TimeSpan SAVE_TIMEOUT = TimeSpan.FromMilliseconds(6000);
        private static TimeSpan LOAD_TIMEOUT = TimeSpan.FromMilliseconds(6000);

        private static Random rand = new Random ();
        /// <summary>
        /// Latest ranking summary from RankResponse. It is persisted by SaveSettings and compared
        /// with the next summary to set the rank-change flags.
        /// </summary>
        public RankingRecord RankingRecord;
        /// <summary>
        /// Set while a ranking request is pending and cleared in RankResponse's finally block;
        /// RefreshRankingRecord returns early while it is set.
        /// </summary>
        public bool LoadingRankingRecord;
        /// <summary>
        /// Set when a ranking request cannot be started or its reply throws while being read.
        /// </summary>
        public bool RankingsOffline;
        /// <summary>
        /// globalTopIndex stays 0 until the first page request.
        /// </summary>
        public HighScoreManager(string game)
		{
            gameName = game;

			localScores = new List<ScoreRecord>();

            /* 
             * Global scores
             */
            curGlobalScores = new List<ScoreRecord>();
		}



		/// <summary>
		/// Clears result, copies up to count cached rows starting at position topIndex, and returns
		/// the current error text. Example: globalTopIndex 5, topIndex 8, count 3 gives offset 3,
		/// so entries 3, 4 and 5 are copied if present.
		/// </summary>
		public string GetGlobalScores(int topIndex, int count, List<ScoreRecord> result) 
        {
            result.Clear();

            int s = topIndex;

            int offset = s - globalTopIndex;
            for (int i = 0; i < count; ++i) 
            {
                // Index to get
                int get = i + offset;
                // The loop stops at the first index outside the cache. A page that is only partly
                // cached returns just its cached head, and a topIndex before globalTopIndex
                // returns nothing.
                if (get >= curGlobalScores.Count || get < 0)
                {
                    break;
                }
                result.Add(curGlobalScores[get]);
            }
            return globalError;
        }      
        public int GetGlobalIndex() 
        {
            return globalTopIndex;
        }
        public int GetGlobalCount() 
        {
            return curGlobalScores.Count;
        }
        /// <summary>
        /// False while a page request is pending; otherwise true for any topIndex above 0.
        /// </summary>
        public bool GlobalCanGoLeft(int topIndex)
        {
            if (IsLoading)
                return false;
            return topIndex > 0;
        }

        /// <summary>
        /// True only when the cache covers the current page plus at least one more row. Example:
        /// globalTopIndex 0 with 11 rows, topIndex 0, count 10 gives 10 &lt; 11, so true; with only
        /// 10 rows it is false. A -1 index, as set by an error reply, always gives false.
        /// </summary>
        public bool GlobalCanGoRight(int topIndex, int count)
        {
            if (IsLoading || topIndex == -1 || globalTopIndex == -1)
            {
                return false;
            }
            
            /* 
            * We already have the full count of results 
            * returned from server
            */
            if (topIndex >= globalTopIndex && 
                topIndex + count < globalTopIndex + curGlobalScores.Count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// After a request that named a player has loaded, returns globalTopIndex, which the
        /// reply's top: line may have replaced, so the caller can move to that page. Otherwise it
        /// returns 0 and false.
        /// </summary>
        public bool GlobalCorrectIndex(out int newTopIndex)
        {
            if (globalPlayerId != null && globalScoresLoaded)
            {
                newTopIndex = globalTopIndex;
                return true;
            }
            newTopIndex = 0;
            return false;
        }

        /// <summary>
        /// Starts an asynchronous fetch of count+1 rows from topIndex, after clamping a negative
        /// topIndex to 0. Any earlier request is aborted; its callback then sees RequestCanceled
        /// and clears the error instead of reporting it.
        /// </summary>
        public void RequestGlobalScore(int topIndex, int count, bool weekly, string playerId)
        {
            IsLoading = true;
            globalScoresLoaded = false;
            loadStart = DateTime.Now;
            // Exceptions from Abort are ignored because the old request may already have
            // completed.
            if (globalReq != null)
            {
                try
                {
                    globalReq.Abort();
                }
                catch
                {
                }
            }

            // Index starts at 1 on the server
            globalTopIndex = Math.Max(0, topIndex);
            globalWeekly = weekly;
            globalPlayerId = playerId;
            try
            {
                StringBuilder sb = new StringBuilder ();
                sb.Append ("https://scores.garvarix.example/scores?game="+this.gameName);
                sb.Append ("&nonce=");
                // Ticks / 10000 is whole milliseconds; keeping the value mod 100000 (range 0 to
                // 99999) makes repeated requests use different URLs.
                sb.Append((DateTime.Now.Ticks / 10000) % 100000);
                if(weekly){
                    sb.Append("&mode=weekly");
                }
                if (playerId != null) {
                    sb.Append ("&playerid=");
                    sb.Append (WebUtility.UrlEncode (playerId));
                }
                sb.Append ("&top=");
                sb.Append (globalTopIndex);
                sb.Append ("&count=");
                // The extra row is never shown. GlobalCanGoRight uses it to tell whether a further
                // page exists.
                sb.Append (count + 1);
                globalReq = (HttpWebRequest)HttpWebRequest.Create(sb.ToString());
                // The request itself is passed as state, so GlobalScoresResponse ends the request
                // it was started for, even if globalReq has since been replaced.
                globalReq.BeginGetResponse(GlobalScoresResponse, globalReq);
            }
            catch (Exception)
            {
                // If the request cannot be created, the error is set and loading ends at once.
                globalError = GENERAL_ERROR;
                IsLoading = false;
            }

        }
        /// <summary>
        /// Parses one line at a time. A line starting "top:N" replaces globalTopIndex; "error:msg"
        /// stores msg and sets globalTopIndex to -1; any other line is a row
        /// "rank|playerId|…|score". Example: "12|abc|Ann|900" gives Rank 12, PlayerId abc, and
        /// passes "Ann" and 900 to the ScoreRecord constructor.
        /// </summary>
        private void GlobalScoresResponse(IAsyncResult result) {
            try
            {
                HttpWebRequest request = result.AsyncState as HttpWebRequest;
                HttpWebResponse response = request.EndGetResponse(result) as HttpWebResponse;
                using (response)
                {
                    Stream stream = response.GetResponseStream();
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        // The cache is cleared only after the reply stream has opened, so a
                        // request that fails earlier leaves the previous page in place.
                        curGlobalScores.Clear();

                        string line = "";
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (line.StartsWith("top:", StringComparison.OrdinalIgnoreCase))
                            {
                                globalTopIndex = int.Parse(line.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            }
                            else if (line.StartsWith("error:", StringComparison.OrdinalIgnoreCase))
                            {
                                // Split(':')[1] keeps only the text between the first and second
                                // colon.
                                globalError = line.Split(':')[1];
                                globalTopIndex = -1;
                            }
                            else
                            {
                                string[] tokens = line.Split('|');
                                // A malformed row throws from the index or the parse and falls to
                                // the general catch. That sets GENERAL_ERROR and leaves
                                // globalScoresLoaded false.
                                ScoreRecord record = new ScoreRecord(tokens[2], int.Parse(tokens[3], CultureInfo.InvariantCulture.NumberFormat));
                                record.Rank = int.Parse(tokens[0], CultureInfo.InvariantCulture.NumberFormat);
                                record.PlayerId = tokens[1];
                                curGlobalScores.Add(record);
                            }
                        }
                        // The error is cleared only when rows arrived, so a reply with only an
                        // error line keeps its message.
                        if (curGlobalScores.Count > 0)
                        {
                            globalError = null;
                        }
                        globalScoresLoaded = true;
                        IsLoading = false;
                    }
                }
            }
            catch (WebException ex) 
            {
                if (ex.Status == WebExceptionStatus.RequestCanceled)
                {
                    globalError = null; // Request was aborted so no message
                }
                else
                {
                    globalError = GENERAL_ERROR;
                }
                IsLoading = false;
            }
            catch (Exception)
            {
                globalError = GENERAL_ERROR;
                IsLoading = false;
            }
        }

		/// <summary>
		/// Inserts the record locally if there is room or if it beats the lowest kept score, then,
		/// when online, posts it to the server. Example: with 25 scores kept and a lowest of 300, a
		/// score of 250 is skipped locally but still submitted when online.
		/// </summary>
		public void SaveScore(ScoreRecord record, bool online, params string[] meta) 
		{
            IsSaving = true;
            saveStart = DateTime.Now;
			if (localScores.Count < MAX_LOCAL_SCORES || record.Score > localScores [localScores.Count - 1].Score) 
            {
				localScores.Add (record);
				localScores.Sort (ScoreRecord.Comparer);
				// Adding to a full list makes 26 entries; after sorting, the last one is dropped.
				if (localScores.Count > MAX_LOCAL_SCORES) 
				{
					localScores.RemoveAt (localScores.Count - 1);
				}
            }

            // Save it to the server
            if (online)
            {
                try 
                {
                    StringBuilder saveSB = new StringBuilder();
                    string nonsense = "?nonce="+(DateTime.Now.Ticks / 10000) % 100000;
                    HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create("https://scores.garvarix.example/scoresubmit" + nonsense);
                    httpWebRequest.Method = "POST";
                    httpWebRequest.ContentType = "application/x-www-form-urlencoded";

                    

                    saveSB.Append("game=").Append(gameName);
                    saveSB.Append("&playerid=");
                    // The submitted player id comes from the shared settings, not from the record.
                    saveSB.Append(WebUtility.UrlEncode(AppSettingsManager.SaladSettings.PlayerId));
                    saveSB.Append("&name=");
                    saveSB.Append(WebUtility.UrlEncode(record.Name));
                    saveSB.Append("&score=");
                    saveSB.Append(record.Score);
                    string versionName = GetVersion();

                    if (versionName != null)
                    {
                        saveSB.Append("&version=");
                        saveSB.Append(WebUtility.UrlEncode(versionName));
                    }

                    // Each value is sent as meta0, meta1 and so on, by its position. Null entries
                    // are skipped but keep their index, so ("a", null, "c") sends meta0 and meta2.
                    for (int i = 0; i < meta.Length; ++i)
                    {
                        if (meta[i] == null)
                        {
                            continue;
                        }
                        saveSB.Append("&meta").Append(i).Append("=");
                        saveSB.Append(WebUtility.UrlEncode(meta[i]));
                    }
                    // This will deter Reasonable attempts at
                    // hacking - spamming fake scores isn't fun
                    // after finishing a game.
                    saveSB.Append("&check=");
                    // The L suffix makes the multiply run in 64-bit arithmetic, so the product
                    // cannot overflow an int.
                    saveSB.Append((record.Score * 553105253L) % 353868013L);                    
                    byte[] scoreSubmitData = Encoding.UTF8.GetBytes(saveSB.ToString());
                    // The submit runs in two callbacks: ScoreSubmitRequestCallback writes the
                    // body, then ScoreSubmitRequestResponse reads the reply. Any exception here is
                    // swallowed after the local list has already been updated.
                    httpWebRequest.BeginGetRequestStream(ScoreSubmitRequestCallback, new ScoreSubmitState(httpWebRequest, scoreSubmitData));
                }
                catch (Exception )
                {
                }
            }

		}
        /// <summary>
        /// Carries the request and its encoded form body to the request-stream callback.
        /// </summary>
        private class ScoreSubmitState
        {
            public HttpWebRequest req;
            public byte[] scoreSubmitData;
            public ScoreSubmitState(HttpWebRequest req, byte[] scoreSubmitData)
            {
                this.req = req;
                this.scoreSubmitData = scoreSubmitData;
            }
        }
        /// <summary>
        /// The using block closes the request stream before BeginGetResponse is called, so the body
        /// is complete before the reply is requested. Failures are swallowed and leave IsSaving to
        /// the timeout.
        /// </summary>
        private void ScoreSubmitRequestCallback(IAsyncResult result)
        {
            try
            {
                ScoreSubmitState state = result.AsyncState as ScoreSubmitState;
                HttpWebRequest request = state.req;
                using (Stream reqStream = request.EndGetRequestStream(result))
                {
                    reqStream.Write(state.scoreSubmitData, 0, state.scoreSubmitData.Length);
                }
                request.BeginGetResponse(ScoreSubmitRequestResponse, request);
            }
            catch (Exception )
            {               
            }
        }


        /// <summary>
        /// The reply body is never read; receiving a response is all that clears IsSaving.
        /// </summary>
        private void ScoreSubmitRequestResponse(IAsyncResult result)
        {
            try
            {
                HttpWebRequest request = result.AsyncState as HttpWebRequest;
                HttpWebResponse response = request.EndGetResponse(result) as HttpWebResponse;
                using (response)
                {
                    Stream stream = response.GetResponseStream();
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        IsSaving = false;
                    }
                }
            }
            catch (Exception ) 
            {
            }
        }




		/// <summary>
		/// Copies up to count entries starting at topIndex and writes Rank = position + 1 into the
		/// stored records themselves. It always returns true. Example: topIndex 0, count 10 with 4
		/// scores gives 4 records ranked 1 to 4. topIndex must not be negative.
		/// </summary>
		public bool GetLocalScores (int topIndex, int count, List<ScoreRecord> result)
		{
			result.Clear ();

			for (int i = topIndex; i < topIndex + count; ++i){
				if (i >= localScores.Count){
					break;
				}
				localScores[i].Rank = i + 1;
				result.Add (localScores[i]);
			}
			return true;
		}

		public int GetLocalScoreCount()
		{
			return localScores.Count;
		}



        /// <summary>
        /// Ignored while a ranking request is pending. It stores its request in globalReq, the same
        /// field RequestGlobalScore aborts, so a later page request cancels it; RankResponse then
        /// catches the failure and sets RankingsOffline.
        /// </summary>
        public void RefreshRankingRecord(string playerId) 
        {
			if (LoadingRankingRecord) {
				return;
			}

            RankingsOffline = false;
			try {
				LoadingRankingRecord = true;
                StringBuilder sb = new StringBuilder ();
				sb.Append ("https://scores.garvarix.example/scores?game="+this.gameName);
                sb.Append ("&nonce=");
                sb.Append((DateTime.Now.Ticks / 10000) % 100000);
                if (playerId != null) {
                    sb.Append ("&playerid=");
                    sb.Append (WebUtility.UrlEncode (playerId));
                }
                sb.Append ("&mode=rank");
                globalReq = (HttpWebRequest)HttpWebRequest.Create(sb.ToString());
                globalReq.BeginGetResponse(RankResponse, globalReq);
            }
            catch (Exception)
            {
				LoadingRankingRecord = false;
				RankingsOffline = true;
            }
        }
        
		/// <summary>
		/// Reads key:value lines into counters that start at -1, meaning absent. A record is built
		/// only when highScore, gamesPlayed, weeklyRank and alltimeRank all arrived; totalScores
		/// may stay -1. An error line returns early, leaving RankingRecord unchanged while finally
		/// still clears LoadingRankingRecord.
		/// </summary>
		private void RankResponse(IAsyncResult result) {
			int highScore = -1;
			int gamesPlayed = -1;
			int weekly = -1;
			int alltime = -1;
			int totalScores = -1;
            try
            {
                HttpWebRequest request = result.AsyncState as HttpWebRequest;
                HttpWebResponse response = request.EndGetResponse(result) as HttpWebResponse;
                using (response)
                {
                    Stream stream = response.GetResponseStream();
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        string line = "";
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (line.StartsWith("highScore:", StringComparison.OrdinalIgnoreCase))
                            {
                                highScore = int.Parse(line.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            }
                            else if (line.StartsWith("gamesPlayed:", StringComparison.OrdinalIgnoreCase))
                            {
                                gamesPlayed = int.Parse(line.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            }
                            else if (line.StartsWith("weeklyRank:", StringComparison.OrdinalIgnoreCase))
                            {
                                weekly = int.Parse(line.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            }
                            else if (line.StartsWith("alltimeRank:", StringComparison.OrdinalIgnoreCase))
                            {
                                alltime = int.Parse(line.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            }
							else if (line.StartsWith("totalScores:", StringComparison.OrdinalIgnoreCase)){
								totalScores = int.Parse(line.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            }
                            else if (line.StartsWith("error:", StringComparison.OrdinalIgnoreCase))
                            {
                                return;
                            }
                        }

                        if (highScore != -1 && gamesPlayed != -1 && weekly != -1 && alltime != -1){
							RankingRecord record = new RankingRecord(highScore, gamesPlayed, weekly, alltime, totalScores);

							// Sets each flag to 1 when the rank number fell or the previous rank
							// was 0 or less, to -1 when it rose, and leaves it alone when equal.
							// Example: weekly 12 then 9 gives 1; 12 then 15 gives -1. The first
							// record received sets no flags.
							if (this.RankingRecord != null) {
								if (this.RankingRecord.WeeeklyRank <= 0 || record.WeeeklyRank < this.RankingRecord.WeeeklyRank) {
									AppSettingsManager.SaladSettings.WeeklyRankFlag = 1;
								} else if (record.WeeeklyRank > this.RankingRecord.WeeeklyRank) {
									AppSettingsManager.SaladSettings.WeeklyRankFlag = -1;
								}
								if (this.RankingRecord.AllTimeRank <= 0 || record.AllTimeRank < this.RankingRecord.AllTimeRank) {
									AppSettingsManager.SaladSettings.AllTimeRankFlag = 1;
								} else if (record.AllTimeRank > this.RankingRecord.AllTimeRank) {
									AppSettingsManager.SaladSettings.AllTimeRankFlag = -1;
								}
							}

							this.RankingRecord = record;
                        } else if (highScore != -1 && gamesPlayed != -1 && weekly == -1 && alltime != -1) {
							// A reply with every field except the weekly rank resets
							// WeeklyRankFlag to 0 and keeps the stored record.
							AppSettingsManager.SaladSettings.WeeklyRankFlag = 0;
						}
                    }
                }
            }
            catch (Exception)
            {
				RankingsOffline = true;
			} finally {
				LoadingRankingRecord = false;
			}
		}
        /// <summary>
        /// Writes localScoreCount, one entry per score under "localScores0" up to "localScores" +
        /// (count - 1), and RankingRecord, which may be null.
        /// </summary>
        public void SaveSettings (Dictionary <string, object> dict)
        {
            if (dict == null) {
                dict = new Dictionary <string, object> ();
            }
			
			dict["localScoreCount"] = localScores.Count;
			for (int i = 0; i < localScores.Count; ++i) {
				dict["localScores" + i] = localScores[i];
			}
			dict["RankingRecord"] = RankingRecord;
        }
        
        /// <summary>
        /// Rebuilds the list from the keys SaveSettings writes. A missing entry or one of the wrong
        /// type makes the cast throw. If localScoreCount is absent, the current list is kept.
        /// </summary>
        public void LoadSettings (Dictionary <string, object> dict)
        {
            if (dict == null) {
                return;
            }
			if (dict.ContainsKey("localScoreCount")) {
				int count = (int)dict["localScoreCount"];
				localScores = new List<ScoreRecord> ();
				for (int i = 0; i < count; ++i) {
					localScores.Add ((ScoreRecord)dict["localScores" + i]);
				}
			}

			if (dict.ContainsKey("RankingRecord")) {
				RankingRecord = dict["RankingRecord"] as RankingRecord;
			}
        }

        /// <summary>
        /// Returns the Android package's VersionName, a dash, and its VersionCode. Any failure
        /// returns "android", so SaveScore always has a version to send.
        /// </summary>
        private string GetVersion()
        {
            try {
                var context = Android.App.Application.Context;
                var packageManager = context.PackageManager;
                var packageName = context.PackageName; 

                var packageInfo = packageManager.GetPackageInfo(packageName, 0);
                return packageInfo.VersionName + "-" + packageInfo.VersionCode;
            } 
            catch{
                return "android";
            }

        }
	}
}
