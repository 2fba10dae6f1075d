/*
 * Keeps the scrolling list of rows for a leaderboard window. RequestData records the window and
 * passes the request to LeaderboardRouter, with this display as the target for the page.
 * DisplayData places a page's rows in rank order, centres the player's row once if asked, and
 * clears the window's loading flag. Open empties the list and resets the window's ranking state.
 * DisplayData uses the stored window without a null check, so a page can only be shown after a
 * RequestData call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The scrolling list of a leaderboard window: asks LeaderboardRouter for a page and lays out the rows it gets.
public class LeaderboardsContainerDisplay : Display<LeaderboardsContainerDisplay.LeaderboardsContainerDisplayData>
{
    [SerializeField]
    private LeaderboardDisplayType _leaderboardDisplayType = LeaderboardDisplayType.Rank;
    [SerializeField]
    private ScrollRect _scrollRect;

    public enum LeaderboardDisplayType
    {
        Level,
        Rank
    }

    public enum ScrollDirection
    {
        Up,
        Down
    }

    #region Properties
    public LeaderboardDisplayType _LeaderboardDisplayType
    {
        get { return _leaderboardDisplayType; }
    }
    public LeaderboardWindowDisplay LeaderboardWindowDisplay { get; private set; }
    #endregion

    /// <summary>
    /// The window is stored before forwarding because DisplayData and Open report back to it; this
    /// overload also passes a vehicle name, and the next one does not.
    /// </summary>
    public void RequestData(int leaderboardPosition, ScrollDirection scrollDirection, LeaderboardWindowDisplay.LeaderboardType leaderboardType, string levelKeyName, string vehicleName, int offset, LeaderboardWindowDisplay leaderboardWindowDisplay, bool isUpwards, bool vipSort)
    {
        LeaderboardWindowDisplay = leaderboardWindowDisplay;
        LeaderboardRouter.Instance.RequestData(leaderboardPosition, this, scrollDirection, leaderboardType, levelKeyName, vehicleName, offset, isUpwards, vipSort);
    }

    public void RequestData(int leaderboardPosition, ScrollDirection scrollDirection, LeaderboardWindowDisplay.LeaderboardType leaderboardType, string levelKeyName, int offset, LeaderboardWindowDisplay leaderboardWindowDisplay, bool isUpwards, bool vipSort)
    {
        LeaderboardWindowDisplay = leaderboardWindowDisplay;
        LeaderboardRouter.Instance.RequestData(leaderboardPosition, this, scrollDirection, leaderboardType, levelKeyName, offset, isUpwards, vipSort);
    }

    // A page has arrived: its rows go in rank order below the list, or above it when scrolling up.
    public override void DisplayData(LeaderboardsContainerDisplayData displayData)
    {
        Transform content = _scrollRect.content;
        List<Transform> rowsBelow = new List<Transform>();
        RectTransform playerRow = null;

        // Rows already in the list are recorded before the page is added, so they can be moved
        // back to the end afterwards.
        if (displayData._IsUpwards)
        {
            foreach (Transform row in content)
            {
                rowsBelow.Add(row);
            }
        }

        // SetParent appends each row as the last child, so sorting indices by rank gives rank
        // order: ranks [12, 10, 11] give indices 1, 2, 0 and rows 10, 11, 12; the arrays are read
        // at the same index as _Entries.
        foreach (int index in Enumerable.Range(0, displayData._Entries.Length).OrderBy(entry => displayData._Ranks[entry]))
        {
            displayData._Entries[index].transform.SetParent(content);

            // If several rows are highlighted, the one with the highest rank is kept.
            if (displayData._IsPlayerHighlighted[index])
            {
                playerRow = displayData._HighlightImageTransforms[index];
            }
        }

        // Moving the old rows to the end in their own order puts the new page above them: old
        // 20..29 plus a page of 10..19 gives 10..29.
        foreach (Transform row in rowsBelow)
        {
            row.SetAsLastSibling();
        }

        // The content moves by the vertical gap between the scroll rect and the player's row, so
        // that row lines up with the scroll rect's position; clearing HasToCenter keeps later
        // pages from moving the list again.
        if (playerRow != null && LeaderboardWindowDisplay.HasToCenter)
        {
            content.position += new Vector3(0f, _scrollRect.transform.position.y - playerRow.position.y);
            LeaderboardWindowDisplay.HasToCenter = false;
        }

        LeaderboardWindowDisplay.EntriesLoading = false;
    }

    // A board opens empty: the rows of the last one go.
    public override void Open()
    {
        // Destroy takes effect at the end of the frame, so these rows stay children until then.
        foreach (Transform row in _scrollRect.content)
        {
            Destroy(row.gameObject);
        }

        // Skipped before the first RequestData, when no window is known yet.
        if (LeaderboardWindowDisplay != null)
        {
            LeaderboardWindowDisplay.MinRanking = 999999;
            LeaderboardWindowDisplay.MaxRanking = 0;
            LeaderboardWindowDisplay.ClearEntryList();
        }

        base.Open();
    }

    /// <summary>
    /// The arrays are parallel: one element per entry, at the same index.
    /// </summary>
    public struct LeaderboardsContainerDisplayData
    {
        Component[] _entries;
        ScrollDirection _scrollDirection;
        bool[] _isPlayerHighlighted;
        RectTransform[] _highlightImageTransforms;
        bool _isUpwards;
        int[] _ranks;

        public LeaderboardsContainerDisplayData(Component[] entries, ScrollDirection scrollDirection, bool[] isPlayerHighlighted, RectTransform[] highlightImageTransforms, bool isUpwards, int[] ranks)
        {
            _entries = entries;
            _scrollDirection = scrollDirection;
            _isPlayerHighlighted = isPlayerHighlighted;
            _highlightImageTransforms = highlightImageTransforms;
            _isUpwards = isUpwards;
            _ranks = ranks;
        }

        #region Properties
        public Component[] _Entries { get { return _entries; } }
        public ScrollDirection _ScrollDirection { get { return _scrollDirection; } }
        public bool[] _IsPlayerHighlighted { get { return _isPlayerHighlighted; } }
        public RectTransform[] _HighlightImageTransforms { get { return _highlightImageTransforms; } }
        public bool _IsUpwards { get { return _isUpwards; } }
        public int[] _Ranks { get { return _ranks; } }
        #endregion
    }
}
