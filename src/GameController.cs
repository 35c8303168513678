/*
 * Runs the game around a set of channel screens. At start it gathers the TVController children of
 * the TV set, then turns each parsed command into a call on the chosen channel and keeps a short
 * scrolling log shown in one Text. Intercepting a channel also starts a tracing loop that ends the
 * game unless a block arrives in each warning window. Shutdown checks every channel for a shown
 * message, then either wins and stops the tracing loops, or loses and reloads the first scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {
    public Text displayText;
    public GameObject tvSet;
    public Texture staticSprite;
    public Texture messageSprite;

    /// <summary>
    /// This list is filled once in Start, and its order matters only when two channels share an id.
    /// </summary>
    private List<TVController> tvs = new List<TVController>();
    /// <summary>
    /// Each entry carries its own trailing newline, so joining with another newline leaves a blank
    /// line between entries.
    /// </summary>
    private List<string> actionLog = new List<string>();
    
    // Use this for initialization
    private void Awake(){}
    void Start () {
        TVController[] tvControllers = tvSet.GetComponentsInChildren<TVController>();
        foreach(TVController child in tvControllers){
            tvs.Add(child);
        }
        //init game by showing general help
        foreach(string helpStr in Constants.help){
            this.LogStringWithReturn(helpStr);
        }
        this.DisplayLoggedText();
    }
    public void DisplayLoggedText(){
        string logAsText = string.Join("\n", actionLog.ToArray());
        displayText.text = logAsText;
    }
    public void DoAction(string[] separatedInputWords){
        //do something with what the game controller just heard
        string action = separatedInputWords[0];

        TVController tv = null;
        // Any second word is treated as a channel id for every command except help. For example,
        // quit 123 reports channel not found unless some channel has id 123.
        if(separatedInputWords.Length > 1){
            if(!action.Equals(Constants.CMD_HELP)){
                string tvId = separatedInputWords[1];
                // The loop does not stop at a match, so if two channels drew the same id, the
                // later one in the list is used.
                foreach(TVController controller in this.tvs){
                    if( tvId.Equals(controller.TvId) ){
                        tv = controller;
                    }
                }
                //cant find the tv? show error and return
                if(tv == null){
                    this.LogStringWithReturn("<color=red>channel not found</color>");
                    return;
                }
            }
        }

        //channel commands need a channel id
        if(tv == null && (action.Equals(Constants.CMD_INTERCEPT) || action.Equals(Constants.CMD_MESSAGE) || action.Equals(Constants.CMD_BLOCK_TRACKING))){
            this.LogStringWithReturn("<color=red>channel not found</color>");
            return;
        }

        switch(action){
            case Constants.CMD_HELP:{
                foreach(string helpStr in Constants.help){
                    this.LogStringWithReturn(helpStr);
                }
                break;
            }
            case Constants.CMD_QUIT:{
                Application.Quit();
                break;
            }
            case Constants.CMD_INTERCEPT:{
                LogStringWithReturn(tv.Intercept(staticSprite));
                // Each intercept starts its own tracing loop, so intercepting the same channel
                // twice leaves two loops running on it.
                StartCoroutine(Tracing(tv));
                break;
            }
            case Constants.CMD_MESSAGE:{
                LogStringWithReturn(tv.ShowMessage(messageSprite));
                break;
            }
            case Constants.CMD_BLOCK_TRACKING:{
                LogStringWithReturn(tv.BlockTracking());
                break;
            }
            case Constants.CMD_SHUTDOWN:{
                this.Shutdown();
                break;
            }
            case Constants.CMD_REPLAY:{
                this.RestartGame();
                break;
            }
        }
    }
    public void LogStringWithReturn(string stringToAdd){
        // Entries are trimmed from the oldest end before adding, so the log holds at most 16. At
        // 16, one is removed and the new entry makes 16 again.
        while(actionLog.Count > 15){
            actionLog.RemoveAt(0);
        }
        actionLog.Add(stringToAdd+"\n");
        this.DisplayLoggedText();
    }
    private void Update(){
        
    }
    /// <summary>
    /// Every 30 s a 10 s window opens. "block" must be used inside each window: each loop
    /// counts the blocks made since its own warning.
    /// </summary>
    IEnumerator Tracing(TVController tv){
		// The loop ends only on a loss or through StopAllCoroutines in WinGame; a successful block
		// just starts the next 30 s wait.
		while(true){
            yield return new WaitForSeconds(30);  
            LogStringWithReturn("<color=red>BEING TRACKED IN CHANNEL " + tv.TvId + "! 10 SECONDS REMAINING</color>"); 
            tv.BeingTraced = true;
            int blocksBefore = tv.BlockedTracing;
            yield return new WaitForSeconds(10);
            //should fail there
            if(tv.BlockedTracing == blocksBefore){
                this.LoseGame("<color=red>WE FOUND YOU; GOODBYE :D</color>");
                break;
            }
        }
    }
    private void LoseGame(string message){
        this.LogStringWithReturn(message);
        // RestartGame is invoked by name after 3 s, so renaming it breaks the delayed restart.
        Invoke("RestartGame", 3);
    }
    private void RestartGame(){
        //this loads the first scene again
        SceneManager.LoadScene(0);
    }
    private void Shutdown(){
        bool shouldWin = true;
        foreach(TVController controller in this.tvs){
            // With no channels the flag stays true, so shutdown would win at once.
            shouldWin = shouldWin && controller.MessageShown;
        }
        if(shouldWin){
            this.WinGame();
        }else{
            this.LoseGame("<color=red>Message not shown in all channels; SHUTTING DOWN SELF</color>");
        }
    }
    private void WinGame(){
        //stop the tracing because they won :doge:
        StopAllCoroutines();
        LogStringWithReturn("Congratulations. Our agenda succeeded. When you come back, we have more work to you (use replay)");
    }
}
