/*
 * Shows the ending screen, which fades in over 2 s and ignores input for 2 real seconds. After
 * that, any key or a left click loads the Login scene, and this object is destroyed once that
 * scene has loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIF_Final : MonoBehaviour
{
    static GameObject _myObj;
    void Start()
    {
        _myObj = gameObject;
        _myObj.AddComponent<UIF_Fade>().FadeIn(Const.WhiteHya, 2f);
        StartCoroutine(WaitInput());
    }

    IEnumerator WaitInput()
    {
        yield return new WaitForSecondsRealtime(2f);
        while (true)
        {
            if (Input.GetMouseButtonDown(0) || Input.anyKey)
            {
                SceneManager.LoadScene("Login");
                // LoadScene finishes on a later frame, so subscribing here still catches the load.
                // The static field lets the static handler find the object.
                SceneManager.sceneLoaded += OnLoaded;
                yield break;
            }
            yield return null;
        }
    }

    static void OnLoaded(Scene s, LoadSceneMode lsm)
    {
        SceneManager.sceneLoaded -= OnLoaded;
        Destroy(_myObj);
    }

    public void SetContent(bool orcordShow,string t)
    {
        transform.Find("Text").GetComponent<Text>().text = t;
        transform.Find("ORCord").gameObject.SetActive(orcordShow);
    }
}
