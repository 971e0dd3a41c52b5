// Stand-in for the ad plug-in: no ad network here; an interstitial is printed and counted.
using System;
using UnityEngine;

namespace AppodealAds.Unity.Api { }
namespace AppodealAds.Unity.Common { }

public class GBNHZshow : MonoBehaviour
{
	static GBNHZshow _instance;
	public static GBNHZshow Instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType<GBNHZshow>();
			}
			return _instance;
		}
	}

	public static int shown;

	public void ShowNow()
	{
		shown++;
		Console.WriteLine("Ad shown (interstitial)");
	}
}
