/*
 * Splash screen that stretches its background to the screen width and slowly drifts its animation.
 * On the first tap it destroys the game logic, shows the loading screen and loads the garage
 * level.
 */
using UnityEngine;
using System.Collections;

public class GUI_AnimatedSplashScreen : GUI_Base
{

    public Transform bg;       
    public Transform goAnim;

    bool isClosing = false;

    private Vector3 shakePosSpeed;
    private Vector3 shakePos;

    float speed = 100;

    override protected void Start()
    {

        base.Start();

        Vector3 localScale = bg.transform.localScale;
        // Makes the background 100 units wider than the screen.
        localScale.x = CGame.GetScreenWidth()+100;

        bg.transform.localScale = localScale;
        BroadcastMessage("SetParallaxRoot", goAnim);
    }
    override protected void Update()
    {
        base.Update();

        // isClosing stops later taps from starting Close again.
        if(Input.GetMouseButtonUp(0) && !isClosing)
        {
            GUI_2D.Instance.StartCoroutine(Close());
        }




        // A slow sine drift of up to 70 units on each axis. The two different rates make the path
        // a curve instead of a diagonal line.
        shakePos.x = Mathf.Sin(Time.time * 0.05f) * 70;
        shakePos.y = Mathf.Sin(Time.time * 0.03f) * 70;
        goAnim.transform.localPosition = shakePos;
    }


    private IEnumerator Close()
    {
        isClosing = true;

        CGame.Instance.DestroyGamelogic();

        yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Loading>());

        CGame.SetLevel(eLevel.Garage);

    }

}
