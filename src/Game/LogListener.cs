/*
 * Forwards Foundation Log messages to the Unity console while this component exists, subscribing
 * on Awake and unsubscribing on OnDestroy.
 */
using UnityEngine;
using TELVEREN.Foundation;

namespace TELVEREN.Game
{
    public class LogListener : MonoBehaviour
    {
        void Awake()
        {
            Log.OnLog += HandleOnLog;
        }

        void OnDestroy()
        {
            Log.OnLog -= HandleOnLog;
        }

        void HandleOnLog(Log.LogType logType, string message)
        {
            switch(logType)
            {
                // Assert messages are dropped, so a failed Log.Assert prints nothing through this
                // listener.
                case Log.LogType.Assert:
                    break;
                case Log.LogType.Error:
                    Debug.LogError(message);
                    break;
                case Log.LogType.Warning:
                    Debug.LogWarning(message);
                    break;
                case Log.LogType.Trace:
                default:
                    Debug.Log(message);
                    break;
            }
        }
    }
}
