/*
 * Serializable record for one ad unit: platform, ad type, image, name, store and media URLs, and a
 * string settings dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class MainAdUnit  {
	public MainAD.Platform platform;
public Sprite image;
public MainAD.AdType type;
	public string name;
	public string googlePlayUrl;
	public string appStoreUrl;

	public string imageUrl;
	public string videoUrl;
public	Dictionary<string, string> setts;
}
