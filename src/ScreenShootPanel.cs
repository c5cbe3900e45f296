using System;
using UnityEngine;

namespace Firebase.Sample.Database
{
    /// <summary>
    /// Saves what the screen shows to a PNG file under persistentDataPath, named by the time taken.
    /// </summary>
    public class ScreenShootPanel : MonoBehaviour
    {
        public void shot()
        {
            ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/screenshot_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png");
        }
    }
}
