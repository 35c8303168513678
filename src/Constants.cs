/*
 * Holds the fixed strings the other classes share: the command words that typed input is matched
 * against, the state names a channel moves through, and the help text logged at start and on the
 * help command.
 */
using UnityEngine;

public static class Constants {
    /// <summary>
    /// Input is lowercased before matching, so every command word here has to stay lowercase or it
    /// can never be typed.
    /// </summary>
    public const string CMD_INTERCEPT  = "intercept";
    public const string CMD_MESSAGE    = "message";
    public const string CMD_BLOCK_TRACKING = "block";
    public const string CMD_HELP       = "help";
    public const string CMD_QUIT       = "quit";
    public const string CMD_SHUTDOWN   = "shutdown";
    public const string CMD_REPLAY     = "replay";

    /// <summary>
    /// A channel's current state is compared against these with Equals, so each name needs to stay
    /// distinct from the others.
    /// </summary>
    public const string STATE_NORMAL = "normal";
    public const string STATE_INTERCEPTED = "intercepted";
    public const string STATE_STABILIZED = "stabilized";
    public const string STATE_MESSAGE = "message";
    public const string STATE_POOF = "poof";

    /// <summary>
    /// Each help line becomes its own log entry, and the color tags are Unity rich-text markup.
    /// </summary>
    public const string HELP_1 = "Your goal is to intercept each channel, and spread";
    public const string HELP_2 = "your message in it.";
    public const string HELP_3 = "The actions are timed and not instant. Commands:";
    public const string HELP_4 = "<color=orange>intercept + channel_id</color> - intercept channel";
    public const string HELP_5 = "<color=orange>message + channel_id</color> - spread message on channel";
    public const string HELP_6 = "<color=orange>block + channel_id</color> - block when your connection is";
    public const string HELP_7 = "being tracked on channel";
    public const string HELP_8 = "<color=orange>shutdown</color> - use to shutdown all channels ONLY when";
    public const string HELP_9 = "all had already spread the message";
    public const string HELP_10 = "<color=orange>help</color> - show this help again";
    public const string HELP_11 = "<color=orange>replay</color> - replay the game";
    public const string HELP_12 = "<color=orange>quit</color> - quit game";

    /// <summary>
    /// The input handler searches this array in order. A first word missing from it is reported as
    /// unknown and never reaches the game controller, even if DoAction has a case for it.
    /// </summary>
    static public readonly string[] commands = new string[]{CMD_INTERCEPT, CMD_MESSAGE, CMD_BLOCK_TRACKING, CMD_HELP, CMD_QUIT, CMD_SHUTDOWN, CMD_REPLAY};
    /// <summary>
    /// These twelve lines fit within the sixteen entries the log keeps, so the whole help stays
    /// visible right after it is printed.
    /// </summary>
    static public readonly string[] help = new string[]
    {
        HELP_1,
        HELP_2,
        HELP_3,
        HELP_4,
        HELP_5,
        HELP_6,
        HELP_7,
        HELP_8,
        HELP_9,
        HELP_10,
        HELP_11,
        HELP_12
    };
}
