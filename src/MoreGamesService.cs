/*
 * Caches a "more games" catalogue, a JSON text plus its images, under the app's persistent data
 * folder. On the first run (flag unset) both come from Resources. On later runs the JSON is
 * downloaded, and only if it differs from the saved copy is every listed image downloaded and
 * everything written to disk. Images collect in two parallel lists, bytes and names, which Save()
 * walks by index. Save() and failed remote steps destroy the GameObject. The static path is set in
 * Awake and is read by the static GetJSON and GetTexture.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MoreGamesService : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key: 0 or unset selects the first-run path, and Save() sets it to 1.
    /// </summary>
    private const string IS_FIRST_TIME = "FirstTimeMoreGames";
    /// <summary>
    /// Holds persistentDataPath with a trailing slash, so folder and file names are appended
    /// directly.
    /// </summary>
    static string path;

    /// <summary>
    /// Catalogue text being processed; compared with the saved file to detect changes and written
    /// as games.json by Save().
    /// </summary>
    private string json = string.Empty;
    /// <summary>
    /// Entry i here and entry i of imageNameList describe the same image; Save() indexes both with
    /// one counter.
    /// </summary>
    List<byte[]> imageByteList = new List<byte[]>();
    List<string> imageNameList = new List<string>();

    void Awake()
    {
        InitPath();
    }

    void Start()
    {
        UpdateJSON();
    }

    /// <summary>
    /// Each step reports through a callback, so the next step starts only after the previous one
    /// finishes. The remote branch saves only when the JSON is new and every image arrived.
    /// </summary>
    void UpdateJSON()
    {
        if (IsFirstTimeUserOpened())
        {
            // First run: the image callback's value is ignored, and Save runs as soon as it fires.
            GetJSONFromResources(
                (isDone) =>
                {
                    if (isDone)
                    {
                        GetImagesFromResources(
                            (isUpdated) =>
                            {
                                Save();
                            }
                        );
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
            );
        }
        else
        {
            GetJSONFromRemote(
                (isDone) =>
                {
                    if (isDone)
                    {
                        GetImagesFromRemote(
                            (isUpdated) =>
                            {
                                if (isUpdated)
                                {
                                    Save();
                                }
                                else
                                {
                                    Destroy(gameObject);
                                }
                            }
                        );
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
            );
        }
    }

    /// <summary>
    /// File.ReadAllText throws if no catalogue has been saved yet.
    /// </summary>
    public static string GetJSON()
    {
        return File.ReadAllText(path + "_MoreGames/games.json");
    }

    /// <summary>
    /// A missing asset makes Resources.Load return null, so ToString() throws and the catch logs
    /// the message.
    /// </summary>
    void GetJSONFromResources(Action<bool> isDone)
    {
        try
        {
            json = Resources.Load("_MoreGames/games").ToString();
            isDone(true);
        }
        catch
        {
            Debug.Log("More Games ERROR!!! There is no games.json file in _MoreGames/");
        }
    }

    /// <summary>
    /// Element 2 of each moreGames entry is the image name. Loading is synchronous, so with three
    /// entries the counter reaches 1, 2, 3 inside the loop and isUpdated fires on the third.
    /// </summary>
    void GetImagesFromResources(Action<bool> isUpdated)
    {
        JSONNode node = JSON.Parse(json)["moreGames"];
        int imageProgress = 0;

        for (int i = 0; i < node.Count; i++)
        {
            GetTextureFromResources(node[i][2],
            (done) =>
            {
                imageProgress++;
                if (imageProgress == node.Count)
                {
                    isUpdated(true);
                }
            }
            );
        }
    }

    /// <summary>
    /// Re-encodes to PNG so bundled images are stored in the same byte form as downloaded ones.
    /// </summary>
    void GetTextureFromResources(string imageName, Action<bool> done)
    {
        Texture2D tmpTexture = (Texture2D)Resources.Load("_MoreGames/_ActiveDir/" + imageName);

        byte[] bytes = tmpTexture.EncodeToPNG();
        imageByteList.Add(bytes);
        imageNameList.Add(imageName);

        done(true);
    }

    /// <summary>
    /// An empty response means failure; otherwise isDone is true only when the text differs from
    /// the saved games.json, so an unchanged catalogue skips the image download.
    /// </summary>
    void GetJSONFromRemote(Action<bool> isDone)
    {
        StartCoroutine(GettingJSONFromRemote((jsonData) =>
           {
               if (jsonData != string.Empty)
               {
                   json = jsonData;
                   isDone(!IsAlreadyUpdated());
               }
               else
               {
                   isDone(false);
               }
           }));
    }

    /// <summary>
    /// Any request error is passed on as an empty string.
    /// </summary>
    IEnumerator GettingJSONFromRemote(Action<string> jsonData)
    {
        WWW www = new WWW("https://www.ralvetro.example/common/more.php");
        www.threadPriority = ThreadPriority.Low;

        yield return www;

        if (www.error == null)
        {
            jsonData(www.text);
        }
        else
        {
            jsonData(string.Empty);
        }
    }

    /// <summary>
    /// With no _MoreGames folder the saved text stays empty, so any non-empty download counts as
    /// new; a read failure also counts as new.
    /// </summary>
    bool IsAlreadyUpdated()
    {
        string currentJSON = string.Empty;

        if (Directory.Exists(path + "_MoreGames/"))
        {
            try
            {
                currentJSON = File.ReadAllText(path + "_MoreGames/games.json");
            }
            catch
            {
                return false;
            }
        }

        return currentJSON.Equals(json);
    }

    void GetImagesFromRemote(Action<bool> isUpdated)
    {
        StartCoroutine(DownloadImage(JSON.Parse(json)["moreGames"], (isDone) =>
        {
            isUpdated(isDone);
        }));
    }

    /// <summary>
    /// Downloads one image at a time, in array order, waiting a frame between requests. The first
    /// error stops the loop and reports false; bytes already added stay in the lists.
    /// </summary>
    IEnumerator DownloadImage(JSONNode jsonNode, Action<bool> isDone)
    {
        int i = 0;

        bool isCompleted = true;

        while (i < jsonNode.Count)
        {
            string imageName = jsonNode[i][2];

            WWW www = new WWW("https://www.ralvetro.example/common/images/" + imageName + ".png");
            www.threadPriority = ThreadPriority.Low;

            yield return www;

            if (www.error == null)
            {
                imageByteList.Add(www.bytes);
                imageNameList.Add(imageName);
            }
            else
            {
                isCompleted = false;
                break;
            }

            i++;

            yield return null;
        }

        isDone(isCompleted);

    }

    /// <summary>
    /// Sets the first-run flag after writing, so later launches take the remote path.
    /// </summary>
    void Save()
    {
        for (int i = 0; i < imageByteList.Count; i++)
        {
            Save(imageByteList[i], imageNameList[i]);
        }

        Save("games.json", json);

        SetFlagToFirstTimeUserOpened();

        Destroy(gameObject);
    }

    /// <summary>
    /// Creates _MoreGames and _ActiveDir when missing, then writes the bytes as fileName plus
    /// ".png".
    /// </summary>
    void Save(byte[] bytes, string fileName)
    {
        if (!Directory.Exists(path + "_MoreGames/"))
        {
            Directory.CreateDirectory(path + "_MoreGames");
            Directory.CreateDirectory(path + "_MoreGames/_ActiveDir");
        }
        else if (!Directory.Exists(path + "_MoreGames/_ActiveDir/"))
        {
            Directory.CreateDirectory(path + "_MoreGames/_ActiveDir");
        }

        File.WriteAllBytes(path + "_MoreGames/_ActiveDir/" + fileName + ".png", bytes);
    }

    void Save(string fileName, string contents)
    {
        if (!Directory.Exists(path + "_MoreGames"))
        {
            Directory.CreateDirectory(path + "_MoreGames");
        }

        File.WriteAllText(path + "_MoreGames/" + fileName, contents);
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install counts as first time.
    /// </summary>
    bool IsFirstTimeUserOpened()
    {
        return PlayerPrefs.GetInt(MoreGamesService.IS_FIRST_TIME) == 0;
    }

    void SetFlagToFirstTimeUserOpened()
    {
        PlayerPrefs.SetInt(MoreGamesService.IS_FIRST_TIME, 1);
    }

    public static string GetURL(JSONNode jsonNode)
    {
        return jsonNode[3];
    }

    /// <summary>
    /// Reads the file name exactly as given. LoadImage resizes the 1x1 texture to the image's real
    /// size.
    /// </summary>
    public static Texture2D GetTexture(string imageName)
    {
        byte[] tmpImagebyte = File.ReadAllBytes(path + "_MoreGames/_ActiveDir/" + imageName);
        Texture2D tmpTexture = new Texture2D(1, 1);
        tmpTexture.LoadImage(tmpImagebyte);
        return tmpTexture;
    }

    public void InitPath()
    {
        path = Application.persistentDataPath + "/";
    }
}
