public static class StaticUserData
{
    public static int score;
    public static int best_score;
    public static int rotation;
}
