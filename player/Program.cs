// Stand-in for the engine's player: builds scene 0 in code, runs frames in real time, types each line
// of standard input into the focused input field, presses Enter for that frame and prints the screen
// whenever it changes. It ends on "quit" or at the end of input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player {
    /// <summary>
    /// Lines read on the background thread wait here until the frame loop takes them, at most one
    /// per frame.
    /// </summary>
    static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
    /// <summary>
    /// The reader sets this only after queuing its last line, so once it reads true the queue
    /// already holds every remaining line.
    /// </summary>
    static volatile bool inputEnded;

    public static void Main() {
        // It runs as a background thread, so a reader still blocked on ReadLine does not keep the
        // process alive after Main returns.
        new Thread(ReadInput) { IsBackground = true }.Start();
        LoadGame();
        string shown = null;
        Stopwatch clock = Stopwatch.StartNew();
        while (!Application.quitRequested) {
            Thread.Sleep(16);
            // The real seconds since the last restart are passed, sleep included, so game time
            // follows the wall clock.
            Engine.Frame((float)clock.Elapsed.TotalSeconds);
            clock.Restart();
            string screen = Screen();
            // The screen is printed only when its text differs from the last print, each time
            // followed by a ---- separator line.
            if (screen != shown) Console.WriteLine((shown = screen) + "\n----");
            // The flag is read before the dequeue: if it was already true, an empty queue means
            // input is finished, while reading it afterwards could miss a line queued in between.
            bool ended = inputEnded;
            if (lines.TryDequeue(out string line)) Type(line);
            else if (ended) break;
        }
    }
    static void ReadInput() {
        string line;
        while ((line = Console.ReadLine()) != null) lines.Enqueue(line);
        inputEnded = true;
    }
    /// <summary>
    /// The zero-length frame performs the queued load and runs Awake, Start and one Update without
    /// advancing game time.
    /// </summary>
    public static void LoadGame() {
        SceneManager.scenes[0] = BuildScene;
        SceneManager.LoadScene(0);
        Engine.Frame(0);
    }
    public static void BuildScene() {
        GameObject game = new GameObject("GameController");
        GameController controller = game.AddComponent<GameController>();
        controller.displayText = new GameObject("Log").AddComponent<Text>();
        controller.tvSet = new GameObject("TV set");
        controller.staticSprite = new Texture { name = "static" };
        controller.messageSprite = new Texture { name = "message" };
        Texture normal = new Texture { name = "normal" };
        // All three TVs sit under TV set and share the one normal texture.
        for (int i = 1; i <= 3; i++) {
            GameObject tv = new GameObject("TV " + i, controller.tvSet);
            TVController tvController = tv.AddComponent<TVController>();
            tvController.normalTransmission = normal;
            tvController.tvScreen = new GameObject("Screen", tv).AddComponent<RawImage>();
            tvController.tvNumber = new GameObject("Number", tv).AddComponent<Text>();
            tvController.tvCounter = new GameObject("Counter", tv).AddComponent<Text>();
        }
        game.AddComponent<TextInput>().inputField = new GameObject("Input").AddComponent<InputField>();
    }
    public static string Screen() {
        GameController controller = GameObject.Find("GameController").GetComponent<GameController>();
        // Trim drops the space an empty counter leaves, so number 123, texture normal and an empty
        // counter give [123 normal].
        return controller.displayText.text + "\nTVs: " + string.Join("  ", controller.tvSet.GetComponentsInChildren<TVController>()
            .Select(tv => "[" + string.Join(" ", tv.tvNumber.text, tv.tvScreen.texture.name, tv.tvCounter.text).Trim() + "]"));
    }
    // Types the line into the field that has the keyboard and presses Enter.
    public static void Type(string line) {
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        InputField field = selected == null ? null : selected.GetComponent<InputField>();
        // With nothing focused the line is dropped, though Main has already taken it from the
        // queue.
        if (field == null || !field.isFocused) return;
        field.text = line;
        // Enter is pressed before the edit ends, so it counts as down while the end-edit listeners
        // run; ending an edit without it submits nothing.
        Input.Press(KeyCode.Return);
        field.DeactivateInputField();
    }
}
