/*
 * Tracks the players in a match and which of them is the local player, found when a player's
 * openId matches MyInfoMgr's openId. Joystick drags are routed to the local player's fish
 * movement. Focus is held as one player at a time: each change flips the kingFish isPlayerFocused
 * flags and dispatches BF_FOCUSED_PLAYER_CHANGE with the previous and new player. The previous and
 * next helpers cycle focus through every player except the local one.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFPlayerCtrler
{
    private BFJoyStick m_joyStick;
    private BFPlayer m_localPlayer;         //本地玩家
    private BFPlayer m_focusedPlayer;       //当前关注的玩家
    private List<BFPlayer> m_players;

    public BFPlayerCtrler()
    {
        m_players = new List<BFPlayer>();
    }

    public void InitStart()
    {

    }

    public void Update()
    {
        m_joyStick.Update();
    }

    public void SetJoyStick(BFJoyStick joyStick)
    {
        m_joyStick = joyStick;
        // Assigning the callback replaces any earlier one. OnJoyStickDrag relies on AddPlayer
        // having already set m_localPlayer.
        m_joyStick.dragCallBack = OnJoyStickDrag;
    }

    private void OnJoyStickDrag(Vector2 vec)
    {
        m_localPlayer.LocalMoveFish(vec);
    }

    public BFPlayer GetPlayer(string openId)
    {
        // List.Find returns the first match, so if openIds repeat, the earliest added player wins;
        // it returns null when none match.
        return m_players.Find(player => player.info.openId == openId);
    }

    public BFPlayer GetPlayer(int kingTag)
    {
        // The as cast turns a missing tag or a non-king entity into null, and the overload below
        // then returns null.
        BFKingFish king = BFLogicMgr.instance.world.GetEntity(kingTag) as BFKingFish;
        return GetPlayer(king);
    }

    public BFPlayer GetPlayer(BFKingFish king)
    {
        if (king == null) { return null; }
        return m_players.Find(player => player.kingFish == king);
    }

    public void AddPlayer(BFPlayer player)
    {
        if (player != null)
        {
            m_players.Add(player);
            // If several added players match the local openId, the last one added becomes the
            // local player.
            if (player.info.openId == MyInfoMgr.instance.openId)
            {
                m_localPlayer = player;
            }
        }
    }

    public void FocusPlayer(string openId)
    {
        BFPlayer player = GetPlayer(openId);
        if (player != null)
        {
            FocusPlayer(player);
        }
    }

    public void FocusPlayer(BFPlayer player)
    {
        BFPlayer preFocusPlayer = m_focusedPlayer;
        BFPlayer newFocusPlayer = player;
        // Refocusing the same player does nothing and dispatches no event. A null player is
        // accepted and clears the focus.
        if (preFocusPlayer != newFocusPlayer)
        {
            if (preFocusPlayer != null && preFocusPlayer.kingFish != null)
            {
                preFocusPlayer.kingFish.isPlayerFocused = false;
            }
            if (newFocusPlayer != null && newFocusPlayer.kingFish != null)
            {
                newFocusPlayer.kingFish.isPlayerFocused = true;
            }
            m_focusedPlayer = newFocusPlayer;
            EventDispatcher.instance.DispatchEvent("BF_FOCUSED_PLAYER_CHANGE", new object[] { preFocusPlayer, newFocusPlayer });
        }
    }

    public void FocusPrevOtherPlayer()
    {
        FocusOtherPlayerByOffset(-1);
    }

    public void FocusNextOtherPlayer()
    {
        FocusOtherPlayerByOffset(1);
    }

    private void FocusOtherPlayerByOffset(int offset)
    {
        // Cycling needs an existing focus. The copy below leaves m_players itself unchanged.
        if (m_localPlayer == null || m_focusedPlayer == null || m_players == null)
        {
            return;
        }
        BFPlayer newFocusPlayer = null;
        List<BFPlayer> otherPlayers = new List<BFPlayer>(m_players);
        otherPlayers.Remove(m_localPlayer);

        if (otherPlayers.Count > 0)
        {
            // The index is -1 while the local player is focused, and that case falls to the first
            // other player.
            int index = otherPlayers.IndexOf(m_focusedPlayer);
            if (index >= 0)
            {
                int count = otherPlayers.Count;
                // For example, with 3 other players, index 0 and offset -1: (0 - 1 + 3) % 3 = 2,
                // the last player.
                index = (index + offset + count) % count;   //使得index始终在[0, count)区间内
                newFocusPlayer = otherPlayers[index];
            }
            else
            {
                newFocusPlayer = otherPlayers[0];
            }
        }

        if (newFocusPlayer != null)
        {
            FocusPlayer(newFocusPlayer);
        }
    }

    public bool isFocusSelf
    {
        // This is also true when both are null.
        get { return m_focusedPlayer == m_localPlayer; }
    }

    public BFPlayer localPlayer
    {
        get { return m_localPlayer; }
    }

    public BFPlayer focusedPlayer
    {
        get { return m_focusedPlayer; }
    }
}
