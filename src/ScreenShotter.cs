/*
 * Saves numbered PNG screenshots when S is pressed or, if autoTime is positive, each time that
 * many seconds pass.
 */
using UnityEngine;

public class ScreenShotter : MonoBehaviour
{
    private int screenshotCount = 0;
    public float autoTime;
    private float timePassed;
    public int scaleFactor = 1;
    
    // Update is called once per frame
    void Update ()
    {
        timePassed += Time.deltaTime;
        
        if (Input.GetKeyDown("s") || (autoTime > 0 && timePassed > autoTime))
        {
            timePassed = 0;

            // Count up names until it's available
            string name;
            // The counter climbs past any name already present in the working directory, so
            // screenshots from earlier runs are not overwritten.
            do
            {
                screenshotCount++;
                name = "screenshot" + screenshotCount + ".png";
            } while(System.IO.File.Exists(name));
            
            Debug.Log("ScreenShot: " + name);
            // scaleFactor multiplies the captured resolution.
            Application.CaptureScreenshot(name, scaleFactor);
        }
    }
}
