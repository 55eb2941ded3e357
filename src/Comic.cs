/*
 * Plays a three-page comic each time the object becomes active. OnEnable puts the first three
 * textures on three stacked pages with only the first visible. It then fades the second and third
 * pages in over 0.5 s, starting after 3 s and 6 s, and after 9 s shows a continue button. The
 * first click after that closes the comic. Toggle also resets the first page and arrows and keeps
 * Back registration in step.
 */
using System.Collections;
using UnityEngine;

public class Comic : MonoBehaviour, IHardwareBackable
{
    int currentPage = 0;

    public Transform page;
    public Material pageMat;
    public Transform secondPage;
    public Material secondPageMat;
    public Transform thirdPage;
    Material thirdPageMat;
    Material fadingMaterial;
    public Texture2D[] pages;
    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject continueButton;

    void Awake()
    {
        // The shared material is used, so alpha changes reach every renderer that shares it, like
        // the two assigned materials.
        thirdPageMat = thirdPage.GetComponent<Renderer>().sharedMaterial;
    }

	void Start()
    {
        // The UI range is clamped to 0.54–0.75 and scaled by 8/3; a range of 0.6 gives a page
        // scale of 1.6, and the limits give 1.44 and 2.0.
        var scaleVector = Vector3.one * Mathf.Clamp(Device.UIRange, 0.54f, 0.75f) * (4f / 3f) * 2;
        page.localScale = scaleVector;
        secondPage.localScale = scaleVector;
        thirdPage.localScale = scaleVector;
	}

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

	public void Toggle(bool enable)
    {
        // Activating runs OnEnable at once, which starts the fades before Reset runs; iTween.Stop
        // does not touch these coroutines.
        gameObject.SetActive(enable);
        if (enable)
        {
            Reset();
            HardwareBackHandler.Register(this);
        }
        else
        {
            HardwareBackHandler.Deregister(this);
        }
	}

    void OnEnable()
    {
	    // pages must hold at least three textures.
	    pageMat.mainTexture = pages[0];
        secondPageMat.mainTexture = pages[1];
        thirdPageMat.mainTexture = pages[2];

        pageMat.SetAlpha(1);
        secondPageMat.SetAlpha(0);
        thirdPageMat.SetAlpha(0);
        
        continueButton.SetActive(false);
        rightArrow.SetActive(false);
        ShowComic();
	}

	public void Play()
	{
		Toggle(true);
	}

    IEnumerator FadeIn(float delay, float fadingTime, Material fadingMat)
    {
        var progress = 0f;
        fadingMat.SetAlpha(0);
        yield return new WaitForSeconds(delay);
        // Progress is added before the check, so the last alpha set is the last step at or below
        // 1; at 0.5 s and 60 fps each step adds about 0.033.
        while((progress += Time.deltaTime / fadingTime) <= 1f)
        {
            fadingMat.SetAlpha(progress);
            yield return null;
        }
    }

    IEnumerator ComicFinished()
    {
        yield return new WaitForSeconds(9f);
        continueButton.SetActive(true);
        // Polls every frame after the button appears; a left click or touch anywhere closes the
        // comic.
        while (!Input.GetMouseButtonDown(0))
            yield return null;
        Toggle(false);
    }
    
    void ShowComic()
    {
        StartCoroutine(FadeIn(3f, 0.5f, secondPageMat));
        StartCoroutine(FadeIn(6f, 0.5f, thirdPageMat));
        StartCoroutine(ComicFinished());
    }

    void SwitchToCurrentPage()
    {
        pageMat.mainTexture = pages[currentPage];
    }

    void Reset()
    {
        currentPage = 0;
        SwitchToCurrentPage();
        continueButton.SetActive(false);
        leftArrow.SetActive(false);
        // Called without arguments, iTween.Stop stops every tween in the scene, not just the
        // comic's.
        iTween.Stop();
    }

    /// <summary>
    /// Empty, so Back is swallowed while the comic is registered.
    /// </summary>
    public void HardwareBackAction()
    {
    }
}
