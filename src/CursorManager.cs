/*
 * Switches the system cursor between a default texture and two hover textures, each with its own
 * hotspot, through a scene-wide instance found by object name. The static SetHoverCursor and
 * SetDefaultCursor go through Instance to SetCurrentCursor, which remembers the last choice and
 * ignores repeat requests, so callers can ask every frame. The hover texture depends on the
 * player's species while a game is running.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    public Texture2D defaultCursor;
    public Texture2D hoverCursor;
    public Texture2D hoverAlienCursor;
    public Vector2 defaultCursorHotspot;
    public Vector2 hoverCursorHotspot;
    public Vector2 hoverAlienHotspot;

    private enum CursorName
    {
        Default,
        Hover,
        Hover_Alien, //Hovering over an alien
        None
    }

    /// <summary>
    /// Cached after the first successful lookup; while no object named CursorManager exists,
    /// Instance returns null and searches again on each access.
    /// </summary>
    private static CursorManager _instance;

    public static CursorManager Instance
    {
        get
        {
            if (_instance == null)
            {
                if (GameObject.Find("CursorManager") != null)
                    _instance = GameObject.Find("CursorManager").GetComponent<CursorManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Starts as None, which no switch case handles, so the first real request always gets past the
    /// equality check and applies a texture.
    /// </summary>
    private CursorName currentCursor = CursorName.None;
    private void SetCurrentCursor(CursorName id)
    {
        if (id == currentCursor) return;

        switch (id)
        {
            case CursorName.Default:
                Cursor.SetCursor(defaultCursor, defaultCursorHotspot, CursorMode.Auto);
                break;
            case CursorName.Hover:
                Cursor.SetCursor(hoverCursor, hoverCursorHotspot, CursorMode.Auto);
                break;
            case CursorName.Hover_Alien:
                Cursor.SetCursor(hoverAlienCursor, hoverAlienHotspot, CursorMode.Auto);
                break;
        }

        currentCursor = id;
    }

    public static void SetHoverCursor()
    {
        if (GameMain.Instance != null)
        {
            if (GameMain.Instance.thePlayer.SpeciesID == (int)Character.SpeciesType.Mouseman)
            {
                Instance.SetCurrentCursor(CursorName.Hover_Alien);
            }
            else
            {
                Instance.SetCurrentCursor(CursorName.Hover);
            }
        }
        else Instance.SetCurrentCursor(CursorName.Hover);

    }

    public static void SetDefaultCursor()
    {
        Instance.SetCurrentCursor(CursorName.Default);
    }

    void Start()
    {
        SetCurrentCursor(CursorName.Default);
    }
}
