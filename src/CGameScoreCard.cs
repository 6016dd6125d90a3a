//Class for holding game scores


using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Keeps the scores of a multi-round game for a fixed list of players and turns them into a
/// leaderboard and a player ranking. SetUp stores the round count, a copy of the players and the
/// points type, then ResetLeaderboard builds a grid of one placeholder entry per round and player,
/// named in the players' order. AddTrackSheetScore writes a score and date into that grid.
/// CreateFinalResultsByScore flattens the grid into resultsList, sorts it in the chosen direction
/// and derives the ranked player list from it. The place getters read resultsList or that ranking
/// by one-based place, so SetUp must run first, and CreateFinalResultsByScore must run before the
/// getters reflect scores.
/// </summary>
public class CGameScoreCard
{
    //Private attributes
    #region PRIVATE
    private const string dateFormat = "MM/dd/yyyy";
    /// <summary>
    /// A score of -1 with date invalidEntry marks a round not yet scored; CompareTo orders higher
    /// scores first and treats scores that NearEquals reports as equal as ties.
    /// </summary>
    private class CLeaderboardEntry : IComparable<CLeaderboardEntry> 
    {
        private string dateAndTime;
        public string playerName;
        public float score;

        public CLeaderboardEntry()
        {
            playerName = "NoName";
            score = -1.0f;
            dateAndTime = invalidEntry;
        }

        /// <summary>
        /// The int score is stored in the float field.
        /// </summary>
        public CLeaderboardEntry(string name, string date, int score)
        {
            this.playerName = name;
            this.dateAndTime = date;
            this.score = score;
        }

        public string dateTime { 
            get { return dateAndTime; } 
            set { dateAndTime = string.Copy(value); } }

        public int CompareTo(CLeaderboardEntry other)
        {
            if (other == null) return 1;

            if (score.NearEquals(other.score))
                return 0;

            if (score > other.score)
                return -1;
            else
                return 1;

        }
    }

    /// <summary>
    /// Sorts lowest score first, but places any negative (unscored) score after every score of zero
    /// or more; for scores 5, -1, 3 the order is 3, 5, -1. A null first argument sorts first, and a
    /// null second argument sorts last.
    /// </summary>
    class CReverseComparer : IComparer<CLeaderboardEntry>
    {
        public int Compare(CLeaderboardEntry A, CLeaderboardEntry B)
        {
            if (A == null) return -1; else if (B == null) return 1;
            
            // need to handle negative scores
            if (A.score < 0 && B.score >= 0) return 1;
            if (B.score < 0 && A.score >= 0) return -1;
            if (A.score.NearEquals(B.score))
                return 0;
            
            if (A.score < B.score)
                return -1;
            else
                return 1;
        }
    } // end CReverseComparer

    /// <summary>
    /// Keeps one list of entries per session, indexed by session number; sessionsCreated is the
    /// number of those lists.
    /// </summary>
    class CSPSessionScoreHandler
    {
        POINTS_TYPE _pointsType;
        List<List<CLeaderboardEntry>> spSessionScores;
        
        public CSPSessionScoreHandler(POINTS_TYPE type)
        {
            this._pointsType = type;
            spSessionScores = new List<List<CLeaderboardEntry>>();
        }

        public POINTS_TYPE pointsType { 
            get { return _pointsType; } 
        }

        public int sessionsCreated
        {
            get { return this.spSessionScores.Count; }
        }

        public void AddScoreEntry(int session, string playerName, string date, int score)
        {
            // A session number outside the existing lists is ignored without error, and the entry
            // is dropped.
            if (session < 0 || session >= spSessionScores.Count) return;

            spSessionScores[session].Add(new CLeaderboardEntry(playerName, date, score));
        }

        public float GetScoreFromSession(int session, int index)
        {
            if (session >= 0 && session < spSessionScores.Count)
            {
                if (index >= 0 && index < spSessionScores[session].Count)
                {
                    return spSessionScores[session][index].score;
                }
            }
            // int.MaxValue, returned as a float, signals that the session or index is out of
            // range.
            return int.MaxValue;
        }

    } // end CSPSessionScoreHandler
    #endregion

    /// <summary>
    /// STROKES has no case in GetFormattedScore, so such scores format as an empty string.
    /// </summary>
    public enum POINTS_TYPE { YARDS, POINTS, INCHES, STROKES };
    private enum SCORE_TYPE {
        CONDOR = -4, ALBATROS = -3, EAGLE = -2,
        BIRDIE = -1, PAR = 0, BOGEY = 1, HOLE_IN_ONE = 1, DOUBLE_BOGEY = 2, TRIPLE_BOGEY = 3
    };
    private enum SORT { PRECEEDS = 1, SAME_LEVEL = 0, FOLLOWS = -1 };
    public enum SORT_DIRECTION { ASCENDING, DESCENDING };

    private CLeaderboardEntry[][] trackSheet;
    private CLeaderboardEntry[] resultsList;
    private CSPSessionScoreHandler SPSessions;

    private SORT_DIRECTION sortDirection;
    private POINTS_TYPE _pointsType;
    private uint roundsToPlay;
    private uint playersPlaying;
    private List<PLAYER> _originPlayerList;
    private List<PLAYER> _rankedPlayers;
    private uint iEntries;
    /// <summary>
    /// Refers to the most recently constructed card; the constructor sets it and Destroy clears it.
    /// </summary>
    static CGameScoreCard _instance = null;

    public const string invalidEntry = "InvalidEntry";
    private const string sRankLabel = "Rank";
    private const string sNameLabel = "Name";
    private const string sPinDistanceLabel = "Pin Distance";
    private const string sPointsLabel = "Points";

    /// <summary>
    /// Each new card replaces the shared instance, so after constructing a second card, instance
    /// returns the new one.
    /// </summary>
    public CGameScoreCard()
    {
        _instance = this;
    }

    /// <summary>
    /// Creates an empty card on first use; SetUp still has to be called on it before scores can be
    /// added.
    /// </summary>
    public static CGameScoreCard instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CGameScoreCard();
            }
            return (_instance);
        }
    }

    /// <summary>
    /// Before CreateFinalResultsByScore this is the first player in setup order; afterwards it is
    /// the top-ranked player.
    /// </summary>
    public string player1_Name {
        get { return string.Copy(_rankedPlayers[0].playerName); }        
    }

    public POINTS_TYPE pointsType {
        get { return _pointsType; }
    }

    public IList<PLAYER> RankedPlayers { get { return _rankedPlayers.AsReadOnly(); } }
    public uint entries { get { return iEntries; } }

    public static string GetFormattedScore(float score, POINTS_TYPE scoreType)
    {
        switch(scoreType)
        {
            case POINTS_TYPE.YARDS:
                // F0 rounds to a whole number; the unit label comes from YardsConverter.
                return string.Format("{0:F0} {1}", score, YardsConverter.Instance.GetUnits("YDS"));                
                
            case POINTS_TYPE.POINTS:
                return string.Format("{0} PTS", score);
                
            case POINTS_TYPE.INCHES:
                // Treats the value as yards and converts it to inches, then splits that into feet
                // and inches; 1.5 becomes 54 inches, giving 4 feet 6 inches and the text 4'6". The
                // int casts drop fractions of an inch.
                score *= 36;
                int feet = (int)score / 12;
                int inch = (int)score - (feet * 12);
                string sScore = string.Empty + feet + "'" + inch + "\"";
                return sScore;

            default:
                break;
        }

        return string.Empty;
    }

    public DateTime CurrentDate { get; private set; }

    /// <summary>
    /// Restores the ranking to setup order and replaces all scores with unscored placeholders; it
    /// relies on SetUp having set the counts and the player list. In every grid row, slot i belongs
    /// to player i of that order.
    /// </summary>
    public void ResetLeaderboard()
    {
        _rankedPlayers = new List<PLAYER>(_originPlayerList);

        trackSheet = new CLeaderboardEntry[roundsToPlay][];
       
        for (uint round = 0; round < trackSheet.Length; round++)
        {
            trackSheet[round] = new CLeaderboardEntry[playersPlaying];

            for (int slot = 0; slot < trackSheet[round].Length; slot++)
                trackSheet[round][slot] = new CLeaderboardEntry();
        }

        // One result slot per grid cell, e.g. 3 rounds of 4 players give 12.
        iEntries = roundsToPlay * playersPlaying;

        // need an additional set of CLeaderboardEntrys that
        // we will use to store score entries into to determine
        // position on the leaderboard
        resultsList = new CLeaderboardEntry[iEntries];
        for (int slot = 0; slot < resultsList.Length; slot++)
            resultsList[slot] = new CLeaderboardEntry();

        // copy player names from origin list into index key
        {
            int round = 0, index = 0;
            for (round = 0; round < roundsToPlay; round++)
            {
                for (index = 0; index < playersPlaying; index++)
                {
                    trackSheet[round][index].playerName = _rankedPlayers[index].playerName;
                }
            }
        }
        CurrentDate = DateTime.Now;
    } // ResetLeaderboard()

    public void SetUp(uint rounds, List<PLAYER> players, POINTS_TYPE pointsType)
    {
            roundsToPlay = rounds;
            playersPlaying = (uint)players.Count;

            // makes a COPY of the player array we are given
            _originPlayerList = new List<PLAYER>(players);
            // Setting the type of points that allows the program to access data
            _pointsType = pointsType;
            ResetLeaderboard();
    }

    /// <summary>
    /// Uses the first slot in that round whose name matches; an unknown name changes nothing, while
    /// a round outside the grid throws IndexOutOfRangeException.
    /// </summary>
    public void AddTrackSheetScore(uint round, string playerName, float score)
    {
        for (int index = 0; index < trackSheet[round].Length; index++)
        {
            if (trackSheet[round][index].playerName == playerName)
            {
                AddTrackSheetScore(round, (uint)index, score);
                break;
            }
        }
    }

    /// <summary>
    /// Collects that player's scores in round order, skipping unscored -1 entries but keeping
    /// scores of 0.
    /// </summary>
    public IList<float> GetTrackSheetScores(string playerName)
    {
        List<float> scoresList = new List<float>();
  
            for (int round = 0; round < trackSheet.Length; round++)
            {
                for (int scorePlacement = 0; scorePlacement < trackSheet[round].Length; scorePlacement++)
                {
                    if (trackSheet[round][scorePlacement].playerName == playerName && trackSheet[round][scorePlacement].score >= 0)
                    {
                        scoresList.Add(trackSheet[round][scorePlacement].score);
                    }
                }
            }
        
        return scoresList.AsReadOnly();
    }

    // returns the highest score achieved by this player so far
    public float GetHighestScoreByPlayer(string playerName)
    {
        // Takes the player's first entry in each round; Enumerable.First throws if a round has no
        // entry with that name.
        List<CLeaderboardEntry>  playerEntries = trackSheet.Select(leaderboardEntries =>
                leaderboardEntries.Where(entry => entry.playerName.Equals(playerName))
                .Select(entry => entry)).Select(enumerable => enumerable.First()).ToList();

        // For POINTS games the result is the total of scored rounds, e.g. 3, -1 and 4 give 7.
        // Other games use sortDirection, which stays ASCENDING until CreateFinalResultsByScore
        // sets it.
        if (_pointsType == POINTS_TYPE.POINTS)
        {
            return playerEntries.Where(entry => entry.score >= 0).Sum(entry => entry.score);
        }
        else if(sortDirection == SORT_DIRECTION.ASCENDING)
        {
            // Ascending games count the lowest positive score as best; zero and unscored rounds
            // are left out, and 0 is returned when nothing remains.
            List<CLeaderboardEntry> scoredEntries = playerEntries.Where(entry => entry.score > 0).ToList();
            return scoredEntries.Count > 0 ? scoredEntries.Min(entry => entry.score) : 0;
        } 
        else if(sortDirection == SORT_DIRECTION.DESCENDING)
        {
            List<CLeaderboardEntry> scoredEntries = playerEntries.Where(entry => entry.score > 0).ToList();
            // Returns 0 when the player has no positive score, otherwise the largest of all their
            // entries.
            return scoredEntries.Count > 0 ? playerEntries.Max(entry => entry.score) : 0;
        }

        return 0;
    }

    public void AddTrackSheetScore(uint round, uint playerIndex, float score)
    {
        trackSheet[round][playerIndex].score = score;
        // Stores only month, day and year, with no time of day.
        trackSheet[round][playerIndex].dateTime = DateTime.Now.ToString(dateFormat);
    }

    /// <summary>
    /// resultsList receives the same entry objects as the grid, so scores added later show up in it
    /// but stay unsorted until this runs again.
    /// </summary>
    public void CreateFinalResultsByScore(SORT_DIRECTION direction)
    {
        int resultsIndex = 0;
        
        for (int round = 0; round < trackSheet.Length; round++)
        {
            // Every row has playersPlaying slots, so row 0's length serves for all rows and the
            // copy fills resultsList exactly.
            for (int index = 0; index < trackSheet[0].Length; index++)
            {
                resultsList[resultsIndex] = trackSheet[round][index];
                resultsIndex++;
            }
        }

        //sort the list
        sortDirection = direction;

        if (sortDirection == SORT_DIRECTION.ASCENDING)
        {
            CReverseComparer resultsComparer = new CReverseComparer();
            Array.Sort(resultsList, resultsComparer);
        }
        else
        {
            // Unscored -1 entries end up last, and since OrderByDescending is stable, equal scores
            // keep their grid order.
            resultsList = resultsList.OrderByDescending(a => a.score).ToArray();
        }

        List<PLAYER> playersByRank = new List<PLAYER>(); // store players in order of ranking

        // Each player is taken once, at their highest-placed entry (POINTS games re-rank by total below).
        foreach(CLeaderboardEntry entry in resultsList)
        {
            foreach(PLAYER player in _rankedPlayers)
            {
                if(player.playerName == entry.playerName)
                { 
                    playersByRank.Add(player);
                    // The break right after Remove stops enumerating the changed list; the removal
                    // also means later entries for the same player find no match.
                    _rankedPlayers.Remove(player);
                    break;
                }
            }
        }

        // Points add up, so there the players rank by their total rather than their best shot.
        if (_pointsType == POINTS_TYPE.POINTS)
        {
            // The sort key is each player's total from GetHighestScoreByPlayer, and because the
            // sort is stable, the best-shot order from above only breaks ties.
            playersByRank = playersByRank.OrderByDescending(player => GetHighestScoreByPlayer(player.playerName)).ToList();
        }

        // Players matched by no entry are left out of the new ranking.
        _rankedPlayers = playersByRank;

    } // end CreateFinalResultsByScore()

    /// <summary>
    /// Places are one-based over all round entries, so one player can hold several places; before
    /// CreateFinalResultsByScore they read unsorted placeholders. A bad place returns a message
    /// string, and null comes back only if resultsList was never built.
    /// </summary>
    public string GetPlayerNameAtLeaderboardPlace(uint place)
    {
        if (place == 0)
            return "value of 0 OutOfBounds";

        if (resultsList != null)
        {
            if (place > resultsList.Length)
                return "OutOfBounds";

            return resultsList[place - 1].playerName;
        }

        return null;
    }

    /// <summary>
    /// Ranks are one-based over the player ranking; resultsList is checked only to tell whether
    /// setup has run, while the bound is the number of ranked players.
    /// </summary>
    public string GetPlayerNameByWinningRank(uint place)
    {
        if (place == 0)
            return "value of 0 OutOfBounds";

        if (resultsList != null)
        {
            if (place > _rankedPlayers.Count)
                return "OutOfBounds";

            return _rankedPlayers[(int)place - 1].playerName;
        }

        return null;
    }

    /// <summary>
    /// -1 marks both a bad place and an unscored entry, so callers cannot tell them apart by value.
    /// </summary>
    public float GetPlayerScoreAtLeaderboardPlace(uint place)
    {
        if (place == 0)
            return -1;

        if (resultsList != null)
        {
            if (place > resultsList.Length)
                return -1;

            return resultsList[place - 1].score;
        }

        return -1;
    }

    /// <summary>
    /// invalidEntry comes back both for a bad place and for an entry that was never scored.
    /// </summary>
    public string GetDateAtLeaderboardPlace(uint place)
    {
        string sDate = invalidEntry;

        if (place == 0)
            return sDate;

        if (resultsList != null)
        {
            if (place > resultsList.Length)
                return sDate;

            sDate = resultsList[place - 1].dateTime;
        }

        return sDate;
    }

    /// <summary>
    /// Only clears the shared reference; the next access to instance creates a fresh card that
    /// needs SetUp again.
    /// </summary>
    public void Destroy()
    {
        _instance = null;
    }
    
} // end class CGameScoreCard
