using UnityEngine;

public class LoadingScroller : MonoBehaviour {

    private UISlider slidey;

	void Start () {
        slidey = GetComponent<UISlider>();
	}
	
	/// <summary>
	/// Copies load progress onto the slider. Nothing happens until both GameManager.Instance.ass
	/// and the slider exist.
	/// </summary>
	void Update () {
        if(GameManager.Instance.ass != null && (slidey != null)) {
            slidey.value = GameManager.Instance.ass.progress;
        }
	}
}
