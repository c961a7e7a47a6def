/*
 * Serializable ad configuration: a mode, providers with index-matched weights in parts, and the
 * interstitial interval in seconds.
 */
using System.Collections.Generic;
[System.Serializable]
  public class AdSettings {
    public AdMode mode;
    public List<AdProviders> providers = new List<AdProviders>() { AdProviders.MAIN, AdProviders.UAD, AdProviders.CHARTBOOST };
    public List<int> parts = new List<int>() { 0, 50, 50 };
    public int interval = 10;
}
