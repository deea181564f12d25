/*
 * Loops a colour-and-scale pulse on a particle image while enabled, dims the screen with the game
 * paused, and hands the in-app purchase to the parental gate. EmitParticle snaps the first colour,
 * schedules four delayed fades and a scale-up whose completion calls EmitParticle again, so the
 * cycle repeats until OnDisable kills every tween. Show and hide share fadeTweener, and each kills
 * the other's fade before starting its own.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BuyFullVersionController : MonoBehaviour {

	public Image Background;
	public Image ParticleImage;
    public RectTransform ParticleTransform;
    public Color Color1 = Color.yellow;
    public Color Color2 = Color.green;
    public Color Color3 = Color.cyan;
    public Color Color4 = Color.magenta;
    public Color Color5 = Color.red;

	private Tweener fadeTweener;
    private Tweener color1Tweener;
    private Tweener color2Tweener;
    private Tweener color3Tweener;
    private Tweener color4Tweener;
    private Tweener color5Tweener;
    private Tweener scaleTweener;

    void OnEnable()
    {
        EmitParticle();
    }


    void OnDisable()
    {
        ResetTweener();
    }


    void EmitParticle()
    {
        ResetTweener();

        // A zero-duration tween snaps the image to Color1 at the start of each cycle.
        color1Tweener = ParticleImage.DOColor(Color1, 0);
        
        // Each fade lasts 0.4 s, starting at 0.4, 0.6, 0.8 and 1.0 s, so they overlap and the last
        // ends at 1.4 s, just before the 1.5 s scale finishes.
        color2Tweener = ParticleImage.DOColor(Color2, 0.4f).SetDelay(0.4f);
        color3Tweener = ParticleImage.DOColor(Color3, 0.4f).SetDelay(0.6f);
        color4Tweener = ParticleImage.DOColor(Color4, 0.4f).SetDelay(0.8f);
        color5Tweener = ParticleImage.DOColor(Color5, 0.4f).SetDelay(1f);

        scaleTweener = ParticleTransform.DOScale(new Vector3(1.35f, 1.5f, 1f), 1.5f).SetEase(Ease.OutQuint)
            .OnComplete(EmitParticle);
    }


    void ResetTweener()
    {
        if (color1Tweener != null)
        {
            color1Tweener.Kill();
        }

        if (color2Tweener != null)
        {
            color2Tweener.Kill();
        }

        if (color3Tweener != null)
        {
            color3Tweener.Kill();
        }

        if (color4Tweener != null)
        {
            color4Tweener.Kill();
        }

        if (color5Tweener != null)
        {
            color5Tweener.Kill();
        }

        if (scaleTweener != null)
        {
            scaleTweener.Kill();
        }

        // Restores the resting scale, so each new cycle grows from the same size toward (1.35,
        // 1.5, 1).
        ParticleTransform.localScale = new Vector3(1f, 0.74f, 1f);
    }


	public void OnBuyFullVersionTap(){
        UIController.instance.parentalGate.Show("Full Version", () =>
        {
            GameManager.instance.storeKit.BuyProductID(GameManager.instance.appDefinition.inAppId);
        });
	}

	public void ShowBuyFullVersionBackground(){
		if (fadeTweener != null) {
			fadeTweener.Kill ();
		}
		GameManager.instance.SetGameState (GameState.Paused);
		Background.gameObject.SetActive (true);
		fadeTweener = Background.DOFade (0.5f, 0.5f).SetDelay(0.8f).SetEase (Ease.InOutQuint);
	}

	public void HideBuyFullVersionBackground(){
		if (fadeTweener != null) {
			fadeTweener.Kill ();
		}
		GameManager.instance.SetGameState (GameState.Playing);
		// A killed tween does not run OnComplete, so showing again during the fade-out keeps the
		// background active.
		fadeTweener = Background.DOFade (0.0f, 0.2f).SetEase (Ease.OutQuint).OnComplete(() => {
			Background.gameObject.SetActive(false);
		});
	}
}
