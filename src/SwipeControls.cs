/*
 * Turns the first touch into gesture flags that each last one frame: tap, four swipe directions,
 * and a two-stage left gesture that picks top, middle or bottom. After a left swipe clears the
 * dead zone, further movement from that point picks a zone. Holding a zone past 0.6 seconds
 * confirms it with a sound, and lifting the finger then raises the matching Ab flag. Nothing is
 * processed while the player is dead or the game is paused.
 */
using UnityEngine;

public class SwipeControls : MonoBehaviour
{
    private Vector2 startTouch;
    private Vector2 swipeDelta;
    private bool isDraging;
    public bool tap;
    public bool swipeLeft;
    public bool swipeRight;
    public bool swipeUp;
    public bool swipeDown;
    private bool LeftEngaged;
    private Vector2 LeftStart;
    private Vector2 LeftDelta;
    public bool LeftLeft;
    public bool LeftUp;
    public bool LeftDown;
    public int DeadZone = 125;
    private float timer;
    public bool selectedTop;
    public bool selectedMiddle;
    public bool selectedBottom;
    public bool AbTop;
    public bool AbMiddle;
    public bool AbBottom;
    public AudioSource SelectP1;
    public AudioSource SelectP2;

    private void Start()
    {
        timer = 0f;
        startTouch = swipeDelta = Vector2.zero;
        LeftStart = Vector2.zero;
    }
    private void Update()
    {
        if(GlobalInfo.PlayerIsDead || GlobalInfo.IsPaused)
        {
            return;
        }
        // Ab flags are one-frame pulses, so they must be read in the frame they are set.
        AbTop = AbMiddle = AbBottom = false;
        timer += Time.fixedUnscaledDeltaTime;
        if (Input.touchCount > 0)
        {
            // The release is handled before this frame's direction is recomputed, so it uses the
            // previous frame's zone and selection. Left maps to middle, up to top and down to
            // bottom.
            if(Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
            {
                if(LeftLeft && selectedMiddle)
                {
                    AbMiddle = true;
                }
                else if(LeftUp&&selectedTop)
                {
                    AbTop = true;
                }
                else if(LeftDown && selectedBottom)
                {
                    AbBottom = true;
                }
                selectedTop = selectedMiddle = selectedBottom = false;
                SelectP1.Stop();
                SelectP2.Stop();
            }
        }
        else
        {
            selectedTop = selectedMiddle = selectedBottom = false;
        }
        // Tap and swipe flags also hold for one frame only.
        tap = swipeDown = swipeLeft = swipeRight = swipeUp = false;

        if (Input.touchCount > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                tap = true;
                isDraging = true;
                startTouch = Input.touches[0].position;
            }
            else if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
            {
                LeftEngaged = isDraging = false;
                LeftStart = startTouch = swipeDelta = Vector2.zero;
            }
        }

        //Calculate the distance
        swipeDelta = Vector2.zero;
        if(isDraging && Input.touchCount > 0)
        {
            // The delta is measured from where the touch began, in screen pixels, so DeadZone is a
            // pixel distance.
            swipeDelta = Input.touches[0].position - startTouch;
        }
        if (isDraging && LeftEngaged && Input.touchCount > 0)
        {
            LeftDelta = Input.touches[0].position - LeftStart;
             
        }

        //cross the deadzone
        if(swipeDelta.magnitude > DeadZone)
        {
            float x = swipeDelta.x;
            float y = swipeDelta.y;
            // The dominant axis decides the swipe. For example, a delta of (-150, 40) has a
            // magnitude of about 155, which is beyond the default 125. Since |x| > |y| and x < 0,
            // it is a left swipe.
            if(Mathf.Abs(x) > Mathf.Abs(y))
            {
                //left or right
                if(x > 0)
                {
                    swipeRight = true;
                }
                else
                {
                    swipeLeft = true;
                }
            }
            else
            {
                //up or down
                if(y > 0)
                {
                    swipeUp = true;
                }
                else
                {
                    swipeDown = true;
                }
            }

            if(swipeLeft)
            {
                // The frame a left swipe first clears the dead zone sets the origin for the second
                // stage and restarts the hold timer.
                if(!LeftEngaged)
                {
                    timer = 0;
                    LeftEngaged = true;
                    LeftStart = Input.touches[0].position;
                }
                else
                {
                    x = LeftDelta.x;
                    y = LeftDelta.y;
                    float LeftSwipeLeft = -x / 3f;
                    float LeftSwipeRight = x / 3f;
                    // Together the two tests mean y > |x|/3. Movement steeper than about 18
                    // degrees above horizontal picks top, the same slope below picks bottom, and
                    // anything else stays left. For LeftDelta (-30, 20), |x|/3 is 10 and 20
                    // exceeds it, so top is picked.
                    if (LeftSwipeLeft < y && LeftSwipeRight < y)
                    {
                        //top
                        if(!LeftUp)
                        {
                            // Entering a new zone clears any confirmed selection, restarts the
                            // timer and plays the first cue. Staying in the zone past 0.6 s
                            // confirms it once and plays the second cue.
                            selectedTop = selectedMiddle = selectedBottom = false;
                            timer = 0f;
                            SelectP1.Play();
                        }
                        else if (timer > 0.6f && !selectedTop)
                        {
                            selectedTop = true;
                            SelectP2.Play();
                            timer = 0f;
                        }
                        LeftUp = true;
                        LeftLeft = false;
                        LeftDown = false;
                    }
                    else if (LeftSwipeLeft > y && LeftSwipeRight > y)
                    {
                        //bottom
                        if (!LeftDown)
                        {
                            selectedTop = selectedMiddle = selectedBottom = false;
                            timer = 0f;
                            SelectP1.Play();
                        }
                        else if (timer > 0.6f && !selectedBottom)
                        {
                            selectedBottom = true;
                            SelectP2.Play();
                            timer = 0f;
                        }
                        LeftUp = false;
                        LeftLeft = false;
                        LeftDown = true;
                    }
                    else
                    {
                        //left
                        if (!LeftLeft)
                        {
                            selectedTop = selectedMiddle = selectedBottom = false;
                            timer = 0f;
                            SelectP1.Play();
                        }
                        else if (timer > 0.6f && !selectedMiddle)
                        {
                            selectedMiddle = true;
                            SelectP2.Play();
                            timer = 0f;
                        }
                        LeftUp = false;
                        LeftLeft = true;
                        LeftDown = false;
                    }
                }
            }
            else
            {
                // Once the whole drag is no longer a left swipe, dragging is cancelled. swipeDelta
                // then stays zero until a new touch begins.
                LeftLeft = LeftDown = LeftUp = false;
                isDraging = false;
                swipeDelta = Vector2.zero;
                startTouch = Vector2.zero;
            }
        }
        else
        {
            // Inside the dead zone no zone counts as held, so releasing there fires nothing.
            LeftLeft = LeftDown = LeftUp = false;
        }
        
    }
}
