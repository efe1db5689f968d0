/*
 * Loads the "Play" scene in the background while a progress bar's x scale eases toward the load
 * progress. Once loading is done it fades this object's CanvasGroup out, and only when that fade
 * finishes does DoLoad let the new scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour {
    [SerializeField]
    private Transform progressBar;

    private AsyncOperation oper;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene()
    {
        // Waiting one frame lets the loading screen draw before the load starts.
        yield return null;

        oper = SceneManager.LoadSceneAsync("Play");
        // While activation is held, progress stops at 0.9 and isDone stays false, so the loop
        // keeps animating until DoLoad releases it.
        oper.allowSceneActivation = false;

        float _timer = 0;

        while (!oper.isDone)
        {
            yield return null;
            _timer += Time.deltaTime;

            if (oper.progress >= 0.9f)
            {
                //페이드인 끝나면 씬 넘어가기
                progressBar.localScale = new Vector3(Mathf.Lerp(progressBar.localScale.x, 1f, _timer), 1f, 1f);

                if (progressBar.localScale.x == 1f)
                {
                    gameObject.GetComponent<CanvasGroup>().DOFade(0f, 0.3f).OnComplete(DoLoad);
                }
            }
            else
            {
                progressBar.localScale = new Vector3(Mathf.Lerp(progressBar.localScale.x, oper.progress, _timer), 1f, 1f);
                if (progressBar.localScale.x >= oper.progress)
                {
                    // Resetting the Lerp factor makes the bar ease again from its current width
                    // toward the next progress value.
                    _timer = 0f;
                }
            }
        }
    }

    void DoLoad()
    {
        oper.allowSceneActivation = true;
    }
}
