/*
 * Serializable containers for localized strings: a list of entries, each holding an ID with
 * Japanese and English text that default to empty.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]  //＜－システムシリアライズ化
public class LocalizedTextList
{
	public List<LocalizedText> data;
}

[System.Serializable]  //＜－システムシリアライズ化
public class LocalizedText
{
	public string ID;
	public string JP = string.Empty;
	public string EN = string.Empty;
}
