/*
 * Holds one popup prefab's text, image and button slots so PopUpManagerScript can fill and wire
 * any popup through one component; PlayClicAudio plays a button sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupReferences : MonoBehaviour {
    public Text firstText;
    public Text secondText;
    public Text thirdText;
    public Text fourthText;
    public Text fifthText;
    public Text sixthText;
    public Text seventhText;

    public Image currencyDisplay;
    public Button yesButton;
    public Button noButton;
    public Button okButton;
    public Button closeButton;

    public void PlayClicAudio() {
        AudioManager.Instance.PlayMiniGameButtonSound();
    }
}
