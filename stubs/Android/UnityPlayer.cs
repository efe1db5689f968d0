// Stand-in for Unity's Java activity class com.unity3d.player.UnityPlayer: the current activity and
// UnitySendMessage, by which the phone calls a method on a named game object.
using android.app;
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static Activity currentActivity = new Activity();

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            GameObject.Find(gameObjectName).SendMessage(methodName, message);
        }
    }
}
