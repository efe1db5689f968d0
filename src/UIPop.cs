using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Opens and closes the popups, indexed by POP_EVENT_TYPE. Closing takes 0.2 seconds, so callers
/// that wait 0.4 seconds find the popup gone. The continue popup (SCORE_GUARD) counts down from 5,
/// one a second, and declines the offer at 0.
/// </summary>
public class UIPop : MonoBehaviour
{
    public List<GameObject> PopupObjs = new List<GameObject>();

    float PopSpeed = 0.2f;

    public void OpenPopup(int index)
    {
        GameObject _popup = PopupObjs[index];
        // A close still running would hide the popup again when it completes.
        DOTween.Kill(_popup);
        _popup.SetActive(true);
        _popup.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        _popup.transform.DOScale(1f, PopSpeed).SetEase(Ease.OutBack).SetId(_popup);

        if (index == (int)POP_EVENT_TYPE.SCORE_GUARD)
        {
            KillContinueCounter();
            StartCoroutine("ContinueCounter");
        }
    }

    public void ClosePopup(int index)
    {
        GameObject _popup = PopupObjs[index];
        if (!_popup.activeSelf)
        {
            return;
        }
        DOTween.Kill(_popup);
        _popup.transform.DOScale(0.8f, PopSpeed).SetEase(Ease.InBack).SetId(_popup).OnComplete(() => _popup.SetActive(false));
    }

    public void KillContinueCounter()
    {
        StopCoroutine("ContinueCounter");
    }

    IEnumerator ContinueCounter()
    {
        Text _counter = PopupObjs[(int)POP_EVENT_TYPE.SCORE_GUARD].transform.Find("TextCounter").GetComponent<Text>();
        for (int i = 5; i > 0; i--)
        {
            _counter.text = i + "";
            yield return new WaitForSeconds(1f);
        }
        _counter.text = "0";
        FindObjectOfType<ScreenManager>().NoContinuePop();
    }
}
