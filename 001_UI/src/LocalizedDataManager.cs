/*
 * Looks up localized strings by ID in a JSON text table. The table is loaded lazily from the
 * bundled file or, when DebugJsonURLTextData holds JSON text, parsed from that string. Japanese
 * gets the JP column and every other language gets the EN column.
 */
using UnityEngine;

public static class LocalizedDataManager
{
    public const string TagReplace = "<tag:string>";
    public const string TagEmpty = "<tag:empty>";

    private static string DebugJsonURLTextDataValue = null;
    public static string DebugJsonURLTextData
    {
        get { return DebugJsonURLTextDataValue; }
        // Setting the value reloads the table at once. Assigning null or empty switches back to
        // the bundled file.
        set
        {
            DebugJsonURLTextDataValue = value;
            LoadText();
        }
    }

    private static LocalizedTextList TextData;

    public static string GetText(string i_sID)
    {
        // The language comes from GlobalData's integer setting, cast to SystemLanguage.
        return GetText(i_sID, (SystemLanguage)GlobalData.Instance.iLanguage);
    }


    public static string GetText(string i_sID, SystemLanguage i_eLang)
    {
        if (string.IsNullOrEmpty(i_sID))
        {
            return string.Empty;
        }
        if (TextData == null) LoadText();
        string strResult = string.Empty;
        // Linear search where the first entry with a matching ID wins. An unknown ID leaves the
        // result empty.
        LocalizedText text = TextData.data.Find(d => d.ID == i_sID);

        if(text != null)
        {
            switch (i_eLang)
            {
                case SystemLanguage.Japanese:
                    strResult = text.JP;
                    break;
                default:
                    strResult = text.EN;
                    break;
            }
        }

        // An entry holding TagEmpty comes back as an empty string.
        if (strResult == TagEmpty)
            strResult = string.Empty;


        return strResult;
    }

    private static void LoadText()
    {
        // resourcesから読み込まれる。
        // json文字列を突っ込んだtxtファイルをjsonにロード
        if (string.IsNullOrEmpty(DebugJsonURLTextData))
            TextData = JsonUtilityWrapper.LoadFromJson<LocalizedTextList>("Json/LocalizedText.json");
        // サーバから読み込む場合
        else 
            TextData = JsonUtility.FromJson<LocalizedTextList>(DebugJsonURLTextData);
    }
}
