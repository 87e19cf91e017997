/*
 * Three shared opaque colours; the statics are writable, so reassigning one changes it everywhere.
 */
using UnityEngine;

public class GameColors
{
    public static Color LightBlue = new Color(0.2F, 0.87F, 0.93F);
    public static Color MidBlue = new Color(0.149F, 0.447F, 0.537f);
    public static Color Purple = new Color(0.46F, 0.0F, 0.96F);
}
