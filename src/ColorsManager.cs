/*
 * Maps enum values to fixed colours, building each from 0–255 channel values through GetHexColor.
 * GetColor covers ColorType and falls back to white. GetWimpColor covers MapCellType, and JUNGLE
 * shares its colour with any unlisted type.
 */
using UnityEngine;

public class ColorsManager : MonoBehaviour
{
    public static Color GetColor(ColorType colorType)
    {
        switch (colorType)
        {
            case ColorType.DARK:
                return GetHexColor(18, 24, 10, 255);
            case ColorType.FOREST_SKY:
                return GetHexColor(67, 106, 221, 255);
            case ColorType.FOREST_SKYFOG:
                return GetHexColor(237, 65, 0, 255);
            case ColorType.CAVE_SKYFOG:
                return GetHexColor(75, 21, 0, 255);
            case ColorType.JUNGLE_SKYFOG:
                return GetHexColor(6, 27, 34, 255);
            case ColorType.MOON_SKY:
                return GetHexColor(0, 0, 0, 255);
            default:
                return Color.white;
        }
    }

    public static Color GetHexColor(int r, int g, int b, int a)
    {
        // Divides each channel by 255 to reach Unity's 0–1 range, e.g. 18 becomes about 0.071 and
        // 255 becomes 1.
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    public static Color GetWimpColor(MapCellType type)
    {
        switch (type)
        {
            case MapCellType.JUNGLE:
                return GetHexColor(79, 161, 0, 255);
            case MapCellType.CAVE:
                return GetHexColor(186, 65, 0, 255);
            default:
                return GetHexColor(79, 161, 0, 255);
        }
    }
}
