/*
 * Saves user, option and debug data by serializing each object to JSON with Unity's JsonUtility,
 * then storing it either as a PlayerPrefs string or as a .json text file. Each public Save/Load
 * pair supplies a fixed key and the chosen store method to SaveData or LoadData. Those two pass
 * the work to the PlayerPrefs helpers or the text helpers, and the text helpers turn the key into
 * a file name under a fixed directory. Loads return true only when stored data was found. One
 * shared instance is created lazily and cleared by Dispose.
 */
using System.IO;
using UnityEngine;

public class SaveDataManager : Disposable
{
    //-------------------------------------------------

    // シングルトン
    private static SaveDataManager instance = null;
    public static SaveDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Built on first access, and built again on the next access after Dispose has
                // cleared the field.
                instance = new SaveDataManager();
            }
            return instance;
        }
    }

    //-------------------------------------------------
    // const

    private const string KEY_USERDATA = "usr";
    /// <summary>
    /// Each key is used as the PlayerPrefs key and, with the extension added, as the text file's
    /// base name, so "opt" becomes opt.json.
    /// </summary>
    private const string KEY_OPTIONDATA = "opt";
    private const string KEY_DEBUGDATA = "dbg";

    private const string TXT_SAVEDATA_EXT = ".json";

    /// <summary>
    /// The path is relative, so it resolves against the process's current working directory; a
    /// text-saved user record lands at ./TxtSaveData/usr.json.
    /// </summary>
    private const string TXT_SAVEDATA_PATH = "./TxtSaveData";

    // コンストラクタ
    private SaveDataManager()
    {
    }

    private void SaveDataAsPlayerPrefs(object i_Data, string i_KeyName )
    {
        string i_Str = JsonUtility.ToJson(i_Data);
        PlayerPrefs.SetString(i_KeyName, i_Str);
        // Flushes PlayerPrefs to disk after every single write.
        SaveAll();
    }
    private void SaveDataAsText(object i_Data, string i_FileName)
    {
        string i_Str = JsonUtility.ToJson(i_Data);
        SaveText(i_FileName, i_Str);
    }

    private void SaveData(object i_Data, eStoreMethod i_Method, string i_KeyName)
    {
        switch (i_Method)
        {
            case eStoreMethod.PlayerPrefs:
                SaveDataAsPlayerPrefs(i_Data, i_KeyName);
                break;

            case eStoreMethod.Text:
                // The += changes only the local parameter, giving the same key-plus-.json name
                // that LoadData reads back.
                SaveDataAsText(i_Data, i_KeyName += TXT_SAVEDATA_EXT);
                break;
        }
        
    }

    /*
     * データをplayerprefsから読み込む
     * return : 読み込んだデータが存在したか
     */
    private bool LoadDataFromPlayerPrefs<T>(out T o_Data, string i_KeyName )
    {
        o_Data = default(T);
        bool bIs = false;
        string buf = string.Empty;
        // A missing key leaves o_Data at default(T) and returns false; for the data classes used
        // here that default is null.
        if (PlayerPrefs.HasKey(i_KeyName))
        {
            buf = PlayerPrefs.GetString(i_KeyName);
            o_Data = JsonUtility.FromJson<T>(buf);
            bIs = true;
        }
        return bIs;
    }
    private bool LoadDataFromText<T>(out T o_Data, string i_FileName)
    {
        o_Data = default(T);
        bool bIs = false;
        string buf = string.Empty;
        if (LoadText(i_FileName, out buf))
        {
            o_Data = JsonUtility.FromJson<T>(buf);
            bIs = true;
        }
        return bIs;
    }
    private bool LoadData<T>(out T o_Data, eStoreMethod i_Method, string i_KeyName)
    {
        o_Data = default(T);
        bool bIs = false;
        
        // An enum value with no matching case leaves the result false with default data, just as
        // SaveData writes nothing for such a value.
        switch (i_Method)
        {
            case eStoreMethod.PlayerPrefs:
                bIs = LoadDataFromPlayerPrefs<T>(out o_Data, i_KeyName);
                break;
            case eStoreMethod.Text:
                bIs = LoadDataFromText<T>(out o_Data, i_KeyName + TXT_SAVEDATA_EXT);
                break;
        }
        return bIs;
    }


    /*
    * すべて即時書き出し
    */
    public void SaveAll()
    {
        PlayerPrefs.Save();
    }

    /*
     * すべてのデータを削除する。
     */
    public void DeleteAllData()
    {
        // Clears only PlayerPrefs, so .json files written by the text method remain and can still
        // be loaded.
        PlayerPrefs.DeleteAll();
    }

    /*
     * 初回起動したかどうか
     * Playerprefsに保存されているかを確認する。
     * ※ユーザーデータを主体としてる
     */
    public bool IsFirstPlay()
    {
        bool bIsFirst = false;
        // Returns true when no user data is in PlayerPrefs or the level is zero or below; for
        // example, a saved key with iGameLevel 0 still counts as first play. User data saved as
        // text is not checked.
        if (!PlayerPrefs.HasKey(KEY_USERDATA) 
            || GlobalData.Instance.iGameLevel <= 0) 
        {
            bIsFirst = true;
        }
        return bIsFirst;
    }

    /*
    * 保存方法
    */
    public enum eStoreMethod
    {
        PlayerPrefs,
        Text,
    }
    public void SaveUserData(UserData i_Data, eStoreMethod i_Method = eStoreMethod.PlayerPrefs)
    {
        SaveData(i_Data, i_Method, KEY_USERDATA);
    }
    /*
    * ユーザーデータをロード
    * bool : 読み込みに成功したか
    */
    public bool LoadUserData(out UserData o_Data, eStoreMethod i_Method = eStoreMethod.PlayerPrefs)
    {
        o_Data = null;
        return LoadData<UserData>(out o_Data, i_Method, KEY_USERDATA);
    }


    /*
     * コンフィグをセーブ
     */
    public void SaveOptionData(OptionData i_Data, eStoreMethod i_Method = eStoreMethod.PlayerPrefs)
    {
        SaveData(i_Data, i_Method, KEY_OPTIONDATA);
    }


    /*
    * コンフィグをロード
    * bool : 読み込みに成功したか
    */
    public bool LoadOptionData(out OptionData o_Data, eStoreMethod i_Method = eStoreMethod.PlayerPrefs)
    {
        o_Data = null;
        return LoadData<OptionData>(out o_Data, i_Method, KEY_OPTIONDATA);
    }

    public void SaveDebugData(DebugData i_Data, eStoreMethod i_Method = eStoreMethod.PlayerPrefs)
    {
        SaveData(i_Data, i_Method, KEY_DEBUGDATA);
    }

    /*
    * デバッグデータをロード
    * bool : 読み込みに成功したか
    */
    public bool LoadDebugData(out DebugData o_Data, eStoreMethod i_Method = eStoreMethod.PlayerPrefs)
    {
        o_Data = null;
        return LoadData<DebugData>(out o_Data, i_Method, KEY_DEBUGDATA);
    }

    //-------------------------------------------------
    /*
     * Dispose
     */
    public override void Dispose()
    {
        base.Dispose();
       
        // Clearing the static field makes Instance create a new manager afterwards.
        instance = null;
    }

    //-------------------------------------------------
    /*
     * テキスト保存
     * string i_FileName 保存ファイル名
     * string i_Str 保存するデータ
     */
    private void SaveText(string i_FileName, string i_Str)
    {
        // データ保存ディレクトリがあるか確認
        if (!Directory.Exists(TXT_SAVEDATA_PATH))
        {
            Directory.CreateDirectory(TXT_SAVEDATA_PATH);
        }
        // 保存
        using (var sw = new StreamWriter(TXT_SAVEDATA_PATH + "/" + i_FileName, false) )
        {
            sw.Write(i_Str);
        }  
    }

    //-------------------------------------------------
    /*
     * テキスト保存でロード
     * o_Str : out パラメータ。内容を書き込む
     * return : 読み込みに成功したかどうか
     */
    private bool LoadText(string i_FileName, out string o_Str)
    {
        o_Str = string.Empty;
        string path = TXT_SAVEDATA_PATH + "/" + i_FileName;

        // 存在確認
        if (!File.Exists(path))
        {
            return false;
        }

        using (StreamReader sr = new StreamReader(TXT_SAVEDATA_PATH + "/" + i_FileName))
        {
            o_Str = sr.ReadToEnd();
        }
        return true;
    }
}
