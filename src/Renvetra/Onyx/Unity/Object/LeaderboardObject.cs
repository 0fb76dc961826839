/*
 * Client-side cache of one leaderboard identified by a numeric Id string, with three server calls
 * that update it. LoadData fills the name, icon, period and dates; LoadPage fills one page of rows
 * plus the player's rank and score; SendScore submits a score and stores the returned best score,
 * rank and period. Each method subscribes a handler, then sends a request built from
 * OnyxManager.Instance with Int32.Parse(Id), so Id must hold a decimal integer before any call.
 * All three share PeriodId: LoadPage drops cached pages when it changes, and SendScore sends the
 * cached value.
 */
using Renvetra.Onyx.Core.Error;
using Renvetra.Onyx.Core.Messages.Responses;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Renvetra.Onyx.Unity.Object
{
    [System.Serializable]
    public class LeaderboardObject
    {
        public string Id;
        public string Name;
        public string IconUrl;
        /// <summary>
        /// Null until a successful LoadData, LoadPage or SendScore sets it.
        /// </summary>
        public string PeriodId;
        public System.DateTime ResetDate;
        public System.DateTime NextStartDate;
        public long YourRank;
        public long YourScore;
        /// <summary>
        /// Zero-based: Pages[0] holds the rows of server page 1. Entries can be empty placeholders
        /// created while a later page was filled.
        /// </summary>
        public List<LeaderboardPage> Pages;

        public LeaderboardObject()
        {
            // Id starts empty, so Int32.Parse(Id) throws FormatException in every request method
            // until a numeric Id is assigned.
            Id = string.Empty;
            Name = string.Empty;
            IconUrl = string.Empty;
            Pages = new List<LeaderboardPage>();
        }

        /// <summary>
        /// Loads the information about this leaderboard. 
        /// </summary>
        /// <param name="callback">Parameter will be ServerResponseMessage type</param>
        public void LoadData(Action<ServerResponseMessage> callback)
        {
            OnyxManager onyx = OnyxManager.Instance;
            Onyx.Central.Core.Requests.Central.Leaderboard.GetLbDataRequest request = new Onyx.Central.Core.Requests.Central.Leaderboard.GetLbDataRequest();
            request.OnComplete += (Onyx.Leaderboard.Core.Messages.Responses.ServerResponseGetLeaderboardData response) =>
            {
                if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                {
                    Name = response.LeaderboardName;
                    IconUrl = response.IconUrl;
                    PeriodId = response.PeriodId;
                    // The reply's EndDate is stored as ResetDate.
                    ResetDate = response.EndDate;
                    NextStartDate = response.NextStartDate;
                }
                else
                {
                    // On failure the fields keep their earlier values.
                    Debug.LogError(string.Format("Failed to get leaderboard data with id {0}: {1}", Id, response.ErrorCode));
                }

                if (callback != null)
                {
                    callback(response);
                }
            };

            request.SendRequest(
                long.Parse(onyx.GameId),
                long.Parse(onyx.User.Profile.UserId),
                Int32.Parse(Id),
                OnyxManager.Instance._apiKey,
                onyx.SessionId,
                onyx._tokenStr
            );
        }

        /// <summary>
        /// Loads one leaderboard page information - contains information about leaderboard ranks.
        /// </summary>
        /// <param name="page">The page of ranked players page to load. Negative values are treated as 0.</param>
        /// <param name="callback">Parameter will be ServerResponseMessage type</param>
        public void LoadPage(int page, Action<ServerResponseMessage> callback)
        {
            // The handler captures the clamped value, so page -3 both requests server page 1 and
            // fills Pages[0].
            if (page < 0)
            {
                page = 0;
            }

            OnyxManager onyx = OnyxManager.Instance;
            Onyx.Central.Core.Requests.Central.Leaderboard.GetLeaderboardRequest request = new Onyx.Central.Core.Requests.Central.Leaderboard.GetLeaderboardRequest();
            request.OnComplete += (Onyx.Leaderboard.Core.Messages.Responses.ServerResponseLeaderboardMessage response) =>
            {
                if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                {
                    YourRank = response.YourRank;
                    YourScore = response.YourScore;
                    string responsePeriodId = response.PeriodId;

                    // Rows cached under another period are stale, so the whole list is dropped. On
                    // the first successful call PeriodId is still null and the list is still
                    // empty.
                    if (PeriodId != responsePeriodId)
                    {
                        Pages.Clear();
                    }

                    PeriodId = responsePeriodId;

                    // Pads with empty pages until index page exists: with Count 1 and page 3,
                    // three pages are added, giving Count 4.
                    while (Pages.Count < page + 1)
                    {
                        Pages.Add(new LeaderboardPage());
                    }

                    LeaderboardPage newPage = Pages[page];
                    // Reloading a page replaces its rows instead of appending to them.
                    if (newPage.Rows.Count > 0)
                    {
                        newPage.Rows.Clear();
                    }

                    foreach (var rank in response.LeaderboardPageData)
                    {
                        LeaderboardRow row = new LeaderboardRow();
                        // Only UserId is filled; the name fields stay empty until that profile's
                        // own LoadData runs.
                        row.Profile = new PlayerProfile();
                        row.Profile.UserId = rank.UserId.ToString();
                        row.Number = rank.No;
                        row.Score = rank.Score;
                        newPage.Rows.Add(row);
                    }
                }
                else
                {
                    Debug.LogError(string.Format("Failed to get leaderboard data with id {0} of on page {1}: {2}", Id, page, response.ErrorCode));
                }

                if (callback != null)
                {
                    callback(response);
                }
            };

            // The server page number is one-based, so local index 0 is sent as 1.
            request.SendRequest(
                long.Parse(onyx.GameId),
                long.Parse(onyx.User.Profile.UserId),
                Int32.Parse(Id),
                page + 1,
                OnyxManager.Instance._apiKey,
                onyx.SessionId,
                onyx._tokenStr
            );
        }


        /// <summary>
        /// Submits a new score to this leaderboard.
        /// </summary>
        /// <param name="score">new score of the game</param>
        /// <param name="callback">Parameter will be ServerResponseMessage type</param>
        public void SendScore(long score, Action<ServerResponseMessage> callback)
        {
            Onyx.Central.Core.Requests.Central.Leaderboard.SubmitScoreRequest request = new Onyx.Central.Core.Requests.Central.Leaderboard.SubmitScoreRequest();
            request.OnComplete += (Onyx.Leaderboard.Core.Messages.Responses.ServerResponseLeaderboardSubmit response) =>
            {
                if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                {
                    // YourScore takes the reply's HighScore, not the score argument that was
                    // submitted.
                    YourScore = response.HighScore;
                    YourRank = response.Rank;
                    PeriodId = response.PeriodId;
                }
                // On failure the cached score and rank are kept as they were.

                if (callback != null)
                {
                    callback(response);
                }
            };

            // PeriodId is whatever the last successful call cached, or null if none has succeeded.
            // The API key comes before the score and the session id after it in this parameter
            // order.
            request.SendRequest(
                long.Parse(OnyxManager.Instance.GameId),
                long.Parse(OnyxManager.Instance.User.Profile.UserId),
                Int32.Parse(Id),
                PeriodId,
                OnyxManager.Instance._apiKey,
                score,
                OnyxManager.Instance.SessionId,
                OnyxManager.Instance._tokenStr
            );
        }

    }
}
