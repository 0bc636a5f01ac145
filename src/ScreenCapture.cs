/*
 * Saves PNG screenshots into a folder named by the start time. One is taken every
 * intervalBetweenShots seconds while recording is true, and one whenever the Screenshot button is
 * pressed.
 */
using UnityEngine;
using System.Collections;

public class ScreenCapture : MonoBehaviour
{
	public float intervalBetweenShots = 1.5f;
	public bool recording = true;
	string outputDir;
	int fileCount;

	void Awake()
	{
		SetUpDirectory();
		StartCoroutine("SaveScreenCapturesAtTimeIntervals");
		StartCoroutine("SaveScreenCapturesOnInput");
	}

	void SetUpDirectory()
	{
		outputDir = "ScreenCaptures/" + System.DateTime.Now.ToString("yy-MM-dd HHmmss") + "/";
		// Only the directory from this path is created; no test.txt file is written.
		System.IO.FileInfo info = new System.IO.FileInfo(outputDir + "test.txt");
		info.Directory.Create();
	}

	IEnumerator SaveScreenCapturesOnInput()
	{
		while(true)
		{
			if(Input.GetButtonDown("Screenshot"))
			{
				StartCoroutine("CaptureScreenshot");
			}
			yield return null;
		}
	}

	IEnumerator SaveScreenCapturesAtTimeIntervals()
	{
		while(true)
		{
			if(recording)
			{
				yield return new WaitForSeconds(intervalBetweenShots);
				StartCoroutine("CaptureScreenshot");
			}
			else
			{
				yield return null;
			}
		}
	}

	IEnumerator CaptureScreenshot()
	{
		// Waiting for the end of the frame lets rendering finish before ReadPixels copies the
		// screen.
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		byte[] bytes = tex.EncodeToPNG();
		Destroy (tex);
		
		// fileCount is incremented after use, so files are named 0.png, 1.png and so on. CreateNew
		// throws if the file already exists.
		using(System.IO.FileStream f = new System.IO.FileStream(outputDir + fileCount++  + ".png",System.IO.FileMode.CreateNew))
		{
			using(System.IO.BinaryWriter b = new System.IO.BinaryWriter(f))
			{
				b.Write(bytes);
			}
		}
	}
}
