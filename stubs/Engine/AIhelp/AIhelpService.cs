// Stand-in for the AIhelp support-chat SDK's Unity API and its native side: Initialize reports back by
// UnitySendMessage, calling OnAIHelpInitialized on the object registered for it; the language set and
// the chat opened are recorded, nothing is drawn.
using System.Collections.Generic;
using com.unity3d.player;

public class AIhelpService
{
    private static AIhelpService instance;
    private string callbackObject;

    public static AIhelpService Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AIhelpService();
            }
            return instance;
        }
    }

    /// <summary>Not the SDK's: the language set last.</summary>
    public string language { get; private set; }

    /// <summary>Not the SDK's: the uid of the player whose support chat was opened last.</summary>
    public string shownFor { get; private set; }

    public void RegisterInitializationCallback(string gameObjectName)
    {
        callbackObject = gameObjectName;
    }

    public void Initialize(string appKey, string domain, string appId)
    {
        if (callbackObject != null)
        {
            UnityPlayer.UnitySendMessage(callbackObject, "OnAIHelpInitialized", "initialized");
        }
    }

    public void SetSDKLanguage(string language)
    {
        this.language = language;
    }

    public void ShowElva(string playerName, string playerUid, string serverId, string showConversationFlag, Dictionary<string, object> config)
    {
        shownFor = playerUid;
    }
}
