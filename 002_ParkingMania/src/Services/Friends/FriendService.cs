/*
 * Merges the friend lists from FbSync and LeaderboardService into ranked lists that include the
 * current player, and relays both services' change events through its own FriendsChanged event.
 * GetFriends filters each source with the caller's predicate and joins the results. When neither
 * source is loading or loaded, it returns four fixed placeholder entries instead. The three
 * GetPlayers methods add CurrentUser, whose LevelsCompleted and Medals are overwritten from
 * DataService on every read, and then sort in descending order. Initialize must run before change
 * events are relayed, and Dispose unhooks them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using ParkingMania.Services.Data;
using ParkingMania.Services.Facebook;
using ParkingMania.Services.Leaderboards;

namespace ParkingMania.Services.Friends
{
	/// <summary>
	/// Acts as its own comparer for (medals, levels) tuples, which
	/// GetPlayersWithMedalsAndLevelsCompleted passes to OrderByDescending.
	/// </summary>
	public class FriendService : GameComponent, IComparer<Tuple<int, int>>
	{
	    #region Singleton
		public static FriendService Instance { get; private set; }
		/// <summary>
		/// Each construction replaces Instance. Enabled is false because the component only reacts
		/// to events and needs no Update calls.
		/// </summary>
		public FriendService(Game game)
			: base(game)
		{
		    Enabled = false;
			Instance = this;
		}
		#endregion
		
	    #region ManageServices
        /// <summary>
        /// Once any source has finished, this is false. Otherwise it is true whenever the
        /// leaderboard is authenticated, and in all other cases it follows FbSync.
        /// </summary>
        public bool IsLoadingFriends
        {
            get
            {
                if(AllFriendsLoaded)
                    return false;
                if (LeaderboardService.Instance.IsAuthenticated)
                    return true;
                return FbSync.Instance.IsLoadingFriends;
            }
        }
        /// <summary>
        /// Either source having loaded all of its friends counts as done for the whole service.
        /// </summary>
        public bool AllFriendsLoaded
        {
            get
            {
                return FbSync.Instance.AllFriendsRecordsLoaded
                    || LeaderboardService.Instance.AllFriendsLoaded;
            }
        }
        #endregion

        #region FriendsChanged

	    /// <summary>
	    /// Starts with an empty handler so it can be raised without a null check, even when nobody
	    /// has subscribed.
	    /// </summary>
	    public event Action FriendsChanged = () => { };
        #endregion

        #region public GetFriends
        public IEnumerable<Friend> GetFriends(Func<Friend, bool> predicate)
	    {
            /*
                0. If containers are empty - give some fake friends
                1. Take container of friends from every serivce
                2. Remove duplicated friends from different services
                3. Combine them in list of all available friends
             */
            if (IsLoadingFriends || AllFriendsLoaded)
            {
                // Both sources are filtered with the same predicate. A friend known to both
                // services can therefore appear in both sequences.
                IEnumerable<Friend> fbUsers = FbSync.Instance.FbUsers.Where(predicate);
                IEnumerable<Friend> lbPlayers = LeaderboardService.Instance.Friends.Where(predicate);
                // FbSync entries come first, followed by leaderboard entries.
                var allFriends = _CombineFriends(fbUsers, lbPlayers);

                _RemoveDuplicateFriends(allFriends);

                return allFriends;
            }
            // Covers the case where neither source is loading nor loaded, so the lists are never
            // empty. The Lazy builds the placeholders once, and every such call returns that same
            // instance.
            return FAKE_FRIENDS.Value;
		}
	    public IEnumerable<Friend> GetPlayersWithMedalsAndLevelsCompleted()
	    {
            // Keeps anyone with at least one completed level or at least one medal.
            var players = GetFriends(user => user.LevelsCompleted > 0 || user.Medals > 0);
            // Union is a set union under Friend's equality. The current user is added once, and
            // any other equal entries are also collapsed.
            players = players.Union(new []{CurrentUser});
            // Orders by the (Medals, LevelsCompleted) key through Compare below. For example, (3,
            // 20) ranks above (2, 90) because medals dominate.
            players = players.OrderByDescending<Friend, Tuple<int, int>>(user => Tuple.Create(user.Medals, user.LevelsCompleted), this);
	        return players;
	    }
	    public IEnumerable<Friend> GetPlayersWithLevelsCompleted()
	    {
            var list = GetFriends(user => user.LevelsCompleted > 0);
            list = list.Union(new []{CurrentUser});
            // Follows the same pattern but ranks only by levels. The current user stays in the
            // list even with zero levels, because it is added after filtering.
            list = list.OrderByDescending(user => user.LevelsCompleted);
	        return list;
	    }
	    public IEnumerable<Friend> GetPlayersWithMedals()
	    {
	        var list = GetFriends(user => user.Medals > 0);
	        list = list.Union(new[] {CurrentUser});
            list = list.OrderByDescending(user => user.Medals);
	        return list;
	    }
	    #endregion
	    #region public Compare
	    /// <summary>
	    /// Weights medals by one million so that they dominate levels. For example, (2, 90) gives
	    /// 2000090 and (3, 20) gives 3000020, so the second compares greater. A tie in both fields
	    /// returns 0.
	    /// </summary>
	    public int Compare(Tuple<int, int> medalsAndLevelsFirst, Tuple<int, int> medalsAndLevelsSecond)
	    {
	        int medalsFirst = medalsAndLevelsFirst.Item1;
	        int levelsFirst = medalsAndLevelsFirst.Item2;
	        int medalsSecond = medalsAndLevelsSecond.Item1;
	        int levelsSecond = medalsAndLevelsSecond.Item2;
	        return medalsFirst*1000000 + levelsFirst - (medalsSecond*1000000 + levelsSecond);
	    }
	    #endregion

	    #region private combine friends
        /// <summary>
        /// Copies the FbSync results into a new list and then appends the leaderboard results.
        /// GetFriends hands this new list straight to the caller.
        /// </summary>
        private List<Friend> _CombineFriends(IEnumerable<Friend> fbUsers, IEnumerable<Friend> lbPlayers)
        {
            var combinedPlayers = new List<Friend>(fbUsers);
            combinedPlayers.AddRange(lbPlayers);
            return combinedPlayers;
        }
	    #endregion
	    #region private duplicatedRemove

        private void _RemoveDuplicateFriends(List<Friend> allFriends)
	    {
	    }
        #endregion

        #region CurrentUser
	    /// <summary>
	    /// Prefers the FbSync user when that service is authenticated, and otherwise uses the
	    /// leaderboard user. If that still yields null, it falls back to FbSync.CurrentUser. Every
	    /// read writes the locally saved completed-level count and medal total onto the returned
	    /// object, so local progress replaces whatever the service held.
	    /// </summary>
	    public Friend CurrentUser
	    {
	        get
	        {
	            Friend friend = null;
	            if (FbSync.Instance.IsAuthenticated)
	                friend = FbSync.Instance.CurrentUser;
	            else if (LeaderboardService.Instance.IsAuthenticated)
	                friend = LeaderboardService.Instance.CurrentUser;
	            if (friend == null)
	                friend = FbSync.Instance.CurrentUser;
	            friend.LevelsCompleted = DataService.Instance.Levels.CompletedLevelsNumber;
	            friend.Medals = DataService.Instance.Levels.TotalMedalsForAllLevels();

	            return friend;
	        }
	    }
        #endregion
		
		/// <summary>
		/// Unsubscribes from each service that still exists and clears Instance, so later reads of
		/// Instance see null.
		/// </summary>
		protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(FbSync.Instance != null)
                    FbSync.Instance.FriendsChanged -= _OnFbFriendsChanged;
                if(LeaderboardService.Instance != null)
                    LeaderboardService.Instance.FriendsChanged -= _OnLbFriendsChanged;

                Instance = null;
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Hooks both services' change events, so both FbSync.Instance and
        /// LeaderboardService.Instance must already exist when this runs.
        /// </summary>
        public override void Initialize()
        {
            FbSync.Instance.FriendsChanged += _OnFbFriendsChanged;
            LeaderboardService.Instance.FriendsChanged += _OnLbFriendsChanged;
        }

        /// <summary>
        /// Both handlers log and then forward to FriendsChanged, so subscribers cannot tell which
        /// source changed.
        /// </summary>
        private void _OnFbFriendsChanged()
        {
            Trace.WriteLine("FriendService, OnFbFriendsChanged");
            FriendsChanged();
        }
	    private void _OnLbFriendsChanged()
        {
            Trace.WriteLine("FriendService, OnLbFriendsChanged");
            FriendsChanged();
        }

        /// <summary>
        /// Four placeholder drivers with descending medals and levels, used in place of real
        /// friends.
        /// </summary>
        static Lazy<IEnumerable<Friend>> FAKE_FRIENDS = new Lazy<IEnumerable<Friend>>(() =>
        {
            var friends = new List<FriendFake>(4);
            friends.Add(new FriendFake(false) {Name = "Driver A", Medals = 50, LevelsCompleted = 60});
            friends.Add(new FriendFake(false) {Name = "Driver B", Medals = 30, LevelsCompleted = 45});
            friends.Add(new FriendFake(false) {Name = "Driver C", Medals = 15, LevelsCompleted = 30});
            friends.Add(new FriendFake(false) {Name = "Driver D", Medals = 5, LevelsCompleted = 10});
            return friends;
        });
	}
}
