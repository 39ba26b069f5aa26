/*
 * Scales a vertical distance from orgY by screen height over 1280, times RATIO.
 */
using UnityEngine;

public class SizeUtility  {
    public const float RATIO = 0.90455043f;
    public const float ORIGINAL_HEIGHT = 1280f;

    public static float GetY(float orgY, float orgDistY) {
        if (Screen.height == ORIGINAL_HEIGHT) {
            return orgDistY;
        }
        float distY = orgDistY - orgY;
        // orgY 100, orgDistY 200, height 640 gives about 145.2.
        float rateY = RATIO * Screen.height * distY / ORIGINAL_HEIGHT;
        return orgY + rateY;
    }

}
