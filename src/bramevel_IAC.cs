using UnityEngine;

/// <summary>
/// Plays a flipbook animation by dividing _MainTex into a grid of uvAnimationTileX by
/// uvAnimationTileY tiles with texture scale. Each frame, once startframedelaytime has passed, it
/// advances a frame index at framesRate, turns that index into a column and row, and sets the
/// texture offset to that tile. Default mode plays startframe_SET to endframe_SET and restarts.
/// PingPong mode reverses direction at each end. Every Reset hides MR and restarts the delay.
/// </summary>
public class bramevel_IAC : MonoBehaviour {
    public int indexCout;
    public int indexCout_X;
    public int indexCout_Y;

    public int startframe_SET;
    public int endframe_SET = 4;
    public int uvAnimationTileX = 4;
    public int uvAnimationTileY = 4;
    public int framesRate = 25;

    public float startframedelaytime ;
    public float  endframedelaytime;
    public bool stopkey = false;
    private float framesPerSecond;
    float moveX, moveY;
    public float index = 0;
    public float addTime = 0f;
    
    public MeshRenderer MR;
    private bool m_playForward = true;

    private Material m_material;

    /// <summary>
    /// SharedMaterial edits the shared asset, which every renderer using it sees. Material makes
    /// Unity give this renderer its own copy.
    /// </summary>
    public PlayMode playMode;
    public MaterialType m_matType;


    public enum MaterialType
    {
        SharedMaterial,
        Material
    }
    public enum PlayMode
    {
        Default,
        PingPong
    } 

    void Start()
    {
        if (MR)
        {
            MR.enabled = false;
        }

        indexCout = 0;
        stopkey = true;
        addTime = 0f;
        indexCout_X = indexCout - indexCout_Y * uvAnimationTileX;
        indexCout_Y = indexCout / uvAnimationTileX;
        index = 0;
        // Each tile's size in UV space; a 4x4 sheet gives 0.25 by 0.25.
        moveX = 1f / uvAnimationTileX;
        moveY = 1f / uvAnimationTileY;
        switch (m_matType)
        {
            case MaterialType.SharedMaterial:
                m_material = GetComponent<Renderer>().sharedMaterial;
                break;
            case MaterialType.Material:
                m_material = GetComponent<Renderer>().material;
                break;
        }
        if (m_material != null)
        {
            m_material.SetTextureScale("_MainTex", new Vector2(moveX, moveY));
        }
    }

    void Update()
    {
        // addTime is zeroed on each Reset, so the delay and the hidden renderer repeat before
        // every cycle.
        if (addTime < startframedelaytime)
        {
            stopkey = true;
            addTime += Time.deltaTime;
        }
        else
        {
            stopkey = false;
            if (MR)
            { MR.enabled = true; }
        }
        if (!stopkey)
        {
            switch (playMode)
            {
                case PlayMode.Default:
                    DefaultMode();
                    break;
                case PlayMode.PingPong:
                    PinPongMode();
                    break;
            }
            if (m_material != null)
            {
                // Rows are counted from the top, while UV y runs upward. For example, frame 5 on a
                // 4x4 sheet is column 1, row 1, with offset (0.25, 1 - 0.25*2) = (0.25, 0.5).
                m_material.SetTextureOffset("_MainTex", new Vector2(moveX * indexCout_X, 1f - moveY * (indexCout_Y + 1)));
            }
        }
    }

    private void Reset()
    {
        stopkey = true;
        addTime = 0f;

        if (MR)
        {
            MR.enabled = false;
        }
        switch (playMode)
        {
            case PlayMode.Default:
                index = 0;
                break;
            case PlayMode.PingPong:
                // Turning back from forward sets index to the full span, so the reverse run starts
                // at the last frame. For example, with start 0 and end 4, index becomes 4.
                index = m_playForward? endframe_SET - startframe_SET : 1;
                m_playForward = !m_playForward;
                break;
        }
    }

    private void DefaultMode()
    {
        framesPerSecond = framesRate;
        index += Time.deltaTime * framesPerSecond;
        indexCout = (int)index + startframe_SET;
        // With start 0, end 4 and a rate of 25, the index reaches frame 5 after 0.2 s and resets
        // to 0.
        if (indexCout > endframe_SET)
        {
            Reset();
        }
        else
        {
            indexCout_Y = indexCout / uvAnimationTileX;
            indexCout_X = indexCout - indexCout_Y * uvAnimationTileX;
        }
    }

    private void PinPongMode()
    {
        float speed = Time.deltaTime * framesRate;
        if (!m_playForward)
            speed *= (-1);

        index += speed;

        // FloorToInt rounds down below zero as well, so a reverse run crosses under startframe_SET
        // and triggers Reset.
        indexCout = Mathf.FloorToInt(index) + startframe_SET;
        if ((m_playForward && indexCout > endframe_SET) || (!m_playForward && indexCout < startframe_SET))
        {
            Reset();
        }
        else
        {
            indexCout_Y = indexCout / uvAnimationTileX;
            indexCout_X = indexCout - indexCout_Y * uvAnimationTileX;
        }
    }
}
