using System.IO;
using UnityEngine;

public class Showcase_HDScreenshots : MonoBehaviour
{
	[Range(1, 6)]
	public int enlarge = 1; //1x, 2x, 3x, etc.
	[SerializeField]
    private KeyCode screenshotKey = KeyCode.F8;

    private void Awake()
    {
        // Outside debug mode the component disables itself, so Update never polls the key.
        if (!GlobalManager.instance.debugMode)
        {
            enabled = false;
        }
    }

    //Call this method anywhere to get a correctly formated string that contains a unique name for a screenshot.
    public static string ScreenShotName()
	{
		// Names go down to the second, so two shots taken in the same second share a name.
		return string.Format("screenshots/Screen_{0}.png", System.DateTime.Now.ToString("MM-dd-yyyy_HH-mm-ss"));
	}

	void Update () 
	{
		if(Input.GetKeyDown(screenshotKey))
		{
			string _screenShotName = ScreenShotName();
			if (!Directory.Exists(Application.dataPath + "/../screenshots/"))
			{
				Directory.CreateDirectory(Application.dataPath + "/../screenshots/");
			}
			// enlarge multiplies the resolution, so 2 turns 1920x1080 into 3840x2160.
			Application.CaptureScreenshot(_screenShotName, enlarge); //This is how a screenshot is taken.
			Debug.Log(string.Format("Took screenshot to: {0}", _screenShotName));
		}
	}
}
