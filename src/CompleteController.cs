/*
 * Level-complete panel: it slides in, reveals the earned stars one after another, and slides out
 * before raising a static event. Home raises CompleteToHome, while Restart and Next both raise
 * CompleteRestart.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CompleteController : MonoBehaviour
{
	
	private DataManager dm;
	private AudioController ac;
	public static event System.Action CompleteToHome;
	public static event System.Action CompleteRestart;

	[SerializeField]
	private RectTransform rt;
	[SerializeField]
	private Text levelNumText;
	[SerializeField]
	private Image[] stars;
	[SerializeField]
	private Sprite starComplite;
	[SerializeField]
	private Color starCompliteColor;
	
	private void Start()
	{
		dm = DataManager.instance;
		ac = AudioController.instance;
		// Shows the level as 1-based, so a curLevel of 0 is shown as "1".
		levelNumText.text = string.Empty + (dm.curLevel + 1);
	}

	/// <summary>
	/// The panel arrives after a 1s delay and a 0.5s slide. sC must not exceed stars.Length,
	/// because each index is used directly.
	/// </summary>
	public void Appear(int sC)
	{
		rt.DOAnchorPos(Vector2.zero, 0.5f).SetEase(Ease.OutBack).SetDelay(1.0f);
		
		for (int i = 0; i < sC; i++)
		{
			StartCoroutine(OpenStar(i));
		}
	}
	
	private IEnumerator Disappear(int s)
	{
		rt.DOAnchorPos(new Vector2(-2500f, 0f), 0.5f);
		yield return new WaitForSeconds(0.5f);
		
		// 1 goes home; any other value restarts. The 0.5s wait matches the slide, so the event
		// fires once the panel is off-screen.
		if (s == 1)
		{
			CompleteToHome();
		}
		else
		{
			CompleteRestart();
		}
	}

	private IEnumerator OpenStar(int s)
	{
		// Stars are revealed at 1.7s, 1.9s and 2.1s, after the panel has settled; each pops from
		// 1.1 back to 1 with its own pickup sound.
		yield return new WaitForSeconds(1.7f + 0.2f * s);
		ac.PlayPickUPStar(s + 1);
		
		stars[s].transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		stars[s].sprite = starComplite;
		stars[s].color = starCompliteColor;
		stars[s].SetNativeSize();
		stars[s].transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
	}

	public void HomePressed()
	{
		StartCoroutine(Disappear(1));
	}

	public void RestartPressed()
	{
		StartCoroutine(Disappear(2));
	}
	
	public void NextPressed()
	{
		StartCoroutine(Disappear(2));
	}
}
