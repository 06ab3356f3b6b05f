/*
 * Starts authentication of Unity's Social local user in Init and only logs whether it succeeded.
 */
namespace Battle_Royale {
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Photon;
using Battle_Royale;

public class SocialController {

	public virtual void Init() {
		Social.localUser.Authenticate(onProcessAuthentication);
	}

	void onProcessAuthentication(bool success) {
		Debug.Log("onProcessAuthentication: " + success);
	}
}
}
