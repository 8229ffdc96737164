/// <summary>
/// GetY and GetX use the line through (x1,y1) and (x2,y2), y = kx + b; for (0,0) and (2,4), k is 2,
/// so GetY at 3 gives 6.
/// </summary>
public static class M_Math {

    static int mNumber1 = 1234567;
    static int mNumber2 = 2000000;

    public static float GetY(float x1,float y1,float x2,float y2,float x3) {
        float k = (y1 - y2) / (x1 - x2);
        float b = y1 - k * x1;

        return k * x3 + b;
    }

    public static float GetX(float x1, float y1, float x2, float y2, float y3) {
        float k = (y1 - y2) / (x1 - x2);
        float b = y1 - k * x1;

        return (y3-b)/k;
    }
}
