// Stand-in for the ad service's component: Show() prints "ad" where an ad would be shown.
public class Ads : UnityEngine.MonoBehaviour
{
    public void Show() => System.Console.WriteLine("ad");
}
