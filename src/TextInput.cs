/*
 * Reads a typed line from the input field and echoes it to the game log. When the first word is a
 * known command, it passes the split words to the game controller, then clears and refocuses the
 * field.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextInput : MonoBehaviour {
    public InputField inputField;
    private GameController controller;

    // Use this for initialization
    private void Awake(){
		// The game controller has to sit on the same GameObject as this component.
		controller = GetComponent<GameController>();
        inputField.onEndEdit.AddListener(delegate{
            // onEndEdit also fires when the field loses focus, so the Enter check keeps a click
            // elsewhere from submitting the text.
            if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))AcceptStringInput(inputField.text);
        });
    }
    void Start () {
        //set focus ready to type in UI
        EventSystem.current.SetSelectedGameObject(inputField.gameObject, null);
        inputField.Select();
        inputField.ActivateInputField();
    }

    private void AcceptStringInput(string userInput){
        bool commandFound = false;
        userInput = userInput.ToLower();
        
        controller.LogStringWithReturn("> "+userInput);      

        // Splitting on single spaces keeps empty words, so two spaces before an id make the id
        // empty and the channel is not found.
        string[] separatedInputWords = userInput.Split(' ');
        for(int i=0;i<Constants.commands.Length;i++){
            if(Constants.commands[i] == separatedInputWords[0]){
                controller.DoAction(separatedInputWords);
                commandFound = true;
            }
            if(commandFound){break;}
        }
        if(!commandFound){
            controller.LogStringWithReturn("<color=red>unknown command</color>");
        }

        this.InputComplete();
    }
    void InputComplete(){
        controller.DisplayLoggedText();
        inputField.ActivateInputField();
        inputField.text = null;
    }

    
}
