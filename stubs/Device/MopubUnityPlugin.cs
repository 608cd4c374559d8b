// Stand-in for com.galrarex.ad.mopub.plugin.MopubUnityPlugin, the MoPub ad module's Java side: each ad's id, place and visibility are kept; no ad is shown and no callback is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Device
{
	[JavaClass("com.galrarex.ad.mopub.plugin.MopubUnityPlugin")]
	public class MopubUnityPlugin
	{
		const int AD_BANNER_ID = 0;
		const int AD_PAD_ID = 2;

		internal class Ad
		{
			public string mopubID;
			public bool created;
			public int screenType, x, y, align;
			public int visible;
			public int refreshes;
		}

		internal readonly Dictionary<int, Ad> ads_ = new Dictionary<int, Ad>();
		internal string notifyObject_;
		internal string notifyMethod_;
		internal int gameScreenHeight_;
		internal bool appDownloadReported_;
		internal bool paused_;

		public MopubUnityPlugin(MainActivity activity) { }

		public string getVersion() { return "stand-in"; }

		public void reportAppDownload() { appDownloadReported_ = true; }

		public void setNotifier(string unityObjName, string unityFuncName)
		{
			notifyObject_ = unityObjName;
			notifyMethod_ = unityFuncName;
		}

		public void setMopubID(int adSize, string mopubID) { AdOf(adSize).mopubID = mopubID; }

		public void adCreate(int reserved, int adSize) { AdOf(adSize).created = true; }

		public void setUnityGameScreenHeight(int height) { gameScreenHeight_ = height; }

		public void setAdProperty(int reserved, int adSize, int screenType, int x, int y, int align, int reserved2)
		{
			Ad ad = AdOf(adSize);
			ad.screenType = screenType;
			ad.x = x;
			ad.y = y;
			ad.align = align;
		}

		public void setVisibleAdBanner(int reserved, int visibleType) { AdOf(AD_BANNER_ID).visible = visibleType; }
		public void setVisibleAdPad(int reserved, int visibleType) { AdOf(AD_PAD_ID).visible = visibleType; }

		public void refreshAdBanner(int adSize) { AdOf(adSize).refreshes++; }

		public void pause() { paused_ = true; }
		public void resume() { paused_ = false; }

		Ad AdOf(int adSize)
		{
			Ad ad;
			if (!ads_.TryGetValue(adSize, out ad)) ads_[adSize] = ad = new Ad();
			return ad;
		}
	}
}
