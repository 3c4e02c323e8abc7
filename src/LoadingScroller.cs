using UnityEngine;

public class LoadingScroller : MonoBehaviour {

    private UISlider slider;

	void Start () {
        slider = GetComponent<UISlider>();
	}
	
	/// <summary>
	/// Copies load progress onto the slider. Nothing happens until both GameManager.Instance.levelLoad
	/// and the slider exist.
	/// </summary>
	void Update () {
        if(GameManager.Instance.levelLoad != null && (slider != null)) {
            slider.value = GameManager.Instance.levelLoad.progress;
        }
	}
}
