/*
 * Brings up a money counter that plays a sound and an increase or decrease animation, counts the
 * shown total from the old value to the new one, then fades itself out. Calling Roll again during
 * a roll restarts it cleanly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIF_MoneyRoll : MonoBehaviour
{
    Text        _deltaText;
    Text        _moneyText;
    Animator    _ani;
    AudioSource _aus;

    void Awake()
    {
        var tr = transform;

        _deltaText  = tr.Find("Delta").GetComponent<Text>();
        _moneyText   = tr.Find("Text").GetComponent<Text>();
        _ani            = tr.GetComponent<Animator>();
        _aus = tr.GetComponent<AudioSource>();
    }

    public void Roll(int oriValue,int delta)
    {
        transform.SetAsLastSibling();

        // Stopping the previous RollMoney and destroying its fades keeps an earlier roll's
        // fade-out and deactivation from running over this one.
        StopAllCoroutines();

        var fades = gameObject.GetComponents<UIF_Fade>();

        foreach (var fade in fades)
        {
            Destroy(fade);
        }

        gameObject.SetActive(true);
        _aus.Play();
        gameObject.AddComponent<UIF_Fade>().FadeIn(Const.WhiteHya, 0.12f);

        // Only positive deltas get "+" and MoneyIncreased. Zero shows "0" with MoneyDecreased, and
        // a negative value prints its own minus sign.
        if (delta > 0)
        {
            _deltaText.text = string.Format("+{0}", delta);
            _ani.Play("MoneyIncreased", -1, 0);
        }
        else
        {
            _deltaText.text = string.Format("{0}", delta);
            _ani.Play("MoneyDecreased", -1, 0);
        }

        StartCoroutine(RollMoney(oriValue, delta));
    }

    IEnumerator RollMoney(int oriValue,int money)
    {
        _moneyText.text = oriValue.ToString();

        yield return new WaitForSecondsRealtime(0.12f);

        int newValue = oriValue + money;
        float dur = 0;

        // Counts for 1.2 seconds of unscaled time, so the roll still runs while Time.timeScale is
        // 0.
        while (dur < 1.2f)
        {
            // Interpolates from the old total to the new one and truncates to an integer. For
            // example, 100 plus 50 at dur 0.6 gives Lerp = 125, shown as "125".
            _moneyText.text = ((int)Mathf.Lerp(oriValue, newValue, dur / 1.2f)).ToString();
            yield return null;
            dur += Time.unscaledDeltaTime;
        }

        // The loop stops before reaching 1.0, so the exact final total is written here.
        _moneyText.text = newValue.ToString();

        yield return new WaitForSecondsRealtime(0.12f);

        var fade = gameObject.AddComponent<UIF_Fade>();

        fade.FadeOut(Color.white, 0.6f,()=> { gameObject.SetActive(false); });
    }
}
