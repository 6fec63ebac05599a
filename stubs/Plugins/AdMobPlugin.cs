// Stand-in for the AdMob ad plugin: there is no ad network here, so a banner is requested but none
// is ever received.
using UnityEngine;

public class AdMobPlugin : MonoBehaviour
{
	public bool initiated;
	public bool bannerVisible;

	public void BannerLoad(int position)
	{
		initiated = true;
	}

	public void BannerVisible(bool visible)
	{
		bannerVisible = visible;
	}

	/// <summary>How many banners have arrived: always none.</summary>
	public int BannerReceived()
	{
		return 0;
	}
}
