/*
 * Drives one channel screen as a small state machine. Intercept shows static and, after 5 s, marks
 * the channel stabilized, which starts a 15 s countdown in Update. A message can be shown only
 * while the channel is stabilized, and if the countdown runs out the channel falls back to normal.
 * It also holds the tracing flag and block count that the game controller's tracing loop sets and
 * reads, and returns its results as strings for the controller to log.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TVController : MonoBehaviour {
    private GameController controller;
    public Texture normalTransmission;
    public RawImage tvScreen;
    public Text tvNumber;
    public Text tvCounter;
    private string tvId;
    /// <summary>
    /// The state starts as normal and is changed through TvState to the names in Constants.
    /// </summary>
    private string tvState = Constants.STATE_NORMAL;
    /// <summary>
    /// These are the seconds left while stabilized. Only Update decreases them, so the 5 s
    /// stabilizing wait uses none of the 15 set by Intercept.
    /// </summary>
    private float countdown;
    private bool messageShown = false;
    private bool stabilized = false;
    private int blockedTracing = 0;
    private bool beingTraced = false;
    private bool shownLosingConnection = false;

    public string TvId {
        get {return tvId;}
        set {tvId = value;}
    }
    public string TvState {
        get {return tvState;}
        set {tvState = value;}
    }
    public bool MessageShown {
        get {return messageShown;}
        set {messageShown = value;}
    }
    public bool Stabilized {
        get {return stabilized;}
        set {stabilized = value;}
    }
    public int BlockedTracing {
        get {return blockedTracing;}
        set {blockedTracing = value;}
    }
    public bool BeingTraced {
        get {return beingTraced;}
        set {beingTraced = value;}
    }

    // Use this for initialization
    void Start () {
        // Start needs a scene object named GameController that carries that component.
        controller = GameObject.Find("GameController").GetComponent<GameController>();
        // A float range is truncated to an int, giving ids from 100 up; nothing here prevents two
        // channels from drawing the same id.
        int randomId = (int)Random.Range(100f, 500f);
        TvId = randomId.ToString();
        tvScreen.texture = normalTransmission;
        tvNumber.text = TvId;
    }
    void Update(){
        if(tvState.Equals(Constants.STATE_STABILIZED)){
            countdown -= Time.deltaTime;
            // Below 5 s the counter shows the seconds rounded up, so 4.3 becomes 5 and 0.2 becomes
            // 1. The losing-connection warning is logged once per stabilization.
            if(countdown < 5){
                if(!shownLosingConnection){
                    controller.LogStringWithReturn("Losing connection to " + TvId);
                    shownLosingConnection = true;
                }
                int timeToShow = (int)countdown+1;
                tvCounter.text = timeToShow.ToString();
            }else{
                tvCounter.text = "";
            }

            // After reverting to normal, the channel has to be intercepted again before a message
            // can be shown.
            if(countdown <= 0){
                TvState = Constants.STATE_NORMAL;
                tvScreen.texture = normalTransmission;
                shownLosingConnection = false;
                controller.LogStringWithReturn("Connection lost to " + TvId);
            }
        }else{
            tvCounter.text = "";
        }
    }
    //it entered the channel but didn't stabilize the tv
    public string Intercept(Texture newTransmission){
        tvScreen.texture = newTransmission;
        // Calling Intercept again, even on a channel already showing the message, resets the
        // screen to static, restarts the countdown and starts another Stabilize.
        countdown = 15;
        TvState = Constants.STATE_INTERCEPTED;
        StartCoroutine(Stabilize());
        return "Stabilizing connection " + TvId;
    }
    IEnumerator Stabilize()
    {   
        yield return new WaitForSeconds(5);
        // The state is set to stabilized after the wait, whatever the state is at that moment.
        this.TvState = Constants.STATE_STABILIZED;
        controller.LogStringWithReturn("Connection " + TvId + " stabilized");
    }

    //it is intercepted and sending the "useful" message
    public string ShowMessage (Texture newTransmission) {
        // A message goes through only while stabilized. Once it is shown, the state leaves
        // stabilized, so Update stops counting down and the channel stays in the message state.
        if(TvState.Equals(Constants.STATE_STABILIZED)){
            tvScreen.texture = newTransmission;
            TvState = Constants.STATE_MESSAGE;
            this.MessageShown = true;
            return "message shown in " + TvId;
        }else if(TvState.Equals(Constants.STATE_INTERCEPTED)){
            return "connection not stabilized to " + TvId;
        }else{
            return "channel not intercepted";
        }
    }
    public string BlockTracking () {
        string returnText = "";
        if(BeingTraced){
            // Clearing the flag refuses a second block in the same warning window, so each window
            // adds at most one to the count the tracing loop compares.
            BeingTraced = false;
            this.BlockedTracing++;
            returnText = "executed tracking blocking in " + TvId;
        }else{
            returnText = "error: channel " + tvId + " is not being tracked";
        }
        return returnText;
    }
}
