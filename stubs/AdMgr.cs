// Stand-in for the ad service: it shows no ads and records what was asked of it.
public class AdMgr : SingletonMonoBehaviour<AdMgr>
{
    public bool bannerShown;
    public int interstitialNum;

    public void showAdmobBanner(bool isOn)
    {
        bannerShown = isOn;
    }

    public void showAdmobInterstitial()
    {
        interstitialNum++;
    }
}
