/*
 * Holds the chosen text language, reachable through a static reference assigned in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTextInfo : MonoBehaviour {
	public static GameTextInfo instance;
	public Language language = Language.English_US;

	void Awake() {
		instance = this;
	}
}
