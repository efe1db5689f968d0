// Stand-in for the phone's android.app.Activity: its context, and a UI thread that runs what it is
// handed at once.
using UnityEngine;

namespace android.app
{
    public class Activity
    {
        public Activity getApplicationContext()
        {
            return this;
        }

        public void runOnUiThread(AndroidJavaRunnable runnable)
        {
            runnable();
        }
    }
}
