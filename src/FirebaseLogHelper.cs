/*
 * Builds analytics events for starting a game, leaving to the home screen and clearing a level.
 * Each event is an event name plus a string-to-string parameter map, handed to LogInternal. These
 * three events read the current package and level from the shared DataContainer<Data.Root>.Data.
 * When either is null they use placeholder text, so their maps always carry every key. The
 * handler-based LogSequenceToFirebase overloads reduce an IHandlerBase to its runtime type name
 * and forward it, with the same arguments, to the overloads that take a string handle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class FirebaseLogHelper
{
    const string GENERIC_EVENT_NAME = "record_sequence";

    static FirebaseLogHelper()
    {
    }

    static void LogInternal(string eventName, Dictionary<string, string> parameterMap)
    {
    }

    public static void LogSequenceToFirebase(this IHandlerBase handler, string subject, string description)
    {
        // GetType() gives the concrete runtime type, so every handler instance of one class logs
        // under the same handle, written as the namespace-qualified type name.
        string handle = handler.GetType().ToString();
        LogSequenceToFirebase(handle, subject, description);
    }

    public static void LogSequenceToFirebase(string handle, string subject, string description)
    {
    }

    /// <summary>
    /// Same forwarding as the description overload; omitting sequence passes 0 through to the
    /// string-handle overload.
    /// </summary>
    public static void LogSequenceToFirebase(this IHandlerBase handler, string subject, int sequence = 0)
    {
        string handle = handler.GetType().ToString();
        LogSequenceToFirebase(handle, subject, sequence);
    }

    public static void LogSequenceToFirebase(string handle, string subject, int sequence = 0)
    {
    }
    
    /// <summary>
    /// 게임 시작 버튼을 눌렀을 때 전송
    /// </summary>
    public static void LogToBeginGame()
    {
        Data.Package currentPackage = DataContainer<Data.Root>.Data.currentPackage;
        Data.Level currentLevel = DataContainer<Data.Root>.Data.currentLevel;

        string eventName = "begin_game";

        Dictionary<string, string> parameterMap = new Dictionary<string, string>();
        // Placeholder strings replace a null package or level, so no map value is ever null; each
        // key is added once, so Add never meets a duplicate.
        parameterMap.Add("package", currentPackage == null ? "package : null" : currentPackage.name);
        parameterMap.Add("level", currentLevel == null ? "level : null" : currentLevel.num.ToString());
        LogInternal(eventName, parameterMap);
    }

    /// <summary>
    /// 홈 화면으로 갈 때 전송
    /// </summary>
    public static void LogToLeaveGame()
    {
        Data.Package currentPackage = DataContainer<Data.Root>.Data.currentPackage;
        Data.Level currentLevel = DataContainer<Data.Root>.Data.currentLevel;

        // A missing level counts as not cleared; otherwise the flag is read from the level's
        // record, and bool.ToString sends it as "True" or "False".
        bool cleared = currentLevel == null ? false : currentLevel.record.isCleared;

        string eventName = "leave_game";

        Dictionary<string, string> parameterMap = new Dictionary<string, string>();
        parameterMap.Add("package", currentPackage == null ? "package : null" : currentPackage.name);
        parameterMap.Add("level", currentLevel == null ? "level : null" : currentLevel.num.ToString());
        parameterMap.Add("cleared", cleared.ToString());
        LogInternal(eventName, parameterMap);
    }

    /// <summary>
    /// 게임 플레이 도중 클리어한 순간 전송
    /// </summary>
    public static void LogToClearGame()
    {
        Data.Package currentPackage = DataContainer<Data.Root>.Data.currentPackage;
        Data.Level currentLevel = DataContainer<Data.Root>.Data.currentLevel;

        string eventName = "clear_game";

        // Same keys and null placeholders as begin_game; only the event name differs, so the two
        // events can be compared per package and level.
        Dictionary<string, string> parameterMap = new Dictionary<string, string>();
        parameterMap.Add("package", currentPackage == null ? "package : null" : currentPackage.name);
        parameterMap.Add("level", currentLevel == null ? "level : null" : currentLevel.num.ToString());
        LogInternal(eventName, parameterMap);
    }
}
