// Stand-in for the banner list service (URLController); nothing in the game starts it.
public class URLController
{
    static URLController instance = null;

    public static URLController GetInstance() { return instance; }

    public void Init() { }
}
