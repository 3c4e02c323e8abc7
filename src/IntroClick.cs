/*
 * Click handler for an intro button. isMoreGames wins and opens the more-games element; otherwise
 * it logs which map was chosen and starts the main game in stunt or drift mode according to
 * isStunt.
 */
using UnityEngine;

public class IntroClick : MonoBehaviour {

    public bool isStunt;
    public bool isMoreGames;

    void OnClick() {
        if (isMoreGames) {
            Screen_Manager.Instance.Element_MoreGames();
        } else {
            if (isStunt) {
                if (GoogleAnalytics.Instance != null) { GoogleAnalytics.Instance.LogEvent("City", "User chose stunt map"); }
                Screen_Manager.Instance.Screen_MainGame(isStunt);
            } else {
                if (GoogleAnalytics.Instance != null) { GoogleAnalytics.Instance.LogEvent("City", "User chose drift map"); }
                Screen_Manager.Instance.Screen_MainGame(isStunt);
            }
        }
    }

}
