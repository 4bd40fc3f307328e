using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using System;
using System.IO;
using UnityEngine.UI;

public class ScreenShotScript : MonoBehaviour
{
    private int fileNumber;
    private int oldTouchCount;
    private int newTouchCount;
    private string fileName = string.Empty;
    private bool isFileToBeMoved;
    private float timeToWaitBeforeMovingFile = 5f;
    private float timeToWait = 5f;
    private string myDCIMFolderLocation = "/storage/emulated/0/DCIM/Camera/";
    private string filePrefix = "Rentaria";

    public Text tex;


    // Use this for initialization
    void Start()
    {
        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
				using (AndroidJavaClass jc = new AndroidJavaClass ("android.os.Environment")) {
					using(AndroidJavaObject externalStorageDirectory = jc.CallStatic<AndroidJavaObject> ("getExternalStorageDirectory"))
					{
						myDCIMFolderLocation = externalStorageDirectory.Call<string> ("getPath") + "/DCIM/Camera/";
					}
				}
            }
        }
        catch
        {
            myDCIMFolderLocation = "/storage/emulated/0/DCIM/Camera/";

        }
    }

    // Update is called once per frame
    void Update()
    {
        oldTouchCount = newTouchCount;
        newTouchCount = Input.touchCount;


        if (newTouchCount > 0 && oldTouchCount == 0 &&  Input.touches[0].phase == TouchPhase.Began)
        {
            tex.text = "t";
            tex.text += " / pase == began";


            Ray ray = Camera.main.ScreenPointToRay(
            new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0));

            RaycastHit[] hits = Physics.RaycastAll(ray, 1000);
            tex.text = tex.text + string.Empty + hits.Length + " objs touchés ";

            bool objTouched = false;

            for (int i = 0; i < hits.Length; i++)
            {
                tex.text += " / coll = " + hits[i].collider.name;
                if (hits[i].collider.name == gameObject.name)
                {
                    objTouched = true;
                }
            }
            if (objTouched)
            {
                tex.text += " TakeScreenshot !";
                TakeScreenshot();
            }
        }

        timeToWait -= Time.deltaTime;
        if (timeToWait <= 0 && isFileToBeMoved)
        {
            CheckFilesToMove();
        }
    }

    public void TakeScreenshot()
    {
        // init temporary file name : get last taken pictures number in game preferences 
        fileNumber = PlayerPrefs.GetInt("FileNumber", 0);
        // increase number of pictures taken
        fileNumber += 1;
        // skip numbers already in the camera folder, as after a reinstall resets the saved count
        while (File.Exists(myDCIMFolderLocation + filePrefix + fileNumber + ".png"))
            fileNumber += 1;
        PlayerPrefs.SetInt("FileNumber", fileNumber);
        // define final file name (the screen capture is PNG data)
        fileName = filePrefix + fileNumber + ".png";
        // save PNG/JPEG to the internal application folder
        ScreenCapture.CaptureScreenshot(fileName);
        // reset countdown timer for file renaming and moving tasks
        timeToWait = timeToWaitBeforeMovingFile;
        isFileToBeMoved = true;

        tex.text = Application.persistentDataPath + "/" + fileName + "             " + myDCIMFolderLocation + fileName + "             ";

    }

    public void CheckFilesToMove()
    {
        // Test if DCIM folder exists, otherwise create it
		try
        {
            if (!Directory.Exists(myDCIMFolderLocation))
            {
                Directory.CreateDirectory(myDCIMFolderLocation);
            }
        }
		catch {}

        string[] files = Directory.GetFiles(Application.persistentDataPath);
		string finalFileName = string.Empty;
        // set new file name and move them from local android folder into SD Card's /DCIM/Camera/
        for (int i = 0; i < files.Length; i++)
        {
			finalFileName = files [i];
			if (finalFileName.LastIndexOf (filePrefix) < 0)
				continue;
			finalFileName = finalFileName.Substring (finalFileName.LastIndexOf (filePrefix));

			tex.text = tex.text + " MOVING '" + finalFileName + "'";

            // renamce and move files
			try
			{
				File.Move(files[i], myDCIMFolderLocation + finalFileName);
			}
			catch(Exception ex)
			{
				tex.text = tex.text + " // ERROR : " + ex.Message;

			}

            // refresh Android image library so that your image viewer can see the files
            if (Application.platform != RuntimePlatform.Android)
            {
                continue;
            }

            using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext"))
                    {
                        using (AndroidJavaClass classMedia = new AndroidJavaClass("android.media.MediaScannerConnection"))
                        {
                            using (AndroidJavaClass classEnvironment = new AndroidJavaClass("android.os.Environment"))
                            {
                                using (AndroidJavaObject external = classEnvironment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
                                {
                                    string[] filePaths = new string[1];

									filePaths[0] = myDCIMFolderLocation+finalFileName;


                                    string[] mimeTypes = new string[1];
                                    mimeTypes[0] = "image/png";
                                    classMedia.CallStatic("scanFile", context, filePaths, mimeTypes, null);
                                }
                            }
                        }
                    }
                }
            }

            Handheld.StopActivityIndicator();
        }
		isFileToBeMoved = false;
    }
}
