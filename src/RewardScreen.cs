/*
 * Runs the reward sequence in which a claw picks up a new skin and previews it. Show brings up the
 * vignette and records the active skin, then a timed chain of tweens and coroutines moves the box
 * in, lowers the claw and shakes it. After the shake it asks SkinManager for a random skin and
 * deducts the skin price from the wallet. The sequence goes on only when EventContainer raises
 * OnNewSkinEarned while the game is in the Reward state: a prop is spawned on the claw, the claw
 * rises, and the texts and buttons slide in. Apply keeps the new skin, Back restores the recorded
 * one, and both end in Hide, which resets every moved element.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DraraLix.Core;

public class RewardScreen : MonoBehaviour {

	/// <summary>
	/// Invoked first in Hide, before any element is reset.
	/// </summary>
	public System.Action OnHide;

	[SerializeField]
	private float boxStartTweenDuration = 0.5f;

	[SerializeField]
	private Ease boxStartTweenEasing = Ease.InOutBack;

	[SerializeField]
	private GameObject claw;

	[SerializeField]
	private GameObject box;

	[SerializeField]
	private Vector3 boxFrom;

	[SerializeField]
	private Vector3 boxTo;

	[SerializeField]
	private Vector3 clawFrom;

	[SerializeField]
	private Vector3 clawTo;

	[SerializeField]
	private Transform clawGrabPoint;

	[SerializeField]
	private GameObject rewardSlippyPrefab;

	[SerializeField]
	private GameObject rewardPlatformPrefab;

	[SerializeField]
	private Button applyBtn;

	[SerializeField]
	private Button backBtn;

	/// <summary>
	/// Index 0 slides vertically and index 1 horizontally: Hide parks them at -70 and
	/// OnClawDrawDone tweens them to 70.
	/// </summary>
	[SerializeField]
	private RectTransform[] buttonRects;

	[SerializeField]
	private Text top, btm;

	[SerializeField]
	private VignetteController vignetteController;

	[SerializeField]
	private Button vignetteBtn;

	/// <summary>
	/// Skin index that was active when Show ran; OnBackClick reapplies it to undo the preview that
	/// OnClawDrawDone applied.
	/// </summary>
	private int currentSkin;

	private GameObject skinObj;

	private SkinType earnedSkinType;

	private int earnedSkinIndex;

	private OnClickEventHandler onClickEvent;

	public void Awake() {
		
		applyBtn.onClick.AddListener(() => {
			OnApplyClick();
		});
		backBtn.onClick.AddListener(() => {
			OnBackClick();
		});

		vignetteController.gameObject.SetActive(false);
		// The subscription always passes SkinType.Player, whatever kind of skin raised the event.
		EventContainer.Instance.OnNewSkinEarned += index => OnNewSkinEarned(SkinType.Player, index);
	}

    public void Start() {
        top.transform.parent.gameObject.SetActive(false);
	}

	public void Update() {
        if (EventContainer.Instance.CurrentState != GameState.Reward)
        {
            return;
        }
        // Escape acts as the Back button, but only while the game is in the Reward state.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Escape pressed from reward");
            OnBackClick();
        }
	}

	public void Show() {
		Debug.Log("Showing reward");
		vignetteController.gameObject.SetActive(true);
		currentSkin = SkinManager.Instance.CurrentTextureSkinIndex;
		// The box tween starts 0.15 s after Show, and its completion starts the claw, so the
		// sequence runs without any tap.
		StartCoroutine(Delay(0.15f));

		// The global instance is set at once (duration 0), while this screen's own vignette fades
		// to 0.3 over 0.5 s.
		VignetteController.Instance.SetAlpha(0.25f, 0);
		vignetteController.SetAlpha(0.3f, 0.5f);
	}

	public void Hide() {

		if(OnHide != null) {
			OnHide();
		}

		top.transform.parent.gameObject.SetActive(false);

		// These off-screen X positions are where OnClawDrawDone slides the texts in from; both end
		// at X = 0.
		top.rectTransform.anchoredPosition = new Vector2(-1000, top.rectTransform.anchoredPosition.y);
		btm.rectTransform.anchoredPosition = new Vector2(1000, btm.rectTransform.anchoredPosition.y);

		buttonRects[0].anchoredPosition = new Vector2(buttonRects[0].anchoredPosition.x, -70);
		buttonRects[1].anchoredPosition = new Vector2(-70, buttonRects[1].anchoredPosition.y);

		// Box and claw go back to their start positions, so the next Show replays the whole
		// sequence.
		box.transform.position = boxFrom;
		claw.transform.position = clawFrom;
		vignetteController.SetAlpha(0.85f, 0.5f);
		VignetteController.Instance.SetAlpha(0.85f, 0.2f);

		vignetteController.gameObject.SetActive(false);
	}

	public void OnBoxTapped() {
		StartCoroutine(DoTheClaw(0.5f));
	}

	IEnumerator Delay(float seconds) {
		yield return new WaitForSeconds(seconds);
		// When the box reaches boxTo, OnBoxTapped runs and starts the claw after another 0.5 s.
		box.transform.DOMove(boxTo, boxStartTweenDuration).SetEase(boxStartTweenEasing).OnComplete(OnBoxTapped);
	}

	IEnumerator DoTheClaw(float delay) {
		yield return new WaitForSeconds(delay);
		// Only Y is tweened, so the claw drops straight down, keeping its X and Z.
		claw.transform.DOMoveY(clawTo.y, 1.5f).SetEase(Ease.Linear).OnComplete(OnClawReachedBox);
	}

	void OnBoxStartTweenComplete() {
		OnBoxTapped();
	}

	#region Tweening callbacks
	void OnClawReachedBox() {
		claw.transform.DOShakePosition(1.5f, new Vector3(0.5f, 0, 0.5f)).SetDelay(0.5f).OnComplete(OnClawShakeComplete);
	} 

	void OnClawShakeComplete() {
		// The price is taken by passing a negative amount to AddCubes.
		SkinManager.Instance.GetRandomTextureSkin();
		SlippyWallet.Instance.AddCubes(-SkinManager.Instance.SkinPrice);
	}

	void OnNewSkinEarned(SkinType type, int index) {
		// Events raised outside the Reward state are ignored, so no prop is spawned and the claw
		// stays where it is.
		if(EventContainer.Instance.CurrentState != GameState.Reward)
			return;
		
		earnedSkinType = type;
		earnedSkinIndex = index;
		switch (type)
		{
			case SkinType.World:
				skinObj	= ObjectManager.Instance.Instantiate(rewardPlatformPrefab.gameObject, clawGrabPoint.position, Quaternion.identity, false, "RewardPlatform");
				var platform = skinObj.GetComponent<RewardPlatform>();
				// Setup parents the prop to the claw, so it rises with the claw's tween below.
				platform.Setup(index, claw.transform);
				break;
			case SkinType.Player:
				skinObj = ObjectManager.Instance.Instantiate(rewardSlippyPrefab.gameObject, clawGrabPoint.position, Quaternion.Euler(0, 180, 0), false, "RewardSlippy");
				var slippy = skinObj.GetComponent<RewardSlippy>();
				slippy.Setup(index, claw.transform);
				break;
		}

		// The claw rises only to 70% of its start height: with clawFrom.y = 10 it stops at 7. This
		// happens after a 0.5 s pause.
		claw.transform.DOMoveY(clawFrom.y * 0.7f, 1).SetDelay(0.5f).OnComplete(OnClawDrawDone);
	}
	#endregion

	void OnClawDrawDone() {
		// The earned skin is applied here as a preview; OnBackClick replaces it with currentSkin.
		SkinManager.Instance.ApplyTextureSkin(earnedSkinIndex);
		top.transform.parent.gameObject.SetActive(true);
		top.rectTransform.DOAnchorPosX(0, 0.25f).SetEase(Ease.InOutBack);
		btm.rectTransform.DOAnchorPosX(0, 0.25f).SetEase(Ease.InOutBack);
		buttonRects[0].DOAnchorPosY(70, 0.4f).SetEase(Ease.InOutBack);
		buttonRects[1].DOAnchorPosX(70, 0.4f).SetEase(Ease.InOutBack);
	}

	void OnApplyClick() {

		if (skinObj != null)
		{
			ObjectManager.Instance.Destroy(skinObj);
		}

		switch (earnedSkinType)
		{
			case SkinType.World:
				break;
			case SkinType.Player:
				// Only Player skins are reapplied here; the World case does nothing beyond
				// removing the prop and hiding.
				SkinManager.Instance.ApplyTextureSkin(earnedSkinIndex);
				break;
		}
		Hide();
	}

	void OnBackClick() {
		SkinManager.Instance.ApplyTextureSkin(currentSkin);
		if (skinObj != null)
		{
			ObjectManager.Instance.Destroy(skinObj);
		}
		Hide();
	}
}
